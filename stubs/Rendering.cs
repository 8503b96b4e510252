// Stands in for the engine's rendering and audio: Renderer, Material, AudioSource and AudioClip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each renderer has its own material, also in copies made by Instantiate.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		public Color color = Color.white;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Vector2 mainTextureOffset
		{
			get => GetTextureOffset("_MainTex");
			set => SetTextureOffset("_MainTex", value);
		}

		public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;

		public void SetTextureScale(string name, Vector2 value) => scales[name] = value;

		public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var value) ? value : new Vector2(0, 0);

		public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out var value) ? value : new Vector2(1, 1);
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;

		/// <summary>
		/// PlayOneShot only prints the clip's name and the volume in this stub, unlike Unity, which
		/// plays the clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound: " + clip.name + " at volume " + volume);
	}

	public class AudioClip : Object
	{
	}
}

// Stands in for the engine's services: Application (scenes, data folder), Time, Input, Camera, Physics, PlayerPrefs and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		internal static readonly List<(string name, Action build)> scenes = new List<(string name, Action build)>();
		internal static int pendingLevel = -1;

		public static int loadedLevel { get; internal set; }

		public static string loadedLevelName { get; internal set; }

		/// <summary>
		/// The folder named by GAME_DATA_PATH, else "data" under the current folder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Directory.GetCurrentDirectory(), "data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Adds a scene in build order; build makes its objects.
		/// </summary>
		public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

		// The switch happens at the next frame.
		public static void LoadLevel(int index) => pendingLevel = index;

		public static void LoadLevel(string name)
		{
			pendingLevel = scenes.FindIndex(s => s.name == name);
			if (pendingLevel < 0)
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}

		/// <summary>
		/// Only prints the link in this stub, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);

		/// <summary>
		/// Writes an empty file in this stub, unlike Unity, which saves an image of the screen.
		/// </summary>
		public static void CaptureScreenshot(string filename) => File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]);
	}

	public static class Time
	{
		public static float timeScale = 1;

		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		public static float unscaledTime { get; internal set; }
	}

	public static class Input
	{
		internal static bool tapped;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButtonDown(int button) => button == 0 && tapped;

		/// <summary>
		/// A tap at that screen point during the next frame.
		/// </summary>
		public static void Tap(Vector3 screenPosition)
		{
			tapped = true;
			mousePosition = screenPosition;
		}
	}

	/// <summary>
	/// Looks straight down: 100 screen pixels a world unit, the screen's centre (512, 384) under the camera.
	/// </summary>
	public class Camera : Behaviour
	{
		public static Camera main => Engine.Components().OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3((p.x - c.x) * 100 + 512, (p.z - c.z) * 100 + 384, c.y - p.y);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			var c = transform.position;
			return new Ray(new Vector3((s.x - 512) / 100 + c.x, c.y, (s.y - 384) / 100 + c.z), new Vector3(0, -1, 0));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Transform transform;
		public float distance;
	}

	public class SphereCollider : Component
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest active sphere the ray enters within maxDistance.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			// Only SphereColliders are hit in this stub, unlike Unity, which casts against every
			// kind of collider.
			foreach (var sphere in Engine.Components().OfType<SphereCollider>())
			{
				var toOrigin = ray.origin - (sphere.transform.position + sphere.center);
				float b = Vector3.Dot(toOrigin, ray.direction);
				float discriminant = b * b - Vector3.Dot(toOrigin, toOrigin) + sphere.radius * sphere.radius;
				if (discriminant < 0)
					continue;
				float distance = -b - (float)Math.Sqrt(discriminant);
				if (distance < 0 || distance > maxDistance || (hit && distance >= hitInfo.distance))
					continue;
				hit = true;
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, transform = sphere.transform, distance = distance };
			}
			return hit;
		}
	}

	/// <summary>
	/// Kept in PlayerPrefs.txt in persistentDataPath, written by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static string file;
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values()
		{
			var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (path != file)
			{
				file = path;
				values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			}
			return values;
		}

		public static int GetInt(string key, int defaultValue) => Values().TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

		public static void SetInt(string key, int value) => Values()[key] = value.ToString(CultureInfo.InvariantCulture);

		public static float GetFloat(string key, float defaultValue) => Values().TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

		public static void SetFloat(string key, float value) => Values()[key] = value.ToString(CultureInfo.InvariantCulture);

		/// <summary>
		/// Values reach the file only through Save in this stub; Unity also writes them when the
		/// application quits.
		/// </summary>
		public static void Save() => File.WriteAllLines(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), Values().Select(p => p.Key + "=" + p.Value));
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

		public static void LogError(object message) => Console.WriteLine("Error: " + message);

		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}

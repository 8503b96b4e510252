/*
 * Sets this object's AudioSource volume in Awake from the stored BGM or effects volume. Any type
 * other than BGM gets the effects volume.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(AudioSource))]
public class VolumeControl : MonoBehaviour 
{
	public AudioPlayerType type;
	
	void Awake ()
	{
		GameSettings settings = GameSettings.Instance();
		
		if (type == AudioPlayerType.BGM)
			SetVolume(settings.GetBGMVolume());
		else
			SetVolume(settings.GetEffectsVolume());
	}
	
	public void SetVolume(float volume)
	{
		GetComponent<AudioSource>().volume = volume;
	}
}

/*
 * Offers one method per sound effect, each playing its clip once through the AudioSource required
 * on this object. A clip left unassigned is skipped without error.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
	public AudioClip laser;
	public AudioClip plasma;
	public AudioClip explosion;
	public AudioClip movement;
	public AudioClip hit;
	
	public void PlayLaser(Vector3 position)
	{
		PlayClipOneShot(laser, position);
	}
	
	public void PlayPlasma(Vector3 position)
	{
		PlayClipOneShot(plasma, position);
	}
	
	public void PlayExplosion(Vector3 position)
	{
		PlayClipOneShot(explosion, position);
	}
	
	public void PlayMovement(Vector3 position)
	{
		PlayClipOneShot(movement, position);
	}
	
	public void PlayHit(Vector3 position)
	{
		PlayClipOneShot(hit, position);
	}
	
	void PlayClipOneShot(AudioClip clip, Vector3 position)
	{
		// PlayOneShot lets overlapping effects play without stopping each other.
		if(clip != null)
			GetComponent<AudioSource>().PlayOneShot(clip);
	}
}

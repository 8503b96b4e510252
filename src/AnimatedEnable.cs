/*
 * Each time the object is enabled, it shrinks to a tenth of full size and then grows back toward
 * full scale.
 */
using UnityEngine;

[System.Serializable]
public class AnimatedEnable : MonoBehaviour
{
	Vector3 velocity;
	float timeToAnimate;
	float startTime;
	
	public AnimatedEnable ()
	{
		velocity = Vector3.zero;
		timeToAnimate = 1.0f;
	}
	
	void OnEnable () 
	{
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		// Unscaled time keeps the animation running even when Time.timeScale is zero.
		startTime = Time.unscaledTime;
	}
	
	void Update() 
	{
		float fraction = (Time.unscaledTime - startTime) / timeToAnimate;
		transform.localScale = Vector3.Slerp(transform.localScale, Vector3.one, fraction);		
	}
}

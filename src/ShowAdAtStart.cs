/*
 * Shows a Unity ad once at startup, after an optional delay, if one is ready.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class ShowAdAtStart : MonoBehaviour {
	public float delay;

	IEnumerator Start() {
		// A zero or negative delay skips waiting.
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}

		ShowAd();
	}

	void ShowAd() {
		if (Advertisement.IsReady()) {
			Advertisement.Show();
		}
	}
}

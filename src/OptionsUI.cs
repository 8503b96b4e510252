/*
 * Mirrors the stored music and effects volumes in two checkboxes and writes each toggle back to
 * GameSettings. The settings are saved only when leaving through Back.
 */
using UnityEngine;

[System.Serializable]
public class OptionsUI : MonoBehaviour
{
	public UICheckbox musicBox;
	public UICheckbox effectsBox;
	
	public void Awake ()
	{
		// Callbacks are cleared here and set again at the end of Start, so setting the initial
		// isChecked values does not trigger the handlers and overwrite the stored volumes.
		musicBox.functionName = string.Empty;
		effectsBox.functionName = string.Empty;
	}
	
	public void Start ()
	{
		var settings = GameSettings.Instance();
		
		if (settings.GetBGMVolume() > 0)
			musicBox.isChecked = true;
		else
			musicBox.isChecked = false;
		
		if (settings.GetEffectsVolume() > 0)
			effectsBox.isChecked = true;
		else
			effectsBox.isChecked = false;
		
		musicBox.functionName = "MusicOnActivate";
		effectsBox.functionName = "EffectsOnActivate";
	}
	
	public void RatingAction ()
	{
		Application.OpenURL(Constants.RATE_APP_URL);
		GameSettings.Instance().SetRatingReceived();
	}
	
	public void BackAction ()
	{
		Debug.Log(GameSettings.Instance().GetBGMVolume() + " " + GameSettings.Instance().GetEffectsVolume());
		// This is the only place in this class where settings are saved.
		GameSettings.Instance().Save();
		Application.LoadLevel("Main");
	}
	
	public void MusicOnActivate (bool activated)
	{
		Debug.Log(activated);
		var settings = GameSettings.Instance();
		// Turning music on restores the default volume, not the previous one. Turning it off
		// stores 0, which Start reads back as unchecked.
		if (activated)
			settings.SetDefaultBGMVolume();		
		else
			settings.SetBGMVolume(0);
	}
	
	public void EffectsOnActivate (bool activated)
	{
		var settings = GameSettings.Instance();
		if (activated)
			settings.SetDefaultEffectsVolume();		
		else
			settings.SetEffectsVolume(0);
	}
}

/*
 * Changes scenes in two steps. The static methods store a caption and a target scene, then load
 * the "FakeLoader" scene. That scene's instance shows the caption and loads the stored target.
 */
using UnityEngine;

[System.Serializable]
public class FakeLoader : MonoBehaviour 
{
	[System.NonSerialized]
	static string loadingText = "Loading...";
	[System.NonSerialized]
	static string levelName = "Stage";
	
	public static void LoadStageWithText(string text)
	{
		// Static fields outlive the scene load, which is how the text and the target reach the new
		// instance's Start.
		loadingText = text;
		levelName = "Stage";
		
		Application.LoadLevel("FakeLoader");
	}
	
	public static void LoadTutorialWithText(string text)
	{
		loadingText = text;
		levelName = "Tutorial";
		
		TutorialManager.mode = TutorialMode.Movement;
		
		Application.LoadLevel("FakeLoader");
	}
	
	public UILabel loadingLabel;
	
	public void Start ()
	{
		loadingLabel.text = loadingText;
		LoadLevel();
	}
	
	public void LoadLevel ()
	{
		Application.LoadLevel(levelName);
	}
}

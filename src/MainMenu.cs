/*
 * Runs the main menu. It shows the best result, types out the story text one character at a time,
 * and counts launches. Every ASK_FOR_RATING_AFTER runs it shows a native rating alert, whose
 * dismissal handler is subscribed in Start and removed in OnDestroy. The remaining actions switch
 * scenes or start a game through FakeLoader.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MainMenu : MonoBehaviour
{
	public UILabel bestScoreLabel;
	public UILabel storyLabel;
	[HeaderAttribute("Should have a placeholder {0} for the level number")]
	[TextArea(5,10)]
	public string story;
	
	public void Start ()
	{
		// A best sector of zero means no run has been recorded, so the label is left blank.
		if (ScoreManager.BestSector() > 0)
			bestScoreLabel.text = string.Format("Best: Sector {0}, {1}", ScoreManager.BestSector(), ScoreManager.BestScore());
		else
			bestScoreLabel.text = string.Empty;
		
		StartCoroutine(StartDisplayingStory());
		
		// The handler is subscribed before the alert can be shown so the dismissal reaches it.
		// OnDestroy removes it so a destroyed menu is not called.
		EasyAlert.alertDismissedEvent += AlertDismissed;
		// The count is raised before the check, so with ASK_FOR_RATING_AFTER at 5 the prompt
		// appears on runs 5, 10, 15 and so on.
		GameSettings.Instance().IncrementRunCount();
		Debug.Log("Run Count: " + GameSettings.Instance().GetRunCount());
		DisplayRatingAlertIfReqd();
	}
	
	IEnumerator StartDisplayingStory ()
	{
		storyLabel.text = string.Empty;
		// Overwrites the story field itself, so after this runs the {0} placeholder is gone from
		// the instance.
		story = string.Format(story, Constants.FINAL_LEVEL_NUMBER);
		foreach (char c in story.ToCharArray())
		{
			// Appends one character every 0.03 seconds, so a 100-character story takes about 3
			// seconds.
			storyLabel.text = string.Format("{0}{1}", storyLabel.text, c);
			yield return new WaitForSeconds(0.03f);
		}
	}
	
	void DisplayRatingAlertIfReqd ()
	{
		var settings = GameSettings.Instance();
		if (settings.IsRatingReceived() == false)
		{
			if(settings.GetRunCount() % Constants.ASK_FOR_RATING_AFTER == 0)
			{
				Debug.Log("Asking user to rate the game");
				EasyAlert.ShowNativeAlert(0, AlertStyle.Classic, "Having fun?", "Please rate Assault Vector on the App Store & help us rise up the charts.", "Sure!", new string[]{"Not now", "Don't ask me again"});
			}
		}
	}
	
	public virtual void AlertDismissed(int alertTag, int buttonIndex, string string0, string string1)
	{
    	Debug.Log("Alert dismissed with index : " + buttonIndex);
		if(buttonIndex == 0)
		{
			// Rate this app!
			Application.OpenURL(Constants.RATE_APP_URL);
			GameSettings.Instance().SetRatingReceived();
		}
		else if(buttonIndex == 1)
		{
			// Nothing!
			return;
		}
		else
		{
			// Don't ask me!
			GameSettings.Instance().SetRatingReceived();
		}
	}
	
	public void OnDestroy ()
	{
		EasyAlert.alertDismissedEvent -= AlertDismissed;
	}
	
	public void AboutAction ()
	{
		Application.LoadLevel("About");
	}
	
	public void NewGameAction ()
	{
		// Game data is reset before the level number is read, so the loading text shows the fresh
		// starting sector.
		StateManager.Instance().ResetGameData();
		FakeLoader.LoadStageWithText(string.Format("Entering Sector {0}...", StateManager.Instance().CurrentLevelNumber()));
	}
	
	public void TutorialAction ()
	{
		FakeLoader.LoadTutorialWithText("Loading Tutorial...");
	}
	
	public void OptionsAction ()
	{
		Application.LoadLevel("Options");
	}
	
	public void GCAction ()
	{
		ScoreManager.ShowLeaderboardUI();
	}
}

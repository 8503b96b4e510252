/*
 * Controls the in-stage HUD and menus. Button handlers forward to the GameManager found in Start.
 * The public Update and Show methods take the counts they display as arguments. Panels are
 * exclusive: each Show method hides every panel, and usually the gameplay HUD, before turning one
 * panel on. The player-killed and upgrade panels are coroutines that wait menuDisplayGap seconds
 * before appearing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StageUI : MonoBehaviour
{
	public UILabel sectorLabel;
	
	public UILabel statusLabel;
	public UISprite statusBG;
	
	public UILabel healthLabel;
	public UISlider healthBar;
	
	public GameObject jumpButton;
	public GameObject megaAttackButton;
	public GameObject pauseButton;
	
	public UILabel jumpAmmoLabel;
	public UILabel megaAttackAmmoLabel;
	
	public GameObject pauseMenu;
	public GameObject stageCompleteMenu;
	public GameObject gameOverMenu;
	
	public GameObject cubeCollectedMenu;
	
	public GameObject upgradesMenu;
	public UILabel upgradeJumpLabel;
	public UILabel upgradeCannonLabel;
	
	/// <summary>
	/// Label colors for the mode buttons: normal when available, selected for the active mode,
	/// unavailable when ammo is zero.
	/// </summary>
	public Color normalColor = Color.white;
	public Color selectedColor = Color.green;
	public Color unavailableColor = Color.red;
	
	GameManager manager;
	/// <summary>
	/// Seconds the coroutine panels wait before they become active.
	/// </summary>
	float menuDisplayGap = 1.5f;
	
	public void Start ()
	{
		// Found once. Every action handler goes through it, so a scene without a GameManager
		// leaves it null.
		manager = (GameManager)FindObjectOfType(typeof(GameManager));
		// HidePauseMenu turns the HUD on and HideAllMenu closes all panels, so the stage starts
		// with the controls visible and no panel open.
		HidePauseMenu();
		HideAllMenu();
		
		sectorLabel.text = "Sector " + StateManager.Instance().CurrentLevelNumber();
		// The final sector gets a suffix by comparing the current level with FINAL_LEVEL_NUMBER.
		if (StateManager.Instance().CurrentLevelNumber() == Constants.FINAL_LEVEL_NUMBER)
			sectorLabel.text += " (D.S.O.C.)";
	}
	
	public void PauseAction ()
	{
		manager.PauseGame();
	}
	
	public void ResumeAction ()
	{
		manager.ResumeGame();
	}
	
	public void ExitGameAction ()
	{
		// Exiting from pause shows the score panel rather than going straight to the main menu.
		ShowMenuForPlayerInitiatedExit();
	}
	
	public void ReturnToMenuAction ()
	{
		manager.ExitCurrentGame();
	}
	
	public void NextStageAction ()
	{
		manager.LoadNextStage();
	}
	
	public void PlayAgainAction ()
	{
		manager.RestartGameFromBeginning();
	}
	
	public void FBAction ()
	{
		if(EasySocial.CanPostToTwitter())
		{
			var filename = "SS";
			// The screenshot uses the fixed name "SS", so each share reuses the same file.
			// EasySocial turns the name into a full path.
			Application.CaptureScreenshot(filename);
			var path = EasySocial.CompletePathForScreenshot(filename);
			// The message template takes the total score as {0} and the sector number as {1}.
			var msg = string.Format(Constants.FB_POST_TEXT, 
									StateManager.Instance().ScoreInfo().TotalScore(), 
									StateManager.Instance().CurrentLevelNumber());
			Debug.Log("Posting to facebook: " + msg);
			EasySocial.PostToFacebook(msg, path, Constants.APP_URL);
		}
		else
		{
			Debug.Log("Cannot post to fb. Check device settings");
			EasyAlert.ShowNativeAlert(0, AlertStyle.Classic, "Oops!", "Not signed in to Facebook.\nSign in using Settings app -> Facebook.", "OK", null);
		}
	}
	
	public void TwitterAction ()
	{
		if(EasySocial.CanPostToTwitter())
		{
			var filename = "SS";
			Application.CaptureScreenshot(filename);
			var path = EasySocial.CompletePathForScreenshot(filename);
			var msg = string.Format(Constants.TWEET_TEXT, StateManager.Instance().ScoreInfo().TotalScore());
			Debug.Log("Posting to twitter: " + msg);
			EasySocial.PostToTwitter(msg, path, Constants.APP_URL);
		}
		else
		{
			Debug.Log("Cannot post to twitter. Check device settings");
			EasyAlert.ShowNativeAlert(0, AlertStyle.Classic, "Oops!", "Not signed in to Twitter.\nSign in using Settings app -> Twitter.", "OK", null);
		}
	}
	
	public void ContinueFightingAction ()
	{
		manager.LoadNextStage();
	}
	
	public void ReturnToBaseAction ()
	{
		ShowMenuForDataCubeCollectedExit();
	}
	
	public void JumpAction ()
	{
		// Pressing the active mode's button again returns to normal mode; otherwise it switches
		// into jump mode.
		if(manager.playerMode == PlayerMode.Jump)
			manager.PrepareNormalMode();
		else
			manager.PrepareJumpMode();
	}
	
	public void MegaAttackAction ()
	{
		if(manager.playerMode == PlayerMode.MegaAttack)
			manager.PrepareNormalMode();
		else
			manager.PrepareMegaAttackMode();
	}
	
	public void RepairShipAction ()
	{
		// Each upgrade action applies its upgrade and then advances at once, so this menu grants
		// one upgrade per visit.
		manager.RepairShip();
		manager.LoadNextStage();
	}
	
	public void IncreaseArmorAction ()
	{
		manager.IncreaseArmor();
		manager.LoadNextStage();
	}
	
	public void IncreaseJumpRangeAction ()
	{
		manager.IncreaseJumpRange();
		manager.LoadNextStage();
	}
	
	public void IncreaseMegaAttackRangeAction ()
	{
		manager.IncreaseMegaAttackRange();
		manager.LoadNextStage();
	}
	
	void UpdateStatusMessage (string msg)
	{
		statusLabel.text = msg;
		// An empty message hides the background strip, so no status box shows when there is no
		// status.
		if (msg.Length > 0)
			statusBG.gameObject.SetActive(true);
		else
			statusBG.gameObject.SetActive(false);
	}
	
	public void UpdateJumpAmmoLabel (int current, int max)
	{
		jumpAmmoLabel.text = string.Format("({0}/{1})", current, max);
		// Only zero ammo recolors the button here. Setting the color back to normal is left to the
		// Show…State methods.
		if (current == 0)
			ColorChildLabels(jumpButton, unavailableColor);
	}
	
	public void UpdateMegaAttackAmmoLabel (int current, int max)
	{
		megaAttackAmmoLabel.text = string.Format("({0}/{1})", current, max);
		if(current == 0)
			ColorChildLabels(megaAttackButton, unavailableColor);
	}
	
	public void UpdateHealthLabel (int current, int max)
	{
		healthLabel.text = string.Format("Health {0}/{1}", current, max);
		// Converting to float before dividing avoids integer division. For example, 3 of 4 gives
		// 0.75 rather than 0.
		healthBar.sliderValue = System.Convert.ToSingle(current) / max;
	}
	
	public void ShowJumpState (int megaAttackCurrent)
	{
		// Jump is marked as selected, and the mega attack button is colored by its remaining ammo.
		UpdateStatusMessage("Hyper jump activated!");
		ColorChildLabels(jumpButton, selectedColor);
		if(megaAttackCurrent > 0)
			ColorChildLabels(megaAttackButton, normalColor);
		else
			ColorChildLabels(megaAttackButton, unavailableColor);
	}
	
	public void ShowNormalState (int jumpCurrent, int megaAttackCurrent)
	{
		UpdateStatusMessage(string.Empty);
		// Turns back on the buttons that ShowAIState hid.
		jumpButton.SetActive(true);
		megaAttackButton.SetActive(true);
		if(jumpCurrent > 0)
			ColorChildLabels(jumpButton, normalColor);
		else
			ColorChildLabels(jumpButton, unavailableColor);
		if(megaAttackCurrent > 0)
			ColorChildLabels(megaAttackButton, normalColor);
		else
			ColorChildLabels(megaAttackButton, unavailableColor);
	}
	
	public void ShowMegaAttackState (int jumpCurrent)
	{
		UpdateStatusMessage("Neutron Cannon activated!");
		if(jumpCurrent > 0)
			ColorChildLabels(jumpButton, normalColor);
		else
			ColorChildLabels(jumpButton, unavailableColor);
		ColorChildLabels(megaAttackButton, selectedColor);
	}
	
	public void ShowAIState ()
	{
		UpdateStatusMessage("Enemy is thinking!");
		// Both mode buttons are hidden while the enemy acts, so the player cannot switch modes.
		jumpButton.SetActive(false);
		megaAttackButton.SetActive(false);
	}
	
	void ColorChildLabels(GameObject go, Color color)
	{
		// Iterating a Transform visits only direct children, so labels nested deeper keep their
		// color.
		foreach (Transform t in go.transform)
		{
			if (t.GetComponent(typeof(UILabel)) != null)
				t.GetComponent<UILabel>().color = color;
		}
	}
	
	/// <summary>
	/// Covers the status background too, which UpdateStatusMessage may hide again later.
	/// </summary>
	void ShowAllGameplayButtons (bool show)
	{
		jumpButton.SetActive(show);
		megaAttackButton.SetActive(show);
		pauseButton.SetActive(show);
		sectorLabel.gameObject.SetActive(show);
		healthLabel.gameObject.SetActive(show);
		healthBar.gameObject.SetActive(show);
		statusLabel.gameObject.SetActive(show);
		statusBG.gameObject.SetActive(show);
	}
	
	void HideAllMenu ()
	{
		pauseMenu.SetActive(false);
		stageCompleteMenu.SetActive(false);
		cubeCollectedMenu.SetActive(false);
		gameOverMenu.SetActive(false);
		upgradesMenu.SetActive(false);
	}
	
	public void ShowPauseMenu ()
	{
		ShowAllGameplayButtons(false);
		// Ends the same way as the other Show methods: HUD off, all panels off, then the pause
		// panel on.
		HideAllMenu();
		pauseMenu.SetActive(true);
	}
	
	public void HidePauseMenu ()
	{
		ShowAllGameplayButtons(true);
		// Closes only the pause panel; any other panel is left as it is.
		pauseMenu.SetActive(false);
	}
	
	public void ShowStageCompleteMenu ()
	{
		HideAllMenu();
		ShowAllGameplayButtons(false);
		stageCompleteMenu.SetActive(true);
	}
	
	public void ShowCubeCollectedMenu()
	{
		HideAllMenu();
		ShowAllGameplayButtons(false);
		cubeCollectedMenu.SetActive(true);
	}
	
	public IEnumerator ShowPlayerKilledMenu ()
	{
		HideAllMenu();
		ShowAllGameplayButtons(false);
		((GameOverMenu)gameOverMenu.GetComponent(typeof(GameOverMenu))).ConfigureForPlayerKilled();
		yield return new WaitForSeconds(menuDisplayGap);
		gameOverMenu.SetActive(true);
	}
	
	public void ShowMenuForPlayerInitiatedExit ()
	{
		HideAllMenu();
		ShowAllGameplayButtons(false);
		((GameOverMenu)gameOverMenu.GetComponent(typeof(GameOverMenu))).ConfigureForPlayerInitiatedExit();
		// Unlike the player-killed path, there is no delay; the panel appears at once.
		gameOverMenu.SetActive(true);
	}
	
	public void ShowMenuForDataCubeCollectedExit ()
	{
		HideAllMenu();
		ShowAllGameplayButtons(false);
		((GameOverMenu)gameOverMenu.GetComponent(typeof(GameOverMenu))).ConfigureForDataCubeExit();
		gameOverMenu.SetActive(true);
	}
	
	public IEnumerator ShowUpgradesMenu (int currentJump, int maxJump, int currentCannon, int maxCannon)
	{
		HideAllMenu();
		ShowAllGameplayButtons(false);
		// Health is turned back on after the HUD is hidden, so the upgrade screen still shows it.
		healthLabel.gameObject.SetActive(true);
		healthBar.gameObject.SetActive(true);
		// With 3 of 3 the label shows "Maxed Out!". With 2 of 3 it shows "Current: 2, Max: 3".
		if (currentJump == maxJump)
			upgradeJumpLabel.text = "Maxed Out!";
		else
			upgradeJumpLabel.text = string.Format("Current: {0}, Max: {1}", currentJump, maxJump);
		
		if (currentCannon == maxCannon)
			upgradeCannonLabel.text = "Maxed Out!";
		else
			upgradeCannonLabel.text = string.Format("Current: {0}, Max: {1}", currentCannon, maxCannon);
		
		yield return new WaitForSeconds(menuDisplayGap);
		upgradesMenu.SetActive(true);
	}
}

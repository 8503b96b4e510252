/*
 * Runs the tutorial's on-screen controls. Button handlers forward pause, resume, exit, jump and
 * cannon presses to the TutorialManager found in Start. The manager calls back the Update and Show
 * methods to fill labels, recolour buttons and show the alert or pause menu. Button colours mark
 * the state: selected, normal or unavailable.
 */
using UnityEngine;

[System.Serializable]
public class TutorialUI : MonoBehaviour
{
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
	
	public GameObject alertPanel;
	public UILabel alertLabel;
	public UILabel alertButtonLabel;
	
	public Color normalColor = Color.white;
	public Color selectedColor = Color.green;
	public Color unavailableColor = Color.red;
	
	/// <summary>
	/// Found in Start; a handler called before Start would find it null.
	/// </summary>
	TutorialManager manager;
	/// <summary>
	/// Stored by ShowAlert and passed back to the manager when the alert is dismissed.
	/// </summary>
	int alertTag;
	
	public void Start ()
	{
		manager = (TutorialManager)FindObjectOfType(typeof(TutorialManager));
		// The scene opens with the HUD shown and the pause menu hidden.
		HidePauseMenu();
	}
	
	public void PauseAction ()
	{
		manager.PauseGame();
	}
	
	public void ResumeAction ()
	{
		manager.ResumeGame();
	}
	
	public void ExitTutorialAction ()
	{
		manager.ExitTutorial();
	}
	
	public void JumpAction ()
	{
		// Pressing the active mode's button again returns to Normal.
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
	
	/// <summary>
	/// The alert's button: the game resumes before the manager hears which alert it was.
	/// </summary>
	public void DismissAlertAction ()
	{
		alertPanel.SetActive(false);
		manager.ResumeGame();
		manager.AlertDismissed(alertTag);
	}
	
	public void ShowAlert (string text, string dismissText, int alertTag)
	{
		alertLabel.text = text;
		alertButtonLabel.text = dismissText;
		this.alertTag = alertTag;
		alertPanel.SetActive(true);
	}
	
	void UpdateStatusMessage (string msg)
	{
		statusLabel.text = msg;
		// An empty message also hides the background.
		if (msg.Length > 0)
			statusBG.gameObject.SetActive(true);
		else
			statusBG.gameObject.SetActive(false);
	}
	
	public void UpdateJumpAmmoLabel (int current, int max)
	{
		jumpAmmoLabel.text = string.Format("({0}/{1})", current, max);
		// Only zero changes the colour here; ShowNormalState restores normal colours.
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
		// Converting to float keeps the fraction: 3 of 5 gives 0.6.
		healthBar.sliderValue = System.Convert.ToSingle(current) / max;
	}
	
	public void ShowJumpState (int megaAttackCurrent)
	{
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
		// Re-enables the buttons that ShowAIState hides.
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
		// During the AI's turn the jump and cannon buttons disappear, but pause stays.
		jumpButton.SetActive(false);
		megaAttackButton.SetActive(false);
	}
	
	void ColorChildLabels(GameObject go, Color color)
	{
		// Only direct children are searched, which reaches both the handler label and the ammo
		// label that Scenes puts under a button.
		foreach (Transform t in go.transform)
		{
			if (t.GetComponent(typeof(UILabel)) != null)
				t.GetComponent<UILabel>().color = color;
		}
	}
	
	void ShowAllGameplayButtons (bool show)
	{
		jumpButton.SetActive(show);
		megaAttackButton.SetActive(show);
		// Pause is included here, unlike in ShowAIState.
		pauseButton.SetActive(show);
		healthLabel.gameObject.SetActive(show);
		healthBar.gameObject.SetActive(show);
		statusLabel.gameObject.SetActive(show);
		statusBG.gameObject.SetActive(show);
	}
	
	public void ShowPauseMenu ()
	{
		ShowAllGameplayButtons(false);
		pauseMenu.SetActive(true);
	}
	
	public void HidePauseMenu ()
	{
		ShowAllGameplayButtons(true);
		pauseMenu.SetActive(false);
	}
}

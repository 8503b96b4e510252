/*
 * Fills the end-of-run score panel from StateManager's score info, saves the score, and enables
 * the play-again and exit buttons. The three Configure methods differ only in the title text, and
 * each runs RefreshLabelsAndSaveScore once. Start hides the social buttons, and nothing in this
 * class turns them back on.
 */
using ZendaTro;
using UnityEngine;

[System.Serializable]
public class GameOverMenu : MonoBehaviour 
{
	public UILabel titleLabel;
	public UILabel soldierCount;
	public UILabel bomberCount;
	public UILabel sniperCount;
	public UILabel soldierTotal;
	public UILabel bomberTotal;
	public UILabel sniperTotal;
	public UILabel superSoldierCount;
	public UILabel heavyCount;
	public UILabel superSoldierTotal;
	public UILabel heavyTotal;
	public UILabel dataCubeTotal;
	public UILabel sectorBonus;
	public UILabel totalScore;
	public GameObject playAgainButton;
	public GameObject exitToMenuButton;
	public GameObject[] socialButtons;
	
	public void Start ()
	{
		foreach(GameObject go in socialButtons)
		{
			go.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reads the score info once and writes a count label and a total label for each enemy kind.
	/// Saving comes after the labels, so every call saves the score again.
	/// </summary>
	public void RefreshLabelsAndSaveScore ()
	{
		var state = StateManager.Instance();
		var scoreInfo = state.ScoreInfo();
		soldierCount.text = string.Format("x {0} =", scoreInfo.soldierCount);
		soldierTotal.text = string.Format("{0}", scoreInfo.SoldierScore());
		bomberCount.text = string.Format("x {0} =", scoreInfo.bomberCount);
		bomberTotal.text = string.Format("{0}", scoreInfo.BomberScore());
		sniperCount.text = string.Format("x {0} =", scoreInfo.sniperCount);
		sniperTotal.text = string.Format("{0}", scoreInfo.SniperScore());
		superSoldierCount.text = string.Format("x {0} =", scoreInfo.superSoldierCount);
		superSoldierTotal.text = string.Format("{0}", scoreInfo.SuperSoldierScore());
		heavyCount.text = string.Format("x {0} =", scoreInfo.heavyCount);
		heavyTotal.text = string.Format("{0}", scoreInfo.HeavyScore());
		dataCubeTotal.text = string.Format("{0}", scoreInfo.DataCubeScore());
		// The sector bonus is the sum of the two clear scores. For example, a stage-clear score of
		// 500 plus an all-enemies-clear score of 200 shows 700.
		sectorBonus.text = string.Format("{0}", scoreInfo.StageClearScore() + scoreInfo.AllEnemiesClearScore());
		// Concatenating with an empty string turns the numeric total into label text.
		totalScore.text = string.Empty + scoreInfo.TotalScore();
	
		ScoreManager.SaveScoreAndUpdateGC();
	}
	
	public void ConfigureForPlayerKilled ()
	{
		var state = StateManager.Instance();
		// The "\n" puts the reason on a second line under the sector number.
		titleLabel.text = string.Format("Sector {0}\nYour ship has been pulverized!", state.CurrentLevelNumber());
		RefreshLabelsAndSaveScore();
		
		playAgainButton.SetActive(true);
		exitToMenuButton.SetActive(true);
	}
	
	public void ConfigureForDataCubeExit ()
	{
		var state = StateManager.Instance();
		titleLabel.text = string.Format("Sector {0}\nD.S.O.C. activated!", state.CurrentLevelNumber());
		RefreshLabelsAndSaveScore();

		playAgainButton.SetActive(true);
		exitToMenuButton.SetActive(true);
	}
	
	public void ConfigureForPlayerInitiatedExit ()
	{
		var state = StateManager.Instance();
		titleLabel.text = string.Format("Sector {0}", state.CurrentLevelNumber());
		RefreshLabelsAndSaveScore();
		
		playAgainButton.SetActive(true);
		exitToMenuButton.SetActive(true);
	}
}

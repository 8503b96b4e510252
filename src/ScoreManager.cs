/*
 * Static helpers that keep a local best score in PlayerPrefs and report scores and achievements
 * through Unity's Social API to Game Center. AuthenticateWithServer should run first. Each report
 * method sends only when the local user is authenticated; otherwise it logs a warning.
 * SaveScoreAndUpdateGC reads the current score and level from the StateManager singleton.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using ZendaTro;

[System.Serializable]
public class ScoreManager
{
	[System.NonSerialized]
	private static string BEST_SCORE_KEY = "BEST_SCORE_KEY";
	[System.NonSerialized]
	private static string BEST_SECTOR_KEY = "BEST_SECTOR_KEY";
	
	public static void AuthenticateWithServer() 
	{
		// Asks Game Center to show its own banner whenever an achievement completes.
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		// The callback runs later, once authentication has succeeded or failed.
		Social.localUser.Authenticate (success => AuthenticateUserCallback(success));
	}
	
	internal static void AuthenticateUserCallback (bool success)
	{
		if (success) {
			Debug.Log ("Authentication successful");
			string userInfo = "Username: " + Social.localUser.userName +
				"\nUser ID: " + Social.localUser.id +
					"\nIsUnderage: " + Social.localUser.underage;
			Debug.Log (userInfo);	
	
			//report first update achievement upon authorization
			if (Constants.VERSION_NUMBER == "1.1") 
			{
				ReportAchievement ("com.zendatro.assaultVector.update1.1");
			}
		} else
			Debug.Log ("Authentication failed");
	}
	
	public static void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}
	
	public static void SaveScoreAndUpdateGC()
	{
		ScoreInfo scoreInfo = StateManager.Instance().ScoreInfo();
		int currentLevelNumber = StateManager.Instance().CurrentLevelNumber();
		
		// first, save them locally IF higher than best score
		int playerScore = scoreInfo.TotalScore();
		
		// Only a strictly higher score replaces the stored one, and the best sector is saved with
		// it. The sector is therefore the level reached in the best-scoring run, not the highest
		// level ever reached.
		if(playerScore > BestScore())
		{
			PlayerPrefs.SetInt(BEST_SCORE_KEY, playerScore);
			PlayerPrefs.SetInt(BEST_SECTOR_KEY, currentLevelNumber);
			PlayerPrefs.Save();
		}
		
		// then report to Game Center
		ReportScore(scoreInfo.TotalScore(), "com.zendatro.assaultVector.topScores.1.1");
		ReportScore(currentLevelNumber, "com.zendatro.assaultVector.sectors.1.1");
		
		// report achievements
		if(StateManager.Instance().CurrentLevelNumber() <= 5)
			ReportAchievement("com.zendatro.assaultVector.rookie");
	}
	
	public static int BestScore()
	{
		// Returns 0 when nothing has been saved yet, so any first positive score becomes the best.
		return PlayerPrefs.GetInt(BEST_SCORE_KEY, 0);
	}
	
	public static int BestSector()
	{
		return PlayerPrefs.GetInt(BEST_SECTOR_KEY, 0);
	}
	
	public static void ReportScore(long score, string leaderboardID)
	{
		Debug.Log ("Reporting score " + score + " on leaderboard " + leaderboardID);

		if (Social.localUser.authenticated)
		{
			Social.ReportScore (score, leaderboardID, success =>
				{
					Debug.Log(success ? "Reported score successfully" : "Failed to report score");
				});
		}
		else
			Debug.LogWarning("Must authenticate user to report score.");
	}
	
	public static void ReportAchievement(string achievementID)
	{
		// 100 is full completion, because ReportProgress takes a percentage.
		ReportAchievement(achievementID, 100);
	}
	
	public static void ReportAchievement(string achievementID, int progress)
	{
		Debug.Log ("Reporting achievement: " + achievementID);
		
		if (Social.localUser.authenticated)
		{
			// The int progress is widened to the double that ReportProgress expects.
			Social.ReportProgress (achievementID, progress, result =>
				{
					Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
				});
		}
		else
			Debug.LogWarning("Must authenticate user to report achievement.");
	}
}

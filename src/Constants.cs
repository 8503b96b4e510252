/*
 * Shared constants: message and link format strings with {0} and {1} placeholders, the tag that
 * Scenes.Board gives the manager object and that the animations search for, and integer limits and
 * thresholds.
 */
using UnityEngine;

[System.Serializable]
public static class Constants
{
	public const string VERSION_NUMBER = "1.1";
	public const string EMAIL_URL = "mailto:support@example.com?subject=Feedback%20for%20version%20{0}";
	public const string WEB_URL = "https://www.example.com";
	public const string APP_URL = "https://www.example.com/app";
	public const string RATE_APP_URL = "https://www.example.com/app/rate";
	public const string FB_POST_TEXT = "I scored {0} points and reached Sector {1}!";
	public const string TWEET_TEXT = "I scored {0} points!";
	public const int FINAL_LEVEL_NUMBER = 25;
	public const int ASK_FOR_RATING_AFTER = 5;
	public const string MANAGER_TAG = "Manager";
	public const int HEAVY_MIN_SECTOR = 5;
	public const int SUPER_SOLDIER_MIN_SECTOR = 10;
	public const int MAX_JUMP_RANGE = 5;
	public const int MAX_CANNON_RANGE = 5;
}

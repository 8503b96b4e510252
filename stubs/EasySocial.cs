// Stands in for the EasySocial phone plug-in: posting to Twitter and Facebook.
using System;
using System.IO;
using UnityEngine;

public static class EasySocial
{
	/// <summary>
	/// True when SOCIAL_ACCOUNT names a signed-in account.
	/// </summary>
	public static bool CanPostToTwitter() => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SOCIAL_ACCOUNT"));

	public static string CompletePathForScreenshot(string filename) => Path.Combine(Application.persistentDataPath, filename);

	public static void PostToTwitter(string message, string imagePath, string url) => Console.WriteLine("Twitter post: " + message + " " + url + " (image " + imagePath + ")");

	public static void PostToFacebook(string message, string imagePath, string url) => Console.WriteLine("Facebook post: " + message + " " + url + " (image " + imagePath + ")");
}

// Stands in for the engine's sign-in service: Social, UnityEngine.SocialPlatforms and its GameCenter platform.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		public bool authenticated { get; private set; }

		public string userName => "Player";

		public string id => "local";

		public bool underage => false;

		/// <summary>
		/// Signs the local player in and calls back true.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			// Sign-in always succeeds at once in this stub, unlike Unity, whose result depends on
			// the platform.
			authenticated = true;
			callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which switches the Game Center banner.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static LocalUser localUser { get; private set; } = new LocalUser();

		/// <summary>
		/// Each leaderboard's best score.
		/// </summary>
		public static Dictionary<string, long> ReportedScores { get; } = new Dictionary<string, long>();

		/// <summary>
		/// Each achievement's highest progress.
		/// </summary>
		public static Dictionary<string, double> ReportedProgress { get; } = new Dictionary<string, double>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated && (!ReportedScores.TryGetValue(board, out var best) || score > best))
				ReportedScores[board] = score;
			callback(localUser.authenticated);
		}

		public static void ReportProgress(string achievement, double progress, Action<bool> callback)
		{
			if (localUser.authenticated && (!ReportedProgress.TryGetValue(achievement, out var best) || progress > best))
				ReportedProgress[achievement] = progress;
			callback(localUser.authenticated);
		}

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("Leaderboards:");
			foreach (var score in ReportedScores)
				Console.WriteLine(score.Key + ": " + score.Value);
		}

		internal static void Reset()
		{
			localUser = new LocalUser();
			ReportedScores.Clear();
			ReportedProgress.Clear();
		}
	}
}

// Stand-in for the engine's social API (sign-in, scores, achievements) and the game-service platform sign-out.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Records reported scores and achievement progress for the local user.</summary>
	public static class Social
	{
		static LocalUser user = new LocalUser();

		/// <summary>Latest score reported per leaderboard.</summary>
		public static OrderedDictionary<string, long> reportedScores = new OrderedDictionary<string, long>();
		/// <summary>Latest progress reported per achievement, in first-report order.</summary>
		public static OrderedDictionary<string, double> reportedProgress = new OrderedDictionary<string, double>();

		public static LocalUser localUser
		{
			get { return user; }
		}

		public static void ReportScore(long score, string leaderboardID, Action<bool> callback)
		{
			reportedScores[leaderboardID] = score;
			Debug.Log("[social] score " + score + " reported to " + leaderboardID);
			if (callback != null)
			{
				callback(true);
			}
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			reportedProgress[achievementID] = progress;
			Debug.Log("[social] achievement " + achievementID + " progress " + progress);
			if (callback != null)
			{
				callback(true);
			}
		}

		public static void ShowAchievementsUI()
		{
			Print("achievements", reportedProgress, "%");
		}

		public static void ShowLeaderboardUI()
		{
			Print("leaderboards", reportedScores, "");
		}

		static void Print<T>(string what, OrderedDictionary<string, T> reported, string unit)
		{
			Debug.Log("[social] " + what + ":" + (reported.Count == 0 ? " none reported" : ""));
			foreach (KeyValuePair<string, T> entry in reported)
			{
				Debug.Log("[social]   " + entry.Key + " " + entry.Value + unit);
			}
		}
	}

	/// <summary>The signed-in player of this device.</summary>
	public class LocalUser
	{
		internal LocalUser()
		{
		}

		public bool authenticated { get; private set; }

		/// <summary>Signs the user in and reports success to the callback.</summary>
		public void Authenticate(Action<bool> callback)
		{
			if (!authenticated)
			{
				authenticated = true;
				Debug.Log("[social] local user signed in");
			}
			if (callback != null)
			{
				callback(true);
			}
		}

		internal void SignOut()
		{
			if (authenticated)
			{
				authenticated = false;
				Debug.Log("[social] local user signed out");
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		PlayGamesPlatform()
		{
		}

		public static PlayGamesPlatform Instance
		{
			get { return instance; }
		}

		public void SignOut()
		{
			UnityEngine.Social.localUser.SignOut();
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	// Only here so the namespace the game imports exists.
	public class Invitation
	{
	}
}

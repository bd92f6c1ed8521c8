// Stand-in for Prime31's Play Game Services plugin: not signed in unless a test calls StandInSignIn; submitted scores and achievement calls are recorded in StandInRecorded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public enum GPGToastPlacement { Top, Bottom, Center }

	public class GPGPlayerInfo
	{
		public string playerId;
		public string name;
	}

	public class GPGAchievementMetadata
	{
		public string achievementId;
		public int completedSteps;
		public int numberOfSteps;
	}

	/// <summary>A new listener hears the plugin's silent sign-in answer at once: signed in or not.</summary>
	public class GPGManager
	{
		static Action<string> succeeded, failed;

		public static event Action<string> authenticationSucceededEvent
		{
			add { succeeded += value; if (PlayGameServices.isSignedIn()) value(PlayGameServices.getLocalPlayerInfo().playerId); }
			remove { succeeded -= value; }
		}

		public static event Action<string> authenticationFailedEvent
		{
			add { failed += value; if (!PlayGameServices.isSignedIn()) value("not signed in"); }
			remove { failed -= value; }
		}

		internal static void AuthenticationSucceeded(string id) { if (succeeded != null) succeeded(id); }
		internal static void AuthenticationFailed(string error) { if (failed != null) failed(error); }
	}

	public static class PlayGameServices
	{
		/// <summary>Calls that would reach Google, e.g. "submitScore GOALS 12", "incrementAchievement ID 2", "unlockAchievement ID".</summary>
		public static readonly List<string> StandInRecorded = new List<string>();

		public static void enableDebugLog(bool shouldEnable) { }
		public static void setAchievementToastSettings(GPGToastPlacement placement, int offset) { }
		public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset) { }

		static string playerId;
		static List<GPGAchievementMetadata> achievements = new List<GPGAchievementMetadata>();

		/// <summary>Test hook: signs in as playerId with the game's achievements as Google keeps them (a null id signs out).</summary>
		public static void StandInSignIn(string id, List<GPGAchievementMetadata> achievementMetadata)
		{
			playerId = id;
			achievements = achievementMetadata ?? new List<GPGAchievementMetadata>();
			if (id != null) GPGManager.AuthenticationSucceeded(id);
		}

		public static bool isSignedIn() { return playerId != null; }

		/// <summary>Raises authenticationFailedEvent at once.</summary>
		public static void authenticate()
		{
			Debug.Log("[PlayGameServices] authenticate: not signed in");
			GPGManager.AuthenticationFailed("not signed in");
		}

		public static GPGPlayerInfo getLocalPlayerInfo() { return new GPGPlayerInfo { playerId = playerId }; }

		public static List<GPGAchievementMetadata> getAllAchievementMetadata() { return new List<GPGAchievementMetadata>(isSignedIn() ? achievements : new List<GPGAchievementMetadata>()); }

		public static void submitScore(string leaderboardId, long score) { Record("submitScore " + leaderboardId + " " + score); }

		public static void incrementAchievement(string achievementId, int numSteps)
		{
			GPGAchievementMetadata a = achievements.Find(x => x.achievementId == achievementId);
			if (a != null) a.completedSteps = Math.Min(a.numberOfSteps, a.completedSteps + numSteps);
			Record("incrementAchievement " + achievementId + " " + numSteps);
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			GPGAchievementMetadata a = achievements.Find(x => x.achievementId == achievementId);
			if (a != null) a.completedSteps = a.numberOfSteps;
			Record("unlockAchievement " + achievementId);
		}

		static void Record(string call)
		{
			Debug.Log("[PlayGameServices] " + call);
			StandInRecorded.Add(call);
		}
	}
}

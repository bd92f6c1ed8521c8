// Stand-in for Prime31's Play Game Services plugin: never signed in; submitted scores and achievement calls are recorded in StandInRecorded.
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

	public class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;

		internal static void AuthenticationFailed(string error) { if (authenticationFailedEvent != null) authenticationFailedEvent(error); }
	}

	public static class PlayGameServices
	{
		/// <summary>Calls that would reach Google, e.g. "submitScore GOALS 12", "incrementAchievement ID 2", "unlockAchievement ID".</summary>
		public static readonly List<string> StandInRecorded = new List<string>();

		public static void enableDebugLog(bool shouldEnable) { }
		public static void setAchievementToastSettings(GPGToastPlacement placement, int offset) { }
		public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset) { }

		public static bool isSignedIn() { return false; }

		/// <summary>Raises authenticationFailedEvent at once.</summary>
		public static void authenticate()
		{
			Debug.Log("[PlayGameServices] authenticate: not signed in");
			GPGManager.AuthenticationFailed("not signed in");
		}

		public static GPGPlayerInfo getLocalPlayerInfo() { return new GPGPlayerInfo(); }

		public static List<GPGAchievementMetadata> getAllAchievementMetadata() { return new List<GPGAchievementMetadata>(); }

		public static void submitScore(string leaderboardId, long score) { Record("submitScore " + leaderboardId + " " + score); }
		public static void incrementAchievement(string achievementId, int numSteps) { Record("incrementAchievement " + achievementId + " " + numSteps); }
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { Record("unlockAchievement " + achievementId); }

		static void Record(string call)
		{
			Debug.Log("[PlayGameServices] " + call);
			StandInRecorded.Add(call);
		}
	}
}

/*
 * After each finished match, skipping tutorials and runs without an active social platform,
 * reports the victories total after a win and the goals total when the player scored.
 */
using UnityEngine;

public class LeaderboardNotifier : MonoBehaviour
{
	private string playerVictoriesLeadID = "VICTORIES_LEADERBOARD_ID";
	private string playerGoalsLeadID = "GOALS_LEADERBOARD_ID";
	
	private void Awake()
	{
		MatchData.OnMatchFinished += OnMatchFinished;
	}
	
	private void OnDestroy()
	{
		MatchData.OnMatchFinished -= OnMatchFinished;
	}
	
	private void OnMatchFinished(GameData.MatchEvent matchEvent, MatchResult result, int playerGoals, int rivalGoals)
	{
		if (UIGameData.MatchType == MatchType.TutorialMatch || SocialPlatform.Active == null)
		{
			return;
		}
		
		if (result == MatchResult.Win)
		{
			SocialPlatform.Active.ReportScore(playerVictoriesLeadID, PlayerData.Victories, null);
		}
		
		// Sends the running total PlayerData.Goals, not this match's playerGoals.
		if (playerGoals > 0)
		{
			SocialPlatform.Active.ReportScore(playerGoalsLeadID, PlayerData.Goals, null);
		}
	}
}

/*
 * Turns game events into single log lines. Each public method stands for one event and passes its
 * own name, with the caller's details, to Log, which writes everything through Unity's Debug.Log.
 * The only shared state is the session start time: StartSessionTime sets it and EndSessionTime
 * reads it, so the start call must come first for the reported seconds to measure the session. The
 * two purchase methods add the base price in cents to the details before logging.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Game analytics: each event is logged with its name and details (no analytics service is
/// connected).
/// </summary>
public static class AnalyticsManager
{
	/// <summary>
	/// Holds DateTime's default value until StartSessionTime runs, so an end call made before any
	/// start measures from that default and not from a session.
	/// </summary>
	static DateTime sessionStart;

	public static void StartSessionTime()
	{
		// UtcNow is used at both ends so that a change of local time zone or daylight saving
		// during the session does not shift the measured length.
		sessionStart = DateTime.UtcNow;
		// Passing null details logs the event name alone.
		Log("StartSessionTime", null);
	}

	public static void EndSessionTime()
	{
		Dictionary<string, object> details = new Dictionary<string, object>();
		// The cast drops the fraction, so a session of 90.7 seconds is logged as Seconds=90.
		details.Add("Seconds", (int)(DateTime.UtcNow - sessionStart).TotalSeconds);
		Log("EndSessionTime", details);
	}

	/// <summary>
	/// Currency packs send their base price in cents as well.
	/// </summary>
	public static void BoughtHardCurrencyPack(int basePriceCents, Dictionary<string, object> details)
	{
		// The indexer overwrites a BasePriceCents entry the caller already set, where Add would
		// throw. The caller's own dictionary gains the key, since the same object is passed on.
		// Details must not be null here, or the assignment throws before anything is logged.
		details["BasePriceCents"] = basePriceCents;
		Log("BoughtHardCurrencyPack", details);
	}

	/// <summary>
	/// Special offers send their base price in cents as well.
	/// </summary>
	public static void BoughtSpecialOffer(int basePriceCents, Dictionary<string, object> details)
	{
		// Same rule as BoughtHardCurrencyPack: the caller's dictionary is changed in place and
		// must not be null.
		details["BasePriceCents"] = basePriceCents;
		Log("BoughtSpecialOffer", details);
	}

	/// <summary>
	/// This and the methods below are pass-throughs. Details may be null, and the logged event name
	/// is always the literal given here.
	/// </summary>
	public static void BoostersUsedByMatch(Dictionary<string, object> details)
	{
		Log("BoostersUsedByMatch", details);
	}

	public static void BoughtBoosterPack(Dictionary<string, object> details)
	{
		Log("BoughtBoosterPack", details);
	}

	public static void BoughtEnergyPack(Dictionary<string, object> details)
	{
		Log("BoughtEnergyPack", details);
	}

	public static void BoughtSoftCurrencyPack(Dictionary<string, object> details)
	{
		Log("BoughtSoftCurrencyPack", details);
	}

	public static void BuiltFieldStructure(Dictionary<string, object> details)
	{
		Log("BuiltFieldStructure", details);
	}

	public static void BuiltGymnStructure(Dictionary<string, object> details)
	{
		Log("BuiltGymnStructure", details);
	}

	public static void ChooseTalent(Dictionary<string, object> details)
	{
		Log("ChooseTalent", details);
	}

	public static void ClubClicked(Dictionary<string, object> details)
	{
		Log("ClubClicked", details);
	}

	public static void CrashLog(Dictionary<string, object> details)
	{
		Log("CrashLog", details);
	}

	public static void CurrentLevel(Dictionary<string, object> details)
	{
		Log("CurrentLevel", details);
	}

	public static void FinishedMatch(Dictionary<string, object> details)
	{
		Log("FinishedMatch", details);
	}

	public static void FriendRequest(Dictionary<string, object> details)
	{
		Log("FriendRequest", details);
	}

	public static void FriendsPerUser(Dictionary<string, object> details)
	{
		Log("FriendsPerUser", details);
	}

	public static void MarketingCenterCycleStarted(Dictionary<string, object> details)
	{
		Log("MarketingCenterCycleStarted", details);
	}

	public static void MatchChoices(Dictionary<string, object> details)
	{
		Log("MatchChoices", details);
	}

	public static void MatchesDoneInSession(Dictionary<string, object> details)
	{
		Log("MatchesDoneInSession", details);
	}

	public static void RematchClicked(Dictionary<string, object> details)
	{
		Log("RematchClicked", details);
	}

	public static void SelectBoosterA(Dictionary<string, object> details)
	{
		Log("SelectBoosterA", details);
	}

	public static void SelectBoosterB(Dictionary<string, object> details)
	{
		Log("SelectBoosterB", details);
	}

	public static void SelectBoosterC(Dictionary<string, object> details)
	{
		Log("SelectBoosterC", details);
	}

	public static void SelectBoosterS(Dictionary<string, object> details)
	{
		Log("SelectBoosterS", details);
	}

	public static void SelectedBoosterPack(Dictionary<string, object> details)
	{
		Log("SelectedBoosterPack", details);
	}

	public static void SelectedEnergyPack(Dictionary<string, object> details)
	{
		Log("SelectedEnergyPack", details);
	}

	public static void SelectedHardCurrencyPack(Dictionary<string, object> details)
	{
		Log("SelectedHardCurrencyPack", details);
	}

	public static void SelectedSoftCurrencyPack(Dictionary<string, object> details)
	{
		Log("SelectedSoftCurrencyPack", details);
	}

	public static void SelectedSpecialOffer(Dictionary<string, object> details)
	{
		Log("SelectedSpecialOffer", details);
	}

	public static void SocialTrainingStarted(Dictionary<string, object> details)
	{
		Log("SocialTrainingStarted", details);
	}

	public static void SpeedUp(Dictionary<string, object> details)
	{
		Log("SpeedUp", details);
	}

	public static void StartedMatch(Dictionary<string, object> details)
	{
		Log("StartedMatch", details);
	}

	public static void StartedTraining(Dictionary<string, object> details)
	{
		Log("StartedTraining", details);
	}

	public static void TutorialDreamTeamStart(Dictionary<string, object> details)
	{
		Log("TutorialDreamTeamStart", details);
	}

	public static void TutorialMarketingStart(Dictionary<string, object> details)
	{
		Log("TutorialMarketingStart", details);
	}

	public static void TutorialMatchStart(Dictionary<string, object> details)
	{
		Log("TutorialMatchStart", details);
	}

	public static void TutorialStep(Dictionary<string, object> details)
	{
		Log("TutorialStep", details);
	}

	public static void UsedSignatureMovesPerMatch(Dictionary<string, object> details)
	{
		Log("UsedSignatureMovesPerMatch", details);
	}

	public static void VideoStarted(Dictionary<string, object> details)
	{
		Log("VideoStarted", details);
	}

	public static void WinLoseRatioPerContract(Dictionary<string, object> details)
	{
		Log("WinLoseRatioPerContract", details);
	}

	/// <summary>
	/// Builds one line, such as "Analytics: EndSessionTime Seconds=90", with one space-separated
	/// Key=Value pair per entry.
	/// </summary>
	static void Log(string eventName, Dictionary<string, object> details)
	{
		StringBuilder text = new StringBuilder("Analytics: ").Append(eventName);
		// Null details yield the bare "Analytics: Name" line instead of an exception.
		if (details != null)
		{
			// Pairs appear in the dictionary's enumeration order. Each value is written through
			// its ToString, and a null value leaves an empty right side such as "Key=".
			foreach (KeyValuePair<string, object> pair in details)
				text.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
		}
		// This console or player-log line is the event's only output.
		Debug.Log(text.ToString());
	}
}

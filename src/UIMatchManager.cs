using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI manager of the match scene: the same camera block as the club scene's (one scene is loaded at a time).
/// It leads the screens through a match: the tutorial match starts at once under its story, a restored
/// match goes on where it stopped, any other opens the kick-off screen; the kick-off opens the match
/// screen, its end the result screen, whose buttons go back (Club, or the cups after an offline match)
/// or ask for the next match.
/// </summary>
public class UIMatchManager : UIClubManager
{
	public UIKickOffScreen kickOffScreen;
	public UIMatchScreen matchScreen;
	public UIResultScreen resultScreen;

	void Start()
	{
		UIKickOffScreen.OnKickOff += OnKickOff;
		matchScreen.OnFinished += OnMatchFinished;
		resultScreen.OnClubClicked += OnClubClicked;
		resultScreen.OnNextMatch += OnNextMatch;

		if (MatchData.MatchRestored)
		{
			matchScreen.Open();
			MatchData.StartRestoredMatch();
		}
		else if (UIGameData.MatchType == MatchType.TutorialMatch)
		{
			ParametersData.GenerateTutorial1Data();
			matchScreen.Open();
		}
		else
		{
			kickOffScreen.Open();
		}
	}

	new protected void OnDestroy()
	{
		base.OnDestroy();
		UIKickOffScreen.OnKickOff -= OnKickOff;
	}

	void OnKickOff()
	{
		kickOffScreen.Close();
		matchScreen.Open();
	}

	void OnMatchFinished()
	{
		matchScreen.Close();
		resultScreen.Open();
		Debug.Log("Match finished " + MatchData.PlayerGoals + " - " + MatchData.RivalGoals + " against " + MatchData.RivalName
			+ ": XP +" + MatchData.XPGained + ", SC +" + MatchData.CurrencyGained + ", super wins " + MatchData.SuperWinCount);
	}

	void OnClubClicked()
	{
		if (UIGameData.MatchType == MatchType.OfflineMatch)
			Application.LoadLevel("OfflineCup");
		else
			UILoadingPopup.LoadClub();
	}

	/// <summary>
	/// The next match against a new opponent (the same kind of match); a failed search is shown by
	/// the kick-off screen.
	/// </summary>
	void OnNextMatch(bool found)
	{
		if (!found)
			return;

		resultScreen.Close();
		kickOffScreen.Open();
	}
}

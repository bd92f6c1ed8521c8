/*
 * Lays out the offline cup's matches from the current cup's teams and unlocks them by progress.
 * Each UIMatch click calls SelectMatch, which starts an offline match against the next opponent
 * and raises OnMatchSelected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIOfflineScreen : UIScreen 
{
	public List<UIMatch> matches;

	public event Action OnMatchSelected;

	void OnDestroy()
	{
	}

	void ReturnToCup()
	{
		Application.LoadLevel("OfflineCup");
	}

	public override void Open()
	{
		base.Open();

		// matches must hold at least as many entries as the cup has teams, and each entry needs a
		// child named "Label".
		for(int i = 0; i < OfflineData.CurrentCup.Teams.Count; i++)
		{
			matches[i].transform.FindChild("Label").GetComponent<UILabel>().text = OfflineData.CurrentCup.Teams[i].Name;
		}
		for(int i = 0; i < OfflineData.CurrentCup.Teams.Count; i++)
		{
			// With Victories = 2, matches 0 and 1 are Completed, match 2 is Available and every
			// later match is Locked.
			if(i < OfflineData.CurrentCup.Victories)
			{
				matches[i].matchAvailability = UIMatch.MatchAvailability.Completed;
			}
			else if (i == OfflineData.CurrentCup.Victories)
			{
				matches[i].matchAvailability = UIMatch.MatchAvailability.Available;
			}
			else
			{
				matches[i].matchAvailability = UIMatch.MatchAvailability.Locked;
			}
		}
	}

	public void SelectMatch()
	{
		// The opponent is always the team at index Victories, whichever match was clicked.
		string name = OfflineData.CurrentCup.Teams[OfflineData.CurrentCup.Victories].Name;
		GameData.TalentPoints talent = OfflineData.CurrentCup.Teams[OfflineData.CurrentCup.Victories].Talents;
		MatchData.NewOfflineMatch(name, talent);
		if(OnMatchSelected != null)
			OnMatchSelected();
	}

	void OnNewContracts()
	{
	}
}

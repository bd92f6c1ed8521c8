/*
 * Shows a guild cup bracket popup, plus a small component that makes its UIWidget create a panel
 * on Awake. Show takes the tournament from its first argument and asks GuildData to refresh that
 * tournament's matches. The callback fills the header and reward labels, then sends each match to
 * a bracket slot chosen by its round. SetUI picks a past or future display, final or ordinary,
 * depending on whether the match has a result.
 */
using UnityEngine;
using System.Collections.Generic;


public class ForceCreatePanelOnAwake: MonoBehaviour
{
	private void Awake()
	{
		var widget = GetComponent<UIWidget>();
		// Objects without a UIWidget are left alone.
		if(widget != null)
			widget.CreatePanel();
	}
}

public class UIGuildCupMatches: UIPopUpContent
{
	public 		Transform 			topBarParent;
	public 		UILabel[] 			tournamentNameLabel;
	public 		UILabel 			teamsAmountLabel;
	public 		UILabel[] 			scRewardLabels;
	public 		UILabel[] 			scRewardLabelStrokes;
	public 		UILabel[] 			hcRewardLabels;
	public 		UILabel[] 			hcRewardLabelStrokes;
	public 		UILabel 			tournamentTimeLabel;

	public 		List<UICupMatch> 	firstPhase;
	public 		List<UICupMatch> 	secondPhase;
	public 		List<UICupMatch> 	thirdPhase;
	public 		List<UICupMatch> 	semifinals;
	public 		UICupMatch 			thirdPlace;
	public 		UICupMatch 			final;

	public override void Show(params object[] info)
	{
		base.Show();
		GameData.GuildTournament tournament = (GameData.GuildTournament)info[0];
		GuildData.RefreshTournamentMatches(tournament, (List<GameData.GuildCupMatch> matches, List<GameData.GuildInfo> guilds) =>
		{
			// The refresh answers later, so if the popup has closed by then the callback returns
			// without touching any labels.
			if(!showing)
				return;
			topBarParent.gameObject.SetActive(true);
			foreach(UILabel tournamentName in tournamentNameLabel)
				tournamentName.text = tournament.Description;
			teamsAmountLabel.text = "Teams: " + guilds.Count;
			// Exactly three reward tiers are written, so tournament.Rewards and each of the four
			// reward label arrays need at least three entries.
			for(int i = 0; i < 3; i++)
			{
				scRewardLabels[i].text = tournament.Rewards[i].SoftCurrencyReward.ToString();
				scRewardLabelStrokes[i].text = tournament.Rewards[i].SoftCurrencyReward.ToString();
				hcRewardLabels[i].text = tournament.Rewards[i].HardCurrencyReward.ToString();
				hcRewardLabelStrokes[i].text = tournament.Rewards[i].HardCurrencyReward.ToString();
			}
			// k, l and m are separate slot cursors for the three multi-match rounds, so the third
			// Quarterfinal in the list lands in secondPhase[2]; Semifinal matches fill thirdPhase.
			int k = 0;
			int l = 0;
			int m = 0;
			foreach(GameData.GuildCupMatch match in matches)
			{	
				// Find returns null when no guild has that name, and the null is passed on to
				// SetUI.
				GameData.GuildInfo guild1 = guilds.Find(g => g.Name.Equals(match.GuildAName));
				GameData.GuildInfo guild2 = guilds.Find(g => g.Name.Equals(match.GuildBName));
				switch(match.Round)
				{
				case GameData.GuildCupMatch.MatchRound.LastSixteen:
					SetUI(firstPhase[k++], match, guild1, guild2, false);
					break;
				case GameData.GuildCupMatch.MatchRound.Quarterfinal:
					SetUI(secondPhase[l++], match, guild1, guild2, false);
					break;
				case GameData.GuildCupMatch.MatchRound.Semifinal:
					SetUI(thirdPhase[m++], match, guild1, guild2, false);
					break;
				case GameData.GuildCupMatch.MatchRound.ThirdPlace:
					SetUI(thirdPlace, match, guild1, guild2, false);
					break;
				case GameData.GuildCupMatch.MatchRound.Final:
					SetUI(final, match, guild1, guild2, true);
					break;
				}
			}
		});
	}

	private void SetUI(UICupMatch uiMatch, GameData.GuildCupMatch matchData, GameData.GuildInfo guildA, GameData.GuildInfo guildB, bool isFinal)
	{
		// True when either side's name equals the player's guild name; only the future-match
		// displays receive it.
		bool includesCurrentPlayer = matchData.GuildAName.Equals(GuildData.PlayerGuildInfo.Name) || matchData.GuildBName.Equals(GuildData.PlayerGuildInfo.Name);
		if(isFinal)
		{
			// A non-null Result means the match was played, so its goals are shown; the final
			// variants also get both guild names.
			if(matchData.Result != null)
				uiMatch.SetPastFinalMatch(guildA, guildB, matchData.GuildAName, matchData.GuildBName, matchData.Result.GuildAGoals, matchData.Result.GuildBGoals);
			else
				uiMatch.SetFutureFinalMatch(guildA, guildB, matchData.GuildAName, matchData.GuildBName, includesCurrentPlayer);
		}
		else
		{
			if(matchData.Result != null)
				uiMatch.SetPastMatch(guildA, guildB, matchData.Result.GuildAGoals, matchData.Result.GuildBGoals);
			else
				uiMatch.SetFutureMatch(guildA, guildB, includesCurrentPlayer);
		}
	}
}

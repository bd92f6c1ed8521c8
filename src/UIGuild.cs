/*
 * Renders one guild row for the global ranking, the tournament ranking or guild search. Set stores
 * the guild, picks an alternating background, fills the common block shown in every view, then
 * activates the sections that fit the view type: talents and trophies, tournament stats, and a
 * rank badge for both ranking views. OnEnable hides those optional sections first, so a row that
 * is enabled and then set shows only what its view needs. Clicks go out through the OnClicked
 * event.
 */
using UnityEngine;
using System;

public class UIGuild : MonoBehaviour 
{
	public enum ViewType
	{
		GlobalRanking,
		TournamentRanking,
		SearchGuild,
	}
	
	public GameObject common;
	public GameObject info1;
	public GameObject info2;
	public GameObject rankingPosition;

	public UISprite background;
	
	public ShieldBuilder shieldBuilder;
	public UILabel teamNameLabel;
	public UILabel membersLabel;

	public UILabel trophiesLabel;
	public UILabel goalsLabel;

	public UILabel[] attackLabel;
	public UILabel[] defenseLabel;
	public UILabel[] speedLabel;
	public UILabel[] techniqueLabel;

	public UILabel pointsLabel;
	public UILabel matchesLabel;
	public UILabel goalsLabelInfo2;

	public UILabel[] positionLabel;
	public UISprite positionBackground;

	#region Public members

	/// <summary>
	/// Kept from the last Set call; ShowCommon reads it, and click listeners can read it through
	/// the row passed to OnClicked.
	/// </summary>
	public GameData.GuildInfo guildInfo;
	public int index;
	public event Action<UIGuild> OnClicked;

	#endregion

	#region Unity methods

	void OnEnable () 
	{
		if (info1)
			info1.SetActive(false);

		if (info2)
			info2.SetActive(false);

		if (rankingPosition)
			rankingPosition.SetActive(false);
	}

	#endregion

	#region Public methods

	/// <summary>
	/// position is zero-based: it drives the background stripe and the rank badge, which displays
	/// position + 1.
	/// </summary>
	public void Set(ViewType viewType, GameData.GuildInfo guildInfo, int position, params object[] info)
	{
		this.guildInfo = guildInfo;

		SetBackgroundSprite(position);

		ShowCommon();

		switch (viewType)
		{
			case ViewType.GlobalRanking:
				ShowInfo1(guildInfo.Trophies, guildInfo.Goals, guildInfo.TalentPoints);
				ShowPosition(position);
				break;
			case ViewType.TournamentRanking:
				// This view needs info[0] to be a boxed int, shown as the matches limit; an empty
				// info array or a value of another type throws here.
				ShowInfo2(guildInfo.TournamentPoints, guildInfo.Matches, (int)info[0], guildInfo.TournamentGoals);
				ShowPosition(position);
				break;
			case ViewType.SearchGuild:
				ShowInfo1(guildInfo.Trophies, guildInfo.Goals, guildInfo.TalentPoints);
				break;
		}
	}

	#endregion

	#region Private methods

	void OnClick()
	{
		// The null check lets a click with no subscribers pass without error.
		if (OnClicked != null)
			OnClicked(this);
	}

	void SetBackgroundSprite(int position)
	{
		string spritePrefix = "dreamTeam_hub_slot";
		
		// Even positions take the "02" sprite and odd ones "01", so rows alternate: position 0
		// gives slot02, position 1 gives slot01.
		background.spriteName = spritePrefix + (position % 2 == 0 ? "02": "01");
	}

	void ShowCommon()
	{
		common.SetActive(true);

		shieldBuilder.SetWithGuildInfo(guildInfo);
		teamNameLabel.text = guildInfo.Name;
		// A guild with 12 members shows "12/" followed by the GuildData limit.
		membersLabel.text = guildInfo.Members + "/" + GuildData.MaxMembers;
	}

	void ShowInfo1(int trophies, int goals, GameData.TalentPoints talents)
	{
		info1.SetActive(true);

		trophiesLabel.text = trophies.ToString();
		goalsLabel.text = goals.ToString();

		// A talent can have several labels, and every label in its array gets the same value.
		foreach (var label in attackLabel)
			label.text = talents.Attack.ToString();

		foreach (var label in defenseLabel)
			label.text = talents.Defense.ToString();
		
		foreach (var label in speedLabel)
			label.text = talents.Speed.ToString();
		
		foreach (var label in techniqueLabel)
			label.text = talents.Technique.ToString();
	}

	void ShowInfo2(int points, int matches, int maxMatches, int goals)
	{
		info2.SetActive(true);

		pointsLabel.text = points.ToString();
		matchesLabel.text = matches + "/" + maxMatches;
		goalsLabelInfo2.text = goals.ToString();
	}

	void ShowPosition(int position)
	{
		rankingPosition.SetActive(true);

		foreach (var label in positionLabel)
		{
			label.text = (position + 1).ToString();
		}

		string spritePrefix = "dreamTeam_ranking_position";
		// Positions 0, 1 and 2 get gold, silver and bronze; any other value, negative ones
		// included, falls through to Basic.
		switch (position)
		{
		case 0:  positionBackground.spriteName = spritePrefix + "Gold";   break;
		case 1:  positionBackground.spriteName = spritePrefix + "Silver"; break;
		case 2:  positionBackground.spriteName = spritePrefix + "Bronze"; break;
		default: positionBackground.spriteName = spritePrefix + "Basic";  break;
		}
	}

	#endregion
}

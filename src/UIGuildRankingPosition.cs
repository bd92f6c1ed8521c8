/*
 * Builds one tournament ranking entry: it sets the rank label and medal background, then
 * instantiates a UIGuild row under itself and fills it in the tournament view.
 */
using UnityEngine;

public class UIGuildRankingPosition : MonoBehaviour 
{
	public UIGuild uiGuildPrefab;
	public UILabel positionLabel;
	public UISprite positionBackground;

	public void Set(GameData.GuildInfo guildInfo, int position)
	{
		positionLabel.text = (position + 1).ToString();

		string spritePrefix = "dreamTeam_ranking_position";
		// Same medal mapping as UIGuild: positions 0 to 2 get gold, silver and bronze, all others
		// Basic.
		switch (position)
		{
			case 0:  spritePrefix += "Gold";   break;
			case 1:  spritePrefix += "Silver"; break;
			case 2:  spritePrefix += "Bronze"; break;
			default: spritePrefix += "Basic";  break;
		}

		positionBackground.spriteName = spritePrefix;

		// Each call creates another child row, so calling Set twice leaves two rows under this
		// entry.
		UIGuild guild = SolriMex.InstantiateAsChild(transform, uiGuildPrefab.gameObject).GetComponent<UIGuild>();
		guild.Set(UIGuild.ViewType.TournamentRanking, guildInfo, position);
	}
}

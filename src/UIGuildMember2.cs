/*
 * Fills one member row with name, fame and talent values, and lets a permitted player kick that
 * member. KickOut first asks GuildData for permission, then kicks, tells the overview tab the row
 * is gone, and destroys the row.
 */
using UnityEngine;

public class UIGuildMember2 : MonoBehaviour
{
	# region Public members

    public Color labelWithBackgroundColor;
    public Color labelWithoutBackgroundColor;

    public UILabel fameLabel;
	public UISprite photoSprite;
    public UITexture fbPhoto;
	public UILabel nameLabel;
	public UILabel goalsLabel;

	public UILabel[] attackLabel;
	public UILabel[] defenseLabel;
	public UILabel[] speedLabel;
	public UILabel[] techniqueLabel;

	public UISprite ownerSprite;

	public UIButton kickOutButton;
	public UIGuildOverviewTab overviewTab;

	/// <summary>
	/// Identifies the member for both the permission check and the kick, so it must be set before
	/// KickOut runs.
	/// </summary>
	public string memberID;

	#endregion

	#region public methods

	public void Set(string playerName, Texture2D photo, GameData.PlayerGameState gameState, int position)
	{
        fameLabel.text = gameState.Fame.ToString();
		nameLabel.text = playerName;
		goalsLabel.text = "10";

		foreach (var label in attackLabel)
			label.text = gameState.Talents.Attack.ToString();

		foreach (var label in defenseLabel)
			label.text = gameState.Talents.Defense.ToString();

		foreach (var label in speedLabel)
			label.text = gameState.Talents.Speed.ToString();

		foreach (var label in techniqueLabel)
			label.text = gameState.Talents.Technique.ToString();

		// A non-negative position selects the colour for labels drawn over a background; negative
		// positions use the other colour.
		if (position >= 0)
		{
			nameLabel.color = labelWithBackgroundColor;
			goalsLabel.color = labelWithBackgroundColor;
		}
		else
		{
			nameLabel.color = labelWithoutBackgroundColor;
			goalsLabel.color = labelWithoutBackgroundColor;
		}
	}

	#endregion

	#region Private methods

	void KickOut()
	{
		if (!GuildData.MemberAllowedToKick(memberID))
			return;

		GuildData.KickMember(memberID);
		// The tab is told before Destroy, which Unity defers to the end of the frame, so the row
		// is still valid while the tab handles it.
		overviewTab.MemberRemoved(this);
		Destroy(gameObject);
	}

	#endregion
}

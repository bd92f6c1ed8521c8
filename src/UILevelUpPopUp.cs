using UnityEngine;

/// <summary>
/// Popup shown after a fame level-up with the new level and the talent points it gave. Closing it
/// ends the pending level-up (UIGameData) and lets the club rebuild itself (ClubController).
/// </summary>
public class UILevelUpPopUp : UIPopUp
{
	/// <summary>
	/// Labels showing the new fame level.
	/// </summary>
	public UILabel[] levelLabel;

	/// <summary>
	/// Labels showing the talent points waiting to be distributed.
	/// </summary>
	public UILabel[] talentPointsLabel;

	/// <summary>
	/// Shows the popup with the current fame and available talent points.
	/// </summary>
	public override void Open()
	{
		base.Open();

		foreach (UILabel label in levelLabel)
			label.text = PlayerData.Fame.ToString();

		foreach (UILabel label in talentPointsLabel)
			label.text = PlayerData.TalentPointsAvailable.ToString();
	}
}

using UnityEngine;
using GameData;

/// <summary>
/// Player stats popup with its tabs (talents, visual, ...). What the player changed is committed
/// when it closes: the talent points spent in the talents tab (PlayerData.IncreaseTalentPoints)
/// and the avatar edited in the visual tab (PlayerData.SetAvatar).
/// </summary>
public class UIStatsPopUp : UIPopUp
{
	public UITabBar tabBar;
	public UITalentsTab talentsTab;
	public UIVisualTab visualTab;

	/// <summary>
	/// Whether the visual tab lets the player type a name (else the name is only shown).
	/// </summary>
	public bool enableNameInput = true;

	/// <summary>
	/// Set once the visual tab was shown since the popup opened; only then is the avatar committed.
	/// </summary>
	bool visualShown;

	/// <summary>
	/// Opens on the first tab, with the character showing the saved avatar.
	/// </summary>
	public override void Open()
	{
		visualShown = false;
		visualTab.characterBuilder.StartConfig(PlayerData.Avatar);
		base.Open();
		tabBar.OpenTab(tabBar.tabs[0].name, 0f);
	}

	/// <summary>
	/// Commits the changes and hides the popup; does nothing while canHide is false.
	/// </summary>
	public override void Close()
	{
		if (!canHide)
			return;

		CommitTalentPoints();
		if (visualShown)
			CommitAvatar();
		base.Close();
	}

	/// <summary>
	/// The visual tab shows the name input each time it opens, so the setting is applied while it
	/// is shown.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		if (!visualTab.gameObject.activeSelf)
			return;

		visualShown = true;
		if (visualTab.nameInput.activeSelf != enableNameInput)
		{
			visualTab.nameInput.SetActive(enableNameInput);
			visualTab.nameLabel.SetActive(!enableNameInput);
		}
	}

	/// <summary>
	/// Save button: commits and closes, even where the popup may not be dismissed otherwise.
	/// </summary>
	void SaveButton()
	{
		canHide = true;
		Close();
	}

	/// <summary>
	/// Sends the points the talents tab added to each talent.
	/// </summary>
	void CommitTalentPoints()
	{
		TalentPoints edited = talentsTab.CurrentTalentPoints;
		if (edited == null)
			return;

		TalentPoints saved = PlayerData.PlayerTalentPoints;
		PlayerData.IncreaseTalentPoints(edited.Attack - saved.Attack, edited.Defense - saved.Defense, edited.Technique - saved.Technique, edited.Speed - saved.Speed);
	}

	/// <summary>
	/// Sends the avatar shown by the visual tab when it differs from the saved one.
	/// </summary>
	void CommitAvatar()
	{
		CharacterBuilder c = visualTab.characterBuilder;
		int shieldShape = visualTab.crestPopup.IndexSelected;
		PlayerData.AvatarData a = PlayerData.Avatar;

		if (c.Hair == a.hair && c.Beard == a.beard && c.UniformPattern == a.uniform && c.HairColor == a.hairColor1
			&& c.BandanaColor == a.hairColor2 && c.UniformColor1 == a.uniformColor1 && c.UniformColor2 == a.uniformColor2
			&& c.UniformColor3 == a.uniformColor3 && c.SkinColor == a.skinColor && shieldShape == a.shieldShape)
			return;

		PlayerData.SetAvatar(c.Hair, c.Beard, c.UniformPattern, c.HairColor, c.BandanaColor, c.UniformColor1, c.UniformColor2, c.UniformColor3, c.SkinColor, shieldShape);
	}
}

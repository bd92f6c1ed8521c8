using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Club popup listing the boosters the player owns with their amounts. Any press on the club
/// closes it (ClubController).
/// </summary>
public class UIBoosterPopUp : UIPopUp
{
	private static UIBoosterPopUp instance;

	/// <summary>
	/// The popup of the scene.
	/// </summary>
	public static UIBoosterPopUp Instance
	{
		get
		{
			// A destroyed popup reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIBoosterPopUp)FindObjectOfType(typeof(UIBoosterPopUp));
			return instance;
		}
	}

	/// <summary>
	/// One icon per owned booster; icons beyond the owned boosters are hidden.
	/// </summary>
	public UIBoosterIcon[] boosterIcons;

	/// <summary>
	/// Whether the popup is showing.
	/// </summary>
	public bool Opened
	{
		get { return IsOpen; }
	}

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Shows the owned boosters with their amounts.
	/// </summary>
	public override void Open()
	{
		base.Open();

		List<GameData.Booster> boosters = PlayerData.Boosters;
		for (int i = 0; i < boosterIcons.Length; i++)
		{
			boosterIcons[i].gameObject.SetActive(i < boosters.Count);
			if (i < boosters.Count)
				boosterIcons[i].Set(boosters[i], true);
		}
	}
}

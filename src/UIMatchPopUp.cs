using UnityEngine;

/// <summary>
/// The club's match popup (the MatchButton opens it): a random online match, a friend match (the
/// friends list, where a friend is challenged) or the offline cups. A match needs the energy a match
/// costs; without it the energy is offered instead.
/// </summary>
public class UIMatchPopUp : UIPopUp
{
	private static UIMatchPopUp instance;

	public static UIMatchPopUp Instance
	{
		get
		{
			if (!instance)
				instance = (UIMatchPopUp)FindObjectOfType(typeof(UIMatchPopUp));
			return instance;
		}
	}

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// The Match scene plays a match against an opponent the server finds.
	/// </summary>
	void RandomMatch()
	{
		if (!HasEnergy())
			return;

		UIGameData.MatchType = MatchType.RandomMatch;
		Close();
		Application.LoadLevel("Match");
	}

	/// <summary>
	/// Opens the friends list; its challenge button starts the friend match.
	/// </summary>
	void FriendMatch()
	{
		Close();
		UISocialPopUp.Instance.Open();
	}

	void OfflineCup()
	{
		if (!HasEnergy())
			return;

		UIGameData.MatchType = MatchType.OfflineMatch;
		Close();
		Application.LoadLevel("OfflineCup");
	}

	bool HasEnergy()
	{
		if (MatchData.CanNewMatch())
			return true;

		UIUpSellPopUp.Instance.SetAndOpen(0, 0, 0, null, ParametersData.MatchEnergyCost - PlayerData.Energy);
		return false;
	}
}

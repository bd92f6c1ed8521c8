using UnityEngine;

/// <summary>
/// Guild popup of a guild member, with its tabs (overview, matches, tournaments...). It opens on
/// the overview; GuildData closes it when a refresh shows the player without a guild.
/// </summary>
public class UIGuildPopUp2 : UIPopUp
{
	private static UIGuildPopUp2 instance;

	/// <summary>
	/// The popup of the scene.
	/// </summary>
	public static UIGuildPopUp2 Instance
	{
		get
		{
			// A destroyed popup reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIGuildPopUp2)FindObjectOfType(typeof(UIGuildPopUp2));
			return instance;
		}
	}

	public UITabBar tabBar;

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
	/// Opens on the overview tab; the dream team tutorial's joining of its team moves it on a step.
	/// </summary>
	public override void Open()
	{
		base.Open();
		tabBar.OpenTab("OverviewTab", 0f);
		TutorialManager.Instance.DreamTeamStepDone(5);
	}

	/// <summary>
	/// Closes the open tab with the popup.
	/// </summary>
	public override void Close()
	{
		base.Close();
		if (!IsOpen)
			tabBar.Close();
	}
}

using UnityEngine;
using System.Collections.Generic;
using GameData;

/// <summary>
/// Overview tab of the guild popup: the guild's name and member count, one row per member (the
/// owner can kick), and the leave button. During the dream team tutorial it shows the tutorial
/// guild, and leaving only moves the tutorial on.
/// </summary>
public class UIGuildOverviewTab : UITab
{
	private static UIGuildOverviewTab instance;

	/// <summary>
	/// The tab of the scene.
	/// </summary>
	public static UIGuildOverviewTab Instance
	{
		get
		{
			// A destroyed tab reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIGuildOverviewTab)FindObjectOfType(typeof(UIGuildOverviewTab));
			return instance;
		}
	}

	public UILabel[] nameLabel;
	public UILabel[] membersLabel;

	/// <summary>
	/// List the member rows are created in, from memberPrefab (a UIGuildMember2).
	/// </summary>
	public UIList membersList;
	public GameObject memberPrefab;

	/// <summary>
	/// Leave button (Left/Leave); it sends LeaveButton.
	/// </summary>
	public GameObject leaveButton;

	List<UIGuildMember2> members = new List<UIGuildMember2>();

	void Awake()
	{
		instance = this;
		GuildData.OnPlayerGuildInfoUpdated += OnPlayerGuildInfoUpdated;
	}

	void OnDestroy()
	{
		instance = null;
		GuildData.OnPlayerGuildInfoUpdated -= OnPlayerGuildInfoUpdated;
	}

	public override void Open()
	{
		base.Open();
		Refresh();
	}

	/// <summary>
	/// A kicked member's row is going away: it leaves the list and the count.
	/// </summary>
	public void MemberRemoved(UIGuildMember2 member)
	{
		members.Remove(member);
		member.gameObject.SetActive(false);
		UIGrid grid = membersList.GetComponent<UIGrid>();
		if (grid != null)
			grid.Reposition();

		foreach (UILabel label in membersLabel)
			label.text = members.Count + "/" + GuildData.MaxMembers;
	}

	void OnPlayerGuildInfoUpdated(GuildInfo info)
	{
		if (gameObject.activeSelf && info != null)
			Refresh();
	}

	/// <summary>
	/// Rebuilds the labels and member rows from the guild.
	/// </summary>
	void Refresh()
	{
		GuildInfo guild = UIGameData.DreamTeamTutorialCompleted() ? GuildData.PlayerGuildInfo : TutorialManager.Instance.r10Guild;
		if (guild == null)
			return;

		foreach (UILabel label in nameLabel)
			label.text = guild.Name;

		foreach (UIGuildMember2 member in members)
		{
			member.gameObject.SetActive(false);
			Destroy(member.gameObject);
		}
		members.Clear();

		for (int i = 0; i < guild.MembersInfo.Count; i++)
		{
			GuildMemberInfo info = guild.MembersInfo[i];
			GameObject go = (GameObject)Instantiate(memberPrefab);
			membersList.Init(go);

			UIGuildMember2 member = go.GetComponent<UIGuildMember2>();
			member.overviewTab = this;
			member.memberID = info.ID;
			member.Set(info.Name, null, new PlayerGameState(new object[] { (uint)info.Fame, string.Empty, (uint)info.Attack, (uint)info.Defense, (uint)info.Technique, (uint)info.Speed }), i);
			member.ownerSprite.enabled = info.ID == guild.Owner;
			member.kickOutButton.gameObject.SetActive(info.ID != SessionManager.PlayerID && GuildData.MemberAllowedToKick(info.ID));
			members.Add(member);
		}

		foreach (UILabel label in membersLabel)
			label.text = members.Count + "/" + GuildData.MaxMembers;
	}

	/// <summary>
	/// Leave button: after a yes, leaves the guild and closes the popup. In the tutorial it only
	/// moves the tutorial on.
	/// </summary>
	void LeaveButton()
	{
		if (!UIGameData.DreamTeamTutorialCompleted())
		{
			TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>().NextStep();
			return;
		}

		if (!GuildData.AllowedToLeave)
		{
			UIPopupProxy.Instance.Popup.ShowMessage("guildPopupLeaveNotAllowed", true, null);
			return;
		}

		UIPopupProxy.Instance.Popup.ShowQuestion("guildPopupLeaveQuestion", true, delegate(bool yes)
		{
			if (!yes)
				return;

			GuildData.Leave();
			UIGuildPopUp2.Instance.Close();
		});
	}
}

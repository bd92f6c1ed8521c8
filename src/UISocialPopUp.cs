using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Social popup: the player's friends, the friend requests and guild invitations received, and a
/// player search. Each row (UISocialItem) sends its buttons here: accept or reject a request or an
/// invitation, add a found player, delete a friend, invite a friend to the guild, or challenge a
/// friend to a match.
/// </summary>
public class UISocialPopUp : UIPopUp
{
	private static UISocialPopUp instance;

	/// <summary>
	/// The popup of the scene.
	/// </summary>
	public static UISocialPopUp Instance
	{
		get
		{
			// A destroyed popup reads as false, so the scene is searched again.
			if (!instance)
				instance = (UISocialPopUp)FindObjectOfType(typeof(UISocialPopUp));
			return instance;
		}
	}

	/// <summary>
	/// Row prefab (a UISocialItem) and the lists the rows are created in.
	/// </summary>
	public GameObject itemPrefab;
	public UIList friendsList;
	public UIList requestsList;
	public UIList searchList;

	/// <summary>
	/// Name typed for the player search (SearchButton).
	/// </summary>
	public UIInput searchInput;

	List<UISocialItem> friendRows = new List<UISocialItem>();
	List<UISocialItem> requestRows = new List<UISocialItem>();
	List<UISocialItem> searchRows = new List<UISocialItem>();

	List<DataManager.FriendRequest> friendRequests = new List<DataManager.FriendRequest>();

	protected override void Awake()
	{
		instance = this;
		SocialData.OnUserFriendsListed += FillFriends;
		SocialData.OnFriendRequestsDownloaded += OnFriendRequestsUpdated;
		SocialData.OnRequestFriendsUpdated += OnFriendRequestsUpdated;
		SocialData.OnSearchPlayerUpdated += FillSearch;
		GuildData.OnInvitationsReceivedUpdated += OnInvitationsUpdated;
		base.Awake();
	}

	void OnDestroy()
	{
		instance = null;
		SocialData.OnUserFriendsListed -= FillFriends;
		SocialData.OnFriendRequestsDownloaded -= OnFriendRequestsUpdated;
		SocialData.OnRequestFriendsUpdated -= OnFriendRequestsUpdated;
		SocialData.OnSearchPlayerUpdated -= FillSearch;
		GuildData.OnInvitationsReceivedUpdated -= OnInvitationsUpdated;
	}

	/// <summary>
	/// Shows what is known and asks the server for the current friends, requests and invitations.
	/// </summary>
	public override void Open()
	{
		base.Open();

		if (SocialData.Instance.FriendRequests != null)
			friendRequests = SocialData.Instance.FriendRequests;
		FillFriends();
		FillRequests();
		ClearRows(searchRows);

		SocialData.ListUserFriends();
		SocialData.RefreshFriendInvitations();
		GuildData.RefreshInvitations();
	}

	#region Row handlers

	public void OnAcceptFriendship(UISocialItem item)
	{
		SocialData.AcceptFriend(item.friendID);
	}

	public void OnRejectFriendship(UISocialItem item)
	{
		SocialData.RejectFriend(item.friendID);
	}

	/// <summary>
	/// Guild rows keep the guild's name in guildID.
	/// </summary>
	public void OnAcceptGuild(UISocialItem item)
	{
		GuildData.AcceptInvitation(item.guildID);
	}

	public void OnRejectGuild(UISocialItem item)
	{
		GuildData.RejectInvitation(item.guildID);
	}

	/// <summary>
	/// Sends a friend request to a found player; the row leaves the results.
	/// </summary>
	public void OnAddFriend(UISocialItem item)
	{
		SocialData.SendFriendRequest(item.searchInfo.playerName);
		RemoveRow(searchRows, item);
	}

	/// <summary>
	/// Removes a friend (by name, as SocialData keeps them), after a yes.
	/// </summary>
	public void OnDeleteFriend(UISocialItem item)
	{
		string friendName = item.nameLabel.text;
		UIPopupProxy.Instance.Popup.ShowQuestion("socialPopupDeleteFriendQuestion", true, delegate(bool yes)
		{
			if (yes)
				SocialData.RemoveFriend(friendName);
		});
	}

	/// <summary>
	/// Invites a friend to the player's guild.
	/// </summary>
	public void OnGuildInvite(UISocialItem item)
	{
		GuildData.InvitePlayer(item.friendID, item.nameLabel.text);
		item.hideFriendSpecialButtons();
	}

	/// <summary>
	/// Challenges a friend: the Match scene plays a friend match against them (MatchData.NewFriendMatch
	/// from the kick-off screen). Without the energy for a match, the energy is offered instead.
	/// </summary>
	public void OnCallMatch(UISocialItem item)
	{
		if (!MatchData.CanNewMatch())
		{
			UIUpSellPopUp.Instance.SetAndOpen(0, 0, 0, null, ParametersData.MatchEnergyCost - PlayerData.Energy);
			return;
		}

		MatchData.FriendIDToMatch = item.friendID;
		MatchData.FriendFameToMatch = item.friendFame;
		UIGameData.MatchType = MatchType.FriendMatch;
		Close();
		Application.LoadLevel("Match");
	}

	#endregion

	/// <summary>
	/// Hides the challenge, invite and delete buttons of every friend row.
	/// </summary>
	public void HideAllSpecialButtons()
	{
		foreach (UISocialItem row in friendRows)
			row.hideFriendSpecialButtons();
	}

	/// <summary>
	/// Server answer to an accepted friend request: the friends are listed again, so the new
	/// friend shows with its real data.
	/// </summary>
	public void OnAcceptedFriend(Server.RequestResponse response)
	{
		if (response.type == RequestResponseType.OK)
			SocialData.ListUserFriends();
		else
			UIPopupProxy.Instance.Popup.ShowMessage("socialPopupAcceptFailed", true, null);
	}

	/// <summary>
	/// Search button: looks players up by name.
	/// </summary>
	void SearchButton()
	{
		SocialData.SearchPlayer(searchInput.text, 0, 20);
	}

	void FillFriends()
	{
		ClearRows(friendRows);
		if (SocialData.Instance.UserFriends == null)
			return;

		// A friend the player knows from Facebook shows as a Facebook friend (with the photo).
		foreach (SocialData.SearchInfo friend in SocialData.Instance.UserFriends)
		{
			if (FacebookController.Instance.FacebookFriendIDs.Contains(friend.facebookLink))
				AddRow(friendsList, friendRows).fillFacebookFriendItem(friend);
			else
				AddRow(friendsList, friendRows).fillGameFriendItem(friend);
		}
	}

	void OnFriendRequestsUpdated(List<DataManager.FriendRequest> requests)
	{
		friendRequests = requests;
		FillRequests();
	}

	void OnInvitationsUpdated(List<GuildData.GuildInvitation> invitations)
	{
		FillRequests();
	}

	/// <summary>
	/// Friend requests first, then guild invitations.
	/// </summary>
	void FillRequests()
	{
		ClearRows(requestRows);

		foreach (DataManager.FriendRequest request in friendRequests)
			AddRow(requestsList, requestRows).fillFriendshipInvitationItem(request);

		if (GuildData.InvitationsReceived != null)
		{
			foreach (GuildData.GuildInvitation invitation in GuildData.InvitationsReceived)
				AddRow(requestsList, requestRows).fillGuildInvitationItem(invitation);
		}
	}

	void FillSearch(List<SocialData.SearchInfo> players)
	{
		ClearRows(searchRows);
		foreach (SocialData.SearchInfo player in players)
			AddRow(searchList, searchRows).fillNewResultItem(player);
	}

	UISocialItem AddRow(UIList list, List<UISocialItem> rows)
	{
		GameObject go = (GameObject)Instantiate(itemPrefab);
		list.Init(go);
		UISocialItem row = go.GetComponent<UISocialItem>();
		row.socialPopUp = this;
		rows.Add(row);
		return row;
	}

	void RemoveRow(List<UISocialItem> rows, UISocialItem row)
	{
		rows.Remove(row);
		// Hidden at once, so a grid laid out before the destroy skips it.
		row.gameObject.SetActive(false);
		Destroy(row.gameObject);
	}

	void ClearRows(List<UISocialItem> rows)
	{
		while (rows.Count > 0)
			RemoveRow(rows, rows[0]);
	}
}

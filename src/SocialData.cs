/*
 * Scene singleton for friend features. Static methods send Server requests, and instance callbacks
 * parse the replies into lists and raise static events. Friends and FriendRequests are kept
 * current from DataManager downloads. Accepting, rejecting and removing update this local state at
 * once instead of waiting for the server reply. Each player entry in a reply is an array of ID,
 * name, Facebook link, victories and fame.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GameData;

public class SocialData : MonoBehaviour
{
	private static SocialData instance;
	/// <summary>
	/// Finds the component in the scene on first use. When there is none it only logs and returns
	/// null, so the static methods that dereference Instance need a SocialData in the scene.
	/// </summary>
	public static SocialData Instance {
		get {
			if (instance == null)
			{
				instance = (SocialData)FindObjectOfType(typeof(SocialData));
			}

			if (instance == null) 
			{
				Debug.Log ("SocialData not loaded");
			}

			return instance;
		}
	}
	/// <summary>
	/// Holds whatever the last DataManager friends download delivered; accept and remove change it
	/// locally.
	/// </summary>
	public static GameData.Friends Friends;
	public class SearchInfo
	{
		public string		playerID;
		public string 		playerName;
		public string 		facebookLink;
		public int 			playerVictories;
		public int 			playerFame;
	}

	public List<SearchInfo> SearchedFriends { get; private set; }
	public List<SearchInfo> SearchedPlayers { get; private set; }
	public List<DataManager.FriendRequest> FriendRequests { get; private set; }
	public List<SearchInfo> UserFriends { get; private set; }

	/// <summary>
	/// Holds the server's total match count, which can differ from the number of entries in the
	/// returned page.
	/// </summary>
	public static uint TotalFriendsFound { get; private set; }
	public static uint TotalPlayersFound { get; private set; }

	public static event Action<List<GameData.Friends.FriendInfo>> OnFriendsUpdated;
	public static event Action<List<DataManager.FriendRequest>> OnRequestFriendsUpdated;
	public static event Action<List<SearchInfo>> OnSearchFriendUpdated;
	public static event Action<List<SearchInfo>> OnSearchPlayerUpdated;
	
	public static event Action OnFriendRequestSent;
	public static event Action OnFriendRemoved;
	public static event Action OnFriendAccepted;
	public static event Action OnFriendRejected;
	public static event Action OnUserFriendsListed;
	public static event Action<List<DataManager.FriendRequest>> OnFriendRequestsDownloaded;

	void Awake()
	{
		instance = this;

		// These handlers keep Friends and FriendRequests equal to each new download.
		DataManager.OnFriendsListDownloaded += delegate(Friends obj) {
			Friends = obj;
		};

		DataManager.OnFriendRequestsDownloaded += delegate(List<DataManager.FriendRequest> obj) {
			FriendRequests = obj;
		};
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	public static void SearchFriends(string friendName, uint first, uint last)
	{
		Debug.Log("SocialData.SearchFriends");
		// The first and last bounds are passed to the server unchanged; the reply arrives in
		// OnSearchFriend.
		Server.Request(RequestType.SearchFriend, Instance.OnSearchFriend, friendName, first, last);
	}
	
	public static void SearchPlayer(string name, uint first, uint last)
	{
		Server.Request(RequestType.SearchPlayer, Instance.OnSearchPlayer, name, first, last);
	}

	public static void SendFriendRequest(string friendName)
	{
		Server.Request(RequestType.SendFriendRequests, Instance.FriendRequested, friendName);
	}

	public static void ListUserFriends ()
	{
		// The reply arrives in ListedUserFriends, which fills UserFriends.
		Server.Request(RequestType.ListFriends, Instance.ListedUserFriends, SessionManager.PlayerID);
	}

	public static void AcceptFriend (string friendID)
	{
		// The server reply goes to the popup, while the friend list and request list change here
		// immediately.
		Server.Request(RequestType.AcceptFriend, UISocialPopUp.Instance.OnAcceptedFriend, friendID);
		Friends.AddFriend(friendID);
		Instance.FriendRequests.Remove(Instance.FriendRequests.Find((DataManager.FriendRequest s) => { return s.friendID == friendID; }));

		// Listeners hear about the accept first, then the shorter request list, then the new
		// friend list.
		if (OnFriendAccepted != null)
			OnFriendAccepted();
		if(OnRequestFriendsUpdated != null)
			OnRequestFriendsUpdated(Instance.FriendRequests);
		if(OnFriendsUpdated != null)
			OnFriendsUpdated(Friends.FriendPlayersInfo);
	}

	public static void RejectFriend (string friendID)
	{
		// Sends without a callback, so the result of the request is never checked.
		Server.Request(RequestType.RejectFriend, friendID);
		Instance.FriendRequests.Remove(Instance.FriendRequests.Find((DataManager.FriendRequest s) => { return s.friendID == friendID; }));
		if (OnFriendRejected != null)
			OnFriendRejected();
		if(OnRequestFriendsUpdated != null)
			OnRequestFriendsUpdated(Instance.FriendRequests);
	}

	public static void RemoveFriend (string friendName)
	{
		// Removes the friend locally now; FriendRemovedSuccess raises the update events once the
		// server answers.
		Server.Request(RequestType.RemoveFriend, Instance.FriendRemovedSuccess, friendName);
		Friends.RemoveFriend(friendName);
	}
	
	/// <summary>
	/// Sends no request and builds a fixed state with fame 5 and a default photo; the remaining
	/// entries go to TalentPoints. The callback runs before this method returns, and each call
	/// replaces the stored callback.
	/// </summary>
	public static void GetGameState(string playerName, Action<PlayerGameState> callback)
	{
		getGameStateCallback = callback;
		PlayerGameState state = new PlayerGameState(new object[]{ 5u, "Photo_Default", 5u, 5u, 5u, 5u } );
		if (getGameStateCallback != null) getGameStateCallback(state);
	}
	private static Action<PlayerGameState> getGameStateCallback;
	
	private void OnSearchFriend(Server.RequestResponse response)
	{
		Debug.Log("SocialData.OnSearchFriend");
		switch(response.type)
		{
		case RequestResponseType.OK:
		{
			object[] data = response.data;
			uint i = 0;
			SearchedFriends = new List<SearchInfo>();
			
			// The reply is laid out as total, entry count, then that many entry arrays.
			TotalFriendsFound = (uint)data[i++];
			
			uint length = (uint)data[i++];
			for (int t = 0; t < length; t++)
			{
				object[] playerInfo = (object[]) data[i++];

				SearchInfo info = new SearchInfo();
				info.playerID				= (string)GameUtils.RemoveWhiteSpaces(playerInfo[0]);
				info.playerName 			= (string)GameUtils.RemoveWhiteSpaces(playerInfo[1]);
				info.facebookLink			= (string)GameUtils.RemoveWhiteSpaces(playerInfo[2]);
				info.playerVictories 		= (int)(uint)playerInfo[3];
				info.playerFame				= (int)(uint)playerInfo[4];

				SearchedFriends.Add(info);
			}
			
			if (OnSearchFriendUpdated != null) OnSearchFriendUpdated(SearchedFriends);
		} break;
		// On failure the list becomes empty, but no event is raised and TotalFriendsFound keeps
		// its last value.
		default:
			Debug.Log ("SearchFriend Fail: " + response.error);
			SearchedFriends = new List<SearchInfo>();
			break;
		}
	}
	
	private void OnSearchPlayer(Server.RequestResponse response)
	{
		Debug.Log("SocialData.OnSearchPlayer");
		switch(response.type)
		{
		case RequestResponseType.OK:
		{
			object[] data = response.data;
			uint i = 0;
			// Mirrors OnSearchFriend but fills SearchedPlayers and TotalPlayersFound.
			SearchedPlayers = new List<SearchInfo>();
			
			TotalPlayersFound = (uint)data[i++];
			
			uint length = (uint)data[i++];
			for (int t = 0; t < length; t++)
			{
				object[] playerInfo = (object[]) data[i++];
				
				SearchInfo info = new SearchInfo();

				info.playerID				= (string)GameUtils.RemoveWhiteSpaces(playerInfo[0]);
				info.playerName				= (string)GameUtils.RemoveWhiteSpaces(playerInfo[1]);
				info.facebookLink			= (string)GameUtils.RemoveWhiteSpaces(playerInfo[2]);
				info.playerVictories		= (int)(uint)playerInfo[3];
				info.playerFame				= (int)(uint)playerInfo[4];
				
				SearchedPlayers.Add(info);
			}

			if (OnSearchPlayerUpdated != null) OnSearchPlayerUpdated(SearchedPlayers);
		} break;
		default:
			Debug.Log ("SearchPlayer Fail: " + response.error);
			SearchedPlayers = new List<SearchInfo>();
			break;
		}
	}

	private void FriendRequested(Server.RequestResponse response)
	{
		switch(response.type)
		{
		case RequestResponseType.OK:
		{
			// The event is raised before the analytics call, which only records the current player
			// ID.
			if(OnFriendRequestSent != null)
				OnFriendRequestSent();
			var playerinfo = new Dictionary<string, object>();
			playerinfo.Add("PlayerID", SessionManager.PlayerID);
			AnalyticsManager.FriendRequest(playerinfo);

			
		} break;
		default:
			Debug.Log ("Friend Request Error: " + response.error);
			break;
		}
		
		
	}

	private void ListedUserFriends(Server.RequestResponse response)
	{

		switch(response.type)
		{
			case RequestResponseType.OK:
			{
				object[] data = response.data;
				uint i = 0;
				// This reply has no total, only the entry count followed by the entries.
				uint length = (uint)data[i++];
				UserFriends = new List<SearchInfo>();
				for (int t = 0; t < length; t++)
				{
					object[] playerInfo = (object[]) data[i++];

					SearchInfo info = new SearchInfo();
					info.playerID				= (string)GameUtils.RemoveWhiteSpaces(playerInfo[0]);
					info.playerName 			= (string)GameUtils.RemoveWhiteSpaces(playerInfo[1]);
					info.facebookLink			= (string)GameUtils.RemoveWhiteSpaces(playerInfo[2]);
					info.playerVictories 		= (int)(uint)playerInfo[3];
					info.playerFame				= (int)(uint)playerInfo[4];
					
					UserFriends.Add(info);
					
				}

				if (OnUserFriendsListed != null) OnUserFriendsListed();
				var playerinfo = new Dictionary<string, object>();
				playerinfo.Add("PlayerID", SessionManager.PlayerID);
				// Reports the entry count from the reply as the number of friends.
				playerinfo.Add("NumberOfFriends", length);
				AnalyticsManager.FriendsPerUser(playerinfo);


				
			} break;
		// On failure UserFriends keeps its previous list and no event is raised.
		default:
			
			break;
		}
			
	}

	private void FriendRemovedSuccess (Server.RequestResponse response)
	{
		Debug.Log("Friend Removed Success");
		// The log line runs before the result is checked, so it also appears for failed replies.
		if (response.type != RequestResponseType.OK) return;
		// Friends already lacks the removed player because RemoveFriend changed it before the
		// request returned.
		if (OnFriendsUpdated != null) OnFriendsUpdated(Friends.FriendPlayersInfo);
		if(OnFriendRemoved != null) 
		{
			OnFriendRemoved();
			Debug.Log("Friend Removed event");
		}
		// Requests the friend list again so UserFriends matches the server after the removal.
		ListUserFriends();
	}
	
	private void OnPlayerGameState(Server.RequestResponse response)
	{
		if (response.type != RequestResponseType.OK) return;
	}

	public static void RefreshFriendInvitations()
	{
		// The callback is static, so the request itself does not touch Instance, but parsing the
		// reply writes Instance.FriendRequests.
		Server.Request(RequestType.ListFriendRequests, OnListFriendInvitations, SessionManager.PlayerID);
	}

	/// <summary>
	/// Parses data only for an OK reply; other replies are logged and ignored. Entries are ID,
	/// name, fame.
	/// </summary>
	private static void OnListFriendInvitations(Server.RequestResponse response)
	{
		Debug.Log("OnListFriendInvitations: " + response.type);
		if (response.type != RequestResponseType.OK) return;

		var requests = new List<DataManager.FriendRequest>();

        uint i = 0;
        uint length = (uint)response.data[i++];
        for (int t = 0; t < length; t++)
        {
            object[] friendInfo = (object[])response.data[i++];

            var friendRequest = new DataManager.FriendRequest();
            friendRequest.friendID		= (string)GameUtils.RemoveWhiteSpaces(friendInfo[0]);
            friendRequest.friendName 	= (string)GameUtils.RemoveWhiteSpaces(friendInfo[1]);
            friendRequest.fame 			= (int)(uint)friendInfo[2];

            requests.Add(friendRequest);
        }

        // The same list object goes to listeners, and AcceptFriend and RejectFriend later change
        // it in place.
        Instance.FriendRequests = requests;
        if (OnFriendRequestsDownloaded != null)
	        OnFriendRequestsDownloaded(requests);

    }

}

using UnityEngine;
using System.Collections.Generic;
using GameData;

/// <summary>
/// Leaderboard popup: the global ranking (top five, then the rows around the player) and the
/// ranking among friends, one UILeaderboardSlot row per player; rows are reused on each update.
/// </summary>
public class UILeaderboardPopUp : UIPopUp
{
	private static UILeaderboardPopUp instance;

	/// <summary>
	/// The leaderboard popup of the scene.
	/// </summary>
	public static UILeaderboardPopUp Instance
	{
		get
		{
			// A destroyed one reads as false, so the scene is searched again.
			if (!instance)
				instance = (UILeaderboardPopUp)FindObjectOfType(typeof(UILeaderboardPopUp));
			return instance;
		}
	}

	/// <summary>
	/// Row prefab (a UILeaderboardSlot) and the lists the rows are created in.
	/// </summary>
	public GameObject slotPrefab;
	public UIList globalList;
	public UIList friendsList;

	List<UILeaderboardSlot> globalRows = new List<UILeaderboardSlot>();
	List<UILeaderboardSlot> friendRows = new List<UILeaderboardSlot>();

	protected override void Awake()
	{
		instance = this;
		LeaderboardData.OnGlobalLeaderboardUpdated += FillGlobal;
		LeaderboardData.OnFriendLeaderboardUpdated += FillFriends;
		base.Awake();
	}

	void OnDestroy()
	{
		instance = null;
		LeaderboardData.OnGlobalLeaderboardUpdated -= FillGlobal;
		LeaderboardData.OnFriendLeaderboardUpdated -= FillFriends;
	}

	/// <summary>
	/// Shows the rows known and asks the server for both rankings.
	/// </summary>
	public override void Open()
	{
		base.Open();
		LeaderboardData.UpdateGlobalRanking();
		LeaderboardData.UpdateFriendRanking();
	}

	void FillGlobal(List<LeaderboardData.LeaderboardSlotData> players)
	{
		Fill(globalList, globalRows, players);
	}

	void FillFriends(List<LeaderboardData.LeaderboardSlotData> players)
	{
		Fill(friendsList, friendRows, players);
	}

	void Fill(UIList list, List<UILeaderboardSlot> rows, List<LeaderboardData.LeaderboardSlotData> players)
	{
		for (int i = 0; i < players.Count; i++)
		{
			if (i == rows.Count)
			{
				GameObject go = (GameObject)Instantiate(slotPrefab);
				list.Init(go);
				rows.Add(go.GetComponent<UILeaderboardSlot>());
			}
			rows[i].gameObject.SetActive(true);
			rows[i].Set(players[i], true);
		}

		for (int i = players.Count; i < rows.Count; i++)
			rows[i].Disable();
	}
}

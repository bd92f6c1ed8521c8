/*
 * Fetches global and friend leaderboards from the server through chained requests and publishes
 * the assembled lists through two static events. The global chain asks for the first five rows; if
 * five came back it asks for the local player's rank, then for rows near that rank, appending them
 * to the same list before raising OnGlobalLeaderboardUpdated. The friend chain asks for a page of
 * friends, fetches the player's friend rank only when the page is full, then inserts the local
 * player by wins and goals before raising OnFriendLeaderboardUpdated. A single scene instance,
 * reached through Instance, receives every callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameData
{
	public class LeaderboardData : MonoBehaviour
	{
		private static LeaderboardData instance;
		
		private List<LeaderboardSlotData> players;
		private List<LeaderboardSlotData> playerFriends;
		
		public static event Action<List<LeaderboardSlotData>> OnGlobalLeaderboardUpdated;
		public static event Action<List<LeaderboardSlotData>> OnFriendLeaderboardUpdated;
		
		/// <summary>
		/// Falls back to searching the scene when Awake has not yet assigned the instance, and logs
		/// when none exists.
		/// </summary>
		private static LeaderboardData Instance {
			get {
				if (instance == null)
				{
					instance = (LeaderboardData)FindObjectOfType(typeof(LeaderboardData));
				}
				if (instance == null)
				{
					Debug.Log ("LeaderboardData not loaded");
				}
				return instance;
			}
		}

		public static int NumberOfPlayers
		{
			get; private set;
		}

		public static int NumberOfFriends
		{
			get; private set;
		}

		public static int GlobalPlayerPosition
		{
			get; private set;
		}

		public static int FriendsPlayerPosition
		{
			get; private set;
		}

		public class LeaderboardSlotData
		{
			public string playerName;
			public string playerID;
			public int playerWins;
			public int playerGoals;
			public int position;
			
			public LeaderboardSlotData()
			{
				playerName = string.Empty;
				playerWins = 0;
				playerGoals = 0;
				position = -1;
			}
		}
		
		void Awake()
		{
			instance = this;
		}
		
		void OnDestroy()
		{
			instance = null;
		}
		
		public static void UpdateGlobalRanking()
		{
			// Starts at row 0 and asks for 5 rows; the reply goes to
			// OnTop5GlobalRankingDownloaded, which drives the rest of the chain.
			Server.Request(RequestType.ListPlayersByRanking, 
			               Instance.OnTop5GlobalRankingDownloaded,
			               0u, 5u);
		}
		
		public static void UpdateFriendRanking()
		{
			Server.Request(RequestType.ListPlayerFriendsByRanking, 
			               Instance.OnTop50FriendRankingDownloaded,
			               0u, 49u);
		}
		
		private void OnGlobalPlayerPositionDownloaded(Server.RequestResponse response)
		{
			if (response.type == RequestResponseType.OK)
			{
				object[] data = response.data;
				
				uint index = 0;
				
				// mPosicao
				uint position = (uint)data[index++];
				GlobalPlayerPosition = (int) position;
				// Beyond rank 6 a window starting four rows above the player is requested, so rank
				// 20 asks from 16; otherwise rows from 5 onward are requested to follow the five
				// already held.
				if (position > 6)
				{
					Server.Request (
						RequestType.ListPlayersByRanking,
						Instance.OnNearPlayerGlobalRankingDownloaded,
						position - 4, 9u);
				}
				else
				{
					Server.Request (
						RequestType.ListPlayersByRanking,
						Instance.OnNearPlayerGlobalRankingDownloaded,
						5u, 5u);
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("OnGlobalPlayerPositionDownloaded" + response.type);
			}
		}

		private void OnFriendPlayerPositionDownloaded(Server.RequestResponse response)
		{
			if (response.type == RequestResponseType.OK)
			{
				object[] data = response.data;
				
				uint index = 0;
				
				// mPosicao
				uint position = (uint)data[index++];
				FriendsPlayerPosition = (int)position;
				InsertPlayerOnFriendList();
			}
			else
			{
				Debug.LogWarning("OnFriendPlayerPositionDownloaded" + response.type);
			}
		}

		/// <summary>
		/// Replaces players with a new list whose positions are zero-based row indexes; a reply
		/// with fewer than five rows means the whole board is held, so it is published without the
		/// rank lookup.
		/// </summary>
		private void OnTop5GlobalRankingDownloaded(Server.RequestResponse response)
		{
			if (response.type == RequestResponseType.OK)
			{
				object[] data = response.data;
				
				uint index = 0;
				
				// mTotalJogadores
				NumberOfPlayers = (int)(uint)data[index++];
				
				// list
				uint size = (uint)data[index++];
				players = new List<LeaderboardSlotData>();
				for (int i = 0; i < size; ++i)
				{
					object[] leaderboardData = (object[]) data[index++];
					LeaderboardSlotData playerData = new LeaderboardSlotData();
					
					//nome
					playerData.playerName = (string) GameUtils.RemoveWhiteSpaces(leaderboardData[0]);
					//id
					playerData.playerID = (string) GameUtils.RemoveWhiteSpaces(leaderboardData[1]);
					//vitorias
					playerData.playerWins = (int)(uint)leaderboardData[2];
					//gols
					playerData.playerGoals = (int)(uint)leaderboardData[3];
					playerData.position = i;
					players.Add(playerData);
				}
				if (size >= 5)
				{
					Server.Request (RequestType.GetPlayerRankPosition, Instance.OnGlobalPlayerPositionDownloaded);
				}
				else 
				{
					if (OnGlobalLeaderboardUpdated != null)
						OnGlobalLeaderboardUpdated(players);
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("OnTop5GlobalRankingDownloaded" + response.type);
			}
		}
		
		/// <summary>
		/// Reads name, wins and goals per friend, leaving element 1 unread. A page of 49 or more
		/// rows triggers the friend rank lookup first; a shorter page goes straight to
		/// InsertPlayerOnFriendList.
		/// </summary>
		private void OnTop50FriendRankingDownloaded(Server.RequestResponse response)
		{
			if (response.type == RequestResponseType.OK)
			{
				object[] data = response.data;
				uint index = 0;
				
				//mTotalJogadores
				NumberOfFriends = (int)(uint)data[index++];
				
				// list
				uint size = (uint)data[index++];
				playerFriends = new List<LeaderboardSlotData>();
				for (int i = 0; i < size; ++i)
				{
					object[] leaderboardData = (object[]) data[index++];
					LeaderboardSlotData playerData = new LeaderboardSlotData();
					
					//nome
					playerData.playerName = (string) GameUtils.RemoveWhiteSpaces(leaderboardData[0]);
					//vitorias
					playerData.playerWins = (int)(uint)leaderboardData[2];
					//gols
					playerData.playerGoals = (int)(uint)leaderboardData[3];
					playerData.position = i;
					playerFriends.Add(playerData);
				}
				if (size >= 49)
				{
					Server.Request(RequestType.GetFriendPlayerRankPosition, Instance.OnFriendPlayerPositionDownloaded);
				}
				else
				{
					InsertPlayerOnFriendList();
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("OnTop50FriendRankingDownloaded" + response.type);
			}
		}
		
		private void OnNearPlayerGlobalRankingDownloaded(Server.RequestResponse response)
		{
			if (response.type == RequestResponseType.OK)
			{
				object[] data = response.data;

				uint index = 0;

				// mTotalJogadores
				NumberOfPlayers = (int)(uint)data[index++];

				// list
				uint size = (uint)data[index++];
				// Keeps at most five rows: startIndex skips up to two leading rows and endIndex
				// drops rows beyond the seventh. At rank 20 with 9 rows returned, covering 16 to
				// 24, startIndex and endIndex are both 2 and rows 2 to 6 become positions 18 to
				// 22.
				int startIndex = (int)(size > 5 ? size - 5 : 0);
				if (startIndex > 2)
				{
					startIndex = 2;
				}
				// Offset used to turn a row index back into a rank relative to the player's global
				// position: beyond position 6 the request started four rows above the player.
				int indexInc = GlobalPlayerPosition > 6 ? 4 : 2 * startIndex;
				// Rows begin at data[2], after the total and the size, so this moves index to the
				// first kept row.
				index += (uint)startIndex;
				int endIndex = (int)(size > 7 ? size - 7 : 0);

				int prevWins = -1;
				int prevGoals = -1;
				bool localPlayerAlreadyInList = false;
				// First pass only checks whether the local player's name is already among the kept
				// rows; data[index + i - startIndex] addresses row i.
				for (int i = 0 + startIndex; i < size - endIndex; ++i)
				{
					object[] leaderboardData = (object[]) data[index + i - startIndex];
					if ((string)GameUtils.RemoveWhiteSpaces(leaderboardData[0]) == SessionManager.PlayerName)
					{
						localPlayerAlreadyInList = true;
						break;
					}
				}

				LeaderboardSlotData localPlayerData = new LeaderboardSlotData();
				localPlayerData.playerName = SessionManager.PlayerName;
				localPlayerData.playerID = SessionManager.PlayerID;
				localPlayerData.playerWins = PlayerData.Victories;
				localPlayerData.playerGoals = PlayerData.Goals;
				// startIndex serves as the loop counter, and the insertion below may advance it.
				for (; startIndex < size - endIndex; ++startIndex)
				{
					object[] leaderboardData = (object[]) data[index++];
					LeaderboardSlotData playerData = new LeaderboardSlotData();

					//nome
					playerData.playerName = (string) GameUtils.RemoveWhiteSpaces(leaderboardData[0]);
					//id
					playerData.playerID = (string) GameUtils.RemoveWhiteSpaces(leaderboardData[1]);
					//vitorias
					playerData.playerWins = (int) (uint) leaderboardData[2];
					//gols
					playerData.playerGoals = (int) (uint) leaderboardData[3];

					prevWins = playerData.playerWins;
					prevGoals = playerData.playerGoals;

					// add local player if necessary
					if(!localPlayerAlreadyInList && GlobalPlayerPosition > 6 
						&& localPlayerData.playerWins == prevWins && localPlayerData.playerGoals == prevGoals)
					{
						// The local player goes in front of the first kept row with exactly equal
						// wins and goals, taking that row's position; raising startIndex shifts
						// later positions by one and ends the loop a row early, keeping five
						// entries. At rank 20, a match on the row at 19 gives the player 19, that
						// row 20, and row 6 is never read.
						localPlayerData.position = GlobalPlayerPosition - indexInc + startIndex;
						++startIndex;
						players.Add(localPlayerData);
						localPlayerAlreadyInList = true;
					}

					// At rank 6 or less the window starts at 5 and startIndex is 0, so indexInc is
					// 0 and rows get positions 5, 6, 7 and on, continuing the top five.
					playerData.position = (GlobalPlayerPosition > 6? GlobalPlayerPosition - indexInc + startIndex : 5 + startIndex - indexInc / 2);
					players.Add(playerData);
				}
				
				if (OnGlobalLeaderboardUpdated != null)
					OnGlobalLeaderboardUpdated(players);
			}
			else
			{
				UnityEngine.Debug.LogWarning("OnNearPlayerGlobalRankingDownloaded" + response.type);
			}
		}

		/// <summary>
		/// Places the local player before the first friend with fewer wins, or equal wins and no
		/// more goals, taking that friend's position and raising every later position by one;
		/// otherwise it is appended after the last friend, or added at 0 to an empty list. With
		/// friend wins 10, 8 and 5 and the player on 8 wins with at least the second friend's
		/// goals, the player takes 1 and the others become 2 and 3.
		/// </summary>
		private void InsertPlayerOnFriendList()
		{
			LeaderboardSlotData localPlayerData = new LeaderboardSlotData();
			localPlayerData.playerName = SessionManager.PlayerName;
			localPlayerData.playerID = SessionManager.PlayerID;
			localPlayerData.playerWins = PlayerData.Victories;
			localPlayerData.playerGoals = PlayerData.Goals;
			// This starting value is replaced on every path below.
			localPlayerData.position = FriendsPlayerPosition + 1;

			int index = 0;
			for (index = 0; index < playerFriends.Count; ++index)
			{
				if (localPlayerData.playerWins > playerFriends[index].playerWins)
				{
					localPlayerData.position = playerFriends[index].position;
					playerFriends.Insert (index++, localPlayerData);
					while(index < playerFriends.Count)
					{
						playerFriends[index++].position += 1;
					}
					break;
				}
				else if (localPlayerData.playerWins == playerFriends[index].playerWins
				       && localPlayerData.playerGoals >= playerFriends[index].playerGoals)
				{
					localPlayerData.position = playerFriends[index].position;
					playerFriends.Insert (index++, localPlayerData);
					while(index < playerFriends.Count)
					{
						playerFriends[index++].position += 1;
					}
					break;
				}
				else if(index == playerFriends.Count -1)
				{
					// ++index gives the append position, equal to the old count, and ends the loop
					// because the list grows by one.
					localPlayerData.position = ++index;
					playerFriends.Add (localPlayerData);
				}
			}

			if (playerFriends.Count == 0)
			{
				localPlayerData.position = 0;
				playerFriends.Add(localPlayerData);
			}

			if (OnFriendLeaderboardUpdated != null)
				OnFriendLeaderboardUpdated(playerFriends);
		}
	}
}

/*
 * Fills one leaderboard row from slot data and highlights the logged-in player's row with a color
 * tween. It also picks a medal background for the top three and plays an entry slide each time the
 * row is set.
 */
using UnityEngine;

using GameData;

public class UILeaderboardSlot : MonoBehaviour {
	public UILabel[] positionLabel;	
	public UILabel[] nameLabel;
	public UILabel[] winsLabel;
	public UILabel[] goalsLabel;
	public UISprite positionBackground;
	
	TweenColor playerMarker;
	TweenPosition enterAnimation;
	
	/// <summary>
	/// Indexed by zero-based position: 0 gold, 1 silver, 2 brass; index 3 serves every lower
	/// position.
	/// </summary>
	string[] bgNames = new string[]{"leaderboard_slot_gold" ,"leaderboard_slot_silver" ,"leaderboard_slot_brass" ,"leaderboard_slot_empty"};
	
	void Awake() {
		playerMarker = GetComponentInChildren<TweenColor>();
		enterAnimation = GetComponent<TweenPosition>();
		playerMarker.enabled = false;

	}
	
	public void Set(LeaderboardData.LeaderboardSlotData player, bool setBg = false) {
		// Rewinds and whitens the marker first, so a reused slot doesn't keep the highlight of its
		// previous player.
		playerMarker.Reset();
		playerMarker.color = Color.white;
		foreach(var element in positionLabel) {
			element.text = (player.position + 1).ToString();
		}
		foreach(var element in nameLabel) {
			element.text = player.playerName;
		}
		foreach(var element in winsLabel) {
			element.text = player.playerWins.ToString();
		}
		foreach(var element in goalsLabel) {
			element.text = player.playerGoals.ToString();
		}
		if(player.playerID == SessionManager.PlayerID) {
			playerMarker.Play(true);
		}
		else {
			playerMarker.enabled = false;
		}
		if(setBg && positionBackground != null) {
			// Position 5, for example, is not below 3 and falls back to bgNames[3].
			if(player.position < 3) {
				positionBackground.spriteName = bgNames[player.position];
			}
			else {
				positionBackground.spriteName = bgNames[3];
			}
		}
		
		enterAnimation.Play(true);
	}
	
	public void Disable() {
		enterAnimation.Reset();
		gameObject.SetActive(false);
	}

}

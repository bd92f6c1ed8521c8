using UnityEngine;

/// <summary>
/// Marks the scene's LeaderboardButton so tutorials can find it through Instance; a click opens the leaderboard popup.
/// </summary>
public class LeaderboardButton : MonoBehaviour
{
	public static LeaderboardButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnClick()
	{
		UILeaderboardPopUp.Instance.Open();
	}
}

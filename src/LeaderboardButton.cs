using UnityEngine;

/// <summary>
/// Marks the scene's LeaderboardButton so tutorials can find it through Instance.
/// </summary>
public class LeaderboardButton : MonoBehaviour
{
	public static LeaderboardButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}

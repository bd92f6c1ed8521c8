using UnityEngine;

/// <summary>
/// Marks the scene's SearchGuildJoinButton so tutorials can find it through Instance.
/// </summary>
public class SearchGuildJoinButton : MonoBehaviour
{
	public static SearchGuildJoinButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}

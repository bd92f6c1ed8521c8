using UnityEngine;

/// <summary>
/// Marks the scene's SearchGuildBackButton so tutorials can find it through Instance.
/// </summary>
public class SearchGuildBackButton : MonoBehaviour
{
	public static SearchGuildBackButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}

using UnityEngine;

/// <summary>
/// Marks the scene's JoinGuildButton so tutorials can find it through Instance.
/// </summary>
public class JoinGuildButton : MonoBehaviour
{
	public static JoinGuildButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}

using UnityEngine;

/// <summary>
/// Marks the scene's MatchButton so tutorials can find it through Instance.
/// </summary>
public class MatchButton : MonoBehaviour
{
	public static MatchButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}

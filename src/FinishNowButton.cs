using UnityEngine;

/// <summary>
/// Marks the scene's FinishNowButton so tutorials can find it through Instance.
/// </summary>
public class FinishNowButton : MonoBehaviour
{
	public static FinishNowButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}

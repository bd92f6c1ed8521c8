using UnityEngine;

/// <summary>
/// Marks the scene's CollectRewardButton so tutorials can find it through Instance.
/// </summary>
public class CollectRewardButton : MonoBehaviour
{
	public static CollectRewardButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}

using UnityEngine;

/// <summary>
/// Marks the scene's StoreButton so tutorials can find it through Instance; a click opens the store.
/// </summary>
public class StoreButton : MonoBehaviour
{
	public static StoreButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnClick()
	{
		UIStoreScreen.Instance.Open();
	}
}

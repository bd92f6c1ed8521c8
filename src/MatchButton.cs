using UnityEngine;

/// <summary>
/// Marks the scene's MatchButton so tutorials can find it through Instance; a click opens the match popup.
/// </summary>
public class MatchButton : MonoBehaviour
{
	public static MatchButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnClick()
	{
		UIMatchPopUp.Instance.Open();
	}
}

using UnityEngine;

/// <summary>
/// Marks the scene's SocialButton so tutorials can find it through Instance; a click opens the social popup.
/// </summary>
public class SocialButton : MonoBehaviour
{
	public static SocialButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnClick()
	{
		UISocialPopUp.Instance.Open();
	}
}

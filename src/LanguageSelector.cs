/*
 * Holds the display language in one shared component: Instance finds a scene copy or creates one,
 * and each Awake makes that copy the shared one.
 */
using UnityEngine;

/// <summary>
/// Keeps the language the game is shown in.
/// </summary>
public class LanguageSelector : MonoBehaviour
{
	static LanguageSelector instance;

	public static LanguageSelector Instance
	{
		get
		{
			if (!instance)
				instance = (LanguageSelector)FindObjectOfType(typeof(LanguageSelector));
			if (!instance)
				instance = new GameObject("LanguageSelector").AddComponent<LanguageSelector>();
			return instance;
		}
	}

	/// <summary>
	/// Starts as the device's system language.
	/// </summary>
	public SystemLanguage Language = Application.systemLanguage;

	void Awake()
	{
		instance = this;
	}
}

using UnityEngine;
using GameData;

/// <summary>
/// Runs the OfflineCup scene's screens: the cup selection first, then the chosen cup's bracket, then
/// the match map; a match picked there is played in the Match scene as an offline match.
/// </summary>
public class UIOfflineCupManager : MonoBehaviour
{
	public UICupSelectionScreen cupSelectionScreen;
	public UIOfflineCupMatches cupMatchesScreen;
	public UIOfflineScreen matchesScreen;

	/// <summary>
	/// The cup whose bracket is shown.
	/// </summary>
	public OfflineCup selectedCup;

	void Awake()
	{
		matchesScreen.OnMatchSelected += OnMatchSelected;
	}

	void Start()
	{
		cupSelectionScreen.Open();
	}

	/// <summary>
	/// Leaves the cup selection for the cup's bracket.
	/// </summary>
	public void SelectCup(OfflineCup cup)
	{
		selectedCup = cup;
		cupSelectionScreen.Close();
		cupMatchesScreen.Open();
	}

	/// <summary>
	/// Leaves the bracket for the match map, where the next match is picked.
	/// </summary>
	public void OpenMatches()
	{
		cupMatchesScreen.Close();
		matchesScreen.Open();
	}

	void OnMatchSelected()
	{
		UIGameData.MatchType = MatchType.OfflineMatch;
		Application.LoadLevel("Match");
	}
}

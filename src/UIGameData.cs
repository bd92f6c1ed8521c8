using System.Collections.Generic;

/// <summary>
/// Game state the UI keeps across scenes: the kind of match, the tutorial progress, pending
/// level-ups, contract results and the signature moves picked for the next match.
/// The tutorial step is the one of the login data; a new value is stored there and sent to the
/// server (setTutorialStep). Steps: -1 tutorial match, 0 to 3 harvest tutorial, 4 marketing
/// centre tutorial, 5 guild (dream team) tutorial, 6 all done.
/// </summary>
public static class UIGameData
{
	public const int HarvestTutorialStart = 0;
	public const int MarketingTutorialStart = 4;
	public const int GuildTutorialStart = 5;
	public const int TutorialsDone = 6;

	static int tutorialStep = -1;
	static List<GameData.SignatureMove> selectedSignatureMoves = new List<GameData.SignatureMove>();

	static UIGameData()
	{
		MatchType = MatchType.RandomMatch;
		PlayerData.OnFameUp += OnFameUp;
		UIPopUp.OnPopUpClosed += OnPopUpClosed;
	}

	/// <summary>
	/// The kind of match the Match scene plays.
	/// </summary>
	public static MatchType MatchType { get; set; }

	/// <summary>
	/// The tutorial step; setting a new one saves it on the server.
	/// </summary>
	public static int CurrentTutorial
	{
		get
		{
			if (SessionManager.loginData != null)
				tutorialStep = SessionManager.loginData.tutorialStep;
			return tutorialStep;
		}
		set
		{
			if (value == CurrentTutorial)
				return;

			tutorialStep = value;
			if (SessionManager.loginData != null)
				SessionManager.loginData.tutorialStep = value;
			if (SessionManager.IsLogged)
				Server.Request(RequestType.SetTutorialStep, value);
		}
	}

	/// <summary>
	/// True once the harvest (club) tutorial is over, the one that locks the club's controls.
	/// </summary>
	public static bool TutorialCompleted
	{
		get { return HarvestTutorialCompleted(); }
	}

	public static bool MatchTutorialCompleted()
	{
		return CurrentTutorial >= HarvestTutorialStart;
	}

	public static bool HarvestTutorialCompleted()
	{
		return CurrentTutorial >= MarketingTutorialStart;
	}

	public static bool MarketingCenterTutorialCompleted()
	{
		return CurrentTutorial >= GuildTutorialStart;
	}

	public static bool DreamTeamTutorialCompleted()
	{
		return CurrentTutorial >= TutorialsDone;
	}

	/// <summary>
	/// A fame level-up whose popup has not been closed yet.
	/// </summary>
	public static bool LevelUp { get; set; }

	/// <summary>
	/// The pending level-up was earned in a match.
	/// </summary>
	public static bool LevelUpOnMatch { get; set; }

	/// <summary>
	/// Wins and defeats under the current contract.
	/// </summary>
	public static int Victories { get; set; }
	public static int Defeats { get; set; }

	/// <summary>
	/// Signature moves picked for the next match; callers share and change this list.
	/// </summary>
	public static List<GameData.SignatureMove> SelectedSignatureMoves
	{
		get { return selectedSignatureMoves; }
		set { selectedSignatureMoves = value; }
	}

	static void OnFameUp(int fame)
	{
		LevelUp = true;
		if (UnityEngine.Application.loadedLevelName == "Match")
			LevelUpOnMatch = true;
	}

	static void OnPopUpClosed(UIPopUp popup)
	{
		if (popup is UILevelUpPopUp)
		{
			LevelUp = false;
			LevelUpOnMatch = false;
		}
	}
}

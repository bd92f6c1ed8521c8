using UnityEngine;
using System.Collections.Generic;
using GameData;

/// <summary>
/// Owns the tutorials of the scene: starting one activates its object (GetTutorial returns it),
/// ending one hides it, gives back the HUD buttons the tutorial hid and records the step reached
/// in UIGameData. Also holds the scripted tutorial guild and its guild match.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	static TutorialManager instance;

	public static TutorialManager Instance
	{
		get
		{
			if (!instance)
				instance = (TutorialManager)FindObjectOfType(typeof(TutorialManager));
			return instance;
		}
	}

	/// <summary>
	/// The tutorial objects, inactive until started.
	/// </summary>
	public GameObject matchTutorial;
	public GameObject harvestTutorial;
	public GameObject marketingTutorial;
	public GameObject guildTutorial;

	/// <summary>
	/// The scripted guild the guild tutorial joins and plays its match with.
	/// </summary>
	public string r10GuildName = "R10 Team";
	public Color r10GuildColor1 = Color.yellow;
	public Color r10GuildColor2 = Color.green;
	public Color r10GuildColor3 = Color.white;
	public string rivalGuildName = "Rival Team";
	public Color rivalGuildColor1 = Color.red;
	public Color rivalGuildColor2 = Color.black;
	public Color rivalGuildColor3 = Color.white;

	[HideInInspector]
	public GuildInfo r10Guild;
	[HideInInspector]
	public GuildMatch tutorialMatch;

	GameObject current;

	void Awake()
	{
		instance = this;

		r10Guild = new GuildInfo();
		r10Guild.Name = r10GuildName;
		r10Guild.Color1 = r10GuildColor1;
		r10Guild.Color2 = r10GuildColor2;
		r10Guild.Color3 = r10GuildColor3;

		tutorialMatch = new GuildMatch();
		tutorialMatch.GuildAName = r10GuildName;
		tutorialMatch.GuildAColor1 = r10GuildColor1;
		tutorialMatch.GuildAColor2 = r10GuildColor2;
		tutorialMatch.GuildAColor3 = r10GuildColor3;
		tutorialMatch.GuildATalentPoints = new TalentPoints(0, 0, 0, 0);
		tutorialMatch.GuildAMembers = new List<GuildMatch.Member>();
		tutorialMatch.GuildBName = rivalGuildName;
		tutorialMatch.GuildBColor1 = rivalGuildColor1;
		tutorialMatch.GuildBColor2 = rivalGuildColor2;
		tutorialMatch.GuildBColor3 = rivalGuildColor3;
		tutorialMatch.GuildBTalentPoints = new TalentPoints(0, 0, 0, 0);
		tutorialMatch.GuildBMembers = new List<GuildMatch.Member>();
		tutorialMatch.Date = GameTime.Date;
		tutorialMatch.MatchEvents = new GuildMatchEventData();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// The running tutorial's object, or null.
	/// </summary>
	public GameObject GetTutorial()
	{
		return current;
	}

	/// <summary>
	/// While the dream team tutorial runs, moves it on from the given step (from any step when step is negative).
	/// </summary>
	public void DreamTeamStepDone(int step)
	{
		if (UIGameData.DreamTeamTutorialCompleted() || current == null)
			return;
		DreamTeamTutorial tutorial = current.GetComponentInChildren<DreamTeamTutorial>();
		if (tutorial != null && (step < 0 || tutorial.GetStepNumber() == step))
			tutorial.NextStep();
	}

	public void StartMatchTutorial()
	{
		Begin(matchTutorial);
	}

	public void StartHarvestTutorial()
	{
		Begin(harvestTutorial);
	}

	public void StartMarketingTutorial()
	{
		Begin(marketingTutorial);
	}

	public void StartGuildTutorial()
	{
		Begin(guildTutorial);
	}

	public void EndMatchTutorial()
	{
		Finish(UIGameData.HarvestTutorialStart);
	}

	public void EndHarvestTutorial()
	{
		Finish(UIGameData.MarketingTutorialStart);
	}

	public void EndMarketingTutorial()
	{
		Finish(UIGameData.GuildTutorialStart);
	}

	public void EndGuildTutorial()
	{
		Finish(UIGameData.TutorialsDone);
	}

	void Begin(GameObject tutorial)
	{
		if (current != null && current != tutorial)
			current.SetActive(false);

		current = tutorial;
		if (tutorial == null)
		{
			Debug.LogWarning("TutorialManager: this tutorial has no object in the scene");
			return;
		}
		tutorial.SetActive(true);
	}

	/// <summary>
	/// Hides the running tutorial, shows the HUD buttons again and moves the tutorial step on to
	/// nextStep (never back).
	/// </summary>
	void Finish(int nextStep)
	{
		if (current != null)
			current.SetActive(false);
		current = null;

		if (UIGameData.CurrentTutorial < nextStep)
			UIGameData.CurrentTutorial = nextStep;

		if (StoreButton.Instance != null)
			StoreButton.Instance.gameObject.SetActive(true);
		if (MatchButton.Instance != null)
			MatchButton.Instance.gameObject.SetActive(true);
		if (LeaderboardButton.Instance != null)
			LeaderboardButton.Instance.gameObject.SetActive(true);
		if (SocialButton.Instance != null)
			SocialButton.Instance.gameObject.SetActive(true);
		if (FocusButton.Instance != null)
			FocusButton.Instance.gameObject.SetActive(true);
		if (UIClubScreen.Instance != null)
			UIClubScreen.Instance.FacebookButtonActive = true;
	}
}

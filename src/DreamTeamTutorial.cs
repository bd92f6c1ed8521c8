/*
 * Runs a fixed, numbered sequence of guild tutorial steps. NextStep advances a counter and, for
 * certain step numbers, points that step's arrow at a live scene object and enables or disables
 * buttons, colliders and panels so that only the taught action is possible. Update hides the main
 * club buttons once all of them exist while the counter is below 14, and refreshes the current
 * step's arrows each frame. Other code calls TouchUp or the Can…/IsJoinGuildStep queries to learn
 * whether the current step allows an action. Later steps rely on objects cached by earlier ones,
 * so the steps must run in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class DreamTeamTutorial : MonoBehaviour
{
	public UISprite topTeacherSprite;
	public UILabel topTeacherNameLabel;
	public UILabel topTeacherTextLabel;

	public UISprite bottomTeacherSprite;
	public UILabel bottomTeacherNameLabel;
	public UILabel bottomTeacherTextLabel;

	public GameObject topTeacherObject;
	public GameObject bottomTeacherObject;

	/// <summary>
	/// Indexed by currentTutorial; the order of entries must match the step numbers hard-coded in
	/// NextStep and in the query methods.
	/// </summary>
	public DreamTeamTutorialStep[] tutorialSteps;
	int currentTutorial = 0;

	public Camera tutorialGUICamera;
	public Camera clubCamera;
	public GameObject arrowObject;

	/// <summary>
	/// Cleared on every NextStep so that Update hides the club buttons again after each step, as
	/// long as the counter is below 14.
	/// </summary>
	bool deactivatedButtons = false;

	GameObject scoutObject;

	GameObject optionsObject;
	GameObject rankingObject;
	GameObject closeButton;

	// Use this for initialization
	void Start ()
	{
		// Shows step 0, so tutorialSteps needs at least one entry.
		tutorialSteps[currentTutorial].SetAsCurrent();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Waits until every button singleton exists, then hides them all once; from step 14 on
		// they are left alone.
		if (!deactivatedButtons && StoreButton.Instance != null && MatchButton.Instance != null && LeaderboardButton.Instance != null && SocialButton.Instance != null && FocusButton.Instance != null && currentTutorial < 14)
		{
			deactivatedButtons = true;
			UIClubScreen.Instance.FacebookButtonActive = false;
			StoreButton.Instance.gameObject.SetActive(false);
			MatchButton.Instance.gameObject.SetActive(false);
			LeaderboardButton.Instance.gameObject.SetActive(false);
			SocialButton.Instance.gameObject.SetActive(false);
			FocusButton.Instance.gameObject.SetActive(false);
		}

		// Once the counter passes the last step, no arrows are updated.
		if (currentTutorial < tutorialSteps.Length)
		{
			tutorialSteps[currentTutorial].UpdateArrows();
		}

		clubCamera = Camera.main;
	}

	/// <summary>
	/// Advances one step and applies the setup tied to the new number; numbers without a branch (1,
	/// 9, 12 and anything past 14) only show their step. Each branch looks up its objects at call
	/// time, so they must exist when that step begins.
	/// </summary>
	public void NextStep()
	{
		deactivatedButtons = false;
		clubCamera = Camera.main;
		currentTutorial++;

		if (currentTutorial == 2)
		{
			// Step 2 points at the guild center building; CanSelectGuildCenter allows that tap
			// only during this step.
			tutorialSteps[currentTutorial].arrowTarget = ClubController.Instance.guildCenterStructure.gameObject;
		}
		else if (currentTutorial == 3)
		{
			// Blocks the close and create-guild buttons so that joining is the only way forward;
			// step 6 enables them again.
			EnterGuildCloseButton.Instance.gameObject.GetComponent<UIButtonMessage>().enabled = false;
			CreateGuildButton.Instance.gameObject.GetComponent<UIButtonMessage>().enabled = false;
			tutorialSteps[currentTutorial].arrowTarget = JoinGuildButton.Instance.gameObject;
		}
		else if (currentTutorial == 4)
		{
			// Freezes scrolling of the guild list for step 4 and hides the search back button;
			// step 5 restores scrolling.
			GuildsParentPanel.Instance.GetComponent<UIDraggablePanel>().enabled = false;
			SearchGuildBackButton.Instance.gameObject.SetActive(false);
		}
		else if (currentTutorial == 5)
		{
			GuildsParentPanel.Instance.GetComponent<UIDraggablePanel>().enabled = true;
			tutorialSteps[currentTutorial].arrowTarget = SearchGuildJoinButton.Instance.gameObject;
		}
		else if (currentTutorial == 6)
		{
			EnterGuildCloseButton.Instance.gameObject.GetComponent<UIButtonMessage>().enabled = true;
			CreateGuildButton.Instance.gameObject.GetComponent<UIButtonMessage>().enabled = true;
			// Locks the guild popup down to the Matches tab by disabling the other tabs, close,
			// options, ranking and leave. Options, ranking and closeButton are cached here because
			// step 14 restores them.
			UIGuildPopUp2 uiGuildPopUp2 = (UIGuildPopUp2)GameObject.FindObjectOfType(typeof(UIGuildPopUp2));
			tutorialSteps[currentTutorial].arrowTarget = uiGuildPopUp2.transform.FindChild("Panel/BottomLeft/TabBar/Tween_bt2/ButtonMatches").gameObject;

			uiGuildPopUp2.transform.FindChild("Panel/BottomLeft/TabBar/Tween_bt1/ButtonOverview").GetComponent<BoxCollider>().enabled = false;
			uiGuildPopUp2.transform.FindChild("Panel/BottomLeft/TabBar/Tween_bt3/ButtonTournamentRanking").GetComponent<BoxCollider>().enabled = false;
			uiGuildPopUp2.transform.FindChild("Panel/BottomLeft/TabBar/Tween_bt4/ButtonTournamentSignIn").GetComponent<BoxCollider>().enabled = false;
			closeButton = uiGuildPopUp2.transform.FindChild("Panel/TopLeft/Tween_btClub/CloseButton").gameObject;
			closeButton.SetActive(false);

			optionsObject = uiGuildPopUp2.transform.FindChild("Panel/Tabs/OverviewTab/Left/Options").gameObject;
			optionsObject.GetComponent<UIButtonMessage>().enabled = false;

			rankingObject = uiGuildPopUp2.transform.FindChild("Panel/Tabs/OverviewTab/Left/Ranking").gameObject;
			rankingObject.GetComponent<BoxCollider>().enabled = false;

			uiGuildPopUp2.transform.FindChild("Panel/Tabs/OverviewTab/Left/Leave").GetComponent<UIButtonMessage>().enabled = false;
		}
		else if (currentTutorial == 7)
		{
			UIGuildPopUp2 uiGuildPopUp2 = (UIGuildPopUp2)GameObject.FindObjectOfType(typeof(UIGuildPopUp2));
			// The Matches tab has been used, so its button stays disabled until step 14.
			uiGuildPopUp2.transform.FindChild("Panel/BottomLeft/TabBar/Tween_bt2/ButtonMatches").GetComponent<BoxCollider>().enabled = false;

			UIScoutPopUp uiScoutPopUp = (UIScoutPopUp)GameObject.FindObjectOfType(typeof(UIScoutPopUp));
			scoutObject = uiScoutPopUp.gameObject;

			// Cancel is blocked so the scout popup can only be accepted; step 8 re-enables it.
			scoutObject.transform.FindChild("Cancel").GetComponent<UIButtonMessage>().enabled = false;
			tutorialSteps[currentTutorial].arrowTarget = uiScoutPopUp.transform.FindChild("Accept").gameObject;
		}
		else if (currentTutorial == 8)
		{
			scoutObject.transform.FindChild("Cancel").GetComponent<UIButtonMessage>().enabled = true;
			
			UIGuildPopUp2 uiGuildPopUp2 = (UIGuildPopUp2)GameObject.FindObjectOfType(typeof(UIGuildPopUp2));
			UIGuildMatchMember[] uiGuildMatchMembers = (UIGuildMatchMember[])GameObject.FindObjectsOfType(typeof(UIGuildMatchMember));
			// If several members show the player marker, the last one found becomes the target; if
			// none do, the step keeps the target it already had.
			foreach (UIGuildMatchMember uiGuildMatchMember in uiGuildMatchMembers)
			{
				if (uiGuildMatchMember.playerMarker.activeSelf)
				{
					tutorialSteps[currentTutorial].arrowTarget = uiGuildMatchMember.transform.FindChild("Marker1").gameObject;
				}
			}
			// Grants an S technique booster for the booster step; step 14 takes the same amount
			// back.
			ParametersData.GetBooster(Talent.Technique, BoosterType.S).Increase(1, true);
		}
		else if (currentTutorial == 10)
		{
			tutorialSteps[currentTutorial].arrowTarget = CollectRewardButton.Instance.gameObject;
		}
		else if (currentTutorial == 11)
		{
			UIGuildPopUp2 uiGuildPopUp2 = (UIGuildPopUp2)GameObject.FindObjectOfType(typeof(UIGuildPopUp2));
			// Switches the popup back to its overview tab, where step 13's leave button is.
			uiGuildPopUp2.tabBar.OpenTab("OverviewTab", 0);
		}
		else if (currentTutorial == 13)
		{
			// The arrow goes on the sprite inside the leave button, and the leave button is
			// re-enabled for this step only.
			tutorialSteps[currentTutorial].arrowTarget = UIGuildOverviewTab.Instance.leaveButton.GetComponentInChildren<UISprite>().gameObject;
			UIGuildPopUp2 uiGuildPopUp2 = (UIGuildPopUp2)GameObject.FindObjectOfType(typeof(UIGuildPopUp2));
			uiGuildPopUp2.transform.FindChild("Panel/Tabs/OverviewTab/Left/Leave").GetComponent<UIButtonMessage>().enabled = true;
		}
		else if (currentTutorial == 14)
		{
			// Final step: undoes the locks from steps 6 and 7, removes the granted booster, shows
			// the close button and ends the guild tutorial. It relies on optionsObject,
			// rankingObject and closeButton, which are set only in step 6.
			optionsObject.GetComponent<UIButtonMessage>().enabled = true;
			rankingObject.GetComponent<BoxCollider>().enabled = true;

			UIGuildPopUp2 uiGuildPopUp2 = (UIGuildPopUp2)GameObject.FindObjectOfType(typeof(UIGuildPopUp2));
			uiGuildPopUp2.transform.FindChild("Panel/BottomLeft/TabBar/Tween_bt1/ButtonOverview").GetComponent<BoxCollider>().enabled = true;
			uiGuildPopUp2.transform.FindChild("Panel/BottomLeft/TabBar/Tween_bt2/ButtonMatches").GetComponent<BoxCollider>().enabled = true;	
			uiGuildPopUp2.transform.FindChild("Panel/BottomLeft/TabBar/Tween_bt3/ButtonTournamentRanking").GetComponent<BoxCollider>().enabled = true;
			uiGuildPopUp2.transform.FindChild("Panel/BottomLeft/TabBar/Tween_bt4/ButtonTournamentSignIn").GetComponent<BoxCollider>().enabled = true;

			ParametersData.GetBooster(Talent.Technique, BoosterType.S).Decrease(1, true);
			closeButton.SetActive(true);

			TutorialManager.Instance.EndGuildTutorial();
		}

		// After the last step no step is shown, but the analytics event below still fires.
		if (currentTutorial < tutorialSteps.Length)
		{
			tutorialSteps[currentTutorial].SetAsCurrent();
		}

		Dictionary<string, object> eventDictionary = new Dictionary<string, object>();
		// The step number is zero-padded to two digits; for example, step 7 logs
		// Tutorial_DreamTeam_Step_07.
		eventDictionary.Add("TutorialStep", "Tutorial_DreamTeam_Step_" + currentTutorial.ToString("00"));
		AnalyticsManager.TutorialStep(eventDictionary);
	}

	public bool CanSelectGuildCenter()
	{
		return (currentTutorial == 2);
	}

	public bool CanSelectBooster()
	{
		return (currentTutorial == 8);
	}

	public bool CanSimulateMatch()
	{
		return (currentTutorial == 9);
	}

	public bool TouchUp()
	{
		// Steps 0, 1, 11 and 12 advance on any touch; the return value tells the caller whether
		// the touch advanced the tutorial.
		if (currentTutorial == 0 || currentTutorial == 1 || currentTutorial == 11 || currentTutorial == 12)
		{
			NextStep();
			return true;
		}
		return false;
	}

	public bool IsJoinGuildStep()
	{
		return currentTutorial == 4;
	}

	public DreamTeamTutorialStep GetCurrentStep()
	{
		// Callers must use this only while the counter is within tutorialSteps.
		return tutorialSteps[currentTutorial];
	}

	public int GetStepNumber()
	{
		return currentTutorial;
	}
}

/*
 * Runs the in-match tutorial as an indexed list of MatchTutorialStep objects, with currentTutorial
 * as the only position. Start subscribes to static match and UI events and OnDestroy removes them.
 * Those handlers and mouse releases in Update decide when nextTutorialStep advances, and most of
 * them act only at specific indices. At some indices control passes to a StorySequence: this
 * object deactivates itself and resumes the story, which later reactivates it and may call
 * nextTutorialStep. Each call to nextTutorialStep reports the resulting step index through
 * AnalyticsManager.
 */
using UnityEngine;
using System.Collections.Generic;
using GameData;

public class MatchTutorial : MonoBehaviour
{
	public UISprite teacherSprite;
	public UILabel teacherNameLabel;
	public UILabel teacherTextLabel;
	
	public UILabel leftMoveTitle;
	public UILabel leftMoveExplanation;
	
	public UILabel rightMoveTitle;
	public UILabel rightMoveExplanation;
	
	public GameObject leftMoveResult;
	public GameObject rightMoveResult;
	
	public GameObject hand;
	public Vector3 handScale = new Vector3(1.0f, 1.0f, 1.0f);
	
	
	public GameObject teacherObject;
	
	public MatchTutorialStep[] tutorialSteps;
	
	public Camera tutorialGUICamera;
	public Camera matchCamera;
	
	public StorySequence storySequence;

	/// <summary>
	/// Index into tutorialSteps. It is changed only by nextTutorialStep, one step at a time.
	/// </summary>
	private int currentTutorial = 0;
	
	/// <summary>
	/// These hold the results of the last created scene. OnSceneCreated stores them and
	/// nextTutorialStep turns them into feedback titles.
	/// </summary>
	private MatchEventResult leftResult;
	private MatchEventResult rightResult;

	private bool firstTouch = true;
	/// <summary>
	/// Cleared by the first OnTalentAnimationEnded. Until then, mouse releases at step 0 do
	/// nothing, and that first animation end advances nothing.
	/// </summary>
	private bool awaitingFirstTalentEnd = true;
	private bool canResumeR10Event = false;
	
	private void Start ()
	{
		MatchData.OnActionSelected += OnActionSelected;
		FieldViewer3DInGame.OnSceneCreated += OnSceneCreated;
		FieldViewer3DInGame.OnGoalAnimation += OnGoalAnimation;
		
		UIMatchScreen.Instance.hideClock = true;
		UIMatchScreen.Instance.clockSlider.transform.parent.gameObject.SetActive(false);
		
		UIMatchScreen.OnTalentSelected += OnTalentSelected;	
		UIMatchScreen.OnTalentAnimationEnded += OnTalentAnimationEnded;
		FieldViewer3DInGame.OnFinishEvent += OnFinishEvent;
		
		// The cast throws if the match controller is not a TutorialMatchController.
		TutorialMatchController controller = (TutorialMatchController)MatchData.GetController();
		controller.NewEvent();
		
		UIMatchScreen.Instance.NewEvent();
		
		// Captured before the first step is set so prepareHand can flip the hand by scaling this
		// base value.
		handScale = hand.transform.localScale;
		tutorialSteps[currentTutorial].SetAsCurrent();
	}
	
	private void Update ()
	{
		tutorialSteps[currentTutorial].UpdateMoveTexts();

		if(Input.GetMouseButtonUp(0))
		{
			switch(currentTutorial)
			{
				case 0:
					if(awaitingFirstTalentEnd)
					{
						
					}
					else
					{
						nextTutorialStep();
					}
					
					break;
				
				// These steps advance on any mouse release. Every other step waits for a match
				// event.
				case 2:
				case 3:
				case 5:
					nextTutorialStep();
					break;

			}
		}
	}

	private void OnDestroy()
	{
		MatchData.OnActionSelected -= OnActionSelected;
		FieldViewer3DInGame.OnSceneCreated -= OnSceneCreated;
		FieldViewer3DInGame.OnGoalAnimation -= OnGoalAnimation;
		
		UIMatchScreen.OnTalentSelected -= OnTalentSelected;	
		UIMatchScreen.OnTalentAnimationEnded -= OnTalentAnimationEnded;
		
		FieldViewer3DInGame.OnFinishEvent -= OnFinishEvent;
	}
	
	public void nextTutorialStep()
	{
		// The checks here use the index before the increment, so they react to leaving a step.
		// Leaving 8 starts a match event, leaving 7 sets the rival talents, and leaving 9 adds one
		// Technique S booster.
		if(currentTutorial == 8)
		{
			FieldViewer3DInGame fv3d = (FieldViewer3DInGame) FindObjectOfType(typeof(FieldViewer3DInGame));

			fv3d.StartEvent(false);
		}

		teacherObject.SetActive(true);

		if(currentTutorial == 7)
		{
			MatchData.RivalTalentPoints = new TalentPoints(3, 3, 20, 20);
		}

		if(currentTutorial == 9)
		{
			ParametersData.Boosters.Find(s => s.Talent == Talent.Technique  &&  s.Type == BoosterType.S).Increase(1, true);
		}
		
		if(currentTutorial < tutorialSteps.Length-1)
		{
			MatchTutorialStep nextStep = tutorialSteps[currentTutorial+1];
		
			// When leaving these steps, the next step is pointed at the current talent spots and
			// the feedback titles show the stored results. A result not listed in the switches
			// leaves the title text unchanged.
			if(currentTutorial == 0 || currentTutorial == 3 || currentTutorial == 5 || currentTutorial == 6)
			{
				if(FieldViewer3D.TalentLeftSpot != null)
				{
					nextStep.rightMoveTarget = FieldViewer3D.TalentRightSpot.gameObject;
					nextStep.leftMoveTarget = FieldViewer3D.TalentLeftSpot.gameObject;
				}

				switch(rightResult)
				{
					case MatchEventResult.Lose:
						rightMoveTitle.text = Localization.Localize("matchFeedbackBad");
						break;

					case MatchEventResult.Win:
						rightMoveTitle.text = Localization.Localize("matchFeedbackGood");
						break;

					case MatchEventResult.SuperLose:
						rightMoveTitle.text = Localization.Localize("matchFeedbackAwful");
						break;

					case MatchEventResult.SuperWin:
						rightMoveTitle.text = Localization.Localize("matchFeedbackAmazing");
						break;
				}
				rightMoveExplanation.text = Localization.Localize(nextStep.rightMoveText);

				switch(leftResult)
				{
					case MatchEventResult.Lose:
						leftMoveTitle.text = Localization.Localize("matchFeedbackBad");
						break;

					case MatchEventResult.Win:
						leftMoveTitle.text = Localization.Localize("matchFeedbackGood");
						break;

					case MatchEventResult.SuperLose:
						leftMoveTitle.text = Localization.Localize("matchFeedbackAwful");
						break;

					case MatchEventResult.SuperWin:
						leftMoveTitle.text = Localization.Localize("matchFeedbackAmazing");
						break;
				}
				leftMoveExplanation.text = Localization.Localize(nextStep.leftMoveText);
			
				// Refreshed here because MatchTutorialStep projects its move targets through
				// matchCamera.
				matchCamera = Camera.mainCamera;
			}
			
			if(currentTutorial == 10)
			{
				// Points the next step's hand at the fourth booster of the left talent.
				nextStep.handTarget = UIMatchScreen.Instance.talentA.boosters[3].gameObject;
			}

			// The increment happens only below the last index. Calling this on the final step
			// changes no step, but it still sends the analytics event.
			tutorialSteps[++currentTutorial].SetAsCurrent();
		}

		Dictionary<string, object> eventData;
		eventData = new Dictionary<string, object>();
		// The index is formatted to two digits, so step 3 gives Tutorial_Match_Step_03. It is read
		// after the increment, so it names the step just entered.
		eventData.Add("TutorialStep", "Tutorial_Match_Step_" + currentTutorial.ToString("00"));
		AnalyticsManager.TutorialStep(eventData);
	}
	
	private void OnActionSelected(MatchEvent evt, Talent talent, Booster booster)
	{
		teacherObject.SetActive(false);
		
		leftMoveResult.SetActive(false);
		rightMoveResult.SetActive(false);
		// Clearing the targets stops the per-frame UpdateMoveTexts from showing the overlays and
		// hand again.
		tutorialSteps[currentTutorial].leftMoveTarget = null;
		tutorialSteps[currentTutorial].rightMoveTarget = null;
		tutorialSteps[currentTutorial].handTarget = null;
		
		hand.SetActive(false);
	}
	
	void OnSceneCreated(MatchEventResult left, MatchEventResult right)
	{
		leftResult = left;
		rightResult = right;
		
		// At these steps the story takes over. Deactivating this object stops Update until the
		// story reactivates it.
		if(currentTutorial == 8  ||  currentTutorial == 9)
		{
			storySequence.gameObject.SetActive(true);
			gameObject.SetActive(false);
			storySequence.Resume();
		}
		
		UIMatchScreen.Instance.NewEvent();
	}
	
	private void OnTalentAnimationEnded()
	{
		if(awaitingFirstTalentEnd)
		{
			awaitingFirstTalentEnd = false;
		}
		else
		{
			// Advances only at these steps, and only after the first animation end has been
			// consumed.
			if(currentTutorial == 1  ||  currentTutorial == 3  ||  currentTutorial == 4  ||  currentTutorial == 5  ||  currentTutorial == 6)
			{
				nextTutorialStep();
			}
		}
	}
	
	void OnGoalAnimation()
	{
		if(currentTutorial == 7)
		{
			nextTutorialStep();
		}
	}
	
	private void OnTalentSelected()
	{
		if(currentTutorial == 10)
		{
			nextTutorialStep();
		}
	}
	
	private void OnFinishEvent()
	{
		if(currentTutorial == 11)
		{
			storySequence.gameObject.SetActive(true);
			gameObject.SetActive(false);
			storySequence.Resume();
		}
	}
}

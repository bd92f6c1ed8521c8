/*
 * Runs a short marketing tutorial over MarketingTutorialStep objects, with currentTutorial as the
 * index. Steps 0 and 3 advance on a tap through TouchUp, while steps 1 and 2 allow interaction and
 * wait for a NextStep call. NextStep points the new step's arrow at the marketing center or at a
 * cycle button in its popup. At step 4 it hands control to TutorialManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarketingTutorial : MonoBehaviour {
	public UILabel teacherTextLabel;
	
	public GameObject arrowObject;
	
	public MarketingTutorialStep[] tutorialSteps;
	
	public Camera tutorialGUICamera;
	public Camera clubCamera;
	
	/// <summary>
	/// Starts at 0, so Start shows the first step.
	/// </summary>
	private int currentTutorial;
	
	private bool deactivatedButtons = false;
	
	// Use this for initialization
	void Start () {
		tutorialSteps[currentTutorial].SetAsCurrent();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Hides the main club buttons while the tutorial is before step 4.
		if(!deactivatedButtons && StoreButton.Instance!=null && MatchButton.Instance!=null && LeaderboardButton.Instance!=null && SocialButton.Instance!=null && FocusButton.Instance!=null && currentTutorial<4)
		{
			deactivatedButtons = true;
			UIClubScreen.Instance.FacebookButtonActive = false;
			StoreButton.Instance.gameObject.SetActive(false);
			MatchButton.Instance.gameObject.SetActive(false);
			LeaderboardButton.Instance.gameObject.SetActive(false);
			SocialButton.Instance.gameObject.SetActive(false);
			FocusButton.Instance.gameObject.SetActive(false);
		}
		
		if(currentTutorial<tutorialSteps.Length) {
			tutorialSteps[currentTutorial].UpdateArrows ();
		}
	}
	
	public bool CanInteract() {
		return (currentTutorial==1 || currentTutorial==2);
	}
	
	public int GetCurrentTutorial() {
		return currentTutorial;
	}
	
	public void NextStep() {
		deactivatedButtons = false;
		clubCamera = Camera.main;
		currentTutorial++;
		
		if(currentTutorial == 1) {
			tutorialSteps[currentTutorial].arrowTarget = MarketingCenterBehaviour.Instance.gameObject;
		} else if(currentTutorial == 2) {
			UIMarketingCenterPopUp uiMarketingCenterPopUp = UIMarketingCenterPopUp.Instance;
			// The target is found by a fixed child path, so at step 2 the popup must already
			// contain a MarketingCycle2(Clone) child.
			GameObject marketingCycle = uiMarketingCenterPopUp.transform.FindChild("Panel/BottomRight/Offset/Tween/MarketingCycles/MarketingCycle2(Clone)").gameObject;
			tutorialSteps[currentTutorial].arrowTarget = marketingCycle;
		} else if(currentTutorial == 4) {
			TutorialManager.Instance.EndMarketingTutorial();
		} 
		
		if(currentTutorial<tutorialSteps.Length) {
			tutorialSteps[currentTutorial].SetAsCurrent();
		}
		Dictionary<string, object> tutorialProperties = new Dictionary<string, object>();
		tutorialProperties.Add("TutorialStep", "Tutorial_Marketing_Step_" + currentTutorial.ToString("00"));
		AnalyticsManager.TutorialStep (tutorialProperties);
	}
	
	public bool TouchUp() {
		if(currentTutorial == 0 || currentTutorial==3) {
			NextStep();
			return true;
		}
		return false;
	}
}

/*
 * Runs the club-screen tutorial as a numbered sequence of HarvestTutorialStep objects, with
 * currentTutorial as the index into tutorialSteps. Start picks the entry step from
 * UIGameData.CurrentTutorial and from the first built structure's progress. TouchUp advances the
 * steps that need only a tap. The other steps move on through NextStep calls or when Update sees
 * the structure's upgrade or harvest finish. NextStep sets each new step's arrow targets and
 * switches popup buttons on or off before showing it, and reaching step 19 ends the tutorial
 * through TutorialManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class HarvestTutorial : MonoBehaviour {
	public UISprite teacherSprite;
	public UILabel teacherNameLabel;
	public UILabel teacherTextLabel;
	public GameObject teacherObject;
	public GameObject arrowObject1;
	public GameObject arrowObject2;
	public GameObject arrowObject3;
	public GameObject arrowObject4;
	
	/// <summary>
	/// Indexed directly by currentTutorial, and NextStep shows steps up to 18, so the array needs
	/// at least 19 entries.
	/// </summary>
	public HarvestTutorialStep[] tutorialSteps;
	
	public Camera tutorialGUICamera;
	public Camera clubCamera;
	
	private int currentTutorial;
	/// <summary>
	/// Set once the main club buttons have been hidden. NextStep clears it, so Update hides them
	/// again after each step.
	/// </summary>
	private bool deactivatedButtons = false;
	/// <summary>
	/// Assigned when step 3 is entered and used at step 7 to turn the close button back on, so step
	/// 7 must be reached through step 3.
	/// </summary>
	private GameObject buildCloseButton;
	/// <summary>
	/// The GameObject of the first BuiltStructureBehaviour found from step 7 on. It is the arrow
	/// target for the structure steps.
	/// </summary>
	private GameObject builtStructureBehaviour;
	
	// Use this for initialization
	void Start () {
		clubCamera = Camera.main;
		// Example: stage 1 with the first structure not yet upgraded resumes at step 7, and once
		// upgraded at step 10. Stage 3 resumes at 14 or 16 depending on HarvestIsDone. Any other
		// stage leaves currentTutorial at 0. Stages 1 and 3 need ClubData.BuiltStructures to have
		// an entry 0.
		if(UIGameData.CurrentTutorial==1) {
			GameData.BuiltStructure builtStructure = ClubData.BuiltStructures[0];			
			if (!builtStructure.UpgradeIsDone)
			{
				currentTutorial = 7;				
			} else {							
				currentTutorial = 10;
			}
		} else if(UIGameData.CurrentTutorial==2) {
			currentTutorial = 11;
		} else if(UIGameData.CurrentTutorial==3) {
			GameData.BuiltStructure builtStructure = ClubData.BuiltStructures[0];			
			if (!builtStructure.HarvestIsDone)
			{
				currentTutorial = 14;				
			} else {							
				currentTutorial = 16;
			}
		}
		tutorialSteps[currentTutorial].SetAsCurrent();
	}
	
	// Update is called once per frame
	void Update () {

		if(clubCamera==null)
			clubCamera = Camera.main;
		
		
		// Hides the store, match, leaderboard, social and focus buttons and the Facebook button
		// once all their singletons exist, and only before step 19.
		if(!deactivatedButtons && StoreButton.Instance!=null && MatchButton.Instance!=null && LeaderboardButton.Instance!=null && SocialButton.Instance!=null && FocusButton.Instance!=null && currentTutorial<19)
		{
			deactivatedButtons = true;
			UIClubScreen.Instance.FacebookButtonActive = false;
			StoreButton.Instance.gameObject.SetActive(false);
			MatchButton.Instance.gameObject.SetActive(false);
			LeaderboardButton.Instance.gameObject.SetActive(false);
			SocialButton.Instance.gameObject.SetActive(false);
			FocusButton.Instance.gameObject.SetActive(false);
		}

		
		if(currentTutorial < tutorialSteps.Length) {
			tutorialSteps[currentTutorial].UpdateArrows ();
		}
		// Keeps searching every frame until a BuiltStructureBehaviour is found.
		if(currentTutorial>=7 && builtStructureBehaviour==null && (BuiltStructureBehaviour)FindObjectOfType(typeof(BuiltStructureBehaviour))!=null) {
			builtStructureBehaviour = ((BuiltStructureBehaviour)FindObjectOfType(typeof(BuiltStructureBehaviour))).gameObject;
		}
		
		// Steps 7 to 9 wait for the upgrade. Steps 7 and 8 keep the arrow on the structure, and
		// step 9 keeps its own target. Once UpgradeIsDone is true, the tutorial jumps straight to
		// step 10 without NextStep, so no analytics event is sent for the jump.
		if(currentTutorial>=7 && currentTutorial<=9) {
			if(currentTutorial!=9) {
				tutorialSteps[currentTutorial].arrowTarget1 = builtStructureBehaviour;
			}
			GameData.BuiltStructure builtStructure = ClubData.BuiltStructures[0];			
			if (builtStructure.UpgradeIsDone)
			{
				tutorialSteps[currentTutorial].arrowTarget1 = builtStructureBehaviour;
				currentTutorial=10;
				tutorialSteps[currentTutorial].SetAsCurrent();				
			}
		} else if(currentTutorial==10 || currentTutorial==16) {
			tutorialSteps[currentTutorial].arrowTarget1 = builtStructureBehaviour;
		} else if(currentTutorial==14 || currentTutorial==15) {
			GameData.BuiltStructure builtStructure = ClubData.BuiltStructures[0];			
			if (builtStructure.HarvestIsDone)
			{
				tutorialSteps[currentTutorial].arrowTarget1 = builtStructureBehaviour;
				currentTutorial=16;
				tutorialSteps[currentTutorial].SetAsCurrent();				
			}
		}
	}
	
	/// <summary>
	/// Lists the steps that TouchUp will not advance. This list must stay the same as the one in
	/// TouchUp.
	/// </summary>
	public bool CanInteract() {
		return (currentTutorial == 2 || currentTutorial == 6 || currentTutorial == 8 || currentTutorial == 9 || currentTutorial == 10 || currentTutorial == 11 || currentTutorial == 13 || currentTutorial == 14 || currentTutorial == 15 || currentTutorial == 18);
	}
	
	public int GetCurrentTutorial() {
		return currentTutorial;
	}
	
	public bool CanSelectSlot() {
		return (currentTutorial == 2);
	}
	
	public bool CanBuildStruct() {
		return (currentTutorial == 6);
	}
	
	public bool CanStartTraining() {
		return (currentTutorial == 13);
	}
	
	public bool CanSelectStructure() {
		return (currentTutorial == 8 || currentTutorial == 10 || currentTutorial == 11 || currentTutorial == 14 || currentTutorial == 18);
	}
	
	public void NextStep() {
		deactivatedButtons = false;
		clubCamera = Camera.main;
		currentTutorial++;
		
		// Building buttons in the build popup are enabled only while the new step is 6.
		UIBuildPopUp.Instance.EnableBuildingsInTutorial(CanBuildStruct());
		
		// Entering step 7 or later needs a BuiltStructureBehaviour in the scene, since the search
		// result is used without a check.
		if(currentTutorial>=7 && builtStructureBehaviour==null) {
			builtStructureBehaviour = ((BuiltStructureBehaviour)FindObjectOfType(typeof(BuiltStructureBehaviour))).gameObject;
		}
		
		if(currentTutorial == 2) {
			// Points the arrow at the slot whose StructureSlot Id is 0. If several match, the last
			// one found wins. If none match, the step keeps its previous target.
			GameObject[] freeSlots = GameObject.FindGameObjectsWithTag("StructSlot");
			StructureSlot structSlot = null;
			foreach (GameObject slot in freeSlots) {
				StructureSlot structureSlot = slot.GetComponentInChildren<StructureSlot>();
				if(structureSlot.Id==0) {
					structSlot = structureSlot;
				}
			}
			if(structSlot!=null){
				tutorialSteps[currentTutorial].arrowTarget1 = structSlot.gameObject;
			}
		} else if(currentTutorial == 3) {
			UIBuildPopUp uiBuildPopUp = FindObjectOfType(typeof(UIBuildPopUp)) as UIBuildPopUp;
			GameObject page1 = uiBuildPopUp.transform.FindChild("Panel/Pages/Page1").gameObject;
			page1.transform.GetChild(0).gameObject.GetComponent<UIButtonTween>().enabled= false;
				
			page1.transform.GetChild(1).gameObject.GetComponent<UIButtonTween>().enabled= false;
				
			page1.transform.GetChild(2).gameObject.GetComponent<UIButtonTween>().enabled= false;
				
			page1.transform.GetChild(3).gameObject.GetComponent<UIButtonTween>().enabled= false;
		
			buildCloseButton = uiBuildPopUp.transform.FindChild("Panel/Center/CloseButton").gameObject;
			buildCloseButton.GetComponent<UIButtonMessage>().enabled = false;
		} else if(currentTutorial == 6) {
			
			UIBuildPopUp uiBuildPopUp = FindObjectOfType(typeof(UIBuildPopUp)) as UIBuildPopUp;
			GameObject page1 = uiBuildPopUp.transform.FindChild("Panel/Pages/Page1").gameObject;
			page1.transform.GetChild(0).gameObject.GetComponent<UIButtonTween>().enabled= true;
				
			page1.transform.GetChild(1).gameObject.GetComponent<UIButtonTween>().enabled= true;
			
			page1.transform.GetChild(2).gameObject.GetComponent<UIButtonTween>().enabled= true;
				
			page1.transform.GetChild(3).gameObject.GetComponent<UIButtonTween>().enabled= true;
			
			tutorialSteps[currentTutorial].arrowTarget1 = page1.transform.GetChild(0).gameObject;
			tutorialSteps[currentTutorial].arrowTarget2 = page1.transform.GetChild(1).gameObject;
			tutorialSteps[currentTutorial].arrowTarget3 = page1.transform.GetChild(2).gameObject;
			tutorialSteps[currentTutorial].arrowTarget4 = page1.transform.GetChild(3).gameObject;
			// These targets are UI widgets, so their positions are read through the UI camera
			// instead of the club camera. The same holds for steps 9, 13 and 15.
			tutorialSteps[currentTutorial].useClubCamera = false;
		} else if(currentTutorial == 7) {
			
			buildCloseButton.GetComponent<UIButtonMessage>().enabled = true;
			tutorialSteps[currentTutorial].arrowTarget1 = builtStructureBehaviour;
		} else if(currentTutorial == 8) {
			tutorialSteps[currentTutorial].arrowTarget1 = builtStructureBehaviour;
		} else if(currentTutorial == 9) {
			tutorialSteps[currentTutorial].useClubCamera = false;
			tutorialSteps[currentTutorial].arrowTarget1 =  FinishNowButton.Instance.gameObject;
		} else if(currentTutorial == 10 || currentTutorial == 11) {
			tutorialSteps[currentTutorial].arrowTarget1 = builtStructureBehaviour;
		} else if(currentTutorial == 12) {
			UIStructurePopUp uiStructurePopUp = (UIStructurePopUp)FindObjectOfType(typeof(UIStructurePopUp));
			GameObject cycle1 = uiStructurePopUp.transform.FindChild("Panel/BottomRight/Offset/Tween/TrainingCycles/Cycle1").gameObject;
			cycle1.GetComponent<UIButtonTween>().enabled = false;
		} else if(currentTutorial == 13) {
			tutorialSteps[currentTutorial].useClubCamera = false;
			UIStructurePopUp uiStructurePopUp = (UIStructurePopUp)FindObjectOfType(typeof(UIStructurePopUp));
			GameObject cycle1 = uiStructurePopUp.transform.FindChild("Panel/BottomRight/Offset/Tween/TrainingCycles/Cycle1").gameObject;
			tutorialSteps[currentTutorial].arrowTarget1 = cycle1;
			cycle1.GetComponent<UIButtonTween>().enabled = true;
		} else if(currentTutorial == 14) {
			tutorialSteps[currentTutorial].arrowTarget1 = builtStructureBehaviour;
		} else if(currentTutorial == 15) {
			tutorialSteps[currentTutorial].useClubCamera = false;
			tutorialSteps[currentTutorial].arrowTarget1 =  FinishNowButton.Instance.gameObject;
		} else if(currentTutorial > 15 && currentTutorial < 19) {
			tutorialSteps[currentTutorial].arrowTarget1 =  builtStructureBehaviour;
		} else if (currentTutorial == 19) {
			TutorialManager.Instance.EndHarvestTutorial();
			return;
		}
		
		tutorialSteps[currentTutorial].SetAsCurrent();
		Dictionary<string, object> tutorialProperties = new Dictionary<string, object>();
		// The step is zero-padded to two digits, so step 7 is sent as Tutorial_Club_Step_07.
		tutorialProperties.Add("TutorialStep", "Tutorial_Club_Step_" + currentTutorial.ToString("00"));
		AnalyticsManager.TutorialStep (tutorialProperties);
	}
	
	/// <summary>
	/// Returns true when the tap advanced the tutorial. Steps in CanInteract's list are not
	/// advanced here.
	/// </summary>
	public bool TouchUp() {
		Debug.Log ("TouchUp");
		if(currentTutorial != 2 && currentTutorial != 6 && currentTutorial != 8 && currentTutorial != 9 && currentTutorial != 10 && currentTutorial != 11 && currentTutorial != 13 && currentTutorial != 14 && currentTutorial != 15 && currentTutorial!= 18) {
			NextStep();
			return true;
		}
		return false;
	}
}

/*
 * Holds the settings for one step of HarvestTutorial and applies them to the speaker panel and the
 * four arrow objects that tutorial owns. SetAsCurrent shows or hides the speaker and fills in the
 * localized name, text and portrait. It also positions, scales and rotates each arrow whose target
 * is set, and aligns the club camera on the first target. HarvestTutorial calls UpdateArrows every
 * frame for its current step. That repeats the arrow placement without touching the speaker or
 * camera, so arrows follow targets that move or are assigned later. A null target hides its arrow.
 */
using UnityEngine;

/// <summary>
/// Handles each step of the tutorial
/// </summary>
public class HarvestTutorialStep : MonoBehaviour {
	
	/// <summary>
	/// Each value is an index into teacherNames and teacherSprites, so both arrays need an entry
	/// for every value.
	/// </summary>
	public enum Teacher {RONALDINHO, COACH};
	
	public Teacher teacher;
	public HarvestTutorial harvestTutorial;
	public bool hideTeacher;
	
	public string teacherText = string.Empty;
	
	/// <summary>
	/// When set, the speaker object's animation plays each time the step becomes current, as long
	/// as the speaker is not hidden.
	/// </summary>
	public bool playTutorialTalkAnimation;
	
	private string[] teacherNames = new string[] {"Ronaldinho", "tutorialCoachName"};
	private string[] teacherSprites = new string[] {"tutorial_speakerRonaldinho", "tutorial_speakerCoach"};
	
	/// <summary>
	/// HarvestTutorial's NextStep and Update assign these at run time for many steps, replacing any
	/// value set in the scene.
	/// </summary>
	public GameObject arrowTarget1;
	public GameObject arrowTarget2;
	public GameObject arrowTarget3;
	public GameObject arrowTarget4;
	/// <summary>
	/// Added to the arrow's local position after placement, so each offset is in the arrow parent's
	/// space.
	/// </summary>
	public Vector3 arrow1Offset = new Vector3 (0,0,0);
	public Vector3 arrow2Offset = new Vector3 (0,0,0);
	public Vector3 arrow3Offset = new Vector3 (0,0,0);
	public Vector3 arrow4Offset = new Vector3 (0,0,0);
	public float arrow1Angle;
	public float arrow2Angle;
	public float arrow3Angle;
	public float arrow4Angle;
	public float arrow1Scale = 1.0f;
	public float arrow2Scale = 1.0f;
	public float arrow3Scale = 1.0f;
	public float arrow4Scale = 1.0f;
	
	/// <summary>
	/// Chooses which camera copyObjectPosition reads the target through, and whether SetAsCurrent
	/// aligns the club camera. HarvestTutorial clears it for steps whose targets are UI widgets.
	/// </summary>
	public bool useClubCamera = true;
	
	// Use this for initialization
	void Start () {
		
	}	
	
	public void SetAsCurrent()
	{
		if(hideTeacher) {		
			harvestTutorial.teacherObject.SetActive(false);			
		} else {
			harvestTutorial.teacherObject.SetActive(true);			
			if (playTutorialTalkAnimation) {
				harvestTutorial.teacherObject.animation.Play();
			}
		}
		// The name, text and portrait are written even when hideTeacher has hidden the panel.
		harvestTutorial.teacherNameLabel.text = Localization.Localize(teacherNames[(int)teacher]);
		harvestTutorial.teacherTextLabel.text = Localization.Localize(teacherText);
		harvestTutorial.teacherSprite.spriteName = teacherSprites[(int)teacher];
		
		// An arrow with no target is hidden, and UpdateArrows reapplies this every frame.
		harvestTutorial.arrowObject1.SetActive(arrowTarget1 != null);
		harvestTutorial.arrowObject2.SetActive(arrowTarget2 != null);
		harvestTutorial.arrowObject3.SetActive(arrowTarget3 != null);
		harvestTutorial.arrowObject4.SetActive(arrowTarget4 != null);
		
		if (arrowTarget1 != null) {
		copyObjectPosition(arrowTarget1, harvestTutorial.arrowObject1);			
		harvestTutorial.arrowObject1.transform.localPosition += this.arrow1Offset;
			// The Z scale stays at 1, so only X and Y take arrow1Scale.
			harvestTutorial.arrowObject1.transform.localScale = new Vector3 (this.arrow1Scale, this.arrow1Scale, 1f);
		Quaternion quaternion1 = new Quaternion ();
		quaternion1.eulerAngles = new Vector3 (0, 0, arrow1Angle);
		harvestTutorial.arrowObject1.transform.localRotation = quaternion1;
		// Only the first arrow moves the club camera. Arrows 2 to 4 are placed relative to
		// wherever the camera already is.
		if (this.useClubCamera) {
				ClubController.Instance.AlignCameraWithTransform(arrowTarget1.transform);
		}
		}
		
		if (arrowTarget2 != null) {
		copyObjectPosition(arrowTarget2, harvestTutorial.arrowObject2);			
		harvestTutorial.arrowObject2.transform.localPosition += this.arrow2Offset;
			harvestTutorial.arrowObject2.transform.localScale = new Vector3 (this.arrow2Scale, this.arrow2Scale, 1f);
		Quaternion quaternion2 = new Quaternion ();
		quaternion2.eulerAngles = new Vector3 (0, 0, arrow2Angle);
		harvestTutorial.arrowObject2.transform.localRotation = quaternion2;
		}
		
		if (arrowTarget3 != null) {
		copyObjectPosition(arrowTarget3, harvestTutorial.arrowObject3);			
		harvestTutorial.arrowObject3.transform.localPosition += this.arrow3Offset;
			harvestTutorial.arrowObject3.transform.localScale = new Vector3 (this.arrow3Scale, this.arrow3Scale, 1f);
		Quaternion quaternion3 = new Quaternion ();
		quaternion3.eulerAngles = new Vector3 (0, 0, arrow3Angle);
		harvestTutorial.arrowObject3.transform.localRotation = quaternion3;
		}
		
		if (arrowTarget4 != null) {
		copyObjectPosition(arrowTarget4, harvestTutorial.arrowObject4);			
		harvestTutorial.arrowObject4.transform.localPosition += this.arrow4Offset;
			harvestTutorial.arrowObject4.transform.localScale = new Vector3 (this.arrow4Scale, this.arrow4Scale, 1f);
		Quaternion quaternion4 = new Quaternion ();
		quaternion4.eulerAngles = new Vector3 (0, 0, arrow4Angle);
		harvestTutorial.arrowObject4.transform.localRotation = quaternion4;
		}
	}
	
	/// <summary>
	/// Same as the arrow part of SetAsCurrent but without the camera alignment, so calling it every
	/// frame does not keep moving the club camera.
	/// </summary>
	public void UpdateArrows () {
		harvestTutorial.arrowObject1.SetActive (arrowTarget1 != null);
		harvestTutorial.arrowObject2.SetActive (arrowTarget2 != null);
		harvestTutorial.arrowObject3.SetActive (arrowTarget3 != null);
		harvestTutorial.arrowObject4.SetActive (arrowTarget4 != null);
		
		if (arrowTarget1 != null) {
			copyObjectPosition(arrowTarget1, harvestTutorial.arrowObject1);			
			harvestTutorial.arrowObject1.transform.localPosition += this.arrow1Offset;
			harvestTutorial.arrowObject1.transform.localScale = new Vector3 (this.arrow1Scale, this.arrow1Scale, 1f);
			Quaternion quaternion1 = new Quaternion ();
			quaternion1.eulerAngles = new Vector3 (0, 0, arrow1Angle);
			harvestTutorial.arrowObject1.transform.localRotation = quaternion1;
		}

		if (arrowTarget2 != null) {
			copyObjectPosition(arrowTarget2, harvestTutorial.arrowObject2);			
			harvestTutorial.arrowObject2.transform.localPosition += this.arrow2Offset;
			harvestTutorial.arrowObject2.transform.localScale = new Vector3 (this.arrow2Scale, this.arrow2Scale, 1f);
			Quaternion quaternion2 = new Quaternion ();
			quaternion2.eulerAngles = new Vector3 (0, 0, arrow2Angle);
			harvestTutorial.arrowObject2.transform.localRotation = quaternion2;
		}

		if (arrowTarget3 != null) {
			copyObjectPosition(arrowTarget3, harvestTutorial.arrowObject3);			
			harvestTutorial.arrowObject3.transform.localPosition += this.arrow3Offset;
			harvestTutorial.arrowObject3.transform.localScale = new Vector3 (this.arrow3Scale, this.arrow3Scale, 1f);
			Quaternion quaternion3 = new Quaternion ();
			quaternion3.eulerAngles = new Vector3 (0, 0, arrow3Angle);
			harvestTutorial.arrowObject3.transform.localRotation = quaternion3;
		}

		if (arrowTarget4 != null) {
			copyObjectPosition(arrowTarget4, harvestTutorial.arrowObject4);			
			harvestTutorial.arrowObject4.transform.localPosition += this.arrow4Offset;
			harvestTutorial.arrowObject4.transform.localScale = new Vector3 (this.arrow4Scale, this.arrow4Scale, 1f);
			Quaternion quaternion4 = new Quaternion ();
			quaternion4.eulerAngles = new Vector3 (0, 0, arrow4Angle);
			harvestTutorial.arrowObject4.transform.localRotation = quaternion4;
		}
	}
	
	public void UnSetAsCurrent()
	{
	}
	
	/// <summary>
	/// Projects the source to a screen point through the club camera or the UICamera-tagged camera,
	/// then unprojects it with the tutorial GUI camera. The screen depth is divided by the source
	/// camera's clip range: 200 / (1000 - 0.3) gives about 0.2. This puts the arrow just in front
	/// of the GUI camera while keeping its screen X and Y.
	/// </summary>
	void copyObjectPosition (GameObject source, GameObject target) {
		if(useClubCamera) {			
			Vector3 screenPos = harvestTutorial.clubCamera.WorldToScreenPoint (source.transform.position);
			screenPos.z /= (harvestTutorial.clubCamera.farClipPlane - harvestTutorial.clubCamera.nearClipPlane);
			
			Vector3 worldPos = harvestTutorial.tutorialGUICamera.ScreenToWorldPoint (screenPos);
			target.transform.position = worldPos;
		} else {
			// Looked up by tag on every call, which through UpdateArrows means every frame.
			Camera UICamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		
			Vector3 screenPos = UICamera.WorldToScreenPoint (source.transform.position);
			screenPos.z /= (UICamera.farClipPlane - UICamera.nearClipPlane);
			
			Vector3 worldPos = harvestTutorial.tutorialGUICamera.ScreenToWorldPoint (screenPos);
			target.transform.position = worldPos;
		}
	}
}

/*
 * Shows one tutorial step: it turns on the top or bottom speaker panel of the owning
 * DreamTeamTutorial, fills in its name, text and portrait, and places a single arrow over a target
 * object. SetAsCurrent does the full setup and may move the club camera to the target.
 * UpdateArrows repeats only the arrow placement, so the arrow can follow a target that moves. Both
 * use copyObjectPosition to turn the target's position, as seen by one camera, into a position
 * under the tutorial GUI camera.
 */
using UnityEngine;

/// <summary>
/// Handles each step of the tutorial
/// </summary>
public class DreamTeamTutorialStep : MonoBehaviour {
	
	/// <summary>
	/// Each value is an index into teacherNames and teacherSprites, so a new value needs an entry
	/// at the same index in both arrays.
	/// </summary>
	public enum Teacher {RONALDINHO, COACH};
	
	public DreamTeamTutorial dreamTeamTutorial;
	public Teacher teacher;
	
	public string teacherText = string.Empty;
	
	private string[] teacherNames = new string[] {"Ronaldinho", "tutorialCoachName"};
	private string[] teacherSprites = new string[] {"tutorial_speakerRonaldinho", "tutorial_speakerCoach"};
	
	public GameObject arrowTarget;
	/// <summary>
	/// Added to the arrow's localPosition after the arrow has been placed, so it is measured in the
	/// arrow parent's local space, not in screen pixels.
	/// </summary>
	public Vector3 arrowOffset = new Vector3 (0,0,0);
	public float arrowAngle;
	public float arrowScale = 1.0f;
	
	public bool teacherOnTop = true;
	public bool hideTeacher;
	public bool useClubCamera = true;
	
	// Use this for initialization
	void Start () {
		
	}	
	
	public void SetAsCurrent() {
		
		if (hideTeacher) {
			dreamTeamTutorial.topTeacherObject.SetActive(false);
			dreamTeamTutorial.bottomTeacherObject.SetActive(false);
		} else {
			dreamTeamTutorial.topTeacherObject.SetActive(teacherOnTop);
			dreamTeamTutorial.bottomTeacherObject.SetActive(!teacherOnTop);
		}
		
		
		// The labels on the side chosen by teacherOnTop are filled even when hideTeacher has
		// hidden both panels.
		if (teacherOnTop) {
					dreamTeamTutorial.topTeacherNameLabel.text = Localization.Localize(teacherNames[(int)teacher]);
					dreamTeamTutorial.topTeacherTextLabel.text = Localization.Localize(teacherText);
					dreamTeamTutorial.topTeacherSprite.spriteName = teacherSprites[(int)teacher];
				} else {
					dreamTeamTutorial.bottomTeacherNameLabel.text = Localization.Localize(teacherNames[(int)teacher]);
					dreamTeamTutorial.bottomTeacherTextLabel.text = Localization.Localize(teacherText);
					dreamTeamTutorial.bottomTeacherSprite.spriteName = teacherSprites[(int)teacher];
				}
		
		
		dreamTeamTutorial.arrowObject.SetActive(arrowTarget != null);
		
		if (arrowTarget != null) {
			copyObjectPosition(arrowTarget, dreamTeamTutorial.arrowObject);
			dreamTeamTutorial.arrowObject.transform.localPosition += this.arrowOffset;
			// The Z scale stays at 1, so arrowScale changes only the flat arrow's width and
			// height.
			dreamTeamTutorial.arrowObject.transform.localScale = new Vector3 (this.arrowScale, this.arrowScale, 1f);
			Quaternion quaternion = new Quaternion ();
			// Only a rotation around Z is applied, with arrowAngle in degrees.
			quaternion.eulerAngles = new Vector3 (0, 0, arrowAngle);
			dreamTeamTutorial.arrowObject.transform.localRotation = quaternion;
			// The camera is aligned only here, once per step, and never in UpdateArrows.
			if (this.useClubCamera) {
				ClubController.Instance.AlignCameraWithTransform(arrowTarget.transform);
			}
		}
	}
	
	public void UpdateArrows () {
		dreamTeamTutorial.arrowObject.SetActive (arrowTarget != null);
		
		if (arrowTarget != null) {
			copyObjectPosition(arrowTarget, dreamTeamTutorial.arrowObject);
			dreamTeamTutorial.arrowObject.transform.localPosition += this.arrowOffset;
			dreamTeamTutorial.arrowObject.transform.localScale = new Vector3 (this.arrowScale, this.arrowScale, 1f);
			Quaternion quaternion = new Quaternion ();
			quaternion.eulerAngles = new Vector3 (0, 0, arrowAngle);
			dreamTeamTutorial.arrowObject.transform.localRotation = quaternion;
		}
	}
	
	
	/// <summary>
	/// Converts the source's world position to a screen point with one camera, then back to a world
	/// point with the tutorial GUI camera. The screen depth is divided by that camera's clip range.
	/// For example, z 50 with near 0.3 and far 1000.3 becomes 0.05, so the arrow sits just in front
	/// of the GUI camera whatever the source's real distance.
	/// </summary>
	void copyObjectPosition (GameObject source, GameObject target) {
		if(useClubCamera) {
			
			Vector3 screenPos = dreamTeamTutorial.clubCamera.WorldToScreenPoint (source.transform.position);
			float distance = screenPos.z / (dreamTeamTutorial.clubCamera.farClipPlane - dreamTeamTutorial.clubCamera.nearClipPlane);
			screenPos.z = distance;
			
			Vector3 worldPos = dreamTeamTutorial.tutorialGUICamera.ScreenToWorldPoint (screenPos);
			target.transform.position = worldPos;
		} else {
			Camera UICamera;
			// When the tutorial is at step 10, the target is read through the camera tagged
			// UIGuildRewardCamera. Every other step uses the camera tagged UICamera.
			if(dreamTeamTutorial.GetStepNumber()!=10) {
				UICamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
			} else {
				UICamera = GameObject.FindWithTag("UIGuildRewardCamera").GetComponent<Camera>();
			}
			
			Vector3 screenPos = UICamera.WorldToScreenPoint (source.transform.position);
			float distance = screenPos.z / (UICamera.farClipPlane - UICamera.nearClipPlane);
			screenPos.z = distance;
			
			Vector3 worldPos = dreamTeamTutorial.tutorialGUICamera.ScreenToWorldPoint (screenPos);
			target.transform.position = worldPos;
		}
	}
}

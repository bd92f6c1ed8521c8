/*
 * Describes one tutorial step and applies it to the shared MatchTutorial UI: teacher name,
 * portrait and text, which talent buttons are enabled, and where the two move-result overlays and
 * the pointing hand appear. SetAsCurrent applies all of this. UpdateMoveTexts, called every frame
 * by MatchTutorial, only repositions the overlays and the hand. Targets come from the inspector or
 * are assigned by MatchTutorial between steps.
 */
using UnityEngine;

public class MatchTutorialStep : MonoBehaviour
{
	/// <summary>
	/// The enum values index teacherNames and teacherSprites, so all three must keep the same
	/// order.
	/// </summary>
	public enum Teacher
	{
		RONALDINHO,
		COACH
	};

	public Teacher teacher;
	public bool flipHand = false;

	public MatchTutorial matchTutorial;
	
	public GameObject leftMoveTarget;
	public GameObject rightMoveTarget;
	public GameObject handTarget;

	public bool playTutorialTalkAnimation;

	public string teacherText = string.Empty;
	public string leftMoveText = string.Empty;
	public string rightMoveText = string.Empty;
	
	private string[] teacherNames = { "Ronaldinho", "tutorialCoachName" };
	private string[] teacherSprites = { "tutorial_speakerRonaldinho", "tutorial_speakerCoach" };
	
	public Vector3 leftMoveOffset = new Vector3(0, 0, 0);
	public Vector3 rightMoveOffset = new Vector3(0, 0, 0);
    public Vector3 handOffset = new Vector3(0, 0, 0);
	
	public bool enableLeftTalent = true;
	public bool enableRightTalent = true;
	
	private void Start ()
	{
	}
	
	public void SetAsCurrent()
	{
		matchTutorial.teacherNameLabel.text = Localization.Localize(teacherNames[(int)teacher]);
		matchTutorial.teacherTextLabel.text = Localization.Localize(teacherText);
		matchTutorial.teacherSprite.spriteName = teacherSprites[(int)teacher];
		
		// With either camera missing, all overlays and the hand are hidden first. The target
		// checks below then decide again.
		if(matchTutorial.matchCamera == null  ||  matchTutorial.tutorialGUICamera == null)
		{
			matchTutorial.leftMoveResult.SetActive(false);
			matchTutorial.rightMoveResult.SetActive(false);
			matchTutorial.hand.SetActive(false);
		}
		
		if(leftMoveTarget == null)
		{
			matchTutorial.leftMoveResult.SetActive(false);
		}
		else
		{
			prepareLeftMove();
		}
		
		if(rightMoveTarget == null)
		{
			matchTutorial.rightMoveResult.SetActive(false);
		}
		else
		{
			prepareRightMove();
		}

		if(UIMatchScreen.Instance == null)
		{
			return;
		}

		if(enableLeftTalent == false)
		{
			UIMatchScreen.Instance.talentA.talent.isEnabled = false;
		}
		else
		{
			UIMatchScreen.Instance.talentA.talent.isEnabled = true;
		}
		
		if(enableRightTalent == false)
		{
			UIMatchScreen.Instance.talentB.talent.isEnabled = false;
		}
		else
		{
			UIMatchScreen.Instance.talentB.talent.isEnabled = true;
		}
		
		// When exactly one talent is enabled, the hand is aimed at that talent, replacing any
		// earlier hand target. With both or neither enabled, handTarget is kept.
		if(enableLeftTalent == false  &&  enableRightTalent == true)
		{
			handTarget = UIMatchScreen.Instance.talentB.talent.gameObject;
		}
		else if(enableLeftTalent == true  &&  enableRightTalent == false)
		{
			handTarget = UIMatchScreen.Instance.talentA.talent.gameObject;
		}
		
		if(handTarget == null)
		{
			matchTutorial.hand.SetActive(false);
		}
		else
		{
			prepareHand();
		}
		
		if(playTutorialTalkAnimation)
		{
			matchTutorial.teacherObject.animation.Play();
		}
	}
	
	public void UpdateMoveTexts()
	{
		if(leftMoveTarget == null)
		{
			matchTutorial.leftMoveResult.SetActive(false);
		}
		else
		{
			prepareLeftMove();
		}
		
		if(rightMoveTarget == null)
		{
			matchTutorial.rightMoveResult.SetActive(false);
		}
		else
		{
			prepareRightMove();
		}
		
		if(handTarget == null)
		{
			matchTutorial.hand.SetActive(false);
		}
		else
		{
			prepareHand();
		}
	}

	private void copyObjectPosition(GameObject source, GameObject target)
	{
		Vector3 pos2D = matchTutorial.matchCamera.WorldToScreenPoint(source.transform.position);

		// Screen depth is rescaled by the clip range before it is unprojected through the GUI
		// camera.
		pos2D.z /= (matchTutorial.matchCamera.farClipPlane - matchTutorial.matchCamera.nearClipPlane);

		Vector3 pos3D = matchTutorial.tutorialGUICamera.ScreenToWorldPoint(pos2D);
		target.transform.position = pos3D;
		
		// Pushes the overlay 400 units away from the parent's centre line. Local x of -120 becomes
		// -520 and 120 becomes 520, while exactly 0 goes right to 400.
		if(target.transform.localPosition.x < 0.0f)
		{
			target.transform.localPosition = new Vector3(target.transform.localPosition.x - 400.0f, target.transform.localPosition.y, target.transform.localPosition.z);
		}
		else
		{
			target.transform.localPosition = new Vector3(target.transform.localPosition.x + 400.0f, target.transform.localPosition.y, target.transform.localPosition.z);
		}
	}
	
	private void prepareLeftMove()
	{
		matchTutorial.leftMoveResult.SetActive(true);
		copyObjectPosition(leftMoveTarget, matchTutorial.leftMoveResult);
		
		// The step offset is added after the push, in local units.
		matchTutorial.leftMoveResult.transform.localPosition += leftMoveOffset;
	}
	
	private void prepareRightMove()
	{
		matchTutorial.rightMoveResult.SetActive(true);
		copyObjectPosition(rightMoveTarget, matchTutorial.rightMoveResult);
		matchTutorial.rightMoveResult.transform.localPosition += rightMoveOffset;
	}
	
	private void prepareHand()
	{
        // The hand points at a UI element, so it is projected through the camera tagged UICamera
        // rather than through matchCamera.
        Camera uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		matchTutorial.hand.SetActive(true);
        Vector3 pos2D = uiCamera.WorldToScreenPoint(handTarget.transform.position);

        pos2D.z /= (uiCamera.farClipPlane - uiCamera.nearClipPlane);

		Vector3 pos3D = matchTutorial.tutorialGUICamera.ScreenToWorldPoint(pos2D);
		
		matchTutorial.hand.transform.position = pos3D;
		matchTutorial.hand.transform.localPosition += handOffset;
		
		if(flipHand)
		{
			// Mirrors the hand horizontally against the scale saved in MatchTutorial.Start, so (2,
			// 2, 1) becomes (-2, 2, 1). Starting from that saved base means repeated calls never
			// flip the hand back.
			matchTutorial.hand.transform.localScale = Vector3.Scale(new Vector3(-1.0f, 1.0f, 1.0f), matchTutorial.handScale);
		}
		else
		{
			matchTutorial.hand.transform.localScale = Vector3.Scale(new Vector3(1.0f, 1.0f, 1.0f), matchTutorial.handScale);
		}
	}
}

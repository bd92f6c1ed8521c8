/*
 * Places the shared arrow owned by a MarketingTutorial over this step's target and shows the
 * step's localized teacher text. SetAsCurrent does this and may also move the club camera to the
 * target. UpdateArrows repeats only the arrow placement. Placement projects the target into screen
 * space, brings it back into world space through the tutorial GUI camera, then applies the step's
 * offset, scale and Z angle.
 */
using UnityEngine;

public class MarketingTutorialStep : MonoBehaviour
{
	public MarketingTutorial marketingTutorial;
	public GameObject arrowTarget;
	public float arrowAngle;
	public string teacherText = string.Empty;
	public bool useClubCamera = true;

	public Vector3 arrowOffset = new Vector3(0, 0, 0);
	public float arrowScale = 1;
	
	private void Start ()
	{
	}
	
	public void SetAsCurrent()
	{
		marketingTutorial.teacherTextLabel.text = Localization.Localize(teacherText);
		
		// With no target the arrow is hidden and nothing is positioned or rotated.
		marketingTutorial.arrowObject.SetActive(arrowTarget != null);
		
		if(arrowTarget != null)
		{
			copyObjectPosition(arrowTarget, marketingTutorial.arrowObject);
			marketingTutorial.arrowObject.transform.localPosition += arrowOffset;
			marketingTutorial.arrowObject.transform.localScale = new Vector3(arrowScale, arrowScale, 1.0f);
			Quaternion q = new Quaternion();
			// The rotation is about Z only, in degrees, so the arrow turns within the screen
			// plane.
			q.eulerAngles = new Vector3(0.0f, 0.0f, arrowAngle);
			marketingTutorial.arrowObject.transform.localRotation = q;
            
            if(useClubCamera)
            {
                // The arrow was projected using the camera pose from before this move. A later
                // UpdateArrows call projects it again.
                ClubController.Instance.AlignCameraWithTransform(arrowTarget.transform);
            }
		}
	}

	public void UpdateArrows()
	{
		marketingTutorial.arrowObject.SetActive(arrowTarget != null);
		
		if(arrowTarget != null)
		{
			copyObjectPosition(arrowTarget, marketingTutorial.arrowObject);
			marketingTutorial.arrowObject.transform.localPosition += arrowOffset;
			marketingTutorial.arrowObject.transform.localScale = new Vector3(arrowScale, arrowScale, 1.0f);
			Quaternion q = new Quaternion();
			q.eulerAngles = new Vector3(0.0f, 0.0f, arrowAngle);
			marketingTutorial.arrowObject.transform.localRotation = q;
		}
	}

	public void UnSetAsCurrent()
	{
	}

	private void copyObjectPosition(GameObject source, GameObject target)
	{
        if (useClubCamera)
        {
            Vector3 pos2D = marketingTutorial.clubCamera.WorldToScreenPoint(source.transform.position);

            // Screen-space z is a distance from the camera in world units, and here it is divided
            // by the clip range. For example, 50 with planes at 0.3 and 1000 becomes about 0.05,
            // which ScreenToWorldPoint then uses as depth in front of the GUI camera.
            pos2D.z /= (marketingTutorial.clubCamera.farClipPlane - marketingTutorial.clubCamera.nearClipPlane);

            Vector3 pos3D = marketingTutorial.tutorialGUICamera.ScreenToWorldPoint(pos2D);
            target.transform.position = pos3D;
        }
        else
        {
            // An object tagged UICamera that carries a Camera must exist. It is looked up again on
            // every call.
            Camera uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            Vector3 pos2D = uiCamera.WorldToScreenPoint(source.transform.position);

            pos2D.z /= (uiCamera.farClipPlane - uiCamera.nearClipPlane);
 
            Vector3 pos3D = marketingTutorial.tutorialGUICamera.ScreenToWorldPoint(pos2D);
            target.transform.position = pos3D;
        }

	}


}

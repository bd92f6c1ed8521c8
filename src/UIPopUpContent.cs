/*
 * Base for pages swapped inside a popup; Show and Hide keep showing in step with the active state.
 */
using UnityEngine;

public class UIPopUpContent : MonoBehaviour
{
	public UIPopUp popup;
	
	protected bool showing;

	public virtual void Show(params object[] info)
	{
		showing = true;
		gameObject.SetActive(true);
	}
	
	public virtual void Hide()
	{
		showing = false;
		gameObject.SetActive(false);
	}
}

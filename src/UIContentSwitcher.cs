/*
 * On a camera change, activates its screen if this object is the new target or alwaysOn is set,
 * and deactivates it otherwise. It skips the call when the screen is already in that state. A
 * tab-closed message always deactivates the screen.
 */
using UnityEngine;

public class UIContentSwitcher : MonoBehaviour 
{
	public UIContentController screen;
	public bool alwaysOn;

	void OnCameraChanged(GameObject go)
	{
		bool shouldBeActive = gameObject == go || alwaysOn;

		if (screen.gameObject.activeSelf == shouldBeActive)
			return;

		if (shouldBeActive)
			screen.Activate();
		else
			screen.Deactivate();
	}

	void OnTabClosed()
	{
		screen.Deactivate();
	}
}

/*
 * Shows or hides a screen together with its direct children. Each child goes through
 * UITools.SetActiveIgnore with one of two exclusion lists. Activating turns the screen on before
 * its children, and deactivating turns the children off before the screen. Enabling the object
 * runs Activate as well.
 */
using UnityEngine;

public class UIContentController : MonoBehaviour {

	public Transform[] dontActivate;
	public Transform[] dontDeactivate;

	void OnEnable()
	{
		Activate();
	}

	public void Activate()
	{
		gameObject.SetActive(true);
		// Only direct children are visited; deeper objects are left to UITools.SetActiveIgnore.
		foreach (Transform child in transform)
			UITools.SetActiveIgnore(child, dontActivate, true);
	}

	public void Deactivate()
	{
		foreach (Transform child in transform)
			UITools.SetActiveIgnore(child, dontDeactivate, false);
		gameObject.SetActive(false);
	}
}

/*
 * Stops game time while this object is enabled and sets the time scale back to 1, not to its
 * previous value, when the object is disabled.
 */
using UnityEngine;

public class UITimeStopPopUp : MonoBehaviour 
{
	private void OnEnable()
	{
		Time.timeScale = 0;
	}

	private void OnDisable()
	{
		Time.timeScale = 1;
	}
}

/*
 * Each time the object is enabled, it sends Reset and then Play(true) to its components; a missing
 * receiver is not an error.
 */
using UnityEngine;

public class EnableTween : MonoBehaviour 
{
	private void OnEnable()
	{
		SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
	}
}

/*
 * When enabled, resets and plays the object's tween forward; FadeOut plays it backward. Every
 * message requires a receiver. The first Disable message is ignored and any later one deactivates
 * the object.
 */
using UnityEngine;

public class UISplashAnimation : MonoBehaviour 
{
	bool started;

	private void OnEnable()
	{
		SendMessage("Reset", SendMessageOptions.RequireReceiver);
		SendMessage("Play", true, SendMessageOptions.RequireReceiver);
	}

	private void FadeOut()
	{
		SendMessage("Play", false, SendMessageOptions.RequireReceiver);
	}

	private void Disable()
        {
		if (!started)
		{
			started = true;
			return;
		}
		
		gameObject.SetActive(false);
	}
}

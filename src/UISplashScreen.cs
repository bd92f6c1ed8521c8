/*
 * A coroutine that enables each splash object in turn, sends FadeOut to the previous one, and
 * finally loads nextScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISplashScreen : MonoBehaviour 
{
	public float individualSplashTime;
	public GameObject[] splashScreens;
	public string nextScene;

	IEnumerator Start()
	{
		// The loop runs one extra time so the last splash is faded out. With two splashes and time
		// t, the order is: show 0, wait t; fade 0, wait 2 s, show 1, wait t; fade 1, wait t; load
		// the scene.
		for (int i = 0; i <= splashScreens.Length; i++)
		{
			if (i - 1 >= 0)
			{
				splashScreens[i - 1].SendMessage("FadeOut", SendMessageOptions.DontRequireReceiver);
			
			}
			if (i < splashScreens.Length)
			{
				if (i > 0)
				{
					yield return new WaitForSeconds(2.0f);
				}
				splashScreens[i].SetActive(true);
			}
			yield return new WaitForSeconds(individualSplashTime);
		}
		Application.LoadLevel(nextScene);
	}
}

/*
 * Shows a full-width button halfway down the screen that asks the ad manager to try showing an ad.
 */
using UnityEngine;

public class TestAdMob : MonoBehaviour
{   
	void OnGUI ()
	{
        if (GUI.Button(new Rect(0, Screen.height * 0.5f, Screen.width, Screen.height * 0.1f), "Show"))
		{
            RaltazoAdMobManager.TryToShow(RaltazoAdMobManager.CallPoint.ClubFromClubCenter);
		}
	}
}

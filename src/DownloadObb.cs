/*
 * Loads the scene named Persistent as soon as this object wakes.
 */
using UnityEngine;

public class DownloadObb : MonoBehaviour {
	string expPath;
	string logtxt;
	bool alreadyLogged = false;
	bool downloadStarted = false;
	string nextScene = "SceneMenu";

	void Awake() {			
		Application.LoadLevel ("Persistent");
	}
}

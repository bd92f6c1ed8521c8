using UnityEngine;

/// <summary>
/// Full-screen video clips. No video player is connected, so a clip only gets logged.
/// </summary>
public class RaltazoVideoPlayer : MonoBehaviour
{
	public static void Play(string file)
	{
		Debug.Log("Video: nothing to play for " + file);
	}
}

using UnityEngine;

/// <summary>
/// Rewarded video ads. No video ad service is connected, so there is none to show and no reward.
/// </summary>
public class VideoPlayer : MonoBehaviour
{
	public static void PlayVideo(int zone)
	{
		Debug.Log("Video ads: none to show for zone " + zone);
	}
}

/*
 * Clicking this object asks RaltazoVideoPlayer to play the clip named "Goal".
 */
using UnityEngine;

public class UIGuildMatchEvent : MonoBehaviour
{
	void OnClick()
	{
		RaltazoVideoPlayer.Play("Goal");
	}
}

using UnityEngine;
using System;

/// <summary>
/// Interstitial ads at the game's call points. No ad service is connected, so there is never an ad
/// to show: TryToShow answers false and the caller goes on by itself.
/// </summary>
public class RaltazoAdMobManager : MonoBehaviour
{
	public enum CallPoint
	{
		ClubFromClubCenter,
		MatchResults
	}

	/// <summary>
	/// Shows an ad for the call point if there is one, calling onClosed when it closes; returns
	/// whether one was shown.
	/// </summary>
	public static bool TryToShow(CallPoint callPoint, Action onClosed = null)
	{
		Debug.Log("Ads: none to show at " + callPoint);
		return false;
	}
}

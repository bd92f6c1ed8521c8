using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Opens a web page when one of its social call points is opened.
/// </summary>
public class SocialWebPage : MonoBehaviour
{
	/// <summary>
	/// The call points this page answers.
	/// </summary>
	public List<string> callPoints = new List<string>();

	protected string url;

	void OnEnable()
	{
		Social.OnOpen += OnOpen;
	}

	void OnDisable()
	{
		Social.OnOpen -= OnOpen;
	}

	protected virtual void OnOpen(string callPoint)
	{
		if (callPoints.Contains(callPoint))
			WebPage.Open(url);
	}
}

/*
 * Opens a tweet composer link carrying the escaped score message when OnOpen receives one of the
 * configured call points.
 */
using UnityEngine;

public class TwitterPostScore : SocialWebPage
{
	public DynamicMessage postScoreMessage;
	
	private void Awake()
	{
		// Base URL that OnOpen appends the escaped message to.
		url = "https://twitter.com/intent/tweet?text=";
	}
	
	protected override void OnOpen(string callPoint)
	{
		if (!callPoints.Contains(callPoint))
		{
			return;
		}
		
		string tweet = url + WWW.EscapeURL(postScoreMessage.GetMessage(string.Empty));
		
		WebPage.Open(tweet);
	}
}

/*
 * Posts the player's score to Facebook on Android when Social raises OnOpen with a call point
 * listed in the inspector. Awake initializes the plugin, logs out any existing session and indexes
 * the call points by name. A PostScore call point opens the feed dialog at once if a session is
 * valid. Otherwise it logs in with read permissions and keeps the action pending, so OnLogin can
 * open the dialog when the session opens; a failed login clears the pending action.
 */
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

public class RaltazoFacebookAndroid : MonoBehaviour
{
	public enum FacebookAction
	{
		None,
		PostScore,
	}

	[System.Serializable]
	public class CallConfig
	{
		public string callPoint;
		public FacebookAction action = FacebookAction.PostScore;
	}

	[System.Serializable]
	public class PostParameter
	{
		public string key;
		public string val;
	}
	
	public List<CallConfig> callPoints;

	public DynamicMessage postScoreDescription;

	public List<PostParameter> postScoreParameters;
	
	private Dictionary<string, CallConfig> callPointsDictionary;
	/// <summary>
	/// Pending action kept across the login round trip; OnLogin acts on it.
	/// </summary>
	private FacebookAction action = FacebookAction.None;

	private void Awake() 
	{
		FacebookAndroid.init(true);
		FacebookAndroid.logout();
		
		Social.OnOpen += OnOpen;
		FacebookManager.sessionOpenedEvent += OnLogin;
		FacebookManager.loginFailedEvent += OnLoginFailed;

		// ToDictionary throws if two entries share the same call point name.
		callPointsDictionary = callPoints.ToDictionary(c => c.callPoint);
	}

	private void OnDestroy() 
	{
		Social.OnOpen -= OnOpen;
		FacebookManager.sessionOpenedEvent -= OnLogin;
		FacebookManager.loginFailedEvent -= OnLoginFailed;
	}

	private void OnOpen(string callPoint)
	{
		CallConfig config;
		var knownPoint = callPointsDictionary.TryGetValue(callPoint, out config);

		if (!knownPoint)
		{
			return;
		}

		action = config.action;

		switch (action)
		{
		case FacebookAction.PostScore:
			if (FacebookAndroid.isSessionValid())
			{
				ShowPostScoreDialog();
			}
			else
			{
				Login();
			}
			break;
		}
	}

	private void OnLogin()
	{
		switch (action)
		{
		case FacebookAction.PostScore:
			ShowPostScoreDialog();
			break;
		}
	}

	private void OnLoginFailed(P31Error error)
	{
		action = FacebookAction.None;
	}

	private void Login()
	{
		string[] permissions = { "user_games_activity" };
		FacebookAndroid.loginWithReadPermissions(permissions);
	}

	/// <summary>
	/// Opens Facebook's feed dialog for the score: the description and the inspector's parameters
	/// go as query values.
	/// </summary>
	private void ShowPostScoreDialog()
	{
		// The description is built with an empty argument, and each key and value is escaped
		// separately before being appended.
		string url = "https://www.facebook.com/dialog/feed?description=" + WWW.EscapeURL(postScoreDescription.GetMessage(string.Empty));
		foreach (PostParameter parameter in postScoreParameters)
			url += "&" + WWW.EscapeURL(parameter.key) + "=" + WWW.EscapeURL(parameter.val);
		WebPage.Open(url);
	}
}

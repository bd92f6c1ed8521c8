// Stand-in for Prime31's Facebook plugin (Android) and its Graph helper: no one is signed in unless a test calls FacebookAndroid.StandInSignIn.
// As the plugin does, it answers on a later frame (through Loom), never inside the call.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>Graph helper; global here because UIResultScreen uses it without `using Prime31;`. Answers come on the next frame.</summary>
public class Facebook
{
	static readonly Facebook inst = new Facebook();
	const string NotSignedIn = "not signed in";

	public static Facebook instance { get { return inst; } }

	public void getMe(Action<string, FacebookMeResult> completionHandler)
	{
		FacebookAndroid.Account a = FacebookAndroid.session;
		if (a == null) { Loom.QueueOnMainThread(() => completionHandler(NotSignedIn, null)); return; }
		FacebookMeResult r = new FacebookMeResult { id = a.userId, first_name = a.firstName, last_name = a.lastName };
		Loom.QueueOnMainThread(() => completionHandler(null, r));
	}

	public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
	{
		FacebookAndroid.Account a = FacebookAndroid.session;
		if (a == null) { Loom.QueueOnMainThread(() => completionHandler(NotSignedIn, null)); return; }
		FacebookFriendsResult r = new FacebookFriendsResult();
		foreach (string id in a.friendIds) r.data.Add(new FacebookFriend { id = id });
		Loom.QueueOnMainThread(() => completionHandler(null, r));
	}

	/// <summary>No pictures exist here, so the handler gets null (a missing picture).</summary>
	public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
	{
		Loom.QueueOnMainThread(() => completionHandler(null));
	}

	public void postImage(byte[] image, string message, Action<string, object> completionHandler)
	{
		// Nothing is uploaded: the handler only learns whether a session is open, where the plugin
		// would post the image to the Graph API.
		Debug.Log("[Facebook] postImage (" + (image == null ? 0 : image.Length) + " bytes): " + (FacebookAndroid.session == null ? NotSignedIn : "posted"));
		string error = FacebookAndroid.session == null ? NotSignedIn : null;
		if (completionHandler != null) Loom.QueueOnMainThread(() => completionHandler(error, null));
	}
}

namespace Prime31
{
	public class P31Error
	{
		public string message;
		public string domain;
		public int code;

		public P31Error(string message) { this.message = message; }

		public override string ToString() { return "<P31Error> " + message; }
	}

	public enum FacebookSessionDefaultAudience { None, OnlyMe, Friends, Everyone }

	public class FacebookMeResult
	{
		public string id;
		public string first_name;
		public string last_name;
	}

	public class FacebookFriend
	{
		public string id;
		public string name;
	}

	public class FacebookFriendsResult
	{
		public List<FacebookFriend> data = new List<FacebookFriend>();
	}

	public class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;

		internal static void SessionOpened() { Loom.QueueOnMainThread(() => { if (sessionOpenedEvent != null) sessionOpenedEvent(); }); }
		internal static void LoginFailed(P31Error e) { Loom.QueueOnMainThread(() => { if (loginFailedEvent != null) loginFailedEvent(e); }); }
		internal static void ReauthorizationSucceeded() { Loom.QueueOnMainThread(() => { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }); }
		internal static void ReauthorizationFailed(P31Error e) { Loom.QueueOnMainThread(() => { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(e); }); }
	}

	/// <summary>Answers (events) are raised on the next frame.</summary>
	public static class FacebookAndroid
	{
		internal class Account
		{
			public string userId, firstName, lastName;
			public List<string> friendIds;
		}

		static Account account;
		static bool open;
		static readonly List<object> permissions = new List<object>();

		internal static Account session { get { return open ? account : null; } }

		/// <summary>Test hook: a Facebook account exists on the device and its session is open (a null userId removes it).</summary>
		public static void StandInSignIn(string userId, string firstName, string lastName, List<string> friendIds)
		{
			account = userId == null ? null : new Account { userId = userId, firstName = firstName, lastName = lastName, friendIds = new List<string>(friendIds ?? new List<string>()) };
			open = account != null;
			permissions.Clear();
		}

		/// <summary>
		/// Empty here, while the plugin starts the Facebook SDK; nothing in this stub needs it to
		/// be called first.
		/// </summary>
		public static void init(bool printKeyHash) { }

		public static bool isSessionValid() { return session != null; }

		public static List<object> getSessionPermissions() { return new List<object>(open ? permissions : new List<object>()); }

		public static void login() { loginWithReadPermissions(new string[0]); }

		public static void loginWithReadPermissions(string[] permissions)
		{
			if (account == null)
			{
				Debug.Log("[FacebookAndroid] login: not signed in");
				FacebookManager.LoginFailed(new P31Error("not signed in"));
				return;
			}
			// Opens the session at once, without a login dialog, and grants every permission asked
			// for; the plugin shows Facebook's login screen, where the user may refuse. A stored
			// account reopens this way after logout too.
			open = true;
			Grant(permissions);
			FacebookManager.SessionOpened();
		}

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			if (!open)
			{
				FacebookManager.ReauthorizationFailed(new P31Error("not signed in"));
				return;
			}
			// The publish permissions are granted without asking; the plugin would ask the user
			// again.
			Grant(permissions);
			FacebookManager.ReauthorizationSucceeded();
		}

		static void Grant(string[] names)
		{
			foreach (string p in names) if (!permissions.Contains(p)) permissions.Add(p);
		}

		public static void logout()
		{
			open = false;
			permissions.Clear();
		}
	}
}

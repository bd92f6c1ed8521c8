// Stand-in for Prime31's Google Cloud Messaging plugin and Prime31.Utils: registration is answered at once with an id made from the sender id; calls are recorded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public class GoogleCloudMessagingManager
	{
		public static event Action<Dictionary<string, object>> notificationReceivedEvent;
		public static event Action<string> registrationSucceededEvent;
		public static event Action<string> registrationFailedEvent;
		public static event Action unregistrationSucceededEvent;
		public static event Action<string> unregistrationFailedEvent;

		internal static void RegistrationSucceeded(string id) { if (registrationSucceededEvent != null) registrationSucceededEvent(id); }
		internal static void UnregistrationSucceeded() { if (unregistrationSucceededEvent != null) unregistrationSucceededEvent(); }
	}

	public static class GoogleCloudMessaging
	{
		/// <summary>Calls made, e.g. "register SENDER", "unRegister", "cancelAll".</summary>
		public static readonly List<string> StandInRecorded = new List<string>();

		public static void register(string gcmSenderId)
		{
			Record("register " + gcmSenderId);
			// The success event is raised inside this call with an id built from the sender id;
			// the plugin asks Google's servers and answers later, possibly through
			// registrationFailedEvent.
			GoogleCloudMessagingManager.RegistrationSucceeded("standin-gcm-" + gcmSenderId);
		}

		public static void unRegister()
		{
			Record("unRegister");
			GoogleCloudMessagingManager.UnregistrationSucceeded();
		}

		public static void cancelAll() { Record("cancelAll"); }

		static void Record(string call)
		{
			Debug.Log("[GoogleCloudMessaging] " + call);
			StandInRecorded.Add(call);
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			IDictionary dict = obj as IDictionary;
			if (dict == null) { Debug.Log(obj); return; }
			StringBuilder sb = new StringBuilder();
			foreach (DictionaryEntry e in dict) sb.Append(e.Key).Append(": ").Append(e.Value).Append('\n');
			Debug.Log(sb.ToString());
		}
	}
}

// Stand-in for the Android local-notification plugin (ALNManager): scheduled notifications are kept in a list and logged, none is shown.
using System.Collections.Generic;
using UnityEngine;

public static class ALNManager
{
	public class Notification
	{
		public int id;
		public string title;
		public string message;
		public long delaySeconds;
	}

	/// <summary>The notifications scheduled and not cancelled.</summary>
	public static readonly List<Notification> Scheduled = new List<Notification>();

	public static void SendNotification(string title, string message, long delaySeconds, int id)
	{
		Debug.Log("[ALNManager] SendNotification " + id + " in " + delaySeconds + "s: " + title + " - " + message);
		Scheduled.Add(new Notification { id = id, title = title, message = message, delaySeconds = delaySeconds });
	}

	public static void CancelLocalNotification(int id)
	{
		Debug.Log("[ALNManager] CancelLocalNotification " + id);
		Scheduled.RemoveAll(n => n.id == id);
	}

	public static void CancelAllNotifications()
	{
		Debug.Log("[ALNManager] CancelAllNotifications");
		Scheduled.Clear();
	}

	public static void CancelRepeatingNotification()
	{
		Debug.Log("[ALNManager] CancelRepeatingNotification");
	}
}

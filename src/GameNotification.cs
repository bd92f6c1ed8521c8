/*
 * Keeps the push-notification setting and the server's stored token in step, and schedules local
 * reminders. Enabling registers with GoogleCloudMessaging, whose success event stores the
 * registration id and, if a session is logged in, sends it to the server. Disabling cancels
 * notifications and unregisters, and its success event sends an empty token. Login re-sends
 * whichever token applies. SetActivated flips Activated at once and holds one callback until
 * OnSetNotificationToken answers it. The Refresh methods schedule reminders only while Activated,
 * converting server times to local ones with GameTime.ServerDateDiff.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Prime31;

public class GameNotification : MonoBehaviour
{
	#region singleton
	private static GameNotification instance;
	/// <summary>
	/// Uses the instance set in Awake, or searches the scene when that is null.
	/// </summary>
	public static GameNotification Instance
	{
		get
		{
			if(instance == null)
				instance = FindObjectOfType(typeof(GameNotification)) as GameNotification;
			
			return instance;
		}
	}
	#endregion
	
	public bool Activated { get; private set; }
	
	#region notification keys
	private const string ID_KEY = "id";
	private const string MATCH_ID_KEY = "matchId";
	#endregion
	
	#region notification counters
	public int countRemoteNotifications = 0;
	#endregion
	
	private bool remoteNotificationsUpdated;

	#region Unity methods
	void Awake()
	{
		instance = this;

		SessionManager.OnLogged += OnLogged;

		// Handlers are added here and removed in OnDestroy, so each static subscription lasts only
		// as long as this component.
		GoogleCloudMessagingManager.notificationReceivedEvent += notificationReceivedEvent;
		GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
		GoogleCloudMessagingManager.unregistrationFailedEvent += unregistrationFailedEvent;
		GoogleCloudMessagingManager.registrationFailedEvent += registrationFailedEvent;
		GoogleCloudMessagingManager.unregistrationSucceededEvent += unregistrationSucceededEvent;
	}
	
	void OnDestroy()
	{
		instance = null;

		SessionManager.OnLogged -= OnLogged;

		GoogleCloudMessagingManager.notificationReceivedEvent -= notificationReceivedEvent;
		GoogleCloudMessagingManager.registrationSucceededEvent -= registrationSucceededEvent;
		GoogleCloudMessagingManager.unregistrationFailedEvent -= unregistrationFailedEvent;
		GoogleCloudMessagingManager.registrationFailedEvent -= registrationFailedEvent;
		GoogleCloudMessagingManager.unregistrationSucceededEvent -= unregistrationSucceededEvent;
	}
	#endregion

	#region Events
	private void ClearCounters()
	{
		this.countRemoteNotifications = 0;
		this.remoteNotificationsUpdated = false;
	}

	/// <summary>
	/// If no registration id has arrived yet, the token call sends nothing, and
	/// registrationSucceededEvent sends it later if the session is still logged in.
	/// </summary>
	private void OnLogged(SessionManager.LoginData loginData)
	{
		if(this.Activated)
			this.GoogleSetNotificationToken();
		else
			this.GoogleSetEmptyNotificationToken();
	}
	#endregion

	#region external methods
	private Action<bool> callback;
	private bool changePending;
	public void SetActivated(bool activated, Action<bool> callback)
	{
		// A stored non-null callback marks a change in flight, so a new request is refused with
		// false. A change started with a null callback doesn't block later calls.
		if(this.callback != null)
		{
			if(callback != null)
				callback(false);

			return;
		}
	
		// Asking for the current state answers true at once, without contacting the server.
		if(Activated == activated)
		{
			if(callback != null)
				callback(true);

			return;
		}
		
		// The callback is answered only from OnSetNotificationToken, so it stays pending until a
		// token request completes.
		this.Activated = activated;
		this.changePending = true;
		this.callback = callback;		
		
		this.ClearCounters();
		
		if(this.Activated)
			this.GoogleChangeToActivated();
		else
			this.GoogleChangeToDisabled();
	}	
	#endregion
	
	#region Google Methods
	private string googleRegistrationId;
	
	private void GoogleChangeToActivated()
	{
		Debug.Log("[GameNotification] GoogleChangeToActivated");
		GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");
	}
	
	private void GoogleChangeToDisabled()
	{
		Debug.Log("[GameNotification] GoogleChangeToDisabled");
		ALNManager.CancelAllNotifications();
		ALNManager.CancelRepeatingNotification();
		
		GoogleCloudMessaging.cancelAll();
		GoogleCloudMessaging.unRegister();
	}
	
	private void GoogleSetNotificationToken()
	{
		Debug.Log("[GameNotification] GoogleSetNotificationToken");
		if(!string.IsNullOrEmpty(this.googleRegistrationId))
			Server.Request(RequestType.SetGCMToken, this.OnSetNotificationToken, this.googleRegistrationId);
	}

	private void GoogleSetEmptyNotificationToken()
	{
		Debug.Log("[GameNotification] GoogleSetEmptyNotificationToken");
		// An empty token is sent whatever the registration state.
		Server.Request(RequestType.SetGCMToken, this.OnSetNotificationToken, string.Empty);
	}
	#endregion

	#region server responses
	/// <summary>
	/// A non-OK response undoes the optimistic flip made in SetActivated while that change is pending, and the pending
	/// callback is always cleared so the next SetActivated call is accepted.
	/// </summary>
	private void OnSetNotificationToken(Server.RequestResponse response)
	{
		if(response.type != RequestResponseType.OK && this.changePending)
			this.Activated = !this.Activated;

		if(callback != null)
			callback(response.type == RequestResponseType.OK);
		this.callback = null;
		this.changePending = false;
	}
	#endregion

	void Update()
	{	
		if(!this.Activated)
			return;
	}
	
	#region Callbacks
	private void registrationSucceededEvent(string registrationId)
	{
		Debug.Log("[GameNotification] registrationSucceededEvent: " + registrationId);
		// The id is kept for later logins, and OnLogged re-sends it whenever Activated is true.
		this.googleRegistrationId = registrationId;

		if(SessionManager.IsLogged)
			this.GoogleSetNotificationToken();
	}	

	private void unregistrationSucceededEvent()
	{
		Debug.Log("[GameNotification] unregistrationSucceededEvent");

		if(SessionManager.IsLogged)
			this.GoogleSetEmptyNotificationToken();
	}
	
	private void notificationReceivedEvent( Dictionary<string,object> dict )
	{
		Debug.Log( "Notification Received Event" );
		Utils.logObject( dict );
	}
	
	private void unregistrationFailedEvent( string error )
	{
		Debug.Log( "unregistration Failed Event: " + error );
	}
	
	private void registrationFailedEvent( string error )
	{
		Debug.Log( "registration Failed Event: " + error );
	}	
	#endregion
	
	#region Notifications
	public void RefreshSocialTrainingLocalNotification()
	{
		if(!this.Activated)
			return;

		// Keeps the longest remaining time among started trainings, so one reminder fires when the
		// last one finishes. Server start times become local by subtracting ServerDateDiff. For
		// example, a server start of 10:00 with a one-hour difference is 09:00 local, and a 3600 s
		// wait ends at 10:00, so at 09:30 there are 1800 s left.
		double greatestTimeRemaining = 0f;
		bool activeNotification = false;
		for(int i = 0; i < GuildData.BuiltSocialTrainings.Count; i++)
		{
			if(GuildData.BuiltSocialTrainings[i].Started)
			{
				DateTime localStartTime = GuildData.BuiltSocialTrainings[i].ProcessStartTime.Subtract(GameTime.ServerDateDiff);
				DateTime endProcessTime = localStartTime.AddSeconds(GuildData.BuiltSocialTrainings[i].getSocialTraining().WaitTime);
					
				TimeSpan timeRemaining = endProcessTime.Subtract(System.DateTime.Now);
				if(timeRemaining.TotalSeconds > greatestTimeRemaining)		
					greatestTimeRemaining = timeRemaining.TotalSeconds;
				
				activeNotification = true;
			}
		}
		
		// Id 3 is cancelled only when some training is started. If all have already passed their
		// end, nothing new is scheduled.
		if(activeNotification)
		{
			ALNManager.CancelLocalNotification(3);

			// The cast to long drops the fraction, so 1800.7 s schedules at 1800.
			if(greatestTimeRemaining > 0)
				ALNManager.SendNotification("SocceR10", Localization.Localize("LocalNotif_SocialTraining"), (long)greatestTimeRemaining, 3);
		}
	}
	
	public void RefreshTrainingCycleLocalNotification()
	{
		if(!this.Activated)
			return;
		
		double greatestTimeRemaining = 0f;
		for(int i = 0; i < ClubData.BuiltStructures.Count; i++)
		{
			if(ClubData.BuiltStructures[i].CurrTrainingCycle != null && ClubData.BuiltStructures[i].State == StructureState.Cycle)
			{
				DateTime localStartTime = ClubData.BuiltStructures[i].ProcessStartTime.Subtract(GameTime.ServerDateDiff);
				DateTime endProcessTime = localStartTime.AddSeconds(ClubData.BuiltStructures[i].CurrTrainingCycle.WaitTime);
					
				TimeSpan timeRemaining = endProcessTime.Subtract(System.DateTime.Now);
				if(timeRemaining.TotalSeconds > greatestTimeRemaining)		
					greatestTimeRemaining = timeRemaining.TotalSeconds;
			}			
		}
		
		// Id 0 is cancelled even when no cycle is running, so a finished or stopped cycle leaves
		// no reminder.
		ALNManager.CancelLocalNotification(0);

		if(greatestTimeRemaining > 0)
			ALNManager.SendNotification("SocceR10", Localization.Localize("LocalNotif_TrainingCycle"), (long)greatestTimeRemaining, 0);
	}
	
	public void RefreshUpgradeCycleLocalNotification()
	{
		if(!this.Activated)
			return;
		
		double greatestTimeRemaining = 0f;
		for(int i = 0; i < ClubData.BuiltStructures.Count; i++)
		{
			if(ClubData.BuiltStructures[i].State == StructureState.Upgrading)
			{
				DateTime localStartTime = ClubData.BuiltStructures[i].ProcessStartTime.Subtract(GameTime.ServerDateDiff);
				// The wait comes from the next level's entry, Level + 1, since the structure is
				// upgrading toward it.
				DateTime endProcessTime = localStartTime.AddSeconds(ClubData.BuiltStructures[i].Structure.Levels[ClubData.BuiltStructures[i].Level + 1].WaitTime);
					
				TimeSpan timeRemaining = endProcessTime.Subtract(System.DateTime.Now);
				if(timeRemaining.TotalSeconds > greatestTimeRemaining)		
					greatestTimeRemaining = timeRemaining.TotalSeconds;
			}							
		}
		
		ALNManager.CancelLocalNotification(1);
		
		if(greatestTimeRemaining > 0)
			ALNManager.SendNotification("SocceR10", Localization.Localize("LocalNotif_Upgrade"), (long)greatestTimeRemaining, 1);
	}

	public void RefreshFullEnergyLocalNotification(int secondsRemaining)
	{
		if(!this.Activated)
			return;
		
		ALNManager.CancelLocalNotification(4);

		// Cancels first, then schedules only for a positive count, so zero or less just clears it.
		if(secondsRemaining > 0)
		ALNManager.SendNotification("SocceR10", Localization.Localize("LocalNotif_FullEnergy"), secondsRemaining, 4);
	}
	
	public void RefreshR10ArrivedLocalNotification(int secondsRemaining)
	{
		if(!this.Activated)
			return;
		
		ALNManager.CancelLocalNotification(7);
		// Unlike the energy reminder, this one is sent for any value, including zero or negative.
		ALNManager.SendNotification("SocceR10", Localization.Localize("LocalNotif_R10Arrived"), secondsRemaining, 7);

	}

	public void RefreshTournamentBeginsLocalNotification()
	{
		if(!this.Activated)
			return;
		
		// Holds the soonest start among applied tournaments that have a tournament and start after
		// GameTime.Date. A value of -1 means none was found, and then nothing is cancelled or
		// sent.
		int soonest = -1;
		for(int i = 0; i < GuildData.AppliedTournaments.Count; i++)
		{
			if(GuildData.AppliedTournaments[i].Tournament == null)
				continue;

			DateTime startDate = GuildData.AppliedTournaments[i].Tournament.StartDate;
			if(startDate <= GameTime.Date)
				continue;

			DateTime localStartDate = startDate.Subtract(GameTime.ServerDateDiff);
			int timeRemaining = (int)(localStartDate - DateTime.Now).TotalSeconds;
			if(soonest < 0 || timeRemaining < soonest)
				soonest = timeRemaining;
		}

		// One reminder (id 8), for the soonest upcoming tournament.
		if(soonest >= 0)
		{
			ALNManager.CancelLocalNotification(8);
			ALNManager.SendNotification("SocceR10", Localization.Localize("notification_TournamentStarted"), soonest, 8);
		}
	}
	#endregion
}

/*
 * Logs the player in by trying sign-in methods one after another until the server reports success.
 * Execute subscribes to session, social-platform and Facebook events and starts the chain;
 * NextAttempt uses the current attempt to pick the following step. A step either logs in at once,
 * skips ahead, or waits for an event while a 30-second timer runs in Update. Any login failure
 * moves to the next step. For example, with no Facebook user, no active platform and no stored
 * device ID, the chain reaches Device, and if that login fails it falls through to CreateUser.
 */
using UnityEngine;

public class AutomaticLoginProcess : MonoBehaviour
{
	/// <summary>
	/// Records the step last started. Declaration order differs from run order; NextAttempt fixes
	/// the run order as Facebook, SocialPlatform, PersistentDevice, Device, Create.
	/// </summary>
	private enum Attempt
	{
		None,
		SocialPlatform,
		Facebook,
		PersistentDevice,
		Device,
		Create
	}
	
	private static AutomaticLoginProcess instance;
	
	private bool calculatingTimeOut = false;
	private float calcTimeOutStartTime;
	
	private Attempt attempt;
	
	#region -- Static Methods -----------------------------------------------
	
	/// <summary>
	/// Awake sets the field; the scene search covers Execute being called before this component's
	/// Awake has run.
	/// </summary>
	private static AutomaticLoginProcess Instance
	{
		get
		{
			if (!instance)
			{
				instance = (AutomaticLoginProcess)FindObjectOfType(typeof(AutomaticLoginProcess));
			}
			return instance;
		}
	}
	
	#endregion
	
	#region -- Initialization Methods -----------------------------------------
	
	private void Awake()
	{
		instance = this;
	}
	
	private void OnDestroy()
	{
		instance = null;
	}
	
	private void Update()
	{
		if (!calculatingTimeOut)
			return;

		// Uses real time since startup, so Time.timeScale does not affect it; more than 30 seconds
		// of waiting skips to the next step.
		if (Time.realtimeSinceStartup - calcTimeOutStartTime > 30f)
		{
			Debug.Log("AutomaticLoginProcess: Time Out");
			NextAttempt();
		}
	}


	#endregion
	
	public static void Execute()
	{
		Debug.Log("AutomaticLoginProcess: Execute");
		
		SessionManager.LoginAttemptStarted();
		
		Instance.RegisterEvents();
		// Resetting to None makes the first NextAttempt start with Facebook.
		Instance.attempt = Attempt.None;
		Instance.NextAttempt();
	}
	
	private void NextAttempt()
	{
		Debug.Log("AutomaticLoginProcess: Next Attempt");
		
		// Clears the previous step's timer so it cannot fire during the new step; steps that wait
		// start it again themselves.
		StopCalcTimeOut();
		
		// After Create no case matches, so a failure at that point ends the chain.
		switch (attempt)
		{
		case Attempt.None:
			TryFacebook();
			break;
		case Attempt.Facebook:
			TrySocialPlatform();
			break;
		case Attempt.SocialPlatform:
			TryPersistentDevice();
			break;
		case Attempt.PersistentDevice:
			TryDevice();
			break;
		case Attempt.Device:
			CreateUser();
			break;
		}
	}
	
	private void TrySocialPlatform()
	{
		Debug.Log("AutomaticLoginProcess: SocialPlatform Attempt");
		
		attempt = Attempt.SocialPlatform;
		
		// Inactive platform, or one that already tried and failed to authenticate, is skipped; an
		// authenticated one logs in; otherwise the step waits for an authentication event with the
		// timer running.
		if (!SocialPlatform.Active)
		{
			NextAttempt();
		}
		else if (SocialPlatform.Active.IsAuthenticated)
		{
			LoginWithSocialPlatform();
		}
		else if (SocialPlatform.Active.TriedAuthenticate)
		{
			NextAttempt();
		}
		else
		{
			StartCalcTimeOut();
		}
	}
	
	private void TryFacebook()
	{
		Debug.Log("AutomaticLoginProcess: Facebook Attempt");
		
		attempt = Attempt.Facebook;
		
		// Started before the checks so it also covers waiting for initialization and user info;
		// LoginWithFacebook stops it.
		StartCalcTimeOut();
		
		if (FacebookController.Instance.Initialized)
		{
			if (string.IsNullOrEmpty(FacebookController.Instance.UserId))
			{
				NextAttempt();
			}
			else 
			{
				LoginWithFacebook();
			}
		}
		else
		{
			// The chain continues in OnFacebookControllerInitialized.
			FacebookController.Instance.Initialize();
		}
	}
	
	private void TryPersistentDevice()
	{
		Debug.Log("AutomaticLoginProcess: PersistentDevice Attempt");
		
		attempt = Attempt.PersistentDevice;
		
		// TryDevice writes this key, so on later runs this step logs in with the stored
		// identifier.
		if (PlayerPrefs.HasKey("deviceID"))
		{
			string userDevice = PlayerPrefs.GetString("deviceID");
			SessionManager.Login(userDevice, userDevice);
		}
		else
		{
			NextAttempt();
		}
	}
	
	private void TryDevice()
	{
		Debug.Log("AutomaticLoginProcess: Device Attempt");
		
		attempt = Attempt.Device;
		
		// Saved before the login result arrives, so the identifier is kept even if this login
		// fails.
		PlayerPrefs.SetString("deviceID", SystemInfo.deviceUniqueIdentifier);
		PlayerPrefs.Save();
		
		SessionManager.Login(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier);
	}
	
	private void CreateUser()
	{
		Debug.Log("AutomaticLoginProcess: Creating User...");
		
		attempt = Attempt.Create;
		
		SessionManager.CreateUser(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier);
	}
	
	
	private void LoginWithSocialPlatform()
	{
		Debug.Log("AutomaticLoginProcess: LoginWithSocialPlatform");
		
		if (SocialPlatform.Active)
		{
			SocialPlatform.Active.Login();
		}
		else
		{
			NextAttempt();
		}
	}
	
	private void RegisterEvents()
	{
		Debug.Log("AutomaticLoginProcess: RegisterEvents");
		// Handlers stay attached until OnLogged removes them.
		SessionManager.OnLogged += Instance.OnLogged;
		SessionManager.OnLoginFail += Instance.OnLoginFail;
		
		SocialPlatform.OnAuthenticationSuccess += OnSocialPlatformAuthenticationSuccess;
		SocialPlatform.OnAuthenticationFail += OnSocialPlatformAuthenticationFail;
		
		FacebookController.Instance.OnGetInfoSuccess += OnFacebookGetInfoSuccess;
		FacebookController.Instance.OnGetInfoError += OnFacebookGetInfoError;
		FacebookController.Instance.OnFacebookControllerInitialized += OnFacebookControllerInitialized;
	}
	
	private void UnregisterEvents()
	{
		Debug.Log("AutomaticLoginProcess: UnregisterEvents");
		SessionManager.OnLogged -= Instance.OnLogged;
		SessionManager.OnLoginFail -= Instance.OnLoginFail;
		
		SocialPlatform.OnAuthenticationSuccess -= OnSocialPlatformAuthenticationSuccess;
		SocialPlatform.OnAuthenticationFail -= OnSocialPlatformAuthenticationFail;
		
		FacebookController.Instance.OnGetInfoSuccess -= OnFacebookGetInfoSuccess;
		FacebookController.Instance.OnGetInfoError -= OnFacebookGetInfoError;
		FacebookController.Instance.OnFacebookControllerInitialized -= OnFacebookControllerInitialized;
	}
	
	private void StartCalcTimeOut()
	{
		calculatingTimeOut = true;
		calcTimeOutStartTime = Time.realtimeSinceStartup;
	}
	
	private void StopCalcTimeOut()
	{
		calculatingTimeOut = false;
	}
	
	#region -- Events Methods --------------------------------------------------------
	
	private void OnLogged(SessionManager.LoginData loginData)
	{
		Debug.Log("AutomaticLoginProcess: OnLogged");
		// A successful login from any step ends the process.
		SessionManager.LoginAttemptFinished();
		
		UnregisterEvents();
	}
	
	private void OnLoginFail()
	{
		Debug.Log("AutomaticLoginProcess: OnLoginFail");
		NextAttempt();
	}
	
	private void OnSocialPlatformAuthenticationSuccess()
	{
		Debug.Log("AutomaticLoginProcess: OnSocialPlatformAuthenticationSuccess");
		
		// Events that arrive after the chain has moved past this step are ignored so they cannot
		// advance it twice.
		if (attempt != Attempt.SocialPlatform)
			return;
		
		StopCalcTimeOut();
		LoginWithSocialPlatform();
	}
	
	private void OnSocialPlatformAuthenticationFail()
	{
		Debug.Log("AutomaticLoginProcess: OnSocialPlatformAuthenticationFail");
		
		if (attempt != Attempt.SocialPlatform)
			return;
		
		NextAttempt();
	}
	
	private void OnFacebookGetInfoSuccess()
	{
		Debug.Log("AutomaticLoginProcess: OnFacebookGetInfoSuccess");
		
		if (attempt != Attempt.Facebook)
			return;
		
		LoginWithFacebook();
	}
	
	private void LoginWithFacebook()
	{
		Debug.Log("AutomaticLoginProcess: LoginWithFacebook");
		StopCalcTimeOut();
		SessionManager.LoginWithFacebook(FacebookController.Instance.UserId);
	}
	
	private void OnFacebookGetInfoError(string error)
	{
		Debug.Log("AutomaticLoginProcess: OnFacebookGetInfoError");
		
		if (attempt != Attempt.Facebook)
			return;
		
		NextAttempt();
	}
	
	private void OnFacebookControllerInitialized()
	{
		Debug.Log("AutomaticLoginProcess: OnFacebookControllerInitialized");
		
		if (attempt != Attempt.Facebook)
			return;
		
		if (!FacebookController.Instance.IsSessionValid())
		{
			Debug.Log("[AutomaticLoginProcess] Facebook INVALID Session");
			NextAttempt();
		}
		else
		{
			// The step now waits for OnFacebookGetInfoSuccess, OnFacebookGetInfoError or the
			// timeout.
			Debug.Log("[AutomaticLoginProcess] Facebook VALID Session. Waiting Info...");
		}
	}
	#endregion
}

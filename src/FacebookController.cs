/*
 * Wraps the Prime31 Android Facebook plugin. It logs in, reads the player's name and id, sends the
 * friend list to the game server, then downloads a profile picture for the player and for each
 * friend the server returns. Awake sets the singleton and subscribes to reauthorization and to the
 * generic parameters, which supply the reward for linking Facebook. Initialize must run before
 * login, because it attaches the session handlers. A friend update runs UpdateMyFriends, then
 * GetFriendsSuccess, then a server request, then OnUpdateFacebookFriends, which rebuilds
 * MyFBPictures and starts a chain of picture downloads, one at a time, indexed by
 * photosDownloaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;
using System.Linq;

public class FacebookController : MonoBehaviour 
{	
	public event Action OnFacebookControllerInitialized;
	public event Action OnGetInfoSuccess;
	public event Action<string> OnGetInfoError;
	public event Action OnUpdateFacebookFriendsSuccess;
	public event Action<Texture2D> OnFacebookPictureDownloaded;
	public event Action OnReauthorizationSuccess;
	public event Action OnReauthorizationFailed;
	public event Action OnLoginSuccessful;
	public event Action OnLoginFailed;

	private string userName = string.Empty;
	public string UserName
	{
		get {return userName;}
		private set {userName = value;}
	}

	private string userId = string.Empty;
	public string UserId
	{
		get {return userId;}
		private set {userId = value;}
	}

	private string error = "no info";
	private bool success = false;
	private bool loginSucess = false;
	private bool initialized = false;

	private List<string> friendIDs;

	public List<string> FacebookFriendIDs
	{
		get { return friendIDs; }
		private set { friendIDs = value; }
	}

	/// <summary>
	/// Index 0 is the player and the entries after it are friends in server order; storeFBPhoto
	/// fills the entry at photosDownloaded.
	/// </summary>
	private List<FacebookPictureItem> myFBPictures;

	public List<FacebookPictureItem> MyFBPictures
	{
		get { return myFBPictures; }
		set { myFBPictures = value; }
	}

	/// <summary>
	/// Soft currency granted when the Facebook id is first linked; it stays zero until the generic
	/// parameters arrive.
	/// </summary>
	private int facebookReward;

	public int FacebookReward
	{
		get { return facebookReward; }
	}

	public bool Initialized 
	{
		get{ return initialized; }
	}

    /// <summary>
    /// Falls back to a scene search when the static field is null, for example before Awake or
    /// after OnDestroy clears it.
    /// </summary>
    public static FacebookController Instance
    {
        get
        {
            if (instance == null)
            {
				instance = (FacebookController)FindObjectOfType(typeof(FacebookController));
            }

            return instance;
        }
        private set
        {
			instance = value;
        }
    }

	/// <summary>
	/// Index of the next picture item to fill; it is reset to 0 whenever a friend update succeeds.
	/// </summary>
	private int photosDownloaded;

    private static FacebookController instance;    

    /// <summary>
    /// storeFBPhoto listens to this class's own OnFacebookPictureDownloaded event, and that event
    /// is also the callback for each profile image fetch, so every fetched image goes through
    /// storeFBPhoto.
    /// </summary>
    void Awake()
    {
        instance = this;
		myFBPictures = new List<FacebookPictureItem>();
		DataManager.OnGenericParametersDownloaded += OnGenericParametersDownloaded;
		
		friendIDs = new List<string>();

		OnFacebookPictureDownloaded += storeFBPhoto;
		FacebookManager.reauthorizationSucceededEvent += ReauthorizationSuccess;
		FacebookManager.reauthorizationFailedEvent += ReauthorizationFailed;
    }
	
	/// <summary>
	/// Each call removes the handlers before adding them, so repeated calls do not pile them up.
	/// </summary>
	public void Initialize()
	{
		OnUpdateFacebookFriendsSuccess -= FacebookFriendsUpdated;
		OnUpdateFacebookFriendsSuccess += FacebookFriendsUpdated;

		FacebookManager.sessionOpenedEvent -= LoginSuccessful;
		FacebookManager.sessionOpenedEvent += LoginSuccessful;
		FacebookManager.loginFailedEvent -= LoginFailed;
		FacebookManager.loginFailedEvent += LoginFailed;

		FacebookAndroid.init(true);

		initialized = true;

		if(OnFacebookControllerInitialized != null)
		{
			OnFacebookControllerInitialized();	
		}
        
	}

    /// <summary>
    /// The handlers attached by Initialize are detached only when initialized is true; the
    /// generic-parameters handler from Awake is detached in every case.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
		if (initialized)
		{
			FacebookManager.sessionOpenedEvent -= LoginSuccessful;
			FacebookManager.loginFailedEvent -= LoginFailed;
			OnFacebookPictureDownloaded -= storeFBPhoto;
			OnUpdateFacebookFriendsSuccess -= FacebookFriendsUpdated;
			FacebookManager.reauthorizationSucceededEvent -= ReauthorizationSuccess;
			FacebookManager.reauthorizationFailedEvent -= ReauthorizationFailed;
		}

		DataManager.OnGenericParametersDownloaded -= OnGenericParametersDownloaded;
    }

	public void Login ()
	{
		Debug.Log("FacebookController Login() called");
		FacebookAndroid.login();
	}
	
	/// <summary>
	/// Acts only while the session has no Facebook id yet: it stores userId, adds facebookReward to
	/// soft currency before the server answers, then sends the id.
	/// </summary>
	public void UpdateFacebookId()
	{
		Debug.Log("Updating Facebook Id: " + SessionManager.FacebookID);
		if (!string.IsNullOrEmpty(SessionManager.FacebookID))
		{
			return;
		}

		SessionManager.FacebookID = userId;
		PlayerData.SoftCurrency += facebookReward;

		Server.Request(RequestType.UpdateFacebookId, OnUpdateFacebookId, userId);
	}

	void OnUpdateFacebookId(Server.RequestResponse response)
	{
		Debug.Log("[FacebookController] OnUpdateFacebookId: " + response.type);
		// A response that is not OK resets the whole session.
		if (response.type != RequestResponseType.OK)
		{
			SessionManager.ResetSession();
		}
	}

	/// <summary>
	/// Expects photosDownloaded to be a valid index. A null or destroyed texture stores a null
	/// photo; otherwise a 256x256 copy is stored. The next item's fetch then starts, so with the
	/// player and two friends there are three fetches and photosDownloaded ends at 3.
	/// </summary>
	public void storeFBPhoto(Texture2D fbTexture)
	{
		
		if(!fbTexture)
		{
			myFBPictures[photosDownloaded].photo = null;
		}
		else
		{
			myFBPictures[photosDownloaded].photo = convertFBTexture(fbTexture);
		}
		 
		photosDownloaded++;

		if(photosDownloaded < myFBPictures.Count)
		{
			Facebook.instance.fetchProfileImageForUserId(myFBPictures[photosDownloaded].facebookLink, OnFacebookPictureDownloaded);
		}
	}

	/// <summary>
	/// Instantiate makes a copy, so the scaling is done on that copy and not on the texture the
	/// plugin delivered.
	/// </summary>
	public Texture convertFBTexture(Texture2D fbTexture)
	{
		Texture2D novaTex = (Texture2D)Instantiate(fbTexture);
		TextureScale.Bilinear(novaTex, 256, 256);

		return novaTex;
	}

	/// <summary>
	/// Starts the download chain at item 0; the count check skips the fetch when the list is empty.
	/// </summary>
	void FacebookFriendsUpdated()
	{
		photosDownloaded = 0;
		if(photosDownloaded < myFBPictures.Count)
		{
			Facebook.instance.fetchProfileImageForUserId(myFBPictures[photosDownloaded].facebookLink, OnFacebookPictureDownloaded);
		}
	}
	
	/// <summary>
	/// Raises OnLoginSuccessful first, then asks for the player's profile, which GetInfo handles.
	/// </summary>
	private void LoginSuccessful()
	{
		Debug.Log("Prime31 Facebook Login Success");
		
		if(OnLoginSuccessful != null)
		{
			OnLoginSuccessful();
		}
		Facebook.instance.getMe(GetInfo);
	}

	public void UpdateMyFriends()
	{
		Facebook.instance.getFriends(GetFriendsSuccess);
	}
	
	private void LoginFailed(P31Error error)
	{
		Debug.Log("Facebook error: " +error);

		if(OnLoginFailed != null)
		{
			OnLoginFailed();
		}
	}
	
	/// <summary>
	/// On success with a logged-in game session, the Facebook id is linked instead, and
	/// OnGetInfoSuccess is not raised.
	/// </summary>
	private void GetInfo(string error, FacebookMeResult result)
	{
		if(error != null)
		{
			Debug.Log("Get info error");

			if(OnGetInfoError != null)
			{
				OnGetInfoError(error);
			}
		}
		else
		{
			Debug.Log("Get info success");

			userName = result.first_name + " " + result.last_name;
			userId = result.id; 
			this.error = error;
			
			if (SessionManager.IsLogged)
			{
				UpdateFacebookId();
			}
			else if(OnGetInfoSuccess != null)
			{
				OnGetInfoSuccess();
			}
		}
	}
	
    /// <summary>
    /// Rebuilds friendIDs and sends them as one flat array, with the count first and then each id;
    /// for example, ids a and b give { 2u, "a", "b" }.
    /// </summary>
    private void GetFriendsSuccess(string error, FacebookFriendsResult friedsList)
	{
		Debug.Log("Get friends success");
		if(error != null)
		{
			Debug.Log("ERRO ao receber lista de amigos do facebook.");
			Debug.LogError(error);
		}
		else
		{
			friendIDs.Clear();

			foreach (FacebookFriend friend in friedsList.data)
			{
				friendIDs.Add(friend.id);
			}

			uint friendsListCount = (uint)friendIDs.Count;

		    object[] parameters = new object[friendsListCount + 1];
			parameters[0] = friendsListCount;
			for(int i = 0; i < friendsListCount; i++)
			{
				parameters[i+1] = friendIDs[i];
			}
			
			Server.Request(RequestType.UpdateFacebookFriends, OnUpdateFacebookFriends, parameters);
		}
	}

	/// <summary>
	/// Expects response.data to hold a uint count followed by that many object[] tokens, each with
	/// a device id and then a Facebook id. The player's own entry goes first with an empty device
	/// id, so picture index 0 is the player.
	/// </summary>
	private void OnUpdateFacebookFriends(Server.RequestResponse response)
	{
		if(response.type != RequestResponseType.OK)
		{
			Debug.Log("UpdateFacebookFriends Error: " + response.error);
			return;
		}

		Debug.Log("UpdateFacebookFriends Done.");

		object[] arguments = response.data;

		uint argumentIndex = 0;
		myFBPictures.Clear();

		Debug.Log("MY FacebookPICTUREItem ID: " + userId);

		FacebookPictureItem my_info = new FacebookPictureItem();
		my_info.deviceID = string.Empty;
		my_info.facebookLink = userId;
		my_info.photo = null;
		myFBPictures.Add(my_info);

		uint friendsCount = (uint)arguments[argumentIndex++];

		Debug.Log("FacebookPICTUREItem friend Count: " + friendsCount);
		for(uint i = 0; i < friendsCount; i++)
		{
			object[] ftoken = (object[])arguments[argumentIndex++];
			FacebookPictureItem info = new FacebookPictureItem();
			info.deviceID = (string)GameUtils.RemoveWhiteSpaces(ftoken[0]);
			info.facebookLink = (string)GameUtils.RemoveWhiteSpaces(ftoken[1]);
			info.photo = null;
			myFBPictures.Add(info);
		}

		// FacebookFriendsUpdated is one of the listeners here; it starts the picture downloads for
		// the rebuilt list.
		if(OnUpdateFacebookFriendsSuccess != null)
		{
			OnUpdateFacebookFriendsSuccess();
		}
	}

	public bool IsSessionValid()
	{
		return FacebookAndroid.isSessionValid();
	}

	/// <summary>
	/// Returns null, not an empty list, when no session is valid; PublishPermitted treats null as
	/// no permission.
	/// </summary>
	public List<object> GetSessionPermissions()
	{
		if (!IsSessionValid())
		{
			return null;
		}

		return FacebookAndroid.getSessionPermissions();
	}

	public bool PublishPermitted()
	{
		List<object> permissions = GetSessionPermissions();
		if (permissions == null)
		{
			return false;
		}

		// Compares the string form of each permission, since the plugin returns them as objects.
		return permissions.Exists(p => p.ToString().Equals("publish_actions"));
	}

	public void ReauthorizeWithPublishPermission()
	{
		FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions" }, FacebookSessionDefaultAudience.Friends);
	}

	private void OnGenericParametersDownloaded(DataManager.GenericParameters parameters)
	{
		facebookReward = parameters.loginWithFacebookSCReward;
	}

	private void ReauthorizationSuccess()
	{
		if (OnReauthorizationSuccess != null)
		{
			OnReauthorizationSuccess();
		}
	}

	private void ReauthorizationFailed(Prime31.P31Error error)
	{
		if (OnReauthorizationFailed != null)
		{
			OnReauthorizationFailed();
		}
	}
	
	/// <summary>
	/// deviceID is empty for the player's own entry; photo stays null until its download finishes
	/// or fails.
	/// </summary>
	public class FacebookPictureItem
	{
		public string deviceID;
		public string facebookLink;
		public Texture photo;
	}

}

/*
 * Holds the logged-in player's identity and session as static state and drives login, account
 * creation and session end. Each login entry point records the attempt type and sends a server
 * request. OnLogin or OnCreateUser parse the reply, fill the ids and a LoginData, raise OnLogged
 * and only then store loginData. The session counts as live while SessionID is set. Update ends it
 * after secondsToExpire without a click, and FinishSession, server errors and disconnects also
 * clear it. Only UserName is saved between runs, through PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameData;
using System.Linq;

public class SessionManager : MonoBehaviour {
    /// <summary>
    /// Stored in currentAttempt; OnLogin uses it for logging and to refresh Facebook friends after
    /// a Facebook login.
    /// </summary>
    public enum LoginAttemptType {
        None, Device, GameCenter, Google, Amazon, PlayPhone, Facebook, Create
    }

    public static event Action OnLoginAttemptStarted;
    public static event Action<bool> OnLoginAttemptFinished;
    public static event Action<LoginData> OnLogged;
    public static event Action OnLoginFail;
    public static event Action OnCreateUserFail;
    public static event Action OnCreateUserCompleted;
    public static event Action OnSessionFinished;

    private static SessionManager instance;
    /// <summary>
    /// Found in the scene when Awake has not set it; the static reply handlers use it to reach
    /// lastActionTime.
    /// </summary>
    private static SessionManager Instance {
        get {
            if (instance == null ) {
                instance = FindObjectOfType(typeof(SessionManager)) as SessionManager;
            }

            return instance;
        }
    }

    /// <summary>
    /// True while a session id is held. ClearData and a lost connection both empty it.
    /// </summary>
    public static bool IsLogged {
        get {
            return !string.IsNullOrEmpty(SessionID);
        }
    }

    public static string PlayerName { get; set; }

    public static string PlayerID { get; set; }
    public static string FacebookID { get; set; }
    public static string GameCenterID { get; set; }
    public static string AmazonID { get; set; }
    public static string GooglePlayID { get; set; }
    public static string PlayPhoneID { get; set; }

    public static string UserName { get; private set; }
    public static string SessionID { get; private set; }

    /// <summary>
    /// Assigned only after OnLogged has run, so OnLogged handlers get the new data as an argument
    /// while this property still holds its earlier value.
    /// </summary>
    public static LoginData loginData { get; private set; }

    public static LoginAttemptType currentAttempt { get; set; }

    /// <summary>
    /// When this is 1 on an OK login reply, the reply is dropped after unpacking and the count goes
    /// back to 0.
    /// </summary>
    private static int loginRetryCount;

    /// <summary>
    /// Kept in memory for the request only; SaveData does not store it.
    /// </summary>
    private static string password;

    public class LoginData {
        public int softCurrency;
        public int hardCurrency;

        public int tutorialStep;
        public int marketingCenterTutorialStep;
        public int guildCenterTutorialStep;

        public DateTime lastCollectedDailyBonus;
        public int nextDailyBonus;

        public DateTime lastUsedR10;


        public DateTime serverTime;

        public bool hasActiveMatch;
        public MatchData.MatchState matchState;
    }

    /// <summary>
    /// Idle limit in seconds; with 600, ten minutes without a click ends the session.
    /// </summary>
    public int secondsToExpire;
    /// <summary>
    /// Starts at DateTime's default and is reset to GameTime.Date on each successful login or
    /// account creation.
    /// </summary>
    DateTime lastActionTime = new DateTime();

    private void Awake() {
        instance = this;
        loginRetryCount = 0;

        PlayerName = string.Empty;

        // Restores a saved UserName before subscribing, so it is available before any login.
        LoadData();
        DataManager.OnSaveData += SaveData;
        Server.OnConnectionStatusChanged += OnConnectionStatusChanged;
        Server.OnServerError += OnServerError;
    }

    private void OnDestroy () {
        instance = null;
    }

    void OnApplicationPause(bool paused) {
        if(paused) {
            // Pausing closes the analytics session timer and resuming reopens it.
            AnalyticsManager.EndSessionTime();
        } else {
            AnalyticsManager.StartSessionTime();
        }
    }

    private void OnApplicationQuit() {
        AnalyticsManager.EndSessionTime();
    }

    private void Update() {
        if(!IsLogged) return;
        // FinishSession empties SessionID, so from the next frame the early return stops this
        // check and the popup is shown once.
        if(lastActionTime.AddSeconds(secondsToExpire) < GameTime.Date) {
            SessionManager.FinishSession();
            UIPopupProxy.Instance.Popup.ShowMessage("warningPopupSessionExpired", true, () => {
                Application.LoadLevel("Login");
            });
        }

        // A press or release of the primary mouse button counts as activity and restarts the idle
        // timer.
        if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)) lastActionTime = GameTime.Date;
    }

    public static void LoginAttemptStarted() {
        Debug.Log("[SessionManager] LoginAttemptStarted");
        if(OnLoginAttemptStarted != null) OnLoginAttemptStarted();
    }

    public static void LoginAttemptFinished() {
        Debug.Log("[SessionManager] LoginAttemptFinished");
        // Passes whether a session id is now held, so listeners learn the outcome as well as the
        // end of the attempt.
        if (OnLoginAttemptFinished != null) OnLoginAttemptFinished(IsLogged);
    }

    /// <summary>
    /// The user name doubles as PlayerID until a login reply overwrites it.
    /// </summary>
    public static void CreateUser(string newUserName, string newPassword) {
        UserName = newUserName;
        password = newPassword;

        PlayerID = newUserName;

        currentAttempt = LoginAttemptType.Create;
        
        Server.Request(RequestType.CreateUser, OnCreateUser, UserName, password);
    }

    public static void Login(string newUserName, string newPassword) {
        UserName = newUserName;
        password = newPassword;
        
        currentAttempt = LoginAttemptType.Device;
        Server.Request(RequestType.Login, OnLogin, UserName, password);
    }

    /// <summary>
    /// Each external-id login below sends only that id and shares OnLogin with the device login.
    /// </summary>
    public static void LoginWithFacebook(string facebookId) {
        Debug.Log("Request Login with FB User: " + facebookId);
        currentAttempt = LoginAttemptType.Facebook;
        Server.Request(RequestType.LoginWithFacebook, OnLogin, facebookId);
    }
    
    public static void LoginWithGameCenter(string gameCenterId) {
        Debug.Log("Request Login with GameCenter User: " + gameCenterId);
        currentAttempt = LoginAttemptType.GameCenter;
        Server.Request(RequestType.LoginWithGameCenter, OnLogin, gameCenterId);
    }
    
    public static void LoginWithGoogle(string googleId) {
        Debug.Log("Request Login with Google User: " + googleId);
        currentAttempt = LoginAttemptType.Google;
        Server.Request(RequestType.LoginWithGoogle, OnLogin, googleId);
    }
    
    public static void LoginWithAmazon(string amazonId) {
        Debug.Log("Request Login with Amazon User: " + amazonId);
        currentAttempt = LoginAttemptType.Amazon;
        Server.Request(RequestType.LoginWithAmazon, OnLogin, amazonId);
    }

    public static void LoginWithPlayPhone(string playPhoneId) {
        Debug.Log("Request Login with PlayPhone User: " + playPhoneId);
        currentAttempt = LoginAttemptType.PlayPhone;
        Server.Request(RequestType.LoginWithPlayPhone, OnLogin, playPhoneId);
    }

    public static void FinishSession() {
        ClearData();

        // AchievementsData listens to this to unhook and clear its achievements.
        if(OnSessionFinished != null) OnSessionFinished();
    }

    public static void ResetSession() {
        SessionManager.FinishSession();
        // Loads the login scene right after the session is cleared.
        Application.LoadLevel("Login");
    }

    /// <summary>
    /// The name is changed locally without waiting for the server reply; the callback gets the reply.
    /// </summary>
    public static void ChangeName(string newName, Action<Server.RequestResponse> callback) {
        Server.Request(RequestType.ChangeName, callback, newName);
        PlayerName = newName;
    }

    /// <summary>
    /// On success, data[0] is the session id and data[1] to data[6] give the server time as year,
    /// month, day, hour, minute and second. OnCreateUserCompleted fires before OnLogged.
    /// </summary>
    private static void OnCreateUser(Server.RequestResponse response) {
        switch(response.type) {
            case RequestResponseType.OK:
                Debug.Log("Create User: OK!");

                SessionID = (string) response.data[0];

                if(OnCreateUserCompleted != null) OnCreateUserCompleted();

                LoginData loginData = new LoginData();
                // -1 is also the value a login reply can carry, since tutorial steps are read as
                // signed values.
                loginData.tutorialStep = -1;

                uint index = 1;
                loginData.serverTime = new DateTime(
                    (int) (uint) response.data[index++], 
                    (int) (uint) response.data[index++], 
                    (int) (uint) response.data[index++], 
                    (int) (uint) response.data[index++], 
                    (int) (uint) response.data[index++], 
                    (int) (uint) response.data[index++]
                );

                if(OnLogged != null) OnLogged(loginData);

                SessionManager.loginData = loginData;

                // The new account's balances are set locally here rather than taken from the
                // reply.
                PlayerData.SoftCurrency = 250;

                PlayerData.HardCurrency = 10;

                Instance.lastActionTime = GameTime.Date;

                var evData = new Dictionary<string, object>();
                evData.Add("TutorialMatchStart", string.Empty);
                AnalyticsManager.TutorialMatchStart(evData);
                break;
            default:
                Debug.Log("Create User: FAIL!");
                // A failed creation clears UserName, so SaveData would not keep the rejected name.
                UserName = string.Empty;
                if(OnCreateUserFail != null) OnCreateUserFail();
                break;
        }
    }

    private static void OnLogin(Server.RequestResponse response) {
        Debug.Log("OnLogin response");
        if(currentAttempt == LoginAttemptType.Device) {
            Debug.Log("Login with Device response.");
        } else if(currentAttempt == LoginAttemptType.Create) {
            Debug.Log("Login with Create response.");
        } else if(currentAttempt == LoginAttemptType.Facebook) {
            Debug.Log("Login with FB response.");
        } else if(currentAttempt == LoginAttemptType.GameCenter) {
            Debug.Log("Login with GameCenter response.");
        } else if(currentAttempt == LoginAttemptType.Google) {
            Debug.Log("Login with Google response.");
        } else if(currentAttempt == LoginAttemptType.Amazon) {
            Debug.Log("Login with Amazon response.");
        } else if(currentAttempt == LoginAttemptType.PlayPhone) {
            Debug.Log("Login with PlayPhone response.");
        }

        switch (response.type) {
            // Both Facebook-specific errors end like the generic failure below: UserName cleared
            // and OnLoginFail raised.
            case RequestResponseType.FacebookIdNotUsed:
                Debug.Log("Facebook Game Login Error: There is no player with the called FacebookLink ID in Database.");
                UserName = string.Empty;
                if (OnLoginFail != null) OnLoginFail();
                break;
            case RequestResponseType.MultipleFacebookId:
                Debug.Log("Facebook Game Login Error: There is more than 1 player with the same FacebookLink ID in Database.");
                UserName = string.Empty;
                if (OnLoginFail != null) OnLoginFail();
                break;
            case RequestResponseType.OK:
                Debug.Log("Login: OK!");

                if (currentAttempt == LoginAttemptType.Facebook) {
                    Debug.Log("Login OK with FB. Loading User Data from DB.");
                    FacebookController.Instance.UpdateMyFriends();
                }

                // Passed by reference, so after the first Unpack it points past the login block
                // and the match-state Unpack continues from there.
                int dataIndex = 0;

                // The casts below take seven strings, two uint values, three int values and
                // fourteen uint values in that order, so the format and the reads must change
                // together.
                object[] data = CustomPacker.Unpack("<22s 64s 64s 256s 256s 256s 256s 2I3i14I", response.bytes, ref dataIndex);

                if (loginRetryCount == 1) {
                    loginRetryCount = 0;
                    return;
                }

                loginRetryCount = 0;
                LoginData loginData = new LoginData();

                uint i = 0;
                SessionID = (string) data[i++];
                PlayerID = (string) GameUtils.RemoveWhiteSpaces(data[i++]);
                PlayerName = (string) GameUtils.RemoveWhiteSpaces(data[i++]);
                FacebookID = (string) GameUtils.RemoveWhiteSpaces(data[i++]);
                GameCenterID = (string) GameUtils.RemoveWhiteSpaces(data[i++]);
                GooglePlayID = (string) GameUtils.RemoveWhiteSpaces(data[i++]);
                AmazonID = (string) GameUtils.RemoveWhiteSpaces(data[i++]);

                // When Facebook pictures are loaded, the first entry is tagged with the player's
                // id.
                if(FacebookController.Instance.MyFBPictures.Count > 0) {
                    Debug.Log("Atualizando dados do jogador no vetor de fotos do FB");
                    FacebookController.Instance.MyFBPictures[0].deviceID = PlayerID;
                }

                loginData.softCurrency = (int) (uint) data[i++];
                loginData.hardCurrency = (int) (uint) data[i++];

                // Tutorial steps are unboxed as int, unlike the other numbers, which are unboxed
                // as uint and then cast.
                loginData.tutorialStep = (int) data[i++];
                loginData.marketingCenterTutorialStep = (int) data[i++];
                loginData.guildCenterTutorialStep = (int) data[i++];

                // Three values in year, month, day order; the time of day is midnight.
                loginData.lastCollectedDailyBonus = new DateTime(
                    (int) (uint) data[i++], 
                    (int) (uint) data[i++], 
                    (int) (uint) data[i++]
                );
                loginData.nextDailyBonus = (int) (uint) data[i++];

                loginData.lastUsedR10 = new DateTime(
                    (int) (uint) data[i++],
                    (int) (uint) data[i++],
                    (int) (uint) data[i++]
                );

                // Six values: year, month, day, hour, minute, second.
                loginData.serverTime = new DateTime(
                    (int) (uint) data[i++], 
                    (int) (uint) data[i++], 
                    (int) (uint) data[i++], 
                    (int) (uint) data[i++], 
                    (int) (uint) data[i++], 
                    (int) (uint) data[i++]
                );


                // Only the value 1 means an active match; any other value means none.
                loginData.hasActiveMatch = (uint) data[i++] == 1;

                if(loginData.hasActiveMatch) {
                    loginData.matchState = new MatchData.MatchState();

                    // Reset because matchStateData is a new array indexed from zero.
                    i = 0;

                    object[] matchStateData = CustomPacker.Unpack("<64s 7I 6s6s6s6s6s6s 8I A I", response.bytes, ref dataIndex);

                    loginData.matchState.rivalName = (string) GameUtils.RemoveWhiteSpaces(matchStateData[i++]);
                    // C# evaluates arguments left to right, so the four i++ reads fill the
                    // TalentPoints parameters in their listed order.
                    loginData.matchState.rivalTalentPoints = new TalentPoints((int) (uint) matchStateData[i++], (int) (uint) matchStateData[i++], (int) (uint) matchStateData[i++], (int) (uint) matchStateData[i++]);

                    loginData.matchState.rivalAvatar = new PlayerData.AvatarData();
                    loginData.matchState.rivalAvatar.hair = (int) (uint) matchStateData[i++];
                    loginData.matchState.rivalAvatar.beard = (uint) matchStateData[i++] == 1;
                    loginData.matchState.rivalAvatar.uniform = (int) (uint) matchStateData[i++];

                    // Colours arrive as hex strings and are converted with the HexToColor
                    // extension.
                    loginData.matchState.rivalAvatar.hairColor1 = ((string) matchStateData[i++]).HexToColor();
                    loginData.matchState.rivalAvatar.hairColor2 = ((string) matchStateData[i++]).HexToColor();

                    loginData.matchState.rivalAvatar.uniformColor1 = ((string) matchStateData[i++]).HexToColor();
                    loginData.matchState.rivalAvatar.uniformColor2 = ((string) matchStateData[i++]).HexToColor();
                    loginData.matchState.rivalAvatar.uniformColor3 = ((string) matchStateData[i++]).HexToColor();

                    loginData.matchState.rivalAvatar.skinColor = ((string) matchStateData[i++]).HexToColor();

                    loginData.matchState.eventCount = (int) (uint) matchStateData[i++];
                    loginData.matchState.playerGoals = (int) (uint) matchStateData[i++];
                    loginData.matchState.ownPlayerGoals = (int) (uint) matchStateData[i++];
                    loginData.matchState.rivalGoals = (int) (uint) matchStateData[i++];
                    loginData.matchState.totalEvents = (int) (uint) matchStateData[i++];
                    loginData.matchState.superWinCount = (int) (uint) matchStateData[i++];
                    loginData.matchState.winCount = (int) (uint) matchStateData[i++];
                    loginData.matchState.eventID = (int) (uint) matchStateData[i++];

                    // A count followed by that many nested arrays, each holding the move id first;
                    // a count of 2 adds two ids.
                    uint signatureMovesCount = (uint) matchStateData[i++];

                    loginData.matchState.signatureMoves = new List<int>();

                    for(int q = 0; q < signatureMovesCount; q++) {
                        object[] signatureMove = (object[]) matchStateData[i++];
                        loginData.matchState.signatureMoves.Add((int) (uint) signatureMove[0]);
                    }
                }

                if(OnLogged != null) OnLogged(loginData);

                SessionManager.loginData = loginData;

                AnalyticsManager.StartSessionTime();

                // Restarts the idle timer from the moment of login so Update does not expire the
                // new session at once.
                Instance.lastActionTime = GameTime.Date;

                break;
            default:
                Debug.Log("Login Fail: " + response.error);
                // Any other response type is a plain failure: UserName is cleared and OnLoginFail
                // raised.
                UserName = string.Empty;
                if (OnLoginFail != null) OnLoginFail();
                break;
        }
    }

    /// <summary>
    /// Does the same as FinishSession, without loading the login scene.
    /// </summary>
    private static void OnServerError() {
        ClearData();

        if(OnSessionFinished != null) OnSessionFinished();
    }

    /// <summary>
    /// Nulls every identity field and the session, which makes IsLogged false and resets the
    /// attempt type.
    /// </summary>
    private static void ClearData() {
        PlayerName = null;
        PlayerID = null;
        FacebookID = null;
        GameCenterID = null;
        AmazonID = null;
        GooglePlayID = null;
        PlayPhoneID = null;
        UserName = null;
        SessionID = null;
        loginData = null;
        currentAttempt = LoginAttemptType.None;
    }

    /// <summary>
    /// A lost connection clears only SessionID, keeping the other ids and raising no
    /// OnSessionFinished.
    /// </summary>
    private static void OnConnectionStatusChanged(bool connected) {
        if (!connected) {
            SessionID = null;
        }
    }

    /// <summary>
    /// Called on DataManager.OnSaveData; only UserName is persisted, under the "UserName" key.
    /// </summary>
    public void SaveData() {
        PlayerPrefs.SetString("UserName", UserName);
    }

    public void LoadData() {
        // Leaves UserName unchanged when nothing was saved.
        if (PlayerPrefs.HasKey("UserName")) {
            UserName = PlayerPrefs.GetString("UserName");
        }
    }
}

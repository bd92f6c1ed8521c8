/*
 * Routes game requests to an HTTP backend. A table built in Awake maps each RequestType to a
 * service path plus binary post and response formats, and callers either queue a request or run it
 * synchronously on their own thread. The worker thread started in Awake drains the shared static
 * queue in FIFO order, packs each argument list with CustomPacker, POSTs it to HostUrl plus the
 * service path and parses the reply into RequestResponse. Successful replies reach their callback
 * directly or through callbackList, while failures empty both queues and push a handler onto
 * actionList. Update, on the main thread, runs at most one queued callback and one queued action
 * per frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Linq;

/// <summary>
/// Scene object whose Awake assigns the static instance that RequestSync and the Instance-based
/// properties rely on, while the request queue and callback lists are static fields shared by every
/// thread.
/// </summary>
public class Server : MonoBehaviour {

    /// <summary>
    /// Parsed reply: the body starts with a two-field header, result type then version, followed by
    /// the fields the response format describes. It is built only inside RequestProcess, so it runs
    /// on the worker thread or on the thread that called RequestSync.
    /// </summary>
    public struct RequestResponse {
        /// <summary>
        /// Taken from the first header field; data is unpacked only when this is OK.
        /// </summary>
        public RequestResponseType type;
        public string format;
        /// <summary>
        /// Second header field, read only when type is OK and left at 0 otherwise.
        /// </summary>
        public uint version;
        /// <summary>
        /// Body fields after the header, in response-format order; null unless type is OK and the
        /// format is non-empty.
        /// </summary>
        public object[] data;
        /// <summary>
        /// Raw reply with the header bytes cut off; the failure path reads the server message from
        /// here.
        /// </summary>
        public byte[] bytes;

        /// <summary>
        /// Set to an empty string on OK and left null for every other type.
        /// </summary>
        public string error;

        /// <summary>
        /// Requires bytes to be at least the packed header size, because a shorter reply gives a
        /// negative array length and the allocation throws. It also requires format to have at
        /// least its leading character, because format[0] is read before the emptiness check.
        /// </summary>
        public RequestResponse(string format, byte[] bytes) {
            this.format = format;
            // Byte size of the header as CustomPacker lays out HeaderFormat, used to cut the
            // header off the raw reply.
            int streamSize = CustomPacker.GetSize(Server.HeaderFormat);

            this.bytes = new byte[bytes.Length - streamSize];
            Array.Copy(bytes, streamSize, this.bytes, 0, bytes.Length - streamSize);

            data = null;
            error = null;
            version = 0;

            // Unpacks only the leading uint, so the type is known before deciding whether the rest
            // of the reply can be read with the response format.
            object[] responseHeader = CustomPacker.Unpack("<I", bytes);
            type = (RequestResponseType)(uint)responseHeader[0];

            // The constructor runs off the main thread, so the guild-exists warning is handed to
            // Loom for the main thread instead of touching the popup here.
            if (type == RequestResponseType.GuildAlreadyExists) {
                Loom.QueueOnMainThread(() => {
                    UIPopupProxy.Instance.Popup.ShowMessage("warningPopupGuildExists", true, null);
                });
            }

            if (type == RequestResponseType.OK) {
                error = string.Empty;
                // Builds a header-only format from the byte-order character, e.g. '<' + "II" gives
                // "<II", so the version can be read even when the response format has no body
                // fields.
                responseHeader = CustomPacker.Unpack(format[0] + Server.HeaderFormat, bytes);   
                version = (uint)responseHeader[1];
                if (!string.IsNullOrEmpty(format)) {
                    // Inserting the header after the leading character unpacks header and body in
                    // one pass. Example: the status reply format "<II" becomes "<IIII"; the result
                    // holds type, version and the two body values, and the loop below copies
                    // indexes 2 and 3 into data[0] and data[1].
                    responseHeader = CustomPacker.Unpack(format.Insert(1, Server.HeaderFormat), bytes);
                    // HeaderSize has to equal the number of fields in HeaderFormat; otherwise
                    // header values end up in data or body values are dropped.
                    data = new object[responseHeader.Length - Server.HeaderSize];
                    for (uint i = Server.HeaderSize; i < responseHeader.Length; i++) {
                        data[i - Server.HeaderSize] = responseHeader[i];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pairs a callback with its parsed reply, so the worker thread can hand both to Update for
    /// delivery on the main thread.
    /// </summary>
    private struct CallbackInfo {
        public Action<Server.RequestResponse> callback;
        public Server.RequestResponse response;
    }

    /// <summary>
    /// One queued request. data already has the session ID in front when the post needs it,
    /// matching the "22s" field that RequestProcess inserts into the post format.
    /// </summary>
    private struct DataToEnqueue {
        public Server.RequestPost requestPost;
        public Action<Server.RequestResponse> callback;
        public object[] data;
        public bool mainThreadCallback;
    }

    /// <summary>
    /// Keys used to pick an entry from hostConfigs.
    /// </summary>
    public enum HostName {
        LOCAL, VIRGINIA, CHINA
    }

    /// <summary>
    /// Inspector-editable pairing of a HostName with its base URL. Service paths are appended
    /// directly to the URL, with no separator added.
    /// </summary>
    [Serializable]
    public class HostConfig {
        public HostName hostName;
        public string url;
    }

    /// <summary>
    /// Read once in Awake: when true, six service paths get a "V2" suffix. Changing it after Awake
    /// has no effect until the table is rebuilt.
    /// </summary>
    public bool useV2Requests = true;
    /// <summary>
    /// Describes one backend service: its path relative to HostUrl, the CustomPacker formats for
    /// the request body and the reply body, and how failures and session IDs are handled.
    /// </summary>
    public class RequestPost {
        public string serviceName;
        public string postFormat;
        public string responseFormat;
        /// <summary>
        /// When true, a Fail reply only closes the waiting popup and unblocks the UI cameras. It
        /// raises no error popup, no event and no analytics log.
        /// </summary>
        public bool silentFail;
        /// <summary>
        /// When true, the caller's data gets SessionManager.SessionID prepended and the post format
        /// gets "22s" inserted after its first character. Both steps are keyed on this one flag, so
        /// they stay in step.
        /// </summary>
        public bool sendSessionID;

        public RequestPost(string serviceName, string postFormat, string responseFormat, bool silentFail = false, bool sendSessionID = true) {
            this.serviceName = serviceName;
            this.postFormat = postFormat;
            this.responseFormat = responseFormat;
            this.sendSessionID = sendSessionID;
            this.silentFail = silentFail;
        }
    }

    /// <summary>
    /// Set by Awake and resolved lazily by Instance. RequestSync reads this field directly, so it
    /// needs Awake to have run first.
    /// </summary>
    private static Server instance;

    /// <summary>
    /// When enabled, every processed request sleeps ten seconds on its thread before its data is
    /// packed and sent.
    /// </summary>
    [SerializeField]
    private bool delayEnabled;

    /// <summary>
    /// Per-request timeout in milliseconds, applied to each POST. A WebException with Timeout
    /// status is reported as RequestTimeout.
    /// </summary>
    public int timeoutMS = 20000;

    /// <summary>
    /// Forces every HTTP 200 reply into the Fail path, whatever type the server sent.
    /// </summary>
    public bool ForceFail;

    /// <summary>
    /// Base URLs per HostName, searched by ActiveHost and GetHostUrl.
    /// </summary>
    [SerializeField]
    private List<HostConfig> hostConfigs;
    
    //List all the info for all requests send to the server
    private static Dictionary<RequestType, RequestPost> requestPosts;

    /// <summary>
    /// Set in OnDestroy; the worker thread checks it once per loop iteration and leaves the loop
    /// when it is true.
    /// </summary>
    private bool objectDestroyed;

    private int serverAppVersion;
    /// <summary>
    /// Stays -1 until the status check in Awake gets a reply; IsUpToDate needs the value 1.
    /// </summary>
    private int serverStatusReturned = -1;

    /// <summary>
    /// FIFO queue shared by the request methods, which may run on any thread, and the worker. Every
    /// add, remove and clear happens under a lock on the list itself.
    /// </summary>
    private static List<DataToEnqueue> enqueuedRequests = new List<DataToEnqueue>();
    private static bool isProcessing = false;

    /// <summary>
    /// Base URL that every service path is appended to; empty until Awake loads it from PlayerPrefs
    /// or asks the server.
    /// </summary>
    private static string hostUrl = string.Empty;

    /// <summary>
    /// Raised on the main thread by HandleFail, HandleTimeout, HandleRequestError for statuses
    /// other than NotFound, HandleInvalidSession while logged in, and reset().
    /// </summary>
    public static event System.Action OnServerError;
    /// <summary>
    /// Raised just before OnServerError when the server reports an invalid session and the player
    /// is logged in.
    /// </summary>
    public static event System.Action OnInvalidSession;
    /// <summary>
    /// Raised with false when a request ends with NotFound, which doRequest reports for every
    /// exception other than a timeout.
    /// </summary>
    public static event System.Action<bool> OnConnectionStatusChanged;

    /// <summary>
    /// Falls back to FindObjectOfType when the cached reference is null or points to a destroyed
    /// object, since Unity's object truth test is false in both cases. That search has to run on
    /// the main thread.
    /// </summary>
    public static Server Instance {
        get {
            if (!instance) {
                instance = (Server)FindObjectOfType(typeof(Server));
            }
            return instance;
        }
    }

    /// <summary>
    /// Client version taken from Constants; Awake also appends it to the getServerAddress path.
    /// </summary>
    public int AppVersion {
        get {
            return Constants.ServerAppVersion;
        }
    }

    /// <summary>
    /// Plain static storage. Setting it does not write PlayerPrefs, so the saved URL only changes
    /// in Awake.
    /// </summary>
    public static string HostUrl {
        get {
            return hostUrl;
        }
        set {
            hostUrl = value;
        }
    }

    /// <summary>
    /// Write-only. Picks the first config with the given name and makes its URL the HostUrl; for a
    /// name with no config, Find returns null and the .url access throws.
    /// </summary>
    public static HostName ActiveHost {
        set {
            HostUrl = Instance.hostConfigs.Find(host => host.hostName == value).url;
        }
    }

    /// <summary>
    /// Two uint fields at the start of every reply: result type, then version.
    /// </summary>
    public static string HeaderFormat {
        get {
            return "II";
        }
    }

    /// <summary>
    /// Number of fields in HeaderFormat; RequestResponse skips this many unpacked values to reach
    /// the body.
    /// </summary>
    public static uint HeaderSize {
        get {
            return 2;
        }
    }

    /// <summary>
    /// True only after the status check has replied with status 1 and a server version equal to the
    /// client's AppVersion.
    /// </summary>
    public static bool IsUpToDate {
        get {
            return Instance.AppVersion == ServerAppVersion && ServerStatusReturned == 1;
        }
    }

    /// <summary>
    /// These static accessors wrap instance fields through Instance, so they need a live Server
    /// object.
    /// </summary>
    public static int ServerStatusReturned {
        get {
            return Instance.serverStatusReturned;
        }
        private set {
            Instance.serverStatusReturned = value;
        }
    }

    public static int ServerAppVersion {
        get {
            return Instance.serverAppVersion;
        }
        private set {
            Instance.serverAppVersion = value;
        }
    }

    /// <summary>
    /// Blocks the calling thread for up to ten seconds with a HEAD request to HostUrl. Any
    /// exception, including one raised for an empty URL, counts as offline.
    /// </summary>
    public static bool IsConnected {
        get {
            var request = WebRequest.Create(hostUrl);
            request.Method = "HEAD";
            request.Timeout = 10000; //10 seconds
            WebResponse response = null;
            try {
                response = request.GetResponse();
            }
            catch {
                response = null;
            }
            return response != null;
        }
    }

    /// <summary>
    /// Builds the request table, starts the worker thread, resolves HostUrl and then runs the
    /// server status check, in that order. Every Request overload looks up requestPosts without a
    /// null check, so the table must exist before any of them is called.
    /// </summary>
    void Awake () {
        instance = this;
        
        // Rebuilt on every Awake. Dictionary.Add throws on a repeated key, so each RequestType may
        // appear only once below.
        requestPosts = new Dictionary<RequestType,RequestPost>();
        // Every format begins with "<", and code inserts header or session fields at index 1, so
        // that character has to stay first. A format of "<" alone means an empty body.
        requestPosts.Add(RequestType.StartData,                   new RequestPost("startData",                  "<",                                   "<", false, true));
        requestPosts.Add(RequestType.Login,                       new RequestPost("login",                      "<64s64s",                             "<", false, false));
        requestPosts.Add(RequestType.LoginWithFacebook,           new RequestPost("loginWithFacebook",          "<256s",                               "<", false, false));
        requestPosts.Add(RequestType.LoginWithGameCenter,         new RequestPost("loginWithGameCenter",        "<256s",                               "<", false, false));
        requestPosts.Add(RequestType.LoginWithGoogle,             new RequestPost("loginWithGoogle",            "<256s",                               "<", false, false));
        requestPosts.Add(RequestType.LoginWithAmazon,             new RequestPost("loginWithAmazon",            "<256s",                               "<", false, false));
        requestPosts.Add(RequestType.LoginWithPlayPhone,          new RequestPost("loginWithPlayPhone",         "<256s",                               "<", false, false));
        requestPosts.Add(RequestType.ChangeName,                  new RequestPost("changeName",                 "<64s",                                "<", false, true));
        requestPosts.Add(RequestType.SetFriendOpponent,           new RequestPost("setFriendOpponent",          "<64s",                                "<256s4I3I6s6s6s6s6s6sI", false, true));
        requestPosts.Add(RequestType.CreateUser,                  new RequestPost("createUser",                 "<64s64s",                             "<22s 6I", false, false));

        requestPosts.Add(RequestType.ListAvailableStructures,     new RequestPost("listAvailableStructures",    "<",                                   "<A I32s256sII B 6I256s B I256s10I", false, true));        

        requestPosts.Add(RequestType.ListStructures,              new RequestPost("listStructures",             "<",                                   "<A4Ii6I", false, true));
        requestPosts.Add(RequestType.BuildStructure,              new RequestPost("buildStructure",             "<II",                                 "<", false, true));
        requestPosts.Add(RequestType.UpgradingDone,               new RequestPost("upgradingDone",              "<II",                                 "<", false, true));
        requestPosts.Add(RequestType.UpgradeStructure,            new RequestPost("upgradeStructure",           "<II",                                 "<", false, true));
        requestPosts.Add(RequestType.SpeedUp,                     new RequestPost("speedUp",                    "<II",                                 "<", false, true));
        requestPosts.Add(RequestType.SpeedUpMarketingCenter,      new RequestPost("speedUpMarketingCenter",     "<",                                   "<", false, true));
        requestPosts.Add(RequestType.StartHarvest,                new RequestPost("startHarvest",               "<III",                                "<", false, true));
        requestPosts.Add(RequestType.CollectHarvest,              new RequestPost("collectHarvest",             "<II",                                 "<", false, true));
        requestPosts.Add(RequestType.MoveStructure,               new RequestPost("moveStructure",              "<3I",                                 "<", false, true));
        requestPosts.Add(RequestType.SellStructure,               new RequestPost("sellStructure",              "<II",                                 "<", false, true));
        requestPosts.Add(RequestType.GetAvailableTalentPoints,    new RequestPost("getAvailableTalentPoints",   "<",                                   "<I", false, true));
        requestPosts.Add(RequestType.DistributePoints,            new RequestPost("distributePoints",           "<4I",                                 "<", false, true));
        requestPosts.Add(RequestType.GetGameState,                new RequestPost("getGameState",               "<",                                   "<20Ii27I", false, true));
        requestPosts.Add(RequestType.ListBoosters,                new RequestPost("listBoosters",               "<",                                   "<AII", false, true));        
        requestPosts.Add(RequestType.ListAssetBundles,            new RequestPost("listAssetBundles",           "<",                                   "<A256sII", false, true));
        requestPosts.Add(RequestType.ListAvailableSignatureMoves, new RequestPost("listAvailableSignatureMoves","<",                                   "<A I 32s 256s 256s 17I", false, true));
        requestPosts.Add(RequestType.ListLevelUpInfo,             new RequestPost("listLevelUpInfo",            "<",                                   "<A 6I B 2I", false, true));
        
        requestPosts.Add(RequestType.StartMatch,                  new RequestPost("startMatch",                 "<AI",                                 "<II", false, true));
        requestPosts.Add(RequestType.SendChoice,                  new RequestPost("sendChoice",                 "<Ii",                                 "<", false, true));

        requestPosts.Add(RequestType.FindOpponent,                new RequestPost("findOpponent",               "<",                                   "<256s4I3I6s6s6s6s6s6sI", false, true));
        requestPosts.Add(RequestType.GetXP,                       new RequestPost("getExperience",              "<",                                   "<I", false, true));
        requestPosts.Add(RequestType.ListAvailableMatchEvents,    new RequestPost("listAvailableMatchEvents",   "<",                                   "<A I 256s 3I 256s 256s II 32s32s32s32s32s32s32s32s32s32s32s4I", false, true));
        requestPosts.Add(RequestType.ListContracts,               new RequestPost("listContracts",              "<",                                   "<A I256s10I A 8I A I256s10I", false, true));
        requestPosts.Add(RequestType.ListAlreadyUsedContracts,    new RequestPost("listAlreadyUsedContracts",   "<",                                   "<A I", false, true));
        requestPosts.Add(RequestType.SelectContract,              new RequestPost("selectContract",             "<I",                                  "<", false, true));
        requestPosts.Add(RequestType.GetGameParameters,           new RequestPost("getGameParameters",          "<",                                   "<16I ABI A3I", false, true));
        requestPosts.Add(RequestType.ListOfflineTeamNames,        new RequestPost("listOfflineTeamNames",       "<",                                   "<A 32s", false, true));
        requestPosts.Add(RequestType.ListOfflineTeams,            new RequestPost("listOfflineTeams",           "<",                                   "<A 5I", false, true));
        requestPosts.Add(RequestType.ListOfflineCups,             new RequestPost("listOfflineCups",            "<",                                   "<A 32s 5I", false, true));
        requestPosts.Add(RequestType.ListFixedStructuresLevelInfo, new RequestPost("listFixedStructuresLevelInfo", "<",                                   "<A 5I 256s A 5I 256s A 5I 256s", false, true));
        requestPosts.Add(RequestType.UpgradeMarketingCenter,      new RequestPost("upgradeMarketingCenter",     "<",                                   "<", false, true));
        requestPosts.Add(RequestType.DoneUpgradingMarketingCenter, new RequestPost("doneUpgradingMarketingCenter", "<",                                   "<", false, true));
        requestPosts.Add(RequestType.ListMarketingCycles,         new RequestPost("listMarketingCycles",        "<",                                   "<A I256s7I", false, true));
        requestPosts.Add(RequestType.StartMarketingCycle,         new RequestPost("startMarketingCycle",        "<I",                                  "<", false, true));
        requestPosts.Add(RequestType.CollectMarketingCycleResult, new RequestPost("collectMarketingCycleResult", "<",                                   "<", false, true));
        requestPosts.Add(RequestType.GetMarketingCenterInfo,      new RequestPost("getMarketingCenterInfo",     "<",                                   "<8Ii", false, true));

        requestPosts.Add(RequestType.StartPromotion,              new RequestPost("startPromotion",             "<II",                                 "<", false, true));
        requestPosts.Add(RequestType.SearchFriend,                new RequestPost("searchFriend",               "<64sII",                              "<I A 64s 64s 64s 2I", false, true));
        requestPosts.Add(RequestType.ListFriends,                 new RequestPost("listFriends",                "<64s",                                "<A 64s 64s 64s 2I", false, true));
        requestPosts.Add(RequestType.ListFriendRequests,          new RequestPost("listFriendRequests",         "<64s",                                "<A 64s 64s I", false, true));
        requestPosts.Add(RequestType.SendFriendRequests,          new RequestPost("sendFriendRequest",          "<64s",                                "<", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.RemoveFriend,                new RequestPost("removeFriend",               "<64s",                                "<", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.AcceptFriend,                new RequestPost("acceptFriend",               "<64s",                                "<", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.RejectFriend,                new RequestPost("rejectFriend",               "<64s",                                "<", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.GetServerTime,               new RequestPost("getServerTime",              "<",                                   "<6I", false, true));
        requestPosts.Add(RequestType.UpgradeGuildCenter,          new RequestPost("upgradeGuildCenter",         "<",                                   "<", false, true));
        requestPosts.Add(RequestType.ListGuildInfo,               new RequestPost("listGuildInfo",              "<",                                   "<", false, true));
        requestPosts.Add(RequestType.CreateGuild,                 new RequestPost("createGuild",                "<256s 3I 6s 6s 6s 256s II",           "<", false, true));
        requestPosts.Add(RequestType.UpdateGuild,                 new RequestPost("updateGuild",                "<256s 3I 6s 6s 6s 256s II",           "<", false, true));
        requestPosts.Add(RequestType.ApplyForGuild,               new RequestPost("applyForGuild",              "<256s",                               "<", false, true));
        requestPosts.Add(RequestType.JoinGuild,                   new RequestPost("joinGuild",                  "<256s",                               "<A 64s", false, true));
        requestPosts.Add(RequestType.AcceptGuildApplication,      new RequestPost("acceptGuildApplication",     "<64s",                                "<", false, true));
        requestPosts.Add(RequestType.RejectGuildApplication,      new RequestPost("rejectGuildApplication",     "<64s",                                "<", false, true));
        requestPosts.Add(RequestType.InvitePlayerForGuild,        new RequestPost("invitePlayerForGuild",       "<64s",                                "<", false, true));
        requestPosts.Add(RequestType.AcceptGuildInvitation,       new RequestPost("acceptGuildInvitation",      "<256s",                               "<256s 64s 2I 6s 6s 6s II 256s 5I A64s 64s 64s 9I 6s6s6s6s6s6s", false, true));
        requestPosts.Add(RequestType.RejectGuildInvitation,       new RequestPost("rejectGuildInvitation",      "<256s",                               "<", false, true));
        requestPosts.Add(RequestType.ListGuildApplications,       new RequestPost("listGuildApplications",      "<",                                   "<A 64s", false, true));
        requestPosts.Add(RequestType.ListGuildInvitations,        new RequestPost("listGuildInvitations",       "<",                                   "<A 64s 64s 256s I 6s 6s 6s", false, true));
        requestPosts.Add(RequestType.SearchGuildByName,           new RequestPost("searchGuildByName",          "<256s II",                            "<I A 256s 64s II 6s 6s 6s II 256s 11I", false, true));
        requestPosts.Add(RequestType.LeaveGuild,                  new RequestPost("leaveGuild",                 "<",                                   "<", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.KickGuildMember,             new RequestPost("kickGuildMember",            "<64s",                                "<", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.ListGuildMatches,            new RequestPost("listGuildMatches",           "<6I",                                 "<", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.ListGuildTournaments,        new RequestPost("listGuildTournaments",       "<6I",                                 "<A I 256s 27I", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.ApplyToTournament,           new RequestPost("applyToTournament",          "<I",                                  "<", false, true));
        requestPosts.Add(RequestType.ListAppliedTournaments,      new RequestPost("listAppliedTournaments",     "<",                                   "<A I B 64s", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.SetGuildMatchBooster,        new RequestPost("setGuildMatchBooster",       "<I3i",                                "<", false, true));
        requestPosts.Add(RequestType.ListGuildInvitedPlayers,     new RequestPost("listGuildInvitedPlayers",    "<",                                   "<A 64s64s", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.ListPlayerApplications,      new RequestPost("listPlayerApplications",     "<",                                   "<A 64s", false, true));
        
        requestPosts.Add(RequestType.ListSlotInfo,                new RequestPost("listSlotInfo",               "<",                                   "<A IIIII", false, true));
        requestPosts.Add(RequestType.ListOwnedSlots,              new RequestPost("listOwnedSlots",             "<",                                   "<A II", false, true));
        requestPosts.Add(RequestType.BuySlot,                     new RequestPost("buySlot",                    "<II",                                 "<", false, true));

        requestPosts.Add(RequestType.SearchPlayer,                new RequestPost("searchPlayer",                "<64sII",                              "<I A 64s 64s 64s 2I", false, true));
        requestPosts.Add(RequestType.ListPlayersByRanking,        new RequestPost("listPlayersByRanking",        "<II",                                 "<I A 64s64sII", false, true));
        requestPosts.Add(RequestType.ListPlayerFriendsByRanking,  new RequestPost("listFriendPlayersByRanking",  "<II",                                 "<I A 64s64sII", false, true));
        requestPosts.Add(RequestType.GetPlayerRankPosition,       new RequestPost("getPlayerRankPosition",       "<",                                   "<I", false, true));
        requestPosts.Add(RequestType.GetFriendPlayerRankPosition, new RequestPost("getFriendPlayerRankPosition", "<",                                   "<I", false, true));

        requestPosts.Add(RequestType.ListGuildMatchesResults,     new RequestPost("listGuildMatchesResults",     "<",                                   "<A 27I", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.ListTournamentPositions,     new RequestPost("listTournamentPositions",     "<I",                                  "<A 256s 7I 6s 6s 6s", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.OfflineProgress,             new RequestPost("offlineProgress",             "<II",                                 "<", false, true));
        requestPosts.Add(RequestType.ListClubLevelUpInfo,         new RequestPost("listClubLevelUpInfo",         "<",                                   "<A II 256s", false, true));

        requestPosts.Add(RequestType.ListGuildMissionStatus,      new RequestPost("listGuildMissionStatus",      "<",                                   "<A 10I", false, true));
        requestPosts.Add(RequestType.ListGuildRanking,            new RequestPost("listGuildRanking",            "<2I",                                 "<I A 256s 8I 6s 6s 6s", silentFail: true, sendSessionID: true));
        requestPosts.Add(RequestType.ListGuildMatchEvents,        new RequestPost("listGuildMatchEvents",        "<I",                                  "<A 2I i 64s i 64s 2I 64s I", false, true));
        requestPosts.Add(RequestType.GetPlayerGameState,          new RequestPost("getPlayerGameState",          "<64s",                                "<I 256s 4I", false, true));
        requestPosts.Add(RequestType.GetGuildMembersGameState,    new RequestPost("getGuildMembersGameState",    "<64s",                                "<A I 256s 4I", false, true));
        requestPosts.Add(RequestType.SetGuildMatchSignatureMove,  new RequestPost("setGuildMatchSignatureMove",  "<Ii",                                 "<", false, true));
        requestPosts.Add(RequestType.PayToEnterTournament,        new RequestPost("payToEnterTournament",        "<I",                                  "<", false, true));
        requestPosts.Add(RequestType.SetTutorialStep,             new RequestPost("setTutorialStep",             "<i",                                  "<", false, true));
        
        requestPosts.Add(RequestType.ListTournamentMatches,       new RequestPost("listTournamentMatches",       "<I",                                  "<", silentFail: true, sendSessionID: true));
        
        requestPosts.Add(RequestType.ListAvailableSocialTrainings, new RequestPost("listAvailableSocialTrainings", "<",                                   "<A II 256s 8I", false, true));
        requestPosts.Add(RequestType.StartOrJoinSocialTraining,    new RequestPost("startOrJoinSocialTraining",    "<I",                                  "<I", false, true));
        requestPosts.Add(RequestType.ListStoreItems,               new RequestPost("listStoreItems",               "<",                                   "<A 256s 256s 256s 256s 256s 2I i 24I", false, true));
        requestPosts.Add(RequestType.ListSocialTrainings,          new RequestPost("listSocialTrainings",          "<",                                   "<A 10I B 64s 3I 6s 6s 6s 6s 6s 6s", false, true));
        requestPosts.Add(RequestType.UpdateFacebookId,             new RequestPost("updateFacebookId",             "<256s",                               "<", false, true));
        requestPosts.Add(RequestType.UpdateGoogleId,               new RequestPost("updateGoogleId",               "<256s",                               "<", false, true));
        requestPosts.Add(RequestType.UpdateGameCenterId,           new RequestPost("updateGameCenterId",           "<256s",                               "<", false, true));
        requestPosts.Add(RequestType.UpdateAmazonId,               new RequestPost("updateAmazonId",               "<256s",                               "<", false, true));
        requestPosts.Add(RequestType.UpdatePlayPhoneId,            new RequestPost("updatePlayPhoneId",            "<256s",                               "<", false, true));
        requestPosts.Add(RequestType.BuyStoreItem,                 new RequestPost("buyStoreItem",                 "<",                                   "<", silentFail: false, sendSessionID: true));
        requestPosts.Add(RequestType.BuyStoreItemGoogle,           new RequestPost("buyStoreItemGoogle",           "<",                                   "<", false, true));
        requestPosts.Add(RequestType.BuyStoreItemAmazon,           new RequestPost("buyStoreItemAmazon",           "<",                                   "<", false, true));
        requestPosts.Add(RequestType.BuyStoreItemPlayPhone,        new RequestPost("buyStoreItemPlayPhone",        "<",                                   "<", false, true));
        requestPosts.Add(RequestType.CollectSocialTrainingResult,  new RequestPost("collectSocialTrainingResult",  "<I",                                  "<", false, true));
        requestPosts.Add(RequestType.UseR10,                       new RequestPost("useR10",                       "<II",                                 "<", false, true));

        requestPosts.Add(RequestType.GetAvatar,                    new RequestPost("getAvatar",                    "<",                                   "<IIII 6s 6s 6s 6s 6s 6s", false, true));
        requestPosts.Add(RequestType.SetAvatar,                    new RequestPost("setAvatar",                    "<III 6s 6s 6s 6s 6s 6s I",            "<", false, true));
        requestPosts.Add(RequestType.UpdateFacebookFriends,        new RequestPost("updateFacebookFriends",        "<A64s",                               "<A 64s 64s", false, true));
        requestPosts.Add(RequestType.BuyScout,                     new RequestPost("buyScout",                     "<I",                                  "<", false, true));

        requestPosts.Add(RequestType.ListPendingTournamentRewards, new RequestPost("listPendingTournamentRewards", "<",                                   "<A 3I", false, true));        
        requestPosts.Add(RequestType.CollectTournamentReward,      new RequestPost("collectTournamentReward",      "<I",                                  "<", false, true));
        requestPosts.Add(RequestType.ListAvailableAchievements,    new RequestPost("listAvailableAchievements",    "<",                                   "<A I256s256s256s256s256s256s19Ii", false, true));
        requestPosts.Add(RequestType.ListCompletedAchievements,    new RequestPost("listCompletedAchievements",    "<",                                   "<A I", false, true));
        requestPosts.Add(RequestType.ClaimAchievement,             new RequestPost("claimAchievement",             "<I",                                  "<", false, true));

        requestPosts.Add(RequestType.SetIOSToken,                  new RequestPost("setIOSToken",                  "<64s",                                "<", false, true));
        requestPosts.Add(RequestType.SetGCMToken,                  new RequestPost("setGCMToken",                  "<256s",                               "<", false, true));
        // AppVersion is part of the path, so the call goes to HostUrl +
        // "getServerAddress?version=" followed by the number. Like the login calls, it sends no
        // session ID.
        requestPosts.Add(RequestType.GetServerAddress,             new RequestPost("getServerAddress?version=" + AppVersion, "<",                                "<I128s", false, false));
        // Its "<II" reply gives data[0] as the server's app version and data[1] as the status
        // value that Awake stores.
        requestPosts.Add(RequestType.GetServerStatus,              new RequestPost("checkServerStatus",            "<",                                   "<II", false, false));

        // Appends the suffix in place on the RequestPost objects just registered, e.g. "login"
        // becomes "loginV2". Because the table is rebuilt right before this, the suffix is not
        // doubled on a later Awake.
        if (useV2Requests) {
            List<RequestType> versionedRequests = new List<RequestType>();
            versionedRequests.Add(RequestType.ListStoreItems);
            versionedRequests.Add(RequestType.UpdateFacebookId);
            versionedRequests.Add(RequestType.ListAvailableAchievements);
            versionedRequests.Add(RequestType.Login);
            versionedRequests.Add(RequestType.LoginWithFacebook);
            versionedRequests.Add(RequestType.StartData);

            foreach (var requestType in versionedRequests) {
                requestPosts[requestType].serviceName += "V2";
            }
        }
        
        // Requests still waiting in the queue are dropped when the session ends; one the worker
        // has already taken still runs.
        SessionManager.OnSessionFinished += ClearRequests;

        // Created here rather than at declaration, so Update and RequestProcess need Awake to have
        // run before they lock these lists.
        callbackList = new List<CallbackInfo>();
        actionList = new List<Action>();

        // Starts one worker thread running UpdateRequests. Queued requests are therefore sent one
        // after another, in the order they were queued.
        for (var i = 0; i < 1; ++i) {
            var updateThread = new Thread(() => {
                UpdateRequests();
            });

            updateThread.Start();
        }

        // A saved HostUrl is reused. Otherwise the address lookup runs synchronously, and its
        // result is saved for later launches; if the lookup failed, the default URL is saved
        // instead.
        if (PlayerPrefs.HasKey("HostUrl")) {
            Server.HostUrl = PlayerPrefs.GetString("HostUrl");
        }
        else {
            // Returns only after the reply has been handled, because RequestSync with
            // runCallbackInMainThread false calls the callback before returning. That is why
            // hostUrl is already final on the next line.
            GetServerAddress();                        
            PlayerPrefs.SetString("HostUrl", hostUrl);
            PlayerPrefs.Save();
        }

        Debug.Log("Checking status from " + hostUrl);

        // Runs on the main thread and blocks it for up to timeoutMS, with the callback running
        // inline and casting the uint fields to int. If the call fails, the callback never runs
        // and the status stays -1.
        RequestSync(RequestType.GetServerStatus, (response) => {
            serverAppVersion = (int)(uint)response.data[0];
            serverStatusReturned = (int)(uint)response.data[1];
        }, false);
    }

    /// <summary>
    /// Resets HostUrl to the default address, then asks that server which address to use. data[0]
    /// == 1 marks an address in data[1]; any other value keeps the default.
    /// </summary>
    public static void GetServerAddress() {
        HostUrl = "http://game-server.example/";
        RequestSync(RequestType.GetServerAddress, (response) => {
            bool hasAddress = (uint)response.data[0] == 1;
            if (hasAddress) {
                string address = (string)GameUtils.RemoveWhiteSpaces(response.data[1]);
                HostUrl = "http://" + address + "/";
            }
        }, false);
    }
    
    /// <summary>
    /// Delivers work produced by the worker thread on the main thread, at most one callback and one
    /// action per frame, so a burst of replies is spread over several frames. Each item runs while
    /// its list's lock is held.
    /// </summary>
    void Update() {
        lock (callbackList) {
            if (callbackList.Count > 0) {
                var info = callbackList[0];
                callbackList.RemoveAt(0);
                info.callback(info.response);
            }
        }

        lock (actionList) {
            if (actionList.Count > 0) {
                var action = actionList[0];
                actionList.RemoveAt(0);
                action.Invoke();
            }
        }
    }

    /// <summary>
    /// Worker loop. It takes the oldest request under the lock and processes it outside the lock,
    /// so callers can keep queuing while an HTTP call is in flight.
    /// </summary>
    void UpdateRequests() {
        while (!objectDestroyed) {

            try {
                // The unlocked count check is only a hint; the locked re-check below covers the
                // queue being cleared by another thread in between.
                if (enqueuedRequests.Count > 0) {
                    isProcessing = true;
                    DataToEnqueue request;
                    lock (enqueuedRequests) {
                        if (enqueuedRequests.Count > 0) {
                            request = enqueuedRequests[0];
                            enqueuedRequests.RemoveAt(0);
                        } else {
                            // continue skips the idle sleep and goes straight back to the loop
                            // condition.
                            continue;
                        }
                    }
                    RequestProcess(request.requestPost, request.callback, request.mainThreadCallback, request.data);
                }
            }
            catch (Exception e) {
                // An exception from one request is logged and swallowed so the worker keeps
                // running; that request's callback is not called.
                Debug.Log("Server.UpdateRequests() error message: " + e.Message);
                Debug.Log("Server.UpdateRequests() error trace: " + e.StackTrace);
            }
            // Sleeps 100 ms only when the queue is empty, so queued requests are sent back to
            // back.
            if (enqueuedRequests.Count == 0) {                
                Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// Sends postData as an application/octet-stream POST and reads the whole reply. Any exception
    /// yields an empty responseData with status NotFound, or RequestTimeout when the WebException
    /// status is Timeout.
    /// </summary>
    void doRequest(string url, byte[] postData, out HttpStatusCode status, out byte[] responseData) {

        try {

            var request = WebRequest.Create(url);
            // With keep-alive off, each request opens its own connection.
            if (request is HttpWebRequest) {
                (request as HttpWebRequest).KeepAlive = false;//no keep alive
            }

            request.Timeout = timeoutMS;
            request.Method = "POST";

            var byteArray = postData;
            request.ContentType = "application/octet-stream";
            request.ContentLength = byteArray.Length;

            var dataStream = request.GetRequestStream();
            dataStream.Write(byteArray, 0, byteArray.Length);
            dataStream.Close();

            var response = request.GetResponse();
            var responseStream = response.GetResponseStream();

            MemoryStream receivedData = new MemoryStream();
            // Reads in 256 KiB chunks into a MemoryStream until Read returns 0; ToArray still
            // works after the stream is closed.
            var bytes = new byte[256 * 1024];
            var length = responseStream.Read(bytes, 0, 256 * 1024);
            while (length > 0) {
                receivedData.Write(bytes, 0, length);
                length = responseStream.Read(bytes, 0, 256 * 1024);
            }
            receivedData.Close();

            responseData = receivedData.ToArray();

            // Reached only when GetResponse returned. Error statuses that make GetResponse throw
            // end in the catch block instead.
            status = ((HttpWebResponse)response).StatusCode;

            responseStream.Close();
            response.Close();
        }
        catch (Exception e) {
            Debug.Log("Do Request Error: " + e.Message);
            Debug.Log("Do Request Error Track: " + e.StackTrace);

            status = HttpStatusCode.NotFound;
            if (e is WebException && (e as WebException).Status == WebExceptionStatus.Timeout) {
                status = HttpStatusCode.RequestTimeout;
            }
            responseData = new byte[0];
        }
    }

    /// <summary>
    /// Runs one request on the calling thread: it packs data, posts it, parses the reply and routes
    /// it. data must already include the session ID when sendSessionID is set, because the packed
    /// format expects it as the first field.
    /// </summary>
    void RequestProcess(RequestPost requestPost, Action<RequestResponse> callback, bool runCallbackInMainThread, params object[] data) {
        HttpStatusCode requestStatus;
        if (delayEnabled) {
            Thread.Sleep(10000);
        }

        var finalPostFormat = requestPost.postFormat;
        if (requestPost.sendSessionID) {
            // Example: post format "<II" becomes "<22sII", matching data such as [SessionID, 5, 7]
            // built by Request or RequestSync.
            finalPostFormat = finalPostFormat.Insert(1, "22s");
        }
        byte[] postData = CustomPacker.Pack(data, finalPostFormat);

        // The path is appended without a separator, so HostUrl must end with a slash.
        string postURL = HostUrl + requestPost.serviceName;

        byte[] responseData;
        doRequest(postURL, postData, out requestStatus, out responseData);

        // Only HTTP 200 replies are parsed; anything else goes to HandleRequestError below.
        if (requestStatus == HttpStatusCode.OK) {
            RequestResponse response = new RequestResponse(requestPost.responseFormat, responseData);
            if (ForceFail) response.type = RequestResponseType.Fail;
            
            if (response.type == RequestResponseType.Fail) {
                // Logs the first body byte as a number; HandleFail later reads the full message
                // from the same bytes as a 256-byte string.
                string message = response.bytes[0].ToString();
                Debug.LogWarning(response.type + ": " + response.error + " on " + requestPost.serviceName + " - silent: " + requestPost.silentFail + " message: " + message);

                // On failure, callbacks waiting for the main thread and all queued requests are
                // discarded, so nothing queued after the rejected request runs.
                lock (callbackList) {
                    callbackList.Clear();
                }
                lock (enqueuedRequests) {
                    enqueuedRequests.Clear();
                }

                // The handler is queued rather than called because it shows UI, so it runs later
                // on the main thread in Update.
                lock (actionList) {
                    if (!requestPost.silentFail) {
                        actionList.Add(() => {
                            HandleFail(requestPost, response);
                        });
                    }
                    else {
                        actionList.Add(() => {
                            HandleSilentFail(requestPost, response);
                        });
                    }
                }
            }
            else if (response.type == RequestResponseType.InvalidSession) {
                // An invalid session is handled like a failure: both queues are cleared, and
                // HandleInvalidSession is queued for the main thread.
                lock (callbackList) {
                    callbackList.Clear();
                }
                lock (enqueuedRequests) {
                    enqueuedRequests.Clear();
                }
                lock (actionList) {
                    actionList.Add(() => {
                        HandleInvalidSession();
                    });
                }
            }
            else if (requestStatus == HttpStatusCode.RequestTimeout) {
                lock (callbackList) {
                    callbackList.Clear();
                }
                lock (enqueuedRequests) {
                    enqueuedRequests.Clear();
                }
                lock (actionList) {
                    actionList.Add(() => {
                        HandleTimeout();
                    });
                }
            }
            else if (callback != null) {
                // Every other reply type, OK or not, reaches the callback, and for non-OK types
                // data is null, so a callback has to check type before indexing data. With no
                // callback, the reply is dropped.
                if (runCallbackInMainThread) {
                    var info = new CallbackInfo();
                    info.callback = callback;
                    info.response = response;
                    lock (callbackList) {
                        callbackList.Add(info);
                    }                    
                }
                else {
                    // Runs on the worker thread, or inline on the caller for RequestSync, so a
                    // callback taking this path from the worker must not touch Unity objects.
                    callback(response);
                }                
            }
        }
        else {
            // HTTP failure, which includes every exception caught in doRequest: both queues are
            // cleared, and the error popup is queued for the main thread.
            lock (callbackList) {
                callbackList.Clear();
            }
            lock (enqueuedRequests) {
                enqueuedRequests.Clear();
            }
            lock (actionList) {
                actionList.Add(() => {
                    HandleRequestError(requestPost, requestStatus);
                });
            }
        }

        isProcessing = false;
    }

    /// <summary>
    /// Main-thread queues filled by RequestProcess and drained by Update; each list is also its own
    /// lock.
    /// </summary>
    static List<CallbackInfo> callbackList;
    static List<Action> actionList;

    /// <summary>
    /// When not logged in, only the request queue is cleared, and no event or popup appears.
    /// Otherwise both events fire, followed by a popup that loads the Login scene on confirm.
    /// </summary>
    private void HandleInvalidSession() {
        if (!SessionManager.IsLogged) {
            ClearRequests();
            return;
        }

        if (OnInvalidSession != null) {
            OnInvalidSession();
        }
        if (OnServerError != null) {
            OnServerError();
        }

        UIPopupProxy.Instance.Popup.ShowMessage("warningPopupInvalidSession", true, () => {
            Application.LoadLevel("Login");
        });
        
        // Closes the waiting popup and unblocks the club and match UI cameras, since the request
        // they were waiting on will not complete.
        if (UIWaitingServerPopup.IsOpen) {            
            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
            UIClubManager.BlockUICamera(false);
            UIMatchManager.BlockUICamera(false);
        }

        if (UIWaitingServerPopup.IsOpen) {
            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
            UIClubManager.BlockUICamera(false);
            UIMatchManager.BlockUICamera(false);
        }
    }

    /// <summary>
    /// Raises OnServerError without any popup or change to the queues.
    /// </summary>
    public static void reset() {
        if (OnServerError != null) {
            OnServerError();
        }
    }

    /// <summary>
    /// Raises OnServerError and shows the no-connection popup, whose confirm action loads the Login
    /// scene, then closes the waiting popup.
    /// </summary>
    private void HandleTimeout() {
        if (OnServerError != null) {
            OnServerError();
        }

        UIPopupProxy.Instance.Popup.ShowMessage("warningPopupNoConnection", true, () => {
            Application.LoadLevel("Login");
        });

        Debug.Log("Popup.IsOpen test");
        if (UIWaitingServerPopup.IsOpen) {
            Debug.Log("Popup Hiding !!!");
            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
            UIClubManager.BlockUICamera(false);
            UIMatchManager.BlockUICamera(false);
        }

        Debug.Log("UIWaitingServerPopup.IsOpen test");
        if (UIWaitingServerPopup.IsOpen) {
            Debug.Log("Popup Hiding !!!");
            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
            UIClubManager.BlockUICamera(false);
            UIMatchManager.BlockUICamera(false);
        }
    }

    /// <summary>
    /// Raises OnServerError, shows the server's failure message with a confirm action that returns
    /// to the Login scene, logs the failed service to analytics and closes the waiting popup.
    /// </summary>
    private void HandleFail(RequestPost requestPost, RequestResponse response) {
        if (OnServerError != null) {
            OnServerError();
        }

        Debug.Log("Show Popup Fail !");
        // Reads the server message as the first 256-byte string field of the body that follows the
        // header.
        string message = CustomPacker.Unpack("<256s", response.bytes)[0].ToString();
        UIPopupProxy.Instance.Popup.ShowMessage(" Request Fail: " + requestPost.serviceName + ".\n\nServer Message: " + message, false, () => {
            Application.LoadLevel("Login");
        });        
        
        //analytics request fail
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();
        // The dictionary key carries the service name, and the value is the fixed string "error".
        analyticsData.Add("Request fail: " + requestPost.serviceName, "error");
        AnalyticsManager.CrashLog(analyticsData);


        if (UIWaitingServerPopup.IsOpen) {            
            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
            UIClubManager.BlockUICamera(false);
            UIMatchManager.BlockUICamera(false);
        }

        if (UIWaitingServerPopup.IsOpen) {
            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
            UIClubManager.BlockUICamera(false);
            UIMatchManager.BlockUICamera(false);
        }
    }

    /// <summary>
    /// Silent failures only release the UI: the waiting popup is hidden and the cameras unblocked,
    /// with no event, popup or scene change.
    /// </summary>
    private void HandleSilentFail(RequestPost requestPost, RequestResponse response) {
        Debug.Log("Popup.IsOpen: " + UIWaitingServerPopup.IsOpen);
        if (UIWaitingServerPopup.IsOpen) {
            Debug.Log("Popup.IsOpen");
            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
            UIClubManager.BlockUICamera(false);
            UIMatchManager.BlockUICamera(false);
        }

        Debug.Log("UIWaitingServerPopup.IsOpen: " + UIWaitingServerPopup.IsOpen);
        if (UIWaitingServerPopup.IsOpen) {
            Debug.Log("UIWaitingServerPopup.IsOpen");
            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
            UIClubManager.BlockUICamera(false);
            UIMatchManager.BlockUICamera(false);
        }
    }
           
    /// <summary>
    /// NotFound, which doRequest uses for connection failures, gets a localized offline message and
    /// OnConnectionStatusChanged(false). Any other status names the service and status and raises
    /// OnServerError. Both cases show a popup that loads the Login scene on confirm.
    /// </summary>
    private void HandleRequestError(RequestPost requestPost, HttpStatusCode requestStatus) {
        string message = string.Empty;
        if (requestStatus == HttpStatusCode.NotFound) {
            message = Localization.Localize("warningPopupConnectionOff");

            if (OnConnectionStatusChanged != null) {
                OnConnectionStatusChanged(false);
            }
        }
        else {
            message = "Request Error " + requestPost.serviceName + ": " + requestStatus;
            Debug.LogWarning(message);
            
            if (OnServerError != null) {
                OnServerError();
            }
        }

        UIPopupProxy.Instance.Popup.ShowMessage(message, false, () => {
            Application.LoadLevel("Login");
        });
        if (UIWaitingServerPopup.IsOpen) {
            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
            UIClubManager.BlockUICamera(false);
            UIMatchManager.BlockUICamera(false);
        }

        if (UIWaitingServerPopup.IsOpen) {
            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
            UIClubManager.BlockUICamera(false);
            UIMatchManager.BlockUICamera(false);
        }
    }

    /// <summary>
    /// Stops the worker thread after its current iteration; a request already in progress still
    /// finishes.
    /// </summary>
    void OnDestroy() {
        objectDestroyed = true;
    }

    /// <summary>
    /// Queued request whose callback is delivered on the main thread through Update.
    /// </summary>
    public static void Request(RequestType requestType, Action<RequestResponse> callback, params object[] data) {
        Request(requestType, callback, true, data);
    }

    /// <summary>
    /// Queued request with no callback; the reply is still parsed and failures are still routed,
    /// but a successful reply is dropped.
    /// </summary>
    public static void Request(RequestType requestType, params object[] data) {
        Request(requestType, true, data);
    }

    public static void Request(RequestType requestType, bool runCallbackInMainThread, params object[] data) {
        Request(requestType, null, runCallbackInMainThread, data);
    }

    /// <summary>
    /// Runs the request on the caller's thread and blocks it for up to timeoutMS, bypassing the
    /// queue; with runCallbackInMainThread false, the callback runs before this returns. It needs
    /// Awake to have set instance and filled the table, and an unknown type throws
    /// KeyNotFoundException.
    /// </summary>
    public static void RequestSync(RequestType requestType, Action<RequestResponse> callback, bool runCallbackInMainThread, params object[] data) {
        RequestPost requestPost = requestPosts[requestType];
        object[] finalData;
        // Same session-ID prepending as the queued path; e.g. data [3] becomes [SessionID, 3] to
        // fit the "22s" field.
        if (requestPost.sendSessionID) {
            finalData = new object[data.Length + 1];
            finalData[0] = SessionManager.SessionID;
            Array.Copy(data, 0, finalData, 1, data.Length);
        }
        else {
            finalData = data;
        }

        instance.RequestProcess(requestPost, callback, runCallbackInMainThread, finalData);
    }

    /// <summary>
    /// Looks up the registered post; an unregistered type throws KeyNotFoundException on the
    /// caller's thread.
    /// </summary>
    public static void Request(RequestType requestType, Action<RequestResponse> callback, bool runCallbackInMainThread, params object[] data) {
        RequestPost requestPost = requestPosts[requestType];
        Request(requestPost, callback, runCallbackInMainThread, data);
    }

    /// <summary>
    /// Sends to a service outside the table. The post built here always fails silently and always
    /// sends the session ID.
    /// </summary>
    public static void Request(string serviceName, string postFormat, string responseFormat, Action<RequestResponse> callback, bool runCallbackInMainThread, params object[] data) {
        RequestPost requestPost = new RequestPost(serviceName, postFormat, responseFormat, true, true);
        Request(requestPost, callback, runCallbackInMainThread, data);
    }

    /// <summary>
    /// Builds a new array with the session ID in front, leaving the caller's array untouched, and
    /// appends the request to the shared queue for the worker.
    /// </summary>
    private static void Request(RequestPost requestPost, Action<RequestResponse> callback, bool runCallbackInMainThread, params object[] data) {
        object[] finalData;
        if (requestPost.sendSessionID) {
            finalData = new object[data.Length + 1];
            finalData[0] = SessionManager.SessionID;
            Array.Copy(data, 0, finalData, 1, data.Length);
        }
        else {
            finalData = data;
        }

        DataToEnqueue dataToEnqueue = new DataToEnqueue();
        dataToEnqueue.requestPost = requestPost;
        dataToEnqueue.callback = callback;
        dataToEnqueue.data = finalData;
        dataToEnqueue.mainThreadCallback = runCallbackInMainThread;

        lock (enqueuedRequests) {
            enqueuedRequests.Add(dataToEnqueue);
        }
    }

    /// <summary>
    /// Drops requests still waiting in the queue. The request currently being processed and
    /// callbacks already queued for the main thread are not affected.
    /// </summary>
    private static void ClearRequests() {
        lock (enqueuedRequests) {
            enqueuedRequests.Clear();
        }
    }

    /// <summary>
    /// Returns the registered response format, by default with the header fields inserted after the
    /// first character; e.g. "&lt;I" becomes "&lt;III", which matches the full reply layout
    /// including type and version.
    /// </summary>
    public static string GetRequestResponseFormat(RequestType requestType, bool insertHeader = true) {
        string format = requestPosts[requestType].responseFormat;
        if (insertHeader) {
            format = format.Insert(1, HeaderFormat);
        }
        return format;
    }

    /// <summary>
    /// Looks up a configured base URL without changing HostUrl; a missing name throws because Find
    /// returns null.
    /// </summary>
    public static string GetHostUrl(HostName hostName) {
        return Instance.hostConfigs.Find(h => h.hostName == hostName).url;
    }
}

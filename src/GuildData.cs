/*
 * Keeps the player's guild state on the client and syncs it with the game server. Static action
 * methods often change local lists or currency first, send a Server request, and let a matching
 * private handler parse the reply, update static lists and raise static events. The component
 * instance only supplies Unity hooks: Awake subscribes to session and data-download events, and
 * Update polls guild info and tournaments every 30 seconds while the player is in a guild in the
 * "Club" scene. Several flows share one-slot state (stored callbacks, skipUpdate, joiningGuild,
 * applyingTournament), so only one request of each kind can be pending at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using GameData;

public class GuildData : MonoBehaviour
{
    /// <summary>
    /// Seconds between automatic refreshes in Update; timeToRefresh is reset to this after each
    /// refresh.
    /// </summary>
    private const float refreshTime = 30f;

    /// <summary>
    /// One row of a player search result, filled field by field from the response array in
    /// HandleSearchPlayer.
    /// </summary>
    public class SearchInfo
    {
        public string playerID;
        public string playerName;
        public string facebookLink;
        public int playerVictories;
        public int playerFame;
    }

    /// <summary>
    /// A guild invitation the player received, built in OnListGuildInvitations; the colors come
    /// from hex strings in the response.
    /// </summary>
    public struct GuildInvitation
    {
        public string ownerID;
        public string ownerName;
        public string guildName;
        public int shieldShape;
        public Color color1;
        public Color color2;
        public Color color3;
    }

    /// <summary>
    /// A tournament reward waiting to be claimed; position is the raw value from the server and
    /// CollectTournamentReward maps it to a Rewards entry.
    /// </summary>
    public struct PendingTournamentReward
    {
        public int id;
        public int tournamentID;
        public int position;
    }

    /// <summary>
    /// Scene component reference used by the Instance property; Awake sets it and OnDestroy clears
    /// it.
    /// </summary>
    private static GuildData instance;

    /// <summary>
    /// Backing field for PlayerGuildInfo; null means the player is in no guild, which
    /// BelongsToAGuild and most refresh methods check first.
    /// </summary>
    private static GameData.GuildInfo guildInfo;

    private static GameData.GuildInfo createGuildInfo;
    private static GameData.GuildInfo guildJoining;

    /// <summary>
    /// Each callback field below is a single slot: the request method stores it and the handler
    /// reads it, so a second call before the reply replaces the first caller's callback.
    /// </summary>
    private static Action<List<GameData.GuildInfo>> tournamentRankingCallback;
    private static Action<List<GameData.GuildInfo>> rankingCallback;
	private static Action<List<GameData.GuildInfo>> searchGuildCallback;

    private static Action<GameData.GuildInfo> joinGuildCallback;

    private static Action<bool> applyingTournamentCallback;

    private static Action<List<GameData.GuildCupMatch>, List<GameData.GuildInfo>> tournamentMatchesCallback;

    /// <summary>
    /// Starts as an empty list rather than null, and session reset clears it in place instead of
    /// nulling it.
    /// </summary>
    private static List<GameData.BuiltSocialTraining> builtSocialTrainings = new List<BuiltSocialTraining>();

    /// <summary>
    /// The training joined by the last JoinSocialTraining call; OnJoinSocialTraining writes the
    /// booster talent from the server reply into it.
    /// </summary>
    private static GameData.BuiltSocialTraining joiningBuiltSocialTraining;

    /// <summary>
    /// Non-null while a tournament application or payment is in flight; it acts as the lock checked
    /// by TryingApplyToTournament and is cleared by both payment outcomes.
    /// </summary>
    private static GameData.GuildTournament applyingTournament;

    /// <summary>
    /// Tournament whose positions were last requested; OnListTournamentPositions passes it to every
    /// ranking entry it builds.
    /// </summary>
    private static GameData.GuildTournament listingTournamentPositions;

    /// <summary>
    /// Countdown in seconds to the next automatic refresh; it starts at 0, so the first eligible
    /// Update frame refreshes at once.
    /// </summary>
    private static float timeToRefresh = 0f;
    /// <summary>
    /// ID of the last tournament whose finish was raised through OnTournamentFinished; -1 before
    /// any, so each tournament is reported once per run.
    /// </summary>
    private static int reportedTournamentID = -1;
	/// <summary>
	/// Set by OnJoinGuild and cleared by the next guild-info handler, which then calls
	/// joinGuildCallback.
	/// </summary>
	private static bool joiningGuild = false;

    /// <summary>
    /// When true, the next OnRefreshGuildInfo reply is dropped and the flag reset, so a locally
    /// applied join, leave, kick or invitation accept is not overwritten by a reply that may
    /// predate it.
    /// </summary>
    public static bool skipUpdate = false;

    public static event Action<List<string>> OnApplicationsReceivedUpdated;
    public static event Action<List<string>> OnApplicationsSentUpdated;
    public static event Action<List<GuildInvitation>> OnInvitationsReceivedUpdated;
    public static event Action<List<string>> OnInvitationsSentUpdated;
    public static event Action<List<GameData.GuildAppliedTournament>> OnAppliedTournamentsUpdated;
    public static event Action<List<GameData.BuiltSocialTraining>> OnBuiltSocialTrainingsUpdated;

    public static event Action<List<SearchInfo>> OnSearchPlayer;
    public static event Action<List<GameData.GuildInfo>> OnSearchGuild;
    public static event Action<GameData.GuildInfo> OnPlayerGuildInfoUpdated;
    public static event Action<GameData.GuildInfo> OnGuildCreated;

    public static event Action<List<GuildMatch>> OnMatchesUpdated;
    public static event Action<List<GuildMatchResult>> OnMatchesResultsUpdated;

    public static event Action<List<GameData.GuildTournament>> OnTournamentsUpdated;
    public static event Action<GameData.GuildTournament, int> OnTournamentFinished;
    public static event Action OnPendingTournamentRewardsUpdated;

    public static event Action<List<GuildMissionStatus>> OnMissionsStatusUpdated;

    public static event Action<GameData.BuiltSocialTraining> OnSocialTrainingCollected;

    /// <summary>
    /// Lazily finds the GuildData component in the scene if Awake has not set it yet; it logs and
    /// returns null when none is loaded.
    /// </summary>
    private static GuildData Instance
    {
        get
        {
            if (instance == null)
                instance = (GuildData)FindObjectOfType(typeof(GuildData));

            if (instance == null)
                Debug.Log ("GuildData not loaded");

            return instance;
        }
    }

    /// <summary>
    /// These three values come from DataManager's generic parameters event and go back to 0 when
    /// the session ends.
    /// </summary>
    public static int MaxMembers { get; private set; }
    public static int ScoutSC { get; private set; }
    public static int ScoutHC { get; private set; }

    /// <summary>
    /// Setting null also empties AppliedTournaments, so tournament membership checks never see
    /// entries of a guild the player has left.
    /// </summary>
    public static GameData.GuildInfo PlayerGuildInfo
    {
        get
        {
            return guildInfo;
        }
        set
        {
            guildInfo = value;

            if (guildInfo == null && AppliedTournaments != null)
            {
                AppliedTournaments.Clear();
            }
        }
    }

    /// <summary>
    /// Compares the guild's Owner with the session player ID; false outside a guild.
    /// </summary>
    public static bool IsGuildOwner
    {
        get
        {
            if (PlayerGuildInfo == null)
                return false;

            return PlayerGuildInfo.Owner.Equals (SessionManager.PlayerID);
        }
    }

    public static List<GameData.GuildLevelReward> LevelRewards { get; private set; }

    public static List<string> ApplicationsReceived { get; private set; }
    public static List<string> ApplicationsSent { get; private set; }

    public static List<GuildInvitation> InvitationsReceived { get; private set; }
    public static List<DataManager.InvitedPlayer> InvitationsSent { get; private set; }

    public static List<GameData.GuildMatch> Matches { get; private set; }
    public static List<GameData.GuildMatchResult> MatchesResults { get; private set; }

    public static List<GameData.GuildAppliedTournament> AppliedTournaments { get; private set; }
    public static List<GameData.GuildTournament> Tournaments { get; private set; }

    public static List<PendingTournamentReward> PendingTournamentRewards { get; private set; }

    /// <summary>
    /// The setter swaps the whole list; OnListSocialTrainings replaces it on each reply, while
    /// JoinSocialTraining and CollectSocialTrainingResult edit it in place.
    /// </summary>
    public static List<GameData.BuiltSocialTraining> BuiltSocialTrainings
    {
        get
        {
            return builtSocialTrainings;
        }
        set
        {
            builtSocialTrainings = value;
        }
    }

    public static List<GameData.GuildMissionStatus> MissionsStatus { get; private set; }
    public static List<GameData.GuildMission> Missions { get; private set; }

    /// <summary>
    /// Derived from PlayerGuildInfo only; the setter discards its value.
    /// </summary>
    public static bool BelongsToAGuild {
        get {
            return PlayerGuildInfo != null;
        }
        set {
        }
    }

    public static GameData.Booster BoosterSelected { get; private set; }

    /// <summary>
    /// Returns the applied tournament with the latest StartDate, resolved to its entry in
    /// Tournaments by ID, or null when nothing matches.
    /// </summary>
    public static GameData.GuildTournament LastClosedTournamentPlayed
    {
        get
        {
            List<GameData.GuildTournament> enteredTournaments = new List<GameData.GuildTournament> ();
            // Outside a guild no tournaments are applied to, so there is none.
            if (AppliedTournaments == null)
                return null;
            // Tournament entries come from the Tournaments list rather than from the applied
            // record, so the result carries the data of the latest tournament listing.
            foreach (GameData.GuildAppliedTournament applied in AppliedTournaments)
            {
                if (Tournaments == null)
                    break;
                if (applied.Tournament == null)
                    continue;
                GameData.GuildTournament realTournament = Tournaments.Find ((GameData.GuildTournament t) => {return t.ID == applied.Tournament.ID;});

                if (realTournament != null)
                {
                    enteredTournaments.Add (realTournament);
                }
            }

            // Sorts newest first: when t2 starts later the comparison is positive, so t1 moves
            // after t2. The gap is truncated to whole seconds and cast to int.
            enteredTournaments.Sort ((GameData.GuildTournament t1, GameData.GuildTournament t2) => {
                return (int)(t2.StartDate - t1.StartDate).TotalSeconds;
            });

            if (enteredTournaments.Count > 0)
                return enteredTournaments [0];
            else
                return null;
        }
        private set
        {
        }
    }

    /// <summary>
    /// True from ApplyToTournament until OnApplyToTournament or OnPayToEnterTournament clears
    /// applyingTournament.
    /// </summary>
    public static bool TryingApplyToTournament
    {
        get
        {
            return applyingTournament != null;
        }
    }


    /// <summary>
    /// Leaving is blocked while an application is in flight or while the player is listed in an
    /// open applied tournament (see MemberAllowedToLeave).
    /// </summary>
    public static bool AllowedToLeave {
        get
        {
            if (TryingApplyToTournament)
                return false;

            return MemberAllowedToLeave(SessionManager.PlayerID);
        }
    }

    /// <summary>
    /// Registers this component and subscribes to session and data events; the lambdas keep only
    /// static state up to date.
    /// </summary>
    void Awake ()
    {
        instance = this;

        // Matches is created here because later code clears it in place instead of checking it for
        // null.
        Matches = new List<GuildMatch>();

        // On session end all static guild state goes back to its start values, so the next login
        // begins with no guild, no pending callbacks and an immediate refresh.
        SessionManager.OnSessionFinished += () => {
            guildInfo = null;
            createGuildInfo = null;
            guildJoining = null;
            tournamentRankingCallback = null;
            rankingCallback = null;
            searchGuildCallback = null;
            joinGuildCallback = null;
            applyingTournamentCallback = null;
            tournamentMatchesCallback = null;
            joiningGuild = false;
            skipUpdate = false;
            timeToRefresh = 0f;
            joiningBuiltSocialTraining = null;
            applyingTournament = null;
            listingTournamentPositions = null;

            MaxMembers = 0;
            ScoutSC = 0;
            ScoutHC = 0;
            PlayerGuildInfo = null;
            LevelRewards = null;
            ApplicationsReceived = null;
            ApplicationsSent = null;
            InvitationsReceived = null;
            InvitationsSent = null;
            // Matches and builtSocialTrainings are cleared rather than nulled, keeping the
            // instances that other code iterates.
            Matches.Clear ();
            MatchesResults = null;
            AppliedTournaments = null;
            Tournaments = null;
            PendingTournamentRewards = null;
            builtSocialTrainings.Clear ();
            MissionsStatus = null;
            Missions = null;
            BoosterSelected = null;
        };

        DataManager.OnGenericParametersDownloaded += delegate(DataManager.GenericParameters parameters) {
            MaxMembers = parameters.maxGuildMembers;
            ScoutSC = parameters.scoutCostSC;
            ScoutHC = parameters.scoutCostHC;
        };

        // The login-time guild download goes through PlayerGuildInfoUpdated, which also requests
        // social trainings and raises OnPlayerGuildInfoUpdated.
        DataManager.OnPlayerGuildInfoDownloaded += PlayerGuildInfoUpdated;

        DataManager.OnGuildLevelRewardDownloaded += delegate(List<GameData.GuildLevelReward> list) {
            LevelRewards = list;
        };

        DataManager.OnGuildInvitationsSentDownloaded += delegate(List<DataManager.InvitedPlayer> list) {
            InvitationsSent = list;
        };

        DataManager.OnGuildApplicationsSentDownloaded += delegate (List <string> list) {
            ApplicationsSent = list;
        };
    
        DataManager.OnAppliedGuildTournamentsDownloaded += delegate(List<GuildAppliedTournament> list) {
            AppliedTournaments = list;
        };
    }

    void OnDestroy ()
    {
        instance = null;
    }

    /// <summary>
    /// Polls only when logged in, with all data loaded, in a guild, in the "Club" scene with the
    /// tutorial done; the timer does not run down in other scenes.
    /// </summary>
    void Update ()
    {
        if (!SessionManager.IsLogged || !DataManager.AllDataLoaded)
            return;

        if (!BelongsToAGuild)
            return;

        if (Application.loadedLevelName == "Club" && UIGameData.TutorialCompleted)
        {
            // Uses game time so the countdown follows GameTime rather than the raw frame clock.
            timeToRefresh -= GameTime.DeltaTime;
            if (timeToRefresh <= 0f && PlayerGuildInfo != null)
            {
                timeToRefresh = refreshTime;
                // Tournaments are listed from one month before the current game date, together
                // with applied tournaments and pending rewards.
                RefreshTournaments (GameTime.Date.AddMonths (-1));
                RefreshGuildInfo ();
            }
        }

    }

    /// <summary>
    /// The reply goes to OnRefreshGuildInfo, which can be skipped once by skipUpdate.
    /// </summary>
    public static void RefreshGuildInfo ()
    {
        Server.Request (RequestType.ListGuildInfo, OnRefreshGuildInfo, true);
    }

    /// <summary>
    /// Flow: JoinGuild request, then OnJoinGuild sets joiningGuild and refreshes, then
    /// OnRefreshGuildInfo hands the new PlayerGuildInfo to the callback. skipUpdate keeps an
    /// earlier pending refresh from being applied in between.
    /// </summary>
    public static void Join (GameData.GuildInfo guildInfo, Action<GameData.GuildInfo> callback)
    {
		guildJoining = guildInfo;
        joinGuildCallback = callback;
        skipUpdate = true;

		Server.Request (RequestType.JoinGuild, OnJoinGuild, guildInfo.Name);
    }

    /// <summary>
    /// The guild name is recorded in ApplicationsSent before the server answers; OnApplyForGuild
    /// only logs the result.
    /// </summary>
    public static void Apply (GameData.GuildInfo guildInfo)
    {
        string name = guildInfo.Name;
        ApplicationsSent.Add (name);
        Server.Request (RequestType.ApplyForGuild, OnApplyForGuild, name);
    }

    /// <summary>
    /// Clears guild state locally and notifies listeners with null before the server confirms;
    /// OnLeaveGuild then resets GuildGoals whatever the response type.
    /// </summary>
    public static void Leave ()
    {
        skipUpdate = true;
        PlayerGuildInfo = null;
        Matches.Clear ();
        MatchesResults = null;
        AppliedTournaments = null;
        if (OnPlayerGuildInfoUpdated != null)
        {
            OnPlayerGuildInfoUpdated (PlayerGuildInfo);
        }

        Server.Request (RequestType.LeaveGuild, OnLeaveGuild);
    }

    public static void RefreshInvitations ()
    {
        Server.Request (RequestType.ListGuildInvitations, OnListGuildInvitations);
    }

    /// <summary>
    /// Removes the invitation from the local list and notifies listeners right away; the new guild
    /// data arrives in OnAcceptGuildInvitation. Find returns a default struct when no name matches.
    /// </summary>
    public static void AcceptInvitation (string name)
    {
        skipUpdate = true;
        InvitationsReceived.Remove (InvitationsReceived.Find ((GuildInvitation s) => {return s.guildName == name;}));

        if (OnInvitationsReceivedUpdated != null)
        {
            OnInvitationsReceivedUpdated (InvitationsReceived);
        }

        Server.Request (RequestType.AcceptGuildInvitation, OnAcceptGuildInvitation, name);
    }

    /// <summary>
    /// Same local removal as AcceptInvitation, but the reply is only logged and skipUpdate is left
    /// alone.
    /// </summary>
    public static void RejectInvitation (string name)
    {
        InvitationsReceived.Remove (InvitationsReceived.Find ((GuildInvitation s) => {return s.guildName == name;}));

        if (OnInvitationsReceivedUpdated != null)
        {
            OnInvitationsReceivedUpdated (InvitationsReceived);
        }

        Server.Request (RequestType.RejectGuildInvitation, OnRejectGuildInvitation, name);
    }

    /// <summary>
    /// start and count are sent as uint; the reply is raised through the OnSearchPlayer event
    /// rather than a callback.
    /// </summary>
    public static void SearchPlayer (string name, int start, int count)
    {
        Server.Request (RequestType.SearchPlayer, HandleSearchPlayer, name, (uint)start, (uint)count);
    }

    /// <summary>
    /// The callback is stored in a single slot, so an earlier search that has not returned yet
    /// loses its callback.
    /// </summary>
    public static void SearchGuild (string name, int start, int count, Action<List<GameData.GuildInfo>> callback)
    {
		searchGuildCallback = callback;
        Server.Request (RequestType.SearchGuildByName, OnSearchGuildByName, name, (uint)start, (uint)count);
    }

    /// <summary>
    /// Lists matches from one month before the current game date, sending the date as six uints:
    /// year, month, day, hour, minute, second.
    /// </summary>
    public static void RefreshGuildMatches ()
    {
        if (!BelongsToAGuild)
            return;

        DateTime dtime = GameTime.Date.AddMonths (-1);
        Server.Request (RequestType.ListGuildMatches, OnListGuildMatches, 
            (uint)dtime.Year, (uint)dtime.Month, (uint)dtime.Day, 
            (uint)dtime.Hour, (uint)dtime.Minute, (uint)dtime.Second);
    }

    public static void RefreshMatchesResults ()
    {
        if (!BelongsToAGuild)
            return;

        Server.Request (RequestType.ListGuildMatchesResults, OnListGuildMatchesResults);
    }

    /// <summary>
    /// Sends three requests, and their replies may arrive in any order.
    /// OnListPendingTournamentRewards looks up Tournaments, so it relies on a tournament list
    /// already loaded.
    /// </summary>
    public static void RefreshTournaments (DateTime startTime)
    {
        Server.Request (RequestType.ListGuildTournaments, OnListGuildTournaments, true, 
            (uint)startTime.Year, (uint)startTime.Month, (uint)startTime.Day,
            (uint)startTime.Hour, (uint)startTime.Minute, (uint)startTime.Second);
        Server.Request (RequestType.ListAppliedTournaments, OnListAppliedTournaments, true);
        Server.Request (RequestType.ListPendingTournamentRewards, OnListPendingTournamentRewards, true);
    }

    /// <summary>
    /// The tournament and callback are stored for OnListTournamentPositions, which builds and sorts
    /// the ranking.
    /// </summary>
    public static void RefreshTournamentPositions (GameData.GuildTournament tournament, Action<List<GameData.GuildInfo>> callback)
    {
        if (!BelongsToAGuild)
            return;

        listingTournamentPositions = tournament;

        tournamentRankingCallback = callback;

        Server.Request (RequestType.ListTournamentPositions, OnListTournamentPositions, (uint)tournament.ID);
    }

    public static void RefreshTournamentMatches (GameData.GuildTournament tournament, Action<List<GameData.GuildCupMatch>, List<GameData.GuildInfo>> callback)
    {
        if (!BelongsToAGuild)
            return;

        tournamentMatchesCallback = callback;
        Server.Request (RequestType.ListTournamentMatches, OnListTournamentMatches, (uint)tournament.ID);
    }

    /// <summary>
    /// The member entry is the one matching the player's name on whichever side has the player's
    /// guild name. Any booster already in the slot is given back one unit before the slot changes.
    /// </summary>
    public static void SetMatchBooster (GameData.GuildMatch match, GameData.Booster booster, int slot)
    {
        Debug.LogWarning ("Set Match Booster: " + slot);
        if (!BelongsToAGuild)
            return;

        // Clearing a slot is sent as talent -1 and type -1.
        if (booster == null)
        {
            List<GuildMatch.Member> guildMembers = (match.GuildAName == PlayerGuildInfo.Name) ? match.GuildAMembers : match.GuildBMembers;
            GuildMatch.Member member = guildMembers.Find ((GuildMatch.Member m) => {return m.Name == SessionManager.PlayerName;});

            // Return the used booster to the non game boosters.
            if (member.Boosters[slot] != null)
                member.Boosters[slot].Increase (1, false);
            
            member.Boosters[slot] = null;
            Server.Request (RequestType.SetGuildMatchBooster, OnSetGuildMatchBoosters, (uint)match.ID, -1, -1, slot);
        }
        else
        {
            // A booster with no units left changes nothing.
            if (booster.Amount == 0)
                return;
            
            List<GuildMatch.Member> guildMembers = (match.GuildAName == PlayerGuildInfo.Name) ? match.GuildAMembers : match.GuildBMembers;
            GuildMatch.Member member = guildMembers.Find ((GuildMatch.Member m) => {return m.Name == SessionManager.PlayerName;});
            // Return the past used booster to the non game boosters.
            if (member.Boosters[slot] != null)
                member.Boosters[slot].Increase (1, false);

            member.Boosters[slot] = booster;
            // The unit is taken locally; if the dream team tutorial is not completed the method
            // returns before the request, so only the local state changes.
            booster.Decrease (1, false);

            // Check if the player has watched the dream team tutorial booster
            if (!UIGameData.DreamTeamTutorialCompleted ())
                return;

            Server.Request (RequestType.SetGuildMatchBooster, OnSetGuildMatchBoosters, (uint)match.ID, (int)booster.Talent, (int)booster.Type, slot);
        }
    }

    /// <summary>
    /// Sets the move on the player's member entry, found as in SetMatchBooster, then sends its ID,
    /// or -1 when move is null.
    /// </summary>
    public static void SetMatchSignatureMove (GameData.GuildMatch match, GameData.SignatureMove move)
    {
        if (!BelongsToAGuild)
            return;
        
        List<GuildMatch.Member> guildMembers = (match.GuildAName == PlayerGuildInfo.Name) ? match.GuildAMembers : match.GuildBMembers;
        GuildMatch.Member member = guildMembers.Find ((GuildMatch.Member m) => {return m.Name == SessionManager.PlayerName;});
        member.SignatureMove = move;

        if (move == null)
        {
            Server.Request (RequestType.SetGuildMatchSignatureMove, OnSetGuildMatchSignatureMove, (uint)match.ID, -1);
        }
        else
        {
            Server.Request (RequestType.SetGuildMatchSignatureMove, OnSetGuildMatchSignatureMove, (uint)match.ID, move.ID);
        }
    }

    /// <summary>
    /// PlayerGuildInfo is built locally from the arguments before the synchronous request.
    /// OnCreateGuild deducts the creation cost and raises the update events only on an OK reply.
    /// </summary>
    public static void Create (string name, int shieldShape, int colorPattern, bool invertColors, Color color1, Color color2, Color color3,
        string description, bool approvalNeeded, int minimumLevel)
    {
        PlayerGuildInfo = GameData.GuildInfo.CreateWithCreateGuild (name, shieldShape, colorPattern, invertColors, color1, color2, color3,
            description, approvalNeeded, minimumLevel, SessionManager.PlayerID);

        // Booleans go out as 1 or 0 and colors as hex strings, in the same order as Edit's
        // UpdateGuild request.
        Server.RequestSync (RequestType.CreateGuild, OnCreateGuild, true, name, (uint)shieldShape, (uint)colorPattern, (uint)(invertColors ? 1 : 0),
            color1.ToHex (), color2.ToHex (), color3.ToHex (), description, (uint)(approvalNeeded ? 1 : 0), (uint)minimumLevel);
    }
				 
    /// <summary>
    /// Applies every field to PlayerGuildInfo and notifies listeners before sending the update,
    /// which has no response handler. PlayerGuildInfo must be non-null.
    /// </summary>
    public static void Edit (string name, int shieldShape, int colorPattern, bool invertColors, Color color1, Color color2, Color color3,
        string description, bool approvalNeeded, int minimumLevel)
    {
        PlayerGuildInfo.Name = name;
        PlayerGuildInfo.ShieldShape = shieldShape;
        PlayerGuildInfo.ColorPattern = colorPattern;
        PlayerGuildInfo.InvertColors = invertColors;
        PlayerGuildInfo.Color1 = color1;
        PlayerGuildInfo.Color2 = color2;
        PlayerGuildInfo.Color3 = color3;
        PlayerGuildInfo.Description = description;
        PlayerGuildInfo.ApprovalNeeded = approvalNeeded;
        PlayerGuildInfo.MinimumLevel = minimumLevel;

        if (OnPlayerGuildInfoUpdated != null)
        {
       	    OnPlayerGuildInfoUpdated (PlayerGuildInfo);
        }

        Server.Request (RequestType.UpdateGuild, name, (uint)shieldShape, (uint)colorPattern, (uint)(invertColors ? 1 : 0),
            color1.ToHex (), color2.ToHex (), color3.ToHex (), description, (uint)(approvalNeeded ? 1 : 0), (uint)minimumLevel);
    }

    /// <summary>
    /// Only members that MemberAllowedToKick accepts are removed. skipUpdate stops a pending
    /// refresh from bringing the member back.
    /// </summary>
    public static void KickMember (string memberID)
    {
		if(!MemberAllowedToKick(memberID))
		{
			return;
		}

        skipUpdate = true;

        // RemoveAll returns how many entries matched, so Members drops by that count: one matching
        // entry gives 1, no match gives 0 and the count is unchanged.
        PlayerGuildInfo.Members -= PlayerGuildInfo.MembersInfo.RemoveAll((GameData.GuildMemberInfo m) => {return m.ID == memberID;});

        Server.Request (RequestType.KickGuildMember, OnKickGuildMember, memberID);
    }

    /// <summary>
    /// Only the owner requests the list; for others ApplicationsReceived stays as it was, possibly
    /// null.
    /// </summary>
    public static void RefreshApplications ()
    {
        if (IsGuildOwner)
            Server.Request (RequestType.ListGuildApplications, OnListGuildApplications);
    }

    /// <summary>
    /// The applicant's name leaves the local list at once and both events fire before the request;
    /// the reply is only logged.
    /// </summary>
    public static void AcceptApplication (string name)
    {
        if (!IsGuildOwner)
            return;

        ApplicationsReceived.Remove (name);

        if (OnApplicationsReceivedUpdated != null)
        {
            OnApplicationsReceivedUpdated (ApplicationsReceived);
        }

        if (OnPlayerGuildInfoUpdated != null)
        {
            OnPlayerGuildInfoUpdated (PlayerGuildInfo);
        }

        Server.Request (RequestType.AcceptGuildApplication, OnAcceptGuildApplication, name);
    }

    public static void RejectApplication (string name)
    {
        if (!IsGuildOwner)
            return;

        ApplicationsReceived.Remove (name);
        if (OnApplicationsReceivedUpdated != null)
        {
            OnApplicationsReceivedUpdated (ApplicationsReceived);
        }

        Server.Request (RequestType.RejectGuildApplication, OnRejectGuildApplication, name);
    }

    /// <summary>
    /// The invited player is added to InvitationsSent before the server answers; the reply is only
    /// logged.
    /// </summary>
    public static void InvitePlayer (string id, string name)
    {
        if (!IsGuildOwner)
            return;

        DataManager.InvitedPlayer invitation = new DataManager.InvitedPlayer();
        invitation.playerID = id;
        invitation.playerName = name;

        InvitationsSent.Add (invitation);

        Server.Request (RequestType.InvitePlayerForGuild, OnInvitePlayerForGuild, id);
    }

    /// <summary>
    /// Owner path: ApplyToTournament, then OnApplyToTournament, then PayToEnterTournament. Member
    /// path: pay directly. Both end in OnPayToEnterTournament, which calls the callback and clears
    /// the in-flight state.
    /// </summary>
    public static void ApplyToTournament (GameData.GuildTournament tournament, Action<bool> callback)
    {
        if (TryingApplyToTournament)
        {
            Debug.Log ("[GuildData] ApplyToTournament TryingApplyToTournament != null");
            callback (false);
            return;
        }

        // Both prices must be covered. For example, hard currency 5 against a price of 10 rejects
        // at once with callback(false), and no state is stored.
        if (PlayerData.HardCurrency < tournament.HardCurrencyPrice || PlayerData.SoftCurrency < tournament.SoftCurrencyPrice)
        {
            Debug.Log ("[GuildData] ApplyToTournament Currency > Required");
            callback (false);
            return;
        }

        applyingTournament = tournament;
        applyingTournamentCallback = callback;

        if (IsGuildOwner)
        {
            Server.Request (RequestType.ApplyToTournament, OnApplyToTournament, (uint)tournament.ID);
        }
        else
        {
            Server.Request (RequestType.PayToEnterTournament, OnPayToEnterTournament, (uint)applyingTournament.ID);
        }
    }

    public static void RefreshMissionsStatus ()
    {
        if (!BelongsToAGuild)
            return;

        Server.Request (RequestType.ListGuildMissionStatus, OnListGuildMissionStatus);
    }

    /// <summary>
    /// Always asks for the first 50 entries (start 0, count 50).
    /// </summary>
    public static void RefreshGuildRanking (Action<List<GameData.GuildInfo>> callback)
    {
        rankingCallback = callback;
        Server.Request (RequestType.ListGuildRanking, OnListGuildRanking, 0u, 50u);
    }

    public static void RefreshSocialTrainings ()
    {
        if (!BelongsToAGuild)
            return;

        Server.Request (RequestType.ListSocialTrainings, OnListSocialTrainings);
    }

    /// <summary>
    /// Returns a new list of what blocks joining; an empty list means the player can join.
    /// </summary>
    public static List<ActionPendency> JoinSocialTrainingPending (GameData.SocialTraining socialTraining)
    {
        List<ActionPendency> pending = new List<ActionPendency> ();
        JoinSocialTrainingPendingPerf (socialTraining, pending);
        return pending;
    }

    /// <summary>
    /// Clears the given list and adds one entry per shortfall, so callers can reuse a list.
    /// Example: energy 3 against cost 5 gives one EnergyNotEnough entry carrying 5.
    /// </summary>
    public static void JoinSocialTrainingPendingPerf (GameData.SocialTraining socialTraining, List<ActionPendency> pending)
    {
        pending.Clear ();
        if (PlayerData.Energy < socialTraining.EnergyCost)
            pending.Add (new ActionPendency (ActionPendency.Type.EnergyNotEnough, socialTraining.EnergyCost));
        if (PlayerData.SoftCurrency < socialTraining.SoftCurrencyCost)
            pending.Add (new ActionPendency (ActionPendency.Type.SoftCurrencyNotEnough, socialTraining.SoftCurrencyCost));
    }

    /// <summary>
    /// Costs are paid and the training is joined, started and listed locally before the synchronous
    /// request; the reply only fills in the booster talent.
    /// </summary>
    public static void JoinSocialTraining (GameData.SocialTraining socialTraining)
    {
        if (!BelongsToAGuild)
            return;

        if (JoinSocialTrainingPending (socialTraining).Count > 0)
            return;
        
        PlayerData.ConsumeEnergy (socialTraining.EnergyCost);
        PlayerData.SoftCurrency -= socialTraining.SoftCurrencyCost;

        GameData.BuiltSocialTraining builtSocialTraining = null;

        // With no existing built training a new one is created at the current game date with no
        // members; otherwise the existing one is joined.
        if (socialTraining.BuiltSocialTraining == null)
        {
            builtSocialTraining = new BuiltSocialTraining (socialTraining.Index, GameTime.Date, new List<global::GameData.BuiltSocialTraining.Member> ());
        }
        else
        {
            builtSocialTraining = socialTraining.BuiltSocialTraining;
        }

        builtSocialTraining.Join (socialTraining);
        // The training starts as soon as its member count reaches the required number, for example
        // the third join when 3 are required.
        if (builtSocialTraining.Members.Count >= socialTraining.RequiredMembers)
            builtSocialTraining.Start ();

        if (!BuiltSocialTrainings.Contains (builtSocialTraining))
            BuiltSocialTrainings.Add (builtSocialTraining);

        GameNotification.Instance.RefreshSocialTrainingLocalNotification ();

        if (OnBuiltSocialTrainingsUpdated != null)
            OnBuiltSocialTrainingsUpdated (BuiltSocialTrainings);

        // Kept for OnJoinSocialTraining, which has no other way to know which training the reply
        // belongs to.
        joiningBuiltSocialTraining = builtSocialTraining;

        Server.RequestSync (RequestType.StartOrJoinSocialTraining, OnJoinSocialTraining, true, (uint)socialTraining.Index);
    }
    /// <summary>
    /// The first response element is a uint cast to Talent; it is written into the training from
    /// the last join call.
    /// </summary>
    public static void OnJoinSocialTraining (Server.RequestResponse response)
    {
        Talent boosterTalent = (Talent)(int)(uint)response.data[0];
        joiningBuiltSocialTraining.BoosterTalent = boosterTalent;
    }
                                                         
    /// <summary>
    /// The booster reward is given only if the player appears among the training's members by
    /// DeviceId. The training is then marked collected, removed locally, and reported without a
    /// response handler.
    /// </summary>
    public static void CollectSocialTrainingResult (GameData.BuiltSocialTraining builtSocialTraining, GameData.SocialTraining socialTraining)
    {
        if (!BelongsToAGuild)
            return;

        // socialTraining must be non-null here even when builtSocialTraining is null.
        Debug.Log ("Collecting: " + socialTraining.ID);

        if (builtSocialTraining != null)
        {
            BuiltSocialTraining.Member member = builtSocialTraining.Members.Find ((members) => {return members.DeviceId == SessionManager.PlayerID;});
            if (member != null)
            {
                ParametersData.GetBooster (builtSocialTraining.BoosterTalent, socialTraining.BoosterReward.Type).Increase (socialTraining.BoosterRewardAmount, true);
            }
        }

        if (builtSocialTraining == null)
            return;

        builtSocialTraining.Collected ();
        BuiltSocialTrainings.Remove (builtSocialTraining);

        Server.Request (RequestType.CollectSocialTrainingResult, (uint)builtSocialTraining.ID);
    }

    /// <summary>
    /// Builds a random avatar dressed in the guild's pattern and colors; PlayerGuildInfo must be
    /// non-null.
    /// </summary>
    public static PlayerData.AvatarData GenerateGuildPlayer ()
    {
        PlayerData.AvatarData generatedAvatar = new PlayerData.AvatarData ();
        // Integer Random.Range excludes its upper bound, so hair is 0 to 10.
        generatedAvatar.hair = UnityEngine.Random.Range (0, 11);

        // num is 0, 1 or 2; it picks the first hair color and also decides the beard below.
        int num = UnityEngine.Random.Range (0, 3);

        switch (num)
        {
            case 0:
                generatedAvatar.hairColor1 = new Color (0.255f, 0.165f, 0.102f);
                break;
            case 1:
                generatedAvatar.hairColor1 = new Color (0.996f, 0.82f, 0.42f);
                break;
            case 2:
                generatedAvatar.hairColor1 = new Color (0f, 0.027f, 0.18f);
                break;
            default:
                generatedAvatar.hairColor1 = new Color (0.961f, 0.424f, 0.078f);
                break;
        }

        generatedAvatar.hairColor2 = new Color (UnityEngine.Random.Range (0f, 1f), UnityEngine.Random.Range (0f, 1f), UnityEngine.Random.Range (0f, 1f));
        // A beard is given when num is 0 or 2.
        generatedAvatar.beard = (num % 2 == 0);

        generatedAvatar.uniform = PlayerGuildInfo.ColorPattern;
        generatedAvatar.uniformColor1 = PlayerGuildInfo.Color1;
        generatedAvatar.uniformColor2 = PlayerGuildInfo.Color2;
        generatedAvatar.uniformColor3 = PlayerGuildInfo.Color3;

        // One random value is used for all three channels, giving a gray between 0 and 0.9.
        float skinColor = UnityEngine.Random.Range (0f, 0.9f);

        generatedAvatar.skinColor = new Color (skinColor, skinColor, skinColor);
        return generatedAvatar;
    }
		
	/// <summary>
	/// Only the owner may kick, and only a member who could also leave under MemberAllowedToLeave.
	/// </summary>
	public static bool MemberAllowedToKick(string memberID)
	{
		if (!IsGuildOwner)
		{
			return false;
		}

		return MemberAllowedToLeave(memberID);
	}

	/// <summary>
	/// False when AppliedTournaments is null. Otherwise false if the ID is listed in any applied
	/// tournament whose Tournament is loaded and not Closed; true if none matches.
	/// </summary>
	public static bool MemberAllowedToLeave(string memberID)
	{
		if(AppliedTournaments == null)
		{
			return false;
		}

		for(int i = 0; i < AppliedTournaments.Count;i++)
		{
			GameData.GuildAppliedTournament appliedTournament = AppliedTournaments[i];
			GameData.GuildTournament currentTournament = appliedTournament.Tournament;
			// MemberNames holds player IDs; OnPayToEnterTournament adds SessionManager.PlayerID to
			// it.
			bool memberFoundInTournament =  appliedTournament.MemberNames.Exists((string currentMemberID) => {return currentMemberID == memberID;} );
			bool tournamentFound = (currentTournament != null);
			if(memberFoundInTournament && tournamentFound && !currentTournament.Closed)
			{
				return false;
			}
		}

		return true;
	}
    #region RESPONSES

    /// <summary>
    /// On an OK reply the creation cost is taken from soft currency; the guild info itself was set
    /// by Create before the request.
    /// </summary>
    private static void OnCreateGuild (Server.RequestResponse response)
    {
        Debug.Log ("OnCreateGuild: " + response.type);
        if (response.type != RequestResponseType.OK)
            return;
            
        PlayerData.SoftCurrency -= ParametersData.CreateGuildSC;

        if (OnPlayerGuildInfoUpdated != null)
            OnPlayerGuildInfoUpdated (PlayerGuildInfo);

        if (OnGuildCreated != null)
            OnGuildCreated (PlayerGuildInfo);
    }
    /// <summary>
    /// Ends every tournament application. On failure it reports false and clears the in-flight
    /// state; on success it records the player in the matching applied entry, charges both prices,
    /// reports true, notifies and reschedules the local notification.
    /// </summary>
    private static void OnPayToEnterTournament (Server.RequestResponse response)
    {
        if (response.type != RequestResponseType.OK)
        {
            if (applyingTournamentCallback != null)
                applyingTournamentCallback (false);
            applyingTournament = null;
            applyingTournamentCallback = null;
            return;
        }
        GameData.GuildAppliedTournament applied = AppliedTournaments.Find ((GameData.GuildAppliedTournament g) => {return g.TournamentID == applyingTournament.ID;});
        if (applied != null)
        {
            // The ID is added only once, so a repeated payment reply does not duplicate it.
            if (!applied.MemberNames.Exists((string memberName) => {return memberName == SessionManager.PlayerID;}))
                applied.MemberNames.Add (SessionManager.PlayerID);
        }

        PlayerData.SoftCurrency -= applyingTournament.SoftCurrencyPrice;
        PlayerData.HardCurrency -= applyingTournament.HardCurrencyPrice;

        if (applyingTournamentCallback != null)
            applyingTournamentCallback (true);

        if (OnAppliedTournamentsUpdated != null)
            OnAppliedTournamentsUpdated (AppliedTournaments);
		GameNotification.Instance.RefreshTournamentBeginsLocalNotification ();

        // Clearing these last reopens ApplyToTournament and AllowedToLeave.
        applyingTournament = null;
        applyingTournamentCallback = null;
    }

    private static void OnApplyForGuild (Server.RequestResponse response)
    {
        Debug.Log ("OnApplyForGuild: " + response.type);
    }

    /// <summary>
    /// On GuildFull it returns before any refresh, so joiningGuild is not set. Any other reply type
    /// is parsed and continues the join flow.
    /// </summary>
    private static void OnJoinGuild (Server.RequestResponse response)
    {
		if(response.type == RequestResponseType.GuildFull)
		{
			Debug.LogWarning("Guild Full");
			return;
		}

        Debug.Log ("OnJoinGuild: " + response.type);

        uint index = 0;
        List<string> applications = new List<string>();

        // The reply starts with a count followed by that many entry arrays; the first element of
        // each is the applicant name.
        uint appCount = (uint)response.data[index++];
        for (int i = 0; i < appCount; i++)
        {
            object[] appData = (object[])response.data[index++];
            applications.Add ((string)GameUtils.RemoveWhiteSpaces (appData[0]));
        }

		// joiningGuild tells OnRefreshGuildInfo to call joinGuildCallback. skipUpdate is cleared
		// so that refresh reply is applied rather than dropped.
		joiningGuild = true;
        skipUpdate = false;
        RefreshGuildInfo ();
    }

    private static void OnAcceptGuildApplication (Server.RequestResponse response)
    {
        Debug.Log ("OnAcceptGuildApplication: " + response.type);
    }

    private static void OnRejectGuildApplication (Server.RequestResponse response)
    {
        Debug.Log ("OnRejectGuildApplication: " + response.type);
    }

    private static void OnInvitePlayerForGuild (Server.RequestResponse response)
    {
        Debug.Log ("OnInvitePlayerForGuild: " + response.type);
    }

    /// <summary>
    /// On OK the reply carries the full guild record, which becomes PlayerGuildInfo.
    /// </summary>
    private static void OnAcceptGuildInvitation (Server.RequestResponse response)
    {
        Debug.Log ("OnAcceptGuildInvitation: " + response.type);
        if (response.type != RequestResponseType.OK)
            return;
        
        PlayerGuildInfo = GameData.GuildInfo.CreateWithStartData (response.data);

        if (OnPlayerGuildInfoUpdated != null)
            OnPlayerGuildInfoUpdated (PlayerGuildInfo);
    }

    private static void OnRejectGuildInvitation (Server.RequestResponse response)
    {
        Debug.Log ("OnRejectGuildInvitation: " + response.type);
    }

    /// <summary>
    /// The first response element is skipped; the second is the guild count, followed by one array
    /// per guild.
    /// </summary>
    private static void OnSearchGuildByName (Server.RequestResponse response)
    {
        Debug.Log ("OnSearchGuildByName: " + response.type);
        List<GameData.GuildInfo> list = new List<GameData.GuildInfo>();
        uint index = 0;

        index++;
        uint guildCount = (uint)response.data[index++];

        for (int i = 0; i < guildCount; i++)
        {
            object[] guildData = (object[])response.data[index++];
            GameData.GuildInfo guild = GameData.GuildInfo.CreateWithSearchData (guildData);
            list.Add (guild);
        }

        if (searchGuildCallback != null)
            searchGuildCallback(list);
    }

    /// <summary>
    /// Guild goals go back to 0 whatever the response type; the local guild state was already
    /// cleared in Leave.
    /// </summary>
    private static void OnLeaveGuild (Server.RequestResponse response)
    {
        PlayerData.GuildGoals = 0;

        Debug.Log ("OnLeaveGuild: " + response.type);
    }

    /// <summary>
    /// Listeners learn of the kick only after an OK reply, even though the member was removed
    /// locally before the request.
    /// </summary>
    private static void OnKickGuildMember (Server.RequestResponse response)
    {
        Debug.Log ("OnKickGuildMember: " + response.type);
        if (response.type == RequestResponseType.OK && OnPlayerGuildInfoUpdated != null)
            OnPlayerGuildInfoUpdated (PlayerGuildInfo);
    }

    /// <summary>
    /// Rebuilds ApplicationsReceived from scratch with a new list each time, stripping whitespace
    /// from each applicant name.
    /// </summary>
    private static void OnListGuildApplications (Server.RequestResponse response)
    {
        Debug.Log("OnListGuildApplications: " + response.type);

        ApplicationsReceived = new List<string>();
        uint index = 0;

        uint appCount = (uint)response.data[index++];
        for (int i = 0; i < appCount; i++)
        {
            object[] appData = (object[])response.data[index++];
            ApplicationsReceived.Add ((string)GameUtils.RemoveWhiteSpaces (appData[0]));
        }

        if (OnApplicationsReceivedUpdated != null)
        {
            OnApplicationsReceivedUpdated (ApplicationsReceived);
        }
    }

    /// <summary>
    /// Each entry holds owner ID, owner name, guild name, shield shape and three hex colors, in
    /// that order.
    /// </summary>
    private static void OnListGuildInvitations (Server.RequestResponse response)
    {
        Debug.Log("OnListGuildInvitations: " + response.type);

        InvitationsReceived = new List<GuildInvitation>();
        uint index = 0;

        uint invitationCount = (uint)response.data[index++];
        for (int i = 0; i < invitationCount; i++)
        {
            object[] invitationData = (object[])response.data[index++];

            GuildInvitation invitation;
            invitation.ownerID = (string)GameUtils.RemoveWhiteSpaces (invitationData[0]);
            invitation.ownerName = (string)GameUtils.RemoveWhiteSpaces (invitationData[1]);
            invitation.guildName = (string)GameUtils.RemoveWhiteSpaces (invitationData[2]);
            invitation.shieldShape = (int)(uint)invitationData[3];
            invitation.color1 = ((string)invitationData[4]).HexToColor ();
            invitation.color2 = ((string)invitationData[5]).HexToColor ();
            invitation.color3 = ((string)invitationData[6]).HexToColor ();

            InvitationsReceived.Add (invitation);
        }

        if (OnInvitationsReceivedUpdated != null)
        {
            OnInvitationsReceivedUpdated (InvitationsReceived);
        }
    }

    /// <summary>
    /// Ignored until all data is loaded. After rebuilding Matches it also checks whether the
    /// player's latest tournament has just finished.
    /// </summary>
    private static void OnListGuildMatches (Server.RequestResponse response)
    {
        if (!DataManager.AllDataLoaded)
            return;
        
        int start= 0;
        // Unpacks the raw response bytes with the given layout; the result starts with the match
        // count.
        object[] packedData = CustomPacker.Unpack ("<A 4I 256s 6I 6s 6s 6s 256s 6I 6s 6s 6s 7I B 64s 64s 7i B 64s 64s 7i", response.bytes, ref start);

        uint index = 0;

        Matches = new List<GameData.GuildMatch> ();
        uint matchesCount = (uint)packedData[index++];
        for (int i = 0; i < matchesCount; i ++)
        {
            object[] match = (object[])packedData[index++];
            Matches.Add (new GameData.GuildMatch (match));
        }

        if (OnMatchesUpdated != null)
        {
            OnMatchesUpdated (Matches);
        }


        // With no tournament list, or one holding null entries, it requests tournaments from one
        // year back and stops; the check runs again on the next matches reply.
        if (Tournaments == null || Tournaments.FindAll((GuildTournament t) => {return t == null;}).Count > 0)
        {
            RefreshTournaments (GameTime.Date.AddYears (-1));
            return;
        }
        List<GameData.GuildTournament> tournaments = new global::System.Collections.Generic.List<global::GameData.GuildTournament> ();
        // Applied entries are resolved by TournamentID against Tournaments; entries without a
        // match are dropped.
        AppliedTournaments.ForEach ((GameData.GuildAppliedTournament applied) => {
            GameData.GuildTournament found = Tournaments.Find ((GameData.GuildTournament t) => {return t.ID == applied.TournamentID;});
            if (found != null)
                tournaments.Add (found);
        });

        // Newest start date first, using the same comparison as LastClosedTournamentPlayed.
        tournaments.Sort ((t1, t2) => {return (int)(t2.StartDate - t1.StartDate).TotalSeconds;});

        if (tournaments.Count <= 0 || tournaments [0] == null)
        {
            Debug.LogWarning ("No tornaments found");
            return;
        }

        GameData.GuildTournament lastTournament = tournaments [0];

        // A tournament whose last match is still in the future raises no finish event. One that
        // ended before the data load is already counted in the login data, and each is reported once.
        if (lastTournament.LastMatchDate > GameTime.Date || lastTournament.LastMatchDate < GameTime.AllDataLoadedDate || lastTournament.ID == reportedTournamentID)
        {
            return;
        }
        // Recorded before the positions request, so later matches replies do not report the same
        // tournament again.
        reportedTournamentID = lastTournament.ID;


        // Request Positions
        RefreshTournamentPositions (lastTournament, (List<GameData.GuildInfo> ranking) => {
            if (!DataManager.AllDataLoaded)
                return;
            if (!BelongsToAGuild)
                return;
            
            int position = -1;
            if (ranking.Count >= 1 && ranking[0].Name.Equals (PlayerGuildInfo.Name))
            {
                position = 0;
            }
            else if (ranking.Count >= 2 && ranking[1].Name.Equals (PlayerGuildInfo.Name))
            {
                position = 1;
            }
            else if (ranking.Count >= 3 && ranking[2].Name.Equals (PlayerGuildInfo.Name))
            {
                position = 2;
            }

            if (OnTournamentFinished != null)
                OnTournamentFinished (lastTournament, position);
        });
    }

    /// <summary>
    /// Ignored until all data is loaded. Rebuilds MatchesResults and credits victories and goals
    /// only for results that are new since the previous reply.
    /// </summary>
    private static void OnListGuildMatchesResults (Server.RequestResponse response)
    {
        if (!DataManager.AllDataLoaded)
            return;
        
        List<GameData.GuildMatchResult> oldList = null;
            
        if (MatchesResults != null)
        {
            // A copy of the previous results, so new results can be told from ones already seen.
            oldList = new List<GuildMatchResult>(MatchesResults);
        }
        
        MatchesResults = new List<GameData.GuildMatchResult> ();
        uint index = 0;
        uint matchesCount = (uint)response.data [index++];

        for (int i = 0; i < matchesCount; i ++)
        {
            object[] matchResultData = (object[])response.data [index++];
            GuildMatchResult result = new GuildMatchResult (matchResultData);
            MatchesResults.Add (result);

            GuildMatch match = Matches.Find ((GuildMatch m) => {return m.ID == result.MatchID;});

            if (match == null)
                continue;

            // Only matches dated after the data load count; earlier ones are covered by the login
            // data.
            if (match.Date > GameTime.AllDataLoadedDate)
            {
                // Check if the new result wasnt downloaded previously
                if (oldList != null && !oldList.Exists((GuildMatchResult r) => {return r.MatchID == match.ID;}))
                {
                    // Get the match result to save and notify.
                    string winner = string.Empty;
                    // More goals wins: GuildA 2 to GuildB 1 makes GuildA the winner; equal goals
                    // leave winner empty.
                    if (result.GuildAStatistics.Goals > result.GuildBStatistics.Goals)
                    {
                        winner = match.GuildAName;
                    }
                    else if (result.GuildAStatistics.Goals < result.GuildBStatistics.Goals)
                    {
                        winner = match.GuildBName;
                    }

                    // Notify only if there is no tie.
                    if (winner != string.Empty && winner.Equals (PlayerGuildInfo.Name))
                        PlayerData.IncreaseVictories (1);

                    // Notify Goals
                    int goals = 0;
                    // Counts the events whose goal maker is the player's name; for example three
                    // such events give IncreaseGoals(3).
                    match.MatchEvents.Events.ForEach(delegate(GuildMatchEventData.Event e) {
                        if (e.GoalMaker.Equals(SessionManager.PlayerName))
                        {
                            goals++;                
                        }
                    });

                    PlayerData.IncreaseGoals(goals);
                }
            }
        }

        if (OnMatchesResultsUpdated != null)
        {
            OnMatchesResultsUpdated (MatchesResults);
        }
	}

    /// <summary>
    /// Owner step of the application. On OK it makes sure an applied entry exists for the
    /// tournament, then pays the entry fee; on failure it reports false and clears the in-flight
    /// state.
    /// </summary>
    private static void OnApplyToTournament (Server.RequestResponse response)
    {
        Debug.Log ("[GuildData] OnApplyToTournament Response: " + response.type);
        if (response.type != RequestResponseType.OK)
        {
            if (applyingTournamentCallback != null)
                applyingTournamentCallback (false);
            applyingTournament = null;
            applyingTournamentCallback = null;
            return;
        }

        if (AppliedTournaments == null)
            AppliedTournaments = new List<global::GameData.GuildAppliedTournament> ();
        if (!AppliedTournaments.Exists((GuildAppliedTournament t) => {return t.TournamentID == applyingTournament.ID;}))
        {
            AppliedTournaments.Add (new GuildAppliedTournament (applyingTournament.ID));
        }
        Server.Request (RequestType.PayToEnterTournament, OnPayToEnterTournament, (uint)applyingTournament.ID);
    }

    /// <summary>
    /// Clears and refills the existing list instead of replacing it, so references held elsewhere
    /// see the new entries.
    /// </summary>
    private static void OnListAppliedTournaments (Server.RequestResponse response)
    {
        if (response.type != RequestResponseType.OK)
        {
            Debug.LogError ("Unable to list applied tournaments due to " + response.type);
            return;
        }

        if (AppliedTournaments == null)
            AppliedTournaments = new List<GuildAppliedTournament> ();
        AppliedTournaments.Clear ();

        object[] data = response.data;
        uint index = 0;

        uint appliedCount = (uint)data[index++];
        for (int a = 0; a < appliedCount; a++)
        {
            object[] appliedData = (object[])data[index++];
            AppliedTournaments.Add (new GuildAppliedTournament (appliedData));
        }

        if (OnAppliedTournamentsUpdated != null)
            OnAppliedTournamentsUpdated (AppliedTournaments);
    }

    /// <summary>
    /// Rebuilds the pending rewards; a reward is kept only when its tournament ID is found in
    /// Tournaments.
    /// </summary>
    private static void OnListPendingTournamentRewards (Server.RequestResponse response)
    {
        if (response.type != RequestResponseType.OK)
            return;

        if (PendingTournamentRewards == null)
            PendingTournamentRewards = new List<PendingTournamentReward> ();
        PendingTournamentRewards.Clear ();

        object[] data = response.data;
        uint index = 0;

        uint tournamentCount = (uint)data[index++];
        for (int i = 0; i < tournamentCount; i++)
        {
            object[] tournamentData = (object[])data[index++];
            // Each entry holds reward ID, tournament ID and position, each a uint cast to int.
            int id = (int)((uint)tournamentData[0]);
            int tournamentID = (int)((uint)tournamentData[1]);
            int position = (int)((uint)tournamentData[2]);

            PendingTournamentReward reward;
            reward.id = id;
            reward.tournamentID = tournamentID;
            reward.position = position;

            GameData.GuildTournament tournament = Tournaments.Find ((GameData.GuildTournament t) => {return t.ID == tournamentID;});

            if (tournament != null)
                PendingTournamentRewards.Add (reward);
        }

        if (OnPendingTournamentRewardsUpdated != null)
            OnPendingTournamentRewardsUpdated ();
    }

    /// <summary>
    /// Adds the reward's currency to the player locally and reports the claim without a response
    /// handler. Position 1, 2 and 3 use Rewards[0], [1] and [2]; any other value, for example 5,
    /// uses Rewards[3].
    /// </summary>
    public static void CollectTournamentReward (PendingTournamentReward reward)
    {
        GameData.GuildTournament tournament = Tournaments.Find ((GameData.GuildTournament t) => {return t.ID == reward.tournamentID;});

        switch (reward.position)
        {
            case 1:
                PlayerData.SoftCurrency += tournament.Rewards [0].SoftCurrencyReward;
                PlayerData.HardCurrency += tournament.Rewards [0].HardCurrencyReward;
                break;
            case 2:
                PlayerData.SoftCurrency += tournament.Rewards [1].SoftCurrencyReward;
                PlayerData.HardCurrency += tournament.Rewards [1].HardCurrencyReward;
                break;
            case 3:
                PlayerData.SoftCurrency += tournament.Rewards [2].SoftCurrencyReward;
                PlayerData.HardCurrency += tournament.Rewards [2].HardCurrencyReward;
                break;
            default:
                PlayerData.SoftCurrency += tournament.Rewards [3].SoftCurrencyReward;
                PlayerData.HardCurrency += tournament.Rewards [3].HardCurrencyReward;
                break;
        }
        Server.Request (RequestType.CollectTournamentReward, (uint)reward.id);
    }

    /// <summary>
    /// Replaces the list with a new one built from the reply, then reschedules the local
    /// notification and notifies listeners.
    /// </summary>
    private static void OnListSocialTrainings (Server.RequestResponse response)
    {
        if (response.type != RequestResponseType.OK)
            return;

        uint index = 0;
        uint stCount = (uint)response.data[index++];
        BuiltSocialTrainings = new List<GameData.BuiltSocialTraining> ();

        for (int i = 0; i < stCount;i++)
        {
            object[] builtData = (object[])response.data[index++];
            BuiltSocialTraining builtSocialTraining = new BuiltSocialTraining (builtData);
            BuiltSocialTrainings.Add (builtSocialTraining);
        }

        GameNotification.Instance.RefreshSocialTrainingLocalNotification ();

        if (OnBuiltSocialTrainingsUpdated != null)
            OnBuiltSocialTrainingsUpdated (BuiltSocialTrainings);
    }

    public static void OnTournamentPaid (Server.RequestResponse response)
    {
        Debug.Log ("OnTournamentPaid: " + response.type);
    }

    /// <summary>
    /// Replaces Tournaments with a new list on every reply, without checking the response type.
    /// </summary>
    private static void OnListGuildTournaments (Server.RequestResponse response)
    {
        Tournaments = new List<GameData.GuildTournament> ();
        uint index = 0;

        uint tournamentCount = (uint)response.data[index++];
        for (int i = 0; i < tournamentCount; i ++)
        {
            object[] tournamentData = (object[])response.data[index++];
            Tournaments.Add (new GuildTournament (tournamentData));
        }

        if (OnTournamentsUpdated != null)
        {
            OnTournamentsUpdated (Tournaments);
        }
    }

    /// <summary>
    /// Builds each ranking entry with the tournament stored by RefreshTournamentPositions, then
    /// hands the sorted list to the stored callback.
    /// </summary>
    private static void OnListTournamentPositions (Server.RequestResponse response)
    {
        List<GameData.GuildInfo> ranking = new List<GameData.GuildInfo> ();
        uint index = 0;

        uint rankingCount = (uint)response.data[index++];
        for (int i = 0; i < rankingCount; i ++)
        {
            object[] rankingData = (object[])response.data[index++];
            GameData.GuildInfo info = GameData.GuildInfo.CreateWithListTournamentPositions (listingTournamentPositions, rankingData);
            ranking.Add (info);
        }

        // Sorts by points, then goals, both descending; points are weighted by 10000. Example:
        // equal points with 7 goals against 3 gives 4, so the 7-goal guild comes first.
        ranking.Sort ((guild1, guild2) => {
            return (guild2.TournamentPoints - guild1.TournamentPoints) * 10000 + (guild2.TournamentGoals - guild1.TournamentGoals);
        });

        if (tournamentRankingCallback != null)
        {
            tournamentRankingCallback (ranking);
        }
    }

    private static void OnSetGuildMatchBoosters (Server.RequestResponse response)
    {
        Debug.Log ("OnSetGuildMatchBoosters: " + response.type);
    }

    private static void OnSetGuildMatchSignatureMove (Server.RequestResponse response)
    {
        Debug.Log ("OnSetGuildMatchSignatureMove: " + response.type);
    }

    /// <summary>
    /// Like the guild search, the first response element is skipped and the second is the player
    /// count.
    /// </summary>
    private static void HandleSearchPlayer (Server.RequestResponse response)
    {
        Debug.Log("OnSearchPlayer: " + response.type);

        uint index = 0;
        List<GuildData.SearchInfo> searchInfoList = new List<GuildData.SearchInfo>();

        index++;
        uint playerCount = (uint)response.data[index++];
        for (int i = 0; i < playerCount; i++)
        {
            object[] playerData = (object[])response.data[index++];
            SearchInfo searchInfo = new SearchInfo();
            searchInfo.playerID = (string)GameUtils.RemoveWhiteSpaces (playerData[0]);
            searchInfo.playerName = (string)GameUtils.RemoveWhiteSpaces (playerData[1]);
            searchInfo.facebookLink = (string)GameUtils.RemoveWhiteSpaces (playerData[2]);
            searchInfo.playerVictories = (int)(uint)playerData[3];
            searchInfo.playerFame = (int)(uint)playerData[4];
            searchInfoList.Add(searchInfo);
        }

        if (OnSearchPlayer != null)
        {
            OnSearchPlayer(searchInfoList);
        }
    }
    /// <summary>
    /// Handles the polled guild refresh. It is dropped until all data is loaded and dropped once
    /// when skipUpdate is set. Otherwise it rebuilds missions, level rewards and PlayerGuildInfo
    /// and chains further refreshes.
    /// </summary>
    private static void OnRefreshGuildInfo (Server.RequestResponse response)
    {
        if (!DataManager.AllDataLoaded)
            return;

        if (skipUpdate)
        {
            skipUpdate = false;
            return;
        }

        int start = 0;
        // The first unpack reads missions and then level rewards; start carries the byte offset
        // forward so each later Unpack continues where the previous one ended.
        object[] packedData = CustomPacker.Unpack ("<A I 256s 10I A 9I", response.bytes, ref start);


        uint index = 0;

        Missions = new List<GuildMission> ();
        uint missionsCount = (uint)packedData [index++];
        for (int i = 0; i < missionsCount; i ++)
        {
            object[] mission = (object[])packedData [index++];
            Missions.Add (new GuildMission (mission));
        }

        uint levelRewardsCount = (uint)packedData [index++];

        LevelRewards = new List<GameData.GuildLevelReward> ();
        for (int i = 0; i < levelRewardsCount; i++)
        {
            object[] levelReward = (object[])packedData [index++];
            LevelRewards.Add (new GameData.GuildLevelReward (levelReward));
        }
        

        // One uint flag follows; 1 means the player is in a guild and the guild record comes next.
        packedData = CustomPacker.Unpack ("<I", response.bytes, ref start);
        bool inGuild = (uint)packedData [0] == 1;

        if (inGuild)
        {
            string format = "<256s 64s II 6s 6s 6s II 256s 5I A 64s 64s 64s 9I 6s 6s 6s 6s 6s 6s";
            packedData = CustomPacker.Unpack (format, response.bytes, ref start);

            PlayerGuildInfo = GameData.GuildInfo.CreateWithStartData (packedData);

            // Matches, results and mission status are refreshed only while the player is in a
            // guild.
            RefreshGuildMatches ();
            RefreshMatchesResults ();
            RefreshMissionsStatus ();
        }
        else
        {
            PlayerGuildInfo = null;
        }

        // Completes the Join flow started by OnJoinGuild; the callback gets null if the server
        // reports no guild.
        if (joiningGuild)
		{
			if(joinGuildCallback != null)
			{
				joinGuildCallback (PlayerGuildInfo);
			}
			joiningGuild = false;
		}
        
        // If the player is no longer in a guild, an open guild popup is closed.
        if (UIGuildPopUp2.Instance != null && UIGuildPopUp2.Instance.gameObject.activeSelf && PlayerGuildInfo == null)
        {
            UIGuildPopUp2.Instance.Close ();
        }

        // Goes through PlayerGuildInfoUpdated, which also requests social trainings and raises
        // OnPlayerGuildInfoUpdated.
        if (PlayerGuildInfo != null)
        {
            PlayerGuildInfoUpdated (PlayerGuildInfo);
        }
    }

    /// <summary>
    /// Parses the same layout as OnRefreshGuildInfo but checks neither data loading nor skipUpdate
    /// and requests no follow-up refreshes. It calls PlayerGuildInfoUpdated only while a join is in
    /// progress.
    /// </summary>
    private static void OnListGuildInfo (Server.RequestResponse response)
    {
        int start = 0;
        object[] packedData = CustomPacker.Unpack ("<A I 256s 10I A 9I", response.bytes, ref start);


        uint index = 0;

        Missions = new List<GuildMission> ();
        uint missionsCount = (uint)packedData [index++];
        for (int i = 0; i < missionsCount; i ++)
        {
            object[] mission = (object[])packedData [index++];
            Missions.Add (new GuildMission (mission));
        }

        uint levelRewardsCount = (uint)packedData [index++];

        LevelRewards = new List<GameData.GuildLevelReward> ();
        for (int i = 0; i < levelRewardsCount; i++)
        {
            object[] levelReward = (object[])packedData [index++];
            LevelRewards.Add (new GameData.GuildLevelReward (levelReward));
        }
		
		
        packedData = CustomPacker.Unpack ("<I", response.bytes, ref start);
        bool inGuild = (uint)packedData [0] == 1;
		
        if (inGuild)
        {
            string format = "<256s 64s II 6s 6s 6s II 256s 5I A 64s 64s 64s 9I 6s 6s 6s 6s 6s 6s";
            packedData = CustomPacker.Unpack (format, response.bytes, ref start);
            
            PlayerGuildInfo = GameData.GuildInfo.CreateWithStartData (packedData);

        }
        else
        {
            PlayerGuildInfo = null;
        }

        if (joiningGuild)
        {
            if (joinGuildCallback != null)
            {
                joinGuildCallback (PlayerGuildInfo);
            }
            PlayerGuildInfoUpdated (PlayerGuildInfo);
            joiningGuild = false;
        }
    }

    /// <summary>
    /// Shared exit for new guild info: it stores the info, requests social trainings (skipped when
    /// the info is null) and notifies listeners.
    /// </summary>
    private static void PlayerGuildInfoUpdated (GameData.GuildInfo guildInfo)
    {
        PlayerGuildInfo = guildInfo;
        RefreshSocialTrainings ();
        if (OnPlayerGuildInfoUpdated != null)
            OnPlayerGuildInfoUpdated (PlayerGuildInfo);
    }

    /// <summary>
    /// Rebuilds MissionsStatus only once all data is loaded and the reply is OK.
    /// </summary>
    private static void OnListGuildMissionStatus (Server.RequestResponse response)
    {
        if (!DataManager.AllDataLoaded)
            return;
        if (response.type != RequestResponseType.OK)
            return;

        uint index = 0;
        MissionsStatus = new List<GameData.GuildMissionStatus> ();
        uint statusCount = (uint)response.data [index++];
        for (int i = 0; i < statusCount; i ++)
        {
            object[] statusData = (object[])response.data [index++];
            MissionsStatus.Add (new GuildMissionStatus (statusData));
        }
        
        if (OnMissionsStatusUpdated != null)
        {
            OnMissionsStatusUpdated (MissionsStatus);
        }
    }

    /// <summary>
    /// Builds the ranking from an OK reply, skipping the first element before the count, and passes
    /// it to the callback stored by RefreshGuildRanking.
    /// </summary>
    private static void OnListGuildRanking (Server.RequestResponse response)
    {
        if (response.type != RequestResponseType.OK)
            return;
                
        uint index = 0;
        List<GameData.GuildInfo> info = new List<GameData.GuildInfo> ();

        index++;
        uint guildCount = (uint)response.data[index++];
        for (int i = 0; i < guildCount; i++)
        {
            object[] guildData = (object[])response.data[index++];
            GameData.GuildInfo guild = GameData.GuildInfo.CreateWithGuildRankingData (guildData);
            info.Add (guild);
        }

        if (rankingCallback != null)
            rankingCallback (info);
    }

    /// <summary>
    /// The reply holds two packed arrays, cup matches and then guild entries. The second Unpack
    /// continues from start, and index goes back to 0 because it reads a new result array.
    /// </summary>
    private static void OnListTournamentMatches (Server.RequestResponse response)
    {
        if (response.type != RequestResponseType.OK)
            return;

        int start = 0;
        uint index = 0;

        object[] packedData = CustomPacker.Unpack ("<A I 256s 256s 4I", response.bytes, ref start);

        List<GameData.GuildCupMatch> tournamentMatches = new List<global::GameData.GuildCupMatch> ();
        uint tournamentMatchesCount = (uint)packedData[index++];
        for (int i = 0; i < tournamentMatchesCount; i ++)
        {
            object[] tournamentMatchData = (object[])packedData [index++];
            tournamentMatches.Add (new GameData.GuildCupMatch(tournamentMatchData));
        }
        
        index = 0;
        packedData = CustomPacker.Unpack ("<A 256s i 6s 6s 6s 2I B 64s", response.bytes, ref start);
        List<GameData.GuildInfo> infos = new List<global::GameData.GuildInfo> ();
        uint guildCount = (uint)packedData[index++];
        for (int i = 0; i < guildCount; i ++)
        {
            object[] guildData = (object[])packedData [index++];
            infos.Add (GameData.GuildInfo.CreateWithTournamentMatchesData (guildData));
        }

        if (tournamentMatchesCallback != null)
        {
            tournamentMatchesCallback (tournamentMatches, infos);
        }
    }
    #endregion
    #region HACKS
    /// <summary>
    /// Only logs the response type.
    /// </summary>
    private static void TournamentSignInPayed (Server.RequestResponse response)
    {
        Debug.Log("Pay to enter tournament: " + response.type);
    }
    #endregion
}

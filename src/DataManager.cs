/*
 * Unity component that turns the single StartData server response into typed game data and hands
 * it out through static events. After a login, OnLogged requests StartData, and OnStartData then
 * runs a fixed chain of parsers that share one byte cursor. Each parser unpacks its section with
 * CustomPacker, builds lists or structs, raises its event and counts itself through DataLoaded.
 * Once all 29 counted sections are in and AssetManager reports its assets updated, OnAllDataLoaded
 * fires once, from whichever of the two finishes last. Three marketing sections are held in fields
 * and combined only when all are present. A small XML cache remembers whether a full load
 * happened; it is written when the app pauses or quits after loading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Awake stores the instance in the static field and subscribes the handlers, and OnDestroy clears
/// the field and removes the named handlers. All results leave through the static events below, so
/// consumers subscribe to the type rather than to a component reference.
/// </summary>
public class DataManager : MonoBehaviour
{
    // Static ---

    public static event Action OnLoadData;

    /// <summary>
    /// Raised from OnApplicationQuit and OnApplicationPause, but only while AllDataLoaded is true.
    /// SaveInCache is attached in Awake, so every save request also writes the XML cache.
    /// </summary>
    public static event Action OnSaveData;

    /// <summary>
    /// Needs both the full section count and AssetManager.AllAssetsUpdated, and the dataLoaded
    /// guard lets it fire at most once per session. It fires from DataLoaded or from the
    /// AssetManager handler in Awake, whichever side completes last.
    /// </summary>
    public static event Action OnAllDataLoaded;

    /// <summary>
    /// Raised from DataLoaded once the count reaches totalDataRequired, without waiting for assets.
    /// Because OnLogged resets the count, this happens when the last counted section of StartData
    /// has been parsed.
    /// </summary>
    public static event Action OnRequestsCompleted;

    /// <summary>
    /// The arguments are soft currency, then hard currency. OnLogged raises this from the login
    /// data, or with 0, 0 when the login data is null.
    /// </summary>
    public static event Action<int,int> OnCurrencyDownloaded;

    /// <summary>
    /// This event and the other Downloaded events below are raised synchronously inside OnStartData
    /// while the response is still being parsed. A handler therefore runs before later sections are
    /// read and must not expect their events to have fired yet.
    /// </summary>
    public static event Action<List<GameData.AssetBundleInfo>> OnAssetBundleInfosDownloaded;

    public static event Action<GameState> OnGameStateDownloaded;

    public static event Action<List<GameData.Structure>> OnAvailableStructuresDownloaded;

    public static event Action<List<GameData.BuiltStructure>> OnBuiltStructuresDownloaded;

    public static event Action<List<GameData.Booster>> OnBoostersDownloaded;

    public static event Action<List<GameData.SignatureMove>> OnSignatureMovesDownloaded;

    public static event Action<List<GameData.FameUp>> OnFameUpsDownloaded;

    public static event Action<List<GameData.MatchEvent>> OnMatchEventsDownloaded;

    public static event Action<List<GameData.League>> OnLeaguesDownloaded;

    public static event Action<List<GameData.ContractBonus>> OnContractsBonusDownloaded;

    public static event Action<List<GameData.Contract>> OnContractsDownloaded;

    /// <summary>
    /// Carries the IDs of contracts already used, each taken from the first value of its entry.
    /// </summary>
    public static event Action<List<int>> OnAlreadyUsedContractsDownloaded;

    public static event Action<GenericParameters> OnGenericParametersDownloaded;

    public static event Action<List<string>> OnTeamNamesDownloaded;
	
	public static event Action<List<GameData.OfflineTeam>> OnOfflineTeamsDownloaded;

    public static event Action<List<GameData.OfflineCup>> OnOfflineCupsDownloaded;

    public static event Action<GameData.MarketingCenter> OnMarketingCenterDownloaded;

    public static event Action<GameData.Friends> OnFriendsListDownloaded;

    public static event Action<List<FriendRequest>> OnFriendRequestsDownloaded;

    /// <summary>
    /// Raised by OnLogged from the login data, and also by the public ServerTimeDownloaded relay.
    /// </summary>
    public static event Action<DateTime> OnServerTimeDownloaded;

    /// <summary>
    /// Raised only when the login data reports an active match, passing along the match state it
    /// carries.
    /// </summary>
    public static event Action<MatchData.MatchState> OnMatchRestored;

    public static event Action<List<GameData.GuildMission>> OnGuildMissionDownloaded;


	public static event Action<List<GameData.GuildLevelReward>> OnGuildLevelRewardDownloaded;

	public static event Action<GameData.GuildInfo> OnPlayerGuildInfoDownloaded;

    public static event Action<List<InvitedPlayer>> OnGuildInvitationsSentDownloaded;

    public static event Action<List<string>> OnGuildApplicationsSentDownloaded;
	
    public static event Action<List<GameData.GuildAppliedTournament>> OnAppliedGuildTournamentsDownloaded;
    public static event Action<List<int>> OnOwnedSlotsDownloaded;

    public static event Action<List<ClubData.SlotStruct>> OnSlotsInfoDownloaded;

    public static event Action<List<ClubData.ClubLevelStruct>> OnClubLevelUpsDownloaded;

    public static event Action<List<GameData.SocialTraining>> OnSocialTrainingsDownloaded;

    public static event Action<List<GameData.Achievement>> OnAvailableAchievementsDownloaded;

    public static event Action<List<int>> OnCompletedAchievementsDownloaded;

    /// <summary>
    /// Backing field for Instance; Awake sets it directly and OnDestroy sets it to null.
    /// </summary>
    static DataManager instance = null;

    /// <summary>
    /// Lazy accessor. When the field is null it searches the scene with FindObjectOfType and caches
    /// the result, which is still null if no DataManager exists.
    /// </summary>
    static DataManager Instance
    {
        get
        {
            if(instance == null)
            {
                instance = FindObjectOfType(typeof(DataManager)) as DataManager;
            }
            return instance;
        }
    }

    /// <summary>
    /// Set to true once a full StartData has been counted, and persisted through Data.
    /// LoadFromCache restores it at startup and leaves it false when nothing loads.
    /// </summary>
    static bool allDataCached;
    /// <summary>
    /// True only when the count is complete and the asset side is ready. For example, with 29
    /// required and 28 counted it stays false even if assets are done. Quit and pause use it to
    /// decide whether to save.
    /// </summary>
    public static bool AllDataLoaded
    {
        get { return dataLoadedCount >= totalDataRequired && AssetManager.AllAssetsUpdated; }
    }
    /// <summary>
    /// Set to 29 in Awake. The 29 parser methods in this class each call DataLoaded exactly once
    /// per StartData, so adding or removing a parser means changing this value.
    /// </summary>
    static int totalDataRequired;
    /// <summary>
    /// Reset to 0 in OnLogged and OnSessionFinished, and incremented by each parser through
    /// DataLoaded.
    /// </summary>
    static int dataLoadedCount;
    /// <summary>
    /// Guard that keeps OnAllDataLoaded from firing twice in one session; OnSessionFinished clears
    /// it.
    /// </summary>
    static bool dataLoaded;

    // --- Static

    // Variables ---

    object[] fixedStructuresLevelInfoData;
    /// <summary>
    /// Raw unpacked arrays of the three marketing sections, kept until CheckMarketInfoCompleted
    /// finds all three set. A null means that section has not arrived since the last session ended.
    /// </summary>
    object[] marketingCenterCycleData;
    object[] marketingCenterData;

    // --- Variables
    

    void Awake()
    {
        // Assigning the field here lets the Instance property skip its scene search.
        instance = this;
        // Restores allDataCached from the XML file before the save handler is attached, so no save
        // can run with the default value first.
        LoadFromCache();
        OnSaveData += SaveInCache;
        SessionManager.OnSessionFinished += OnSessionFinished;
        SessionManager.OnLogged += OnLogged;
        Server.OnConnectionStatusChanged += OnConnectionStatusChanged;
        // Covers the case where data finishes before assets. When assets finish, this handler
        // fires OnAllDataLoaded if the count is already complete and the event has not fired in
        // this session.
        AssetManager.OnAllAssetsUpdated += () => {
            if (!dataLoaded && dataLoadedCount >= totalDataRequired)
            {
                dataLoaded = true;
                if (OnAllDataLoaded!= null)
                    OnAllDataLoaded();
            }
        };
        totalDataRequired = 29;
    }

    void OnDestroy()
    {
        instance = null;
        OnSaveData -= SaveInCache;
        SessionManager.OnSessionFinished -= OnSessionFinished;
        SessionManager.OnLogged -= OnLogged;
        Server.OnConnectionStatusChanged -= OnConnectionStatusChanged;
    }

    void OnApplicationQuit()
    {
        // Skipped if the app quits before loading completes, so no OnSaveData subscriber,
        // SaveInCache included, runs after a partial load.
        if (AllDataLoaded && OnSaveData!= null)
            OnSaveData();
    }

    void OnApplicationPause(bool pause)
    {
        // Only the transition into pause saves; resuming passes false and does nothing. The same
        // AllDataLoaded gate applies.
        if(pause && AllDataLoaded && OnSaveData!= null)
            OnSaveData();
    }

    void OnConnectionStatusChanged(bool connected)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }

    }
    
    

    /// <summary>
    /// Starts a new load. The counter is reset before the StartData request so the upcoming parser
    /// calls count from zero. Currency, server time and any active match come from the login data
    /// itself and are raised immediately, not from the StartData response.
    /// </summary>
    void OnLogged(SessionManager.LoginData loginData)
    {
        dataLoadedCount = 0;
        // OnStartData is the callback, so the parsed sections arrive only when the server answers.
        Server.Request(RequestType.StartData, OnStartData);
        if(loginData!= null)
        {
            if (OnCurrencyDownloaded!= null)
                OnCurrencyDownloaded(loginData.softCurrency, loginData.hardCurrency);
            if(OnServerTimeDownloaded!= null)
                OnServerTimeDownloaded(loginData.serverTime);
            // Both the flag and a subscriber are required; otherwise the match state is ignored.
            if (loginData.hasActiveMatch && OnMatchRestored != null)
                OnMatchRestored(loginData.matchState);
        }
        else if (OnCurrencyDownloaded!= null)
            OnCurrencyDownloaded(0, 0);

        // Records the local time of this login in the startDate field declared next to DataLoaded.
        startDate = DateTime.Now;
    }

    /// <summary>
    /// Clears per-session state so the next login starts fresh. Resetting the count and dataLoaded
    /// lets OnAllDataLoaded fire again. Emptying the three marketing buffers makes
    /// CheckMarketInfoCompleted wait for new copies instead of mixing two sessions.
    /// </summary>
    void OnSessionFinished()
    {
        dataLoadedCount = 0;
        dataLoaded = false;

        fixedStructuresLevelInfoData = null;
        marketingCenterCycleData = null;
        marketingCenterData = null;
    }

    /// <summary>
    /// Parses the whole StartData payload in one pass. byteIndex is a shared cursor passed by ref,
    /// and each step advances it past its own section. The call order must therefore match the
    /// order the server writes sections: swapping two lines would make every later step read the
    /// wrong bytes. PlayerData.CreateAvatarWithStartData is part of the same chain, so its section
    /// must also sit at that position.
    /// </summary>
    void OnStartData(Server.RequestResponse response)
    {
        int byteIndex = 0;
        OnListAssetBundles(response.bytes, ref byteIndex);
        OnListAvailableStructures(response.bytes, ref byteIndex);
        OnListStructures(response.bytes, ref byteIndex);
        OnGetGameState(response.bytes, ref byteIndex);
        OnListBooster(response.bytes, ref byteIndex);
        OnListAvailableSignatureMoves(response.bytes, ref byteIndex);
        OnListLevelUpInfo(response.bytes, ref byteIndex);
        OnListAvailableMatchEvents(response.bytes, ref byteIndex);
        OnListContracts(response.bytes, ref byteIndex);
        OnListAlreadyUsedContracts(response.bytes, ref byteIndex);
        OnGetGameParameters(response.bytes, ref byteIndex);
        OnListOfflineTeamNames(response.bytes, ref byteIndex);
        OnListOfflineTeams(response.bytes, ref byteIndex);
        OnListOfflineCups(response.bytes, ref byteIndex);
        OnListFixedStructuresLevelInfo(response.bytes, ref byteIndex);
        OnListMarketingCycles(response.bytes, ref byteIndex);
        OnGetMarketingCenterInfo(response.bytes, ref byteIndex);
        OnListGuildInfo(response.bytes, ref byteIndex);
        OnListFriends(response.bytes, ref byteIndex);
        OnListFriendRequests(response.bytes, ref byteIndex);
        OnListGuildInvitedPlayers(response.bytes, ref byteIndex);
        OnListPlayerApplications(response.bytes, ref byteIndex);
        OnListOwnedSlots(response.bytes, ref byteIndex);
        OnListAppliedTournaments(response.bytes, ref byteIndex);
        OnListSlotsInfo(response.bytes, ref byteIndex);
        OnListClubLevelUpInfo(response.bytes, ref byteIndex);
        OnListAvailableSocialTrainings(response.bytes, ref byteIndex);
        PlayerData.CreateAvatarWithStartData(response.bytes, ref byteIndex);
        OnListAvailableAchievements(response.bytes, ref byteIndex);
        OnListCompletedAchievements(response.bytes, ref byteIndex);

    }

    /// <summary>
    /// Reads the asset bundle list and derives each bundle's name from its path. For example, the
    /// path bundles/ui/menu.unity3d splits on '/' to menu.unity3d, and the text before the first
    /// '.' gives menu. The second value is the version, and the third counts as compressed only
    /// when it is 1.
    /// </summary>
    void OnListAssetBundles(byte[] bytes, ref int byteIndex)
    {
        // Unlike every other section, the format here is requested with false, and reading starts
        // at index 0 instead of at Server.HeaderSize.
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListAssetBundles, false), bytes, ref byteIndex);
        // i walks the flat unpacked array: first a count, then that many nested object arrays, one
        // per entry. Most parsers below repeat this layout.
        uint i = 0;
        List<GameData.AssetBundleInfo> list = new List<GameData.AssetBundleInfo>();
        // Unpacked values are boxed, so each must be unboxed to its exact type first. That is why
        // later reads use (int)(uint): unboxing a uint straight to int throws
        // InvalidCastException.
        uint bundlesCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < bundlesCount; ++k)
        {
            object[] bundleInfo = (object[])unpackedResponse[i++];

            string path = (string)GameUtils.RemoveWhiteSpaces(bundleInfo[0]);
            string[] bundlePathSplit = path.Split(new char[1] { '/' });
            string bundleName = bundlePathSplit[bundlePathSplit.Length - 1].Split(new char[1] { '.' })[0];
            int version = (int)(uint)bundleInfo[1];
            bool compressed = (uint)bundleInfo[2] == 1;
            list.Add(new GameData.AssetBundleInfo(bundleName, version, path, compressed));

        }
        if (OnAssetBundleInfosDownloaded!= null)
            OnAssetBundleInfosDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// Builds one Structure per entry and leaves decoding of each entry's fields to the Structure
    /// constructor.
    /// </summary>
    void OnListAvailableStructures(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListAvailableStructures,true), bytes, ref byteIndex);
        // Reading starts after the first Server.HeaderSize entries, which is where the count sits.
        uint i = Server.HeaderSize;
        List<GameData.Structure> list = new List<GameData.Structure>();
        uint availableStructuresCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < availableStructuresCount; ++k)
        {
            object[] availableStructure = (object[])unpackedResponse[i++];
            GameData.Structure structureInfo = new GameData.Structure(availableStructure);
            list.Add(structureInfo);
        }

        if (OnAvailableStructuresDownloaded!= null)
            OnAvailableStructuresDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// Same layout as the available structures, but each entry becomes a BuiltStructure.
    /// </summary>
    void OnListStructures(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListStructures, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        List<GameData.BuiltStructure> list = new List<GameData.BuiltStructure>();
        uint structuresCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < structuresCount; ++k)
        {
            object[] structuresInfo = (object[])unpackedResponse[i++];
            GameData.BuiltStructure structureInfo = new GameData.BuiltStructure(structuresInfo);
            list.Add(structureInfo);
        }

        if (OnBuiltStructuresDownloaded!= null)
            OnBuiltStructuresDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// Always returns sixteen boosters, one per talent and grade, in talent order with grades C, B,
    /// A, S inside each talent. Each received record is then applied to its matching booster by
    /// calling Increase(1, true). For example, three records for talent 0 grade S call Increase
    /// three times on that one booster. A record with no matching pair is skipped.
    /// </summary>
    void OnListBooster(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListBoosters, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        List<GameData.Booster> boosters = new List<GameData.Booster>();
        // The defaults come from casting 0 to 3, so only the first four Talent values get
        // boosters.
        for (int k = 0; k < 4; ++k)
        {
            Talent type = (Talent)k;
            boosters.Add(new GameData.Booster(type, BoosterType.C));
            boosters.Add(new GameData.Booster(type, BoosterType.B));
            boosters.Add(new GameData.Booster(type, BoosterType.A));
            boosters.Add(new GameData.Booster(type, BoosterType.S));
        }
        uint boostersCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < boostersCount; ++k)
        {
            object[] receivedBooster = (object[])unpackedResponse[i++];
            Talent talent = (Talent)(uint)receivedBooster[0];
            BoosterType type = (BoosterType)(uint)receivedBooster[1];
            GameData.Booster booster = null;
            // Filters by talent, then scans for the grade. The prebuilt list holds one booster per
            // pair, so the first match is the only one.
            foreach (GameData.Booster b in boosters.FindAll(b => b.Talent == talent))
                if (b.Type == type)
                {
                    booster = b;
                    break;
                }
            if(booster!= null)
                booster.Increase(1,true);

        }
        if (OnBoostersDownloaded!= null)
            OnBoostersDownloaded(boosters);
        DataLoaded();
    }

    /// <summary>
    /// Reads a fixed sequence of values with no count: progress numbers, six energy timestamp
    /// parts, flags, sixteen booster-used flags, then ten totals. Every read advances i, so the
    /// reads must stay in wire order even where the fields are assigned later.
    /// </summary>
    void OnGetGameState(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.GetGameState, true), bytes, ref byteIndex);
        GameState gameState = new GameState();
        uint i = Server.HeaderSize;
        uint xp = (uint)unpackedResponse[i++];
        uint fame = (uint)unpackedResponse[i++];
        uint talentPointsAvailable = (uint)unpackedResponse[i++];
        uint attackPoints = (uint)unpackedResponse[i++];
        uint defensePoints = (uint)unpackedResponse[i++];
        uint techniquePoints = (uint)unpackedResponse[i++];
        uint speedPoints = (uint)unpackedResponse[i++];
        uint energy = (uint)unpackedResponse[i++];
        uint energyLastUpdateYear = (uint)unpackedResponse[i++];
        uint energyLastUpdateMonth = (uint)unpackedResponse[i++];
        uint energyLastUpdateDay = (uint)unpackedResponse[i++];
        uint energyLastUpdateHour = (uint)unpackedResponse[i++];
        uint energyLastUpdateMinute = (uint)unpackedResponse[i++];
        uint energyLastUpdateSecond = (uint)unpackedResponse[i++];
        uint signatureMoveUnlocked = (uint)unpackedResponse[i++];
        uint victories = (uint)unpackedResponse[i++];
        uint goals = (uint)unpackedResponse[i++];
        uint guildGoals = (uint)unpackedResponse[i++];
        uint tutorialDone = (uint)unpackedResponse[i++];
        uint needsToSelectedContract = (uint)unpackedResponse[i++];
        // This slot is unboxed straight to int, so the format must yield a signed value here,
        // unlike the uint slots around it. A mismatch throws InvalidCastException.
        int activeContractID = (int)unpackedResponse[i++];
        int hatTrickCount = (int)(uint)unpackedResponse[i++];

        // Sixteen flags ordered by talent (attack, defense, technique, speed) and, within each
        // talent, by grade C, B, A, S. Only the value 1 counts as used.
        bool usedAttackBoosterC = (uint)unpackedResponse[i++] == 1;
        bool usedAttackBoosterB = (uint)unpackedResponse[i++] == 1;
        bool usedAttackBoosterA = (uint)unpackedResponse[i++] == 1;
        bool usedAttackBoosterS = (uint)unpackedResponse[i++] == 1;
        bool usedDefenseBoosterC = (uint)unpackedResponse[i++] == 1;
        bool usedDefenseBoosterB = (uint)unpackedResponse[i++] == 1;
        bool usedDefenseBoosterA = (uint)unpackedResponse[i++] == 1;
        bool usedDefenseBoosterS = (uint)unpackedResponse[i++] == 1;
        bool usedTechniqueBoosterC = (uint)unpackedResponse[i++] == 1;
        bool usedTechniqueBoosterB = (uint)unpackedResponse[i++] == 1;
        bool usedTechniqueBoosterA = (uint)unpackedResponse[i++] == 1;
        bool usedTechniqueBoosterS = (uint)unpackedResponse[i++] == 1;
        bool usedSpeedBoosterC = (uint)unpackedResponse[i++] == 1;
        bool usedSpeedBoosterB = (uint)unpackedResponse[i++] == 1;
        bool usedSpeedBoosterA = (uint)unpackedResponse[i++] == 1;
        bool usedSpeedBoosterS = (uint)unpackedResponse[i++] == 1;


        gameState.xp = (int)xp;
        gameState.fame = (int)fame;
        gameState.talentPointsAvailable = (int)talentPointsAvailable;
        gameState.talentPoints = new GameData.TalentPoints((int)attackPoints, (int)defensePoints, (int)techniquePoints, (int)speedPoints);
        gameState.energy = (int)energy;
        // DateTime's constructor throws ArgumentOutOfRangeException for impossible parts such as
        // month 0. That exception leaves OnStartData, so the sections after this one are not
        // parsed.
        gameState.energyLastUpdate = new DateTime((int)energyLastUpdateYear, (int)energyLastUpdateMonth, (int)energyLastUpdateDay, (int)energyLastUpdateHour, (int)energyLastUpdateMinute, (int)energyLastUpdateSecond);
        gameState.signatureMoveSlotsUnlocked = (int)signatureMoveUnlocked;
        gameState.victories = (int)victories;
        gameState.goals = (int)goals;
        gameState.guildGoals = (int)guildGoals;
        gameState.tutorialDone = tutorialDone == 1;
        gameState.needsToSelectedContract = needsToSelectedContract == 1;
        gameState.activeContractID = activeContractID;
        gameState.hatTrickCount = hatTrickCount;
        // Every grade gets a list, even an empty one, so consumers can index by any grade without
        // checking for the key. For example, if attack C and speed C are used, C holds Attack and
        // Speed while B, A and S stay empty.
        gameState.boostersAlreadyUsed = new Dictionary<BoosterType, List<Talent>>();
        gameState.boostersAlreadyUsed.Add(BoosterType.C, new List<Talent>());
        gameState.boostersAlreadyUsed.Add(BoosterType.B, new List<Talent>());
        gameState.boostersAlreadyUsed.Add(BoosterType.A, new List<Talent>());
        gameState.boostersAlreadyUsed.Add(BoosterType.S, new List<Talent>());
        if (usedAttackBoosterC)
            gameState.boostersAlreadyUsed[BoosterType.C].Add(Talent.Attack);
        if (usedAttackBoosterB)
            gameState.boostersAlreadyUsed[BoosterType.B].Add(Talent.Attack);
        if (usedAttackBoosterA)
            gameState.boostersAlreadyUsed[BoosterType.A].Add(Talent.Attack);
        if (usedAttackBoosterS)
            gameState.boostersAlreadyUsed[BoosterType.S].Add(Talent.Attack);
        if (usedDefenseBoosterC)
            gameState.boostersAlreadyUsed[BoosterType.C].Add(Talent.Defense);
        if (usedDefenseBoosterB)
            gameState.boostersAlreadyUsed[BoosterType.B].Add(Talent.Defense);
        if (usedDefenseBoosterA)
            gameState.boostersAlreadyUsed[BoosterType.A].Add(Talent.Defense);
        if (usedDefenseBoosterS)
            gameState.boostersAlreadyUsed[BoosterType.S].Add(Talent.Defense);
        if (usedTechniqueBoosterC)
            gameState.boostersAlreadyUsed[BoosterType.C].Add(Talent.Technique);
        if (usedTechniqueBoosterB)
            gameState.boostersAlreadyUsed[BoosterType.B].Add(Talent.Technique);
        if (usedTechniqueBoosterA)
            gameState.boostersAlreadyUsed[BoosterType.A].Add(Talent.Technique);
        if (usedTechniqueBoosterS)
            gameState.boostersAlreadyUsed[BoosterType.S].Add(Talent.Technique);
        if (usedSpeedBoosterC)
            gameState.boostersAlreadyUsed[BoosterType.C].Add(Talent.Speed);
        if (usedSpeedBoosterB)
            gameState.boostersAlreadyUsed[BoosterType.B].Add(Talent.Speed);
        if (usedSpeedBoosterA)
            gameState.boostersAlreadyUsed[BoosterType.A].Add(Talent.Speed);
        if (usedSpeedBoosterS)
            gameState.boostersAlreadyUsed[BoosterType.S].Add(Talent.Speed);
        // The ten totals follow the sixteen flags on the wire, so these reads must stay after the
        // flag reads.
        gameState.totalCollectedBoosters = (int)(uint)unpackedResponse[i++];
        gameState.totalCollectedSoftCurrency = (int)(uint)unpackedResponse[i++];
        gameState.totalCollectedHardCurrency = (int)(uint)unpackedResponse[i++];
        gameState.totalDreamTeamFirstPlaces = (int)(uint)unpackedResponse[i++];
        gameState.totalSocialTrainings = (int)(uint)unpackedResponse[i++];
        gameState.totalBoostersB = (int)(uint)unpackedResponse[i++];
        gameState.totalBoostersA = (int)(uint)unpackedResponse[i++];
        gameState.totalBoostersS = (int)(uint)unpackedResponse[i++];
        gameState.totalMarketingCycles = (int)(uint)unpackedResponse[i++];
        gameState.totalGuildTourmanentsParticipations = (int)(uint)unpackedResponse[i++];

        if (OnGameStateDownloaded!= null)
            OnGameStateDownloaded(gameState);
        DataLoaded();
    }

    /// <summary>
    /// One SignatureMove per entry; the constructor decodes the entry.
    /// </summary>
    void OnListAvailableSignatureMoves(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListAvailableSignatureMoves, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        List<GameData.SignatureMove> list = new List<GameData.SignatureMove>();
        uint signatureMovesCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < signatureMovesCount; ++k)
        {
            object[] signatureMoveInfo = (object[])unpackedResponse[i++];
            list.Add(new GameData.SignatureMove(signatureMoveInfo));
        }

        if (OnSignatureMovesDownloaded!= null)
            OnSignatureMovesDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// After parsing, sorts the fame-ups by Fame in ascending order. For example, entries with fame
    /// 300, 100, 200 come out as 100, 200, 300.
    /// </summary>
    void OnListLevelUpInfo(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListLevelUpInfo, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        List<GameData.FameUp> list = new List<GameData.FameUp>();
        uint levelUpsCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < levelUpsCount; ++k)
        {
            object[] fameUpInfo = (object[])unpackedResponse[i++];
            list.Add(new GameData.FameUp(fameUpInfo));
        }

        list.Sort(delegate (GameData.FameUp fameA, GameData.FameUp fameB)
        {
            return fameA.Fame - fameB.Fame;
        });

        if (OnFameUpsDownloaded!= null)
            OnFameUpsDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// One MatchEvent per entry, kept in wire order.
    /// </summary>
    void OnListAvailableMatchEvents(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListAvailableMatchEvents, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        List<GameData.MatchEvent> list = new List<GameData.MatchEvent>();
        uint matchEventsCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < matchEventsCount; ++k)
        {
            object[] matchEventInfo = (object[])unpackedResponse[i++];
            list.Add(new GameData.MatchEvent(matchEventInfo));
        }

        if (OnMatchEventsDownloaded!= null)
            OnMatchEventsDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// This section holds three counted lists in a row: leagues, then contract bonuses, then
    /// contracts, each with its own count. i runs straight from one list into the next, and the
    /// whole section counts as a single DataLoaded.
    /// </summary>
    void OnListContracts(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListContracts, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        List<GameData.League> leagues = new List<GameData.League>();
        uint leaguesCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < leaguesCount; ++k)
        {
            object[] leagueInfo = (object[])unpackedResponse[i++];
            leagues.Add(new GameData.League(leagueInfo));
        }

        List<GameData.ContractBonus> contractsBonus = new List<GameData.ContractBonus>();
        uint contractsBonusCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < contractsBonusCount; ++k)
        {
            object[] contractBonusInfo = (object[])unpackedResponse[i++];
            contractsBonus.Add(new GameData.ContractBonus(contractBonusInfo));
        }

        List<GameData.Contract> contracts = new List<GameData.Contract>();
        uint contractsCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < contractsCount; ++k)
        {
            object[] contractInfo = (object[])unpackedResponse[i++];
            contracts.Add(new GameData.Contract(contractInfo));
        }

        // Contracts are reordered by Fame in ascending order. LINQ OrderBy is stable, so contracts
        // with equal fame keep their wire order. Leagues and bonuses are not reordered.
        contracts = contracts.OrderBy(c => c.Fame).ToList<GameData.Contract>();

        // The three events fire in this order, after all three lists are built.
        if (OnLeaguesDownloaded!= null)
            OnLeaguesDownloaded(leagues);
        if (OnContractsBonusDownloaded!= null)
            OnContractsBonusDownloaded(contractsBonus);
        if (OnContractsDownloaded!= null)
            OnContractsDownloaded(contracts);
        DataLoaded();
    }

    /// <summary>
    /// Each entry carries one contract ID, read from its first value.
    /// </summary>
    void OnListAlreadyUsedContracts(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListAlreadyUsedContracts, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        List<int> list = new List<int>();
        uint alreadyUsedContractsCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < alreadyUsedContractsCount; ++k)
        {
            object[] contractIDInfo = (object[])unpackedResponse[i++];
            list.Add((int)(uint)contractIDInfo[0]);
        }

        if (OnAlreadyUsedContractsDownloaded!= null)
            OnAlreadyUsedContractsDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// Reads the fixed parameters in wire order, then two counted lists: match times and speed-ups.
    /// </summary>
    void OnGetGameParameters(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.GetGameParameters, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        GenericParameters parameters = new GenericParameters();
        parameters.secondsToNewEnergy = (int)(uint)unpackedResponse[i++];
        parameters.maxEnergy = (int)(uint)unpackedResponse[i++];
        parameters.matchEnergy = (int)(uint)unpackedResponse[i++];
        // Four grade values stored at indices 0 to 3 in wire order.
        parameters.boosterGradeValues = new int[4];
        parameters.boosterGradeValues[0] = (int)(uint)unpackedResponse[i++];
        parameters.boosterGradeValues[1] = (int)(uint)unpackedResponse[i++];
        parameters.boosterGradeValues[2] = (int)(uint)unpackedResponse[i++];
        parameters.boosterGradeValues[3] = (int)(uint)unpackedResponse[i++];
        parameters.superPercentage = (int)(uint)unpackedResponse[i++];
        parameters.maxGuildMembers = (int)(uint)unpackedResponse[i++];
        parameters.scoutCostSC = (int)(uint)unpackedResponse[i++];
        parameters.scoutCostHC = (int)(uint)unpackedResponse[i++];
        parameters.createGuildPrice = (int)(uint)unpackedResponse[i++];
        parameters.loginWithFacebookSCReward = (int)(uint)unpackedResponse[i++];
        parameters.videoAdSCReward = (int)(uint)unpackedResponse[i++];
        parameters.videoAdHCReward = (int)(uint)unpackedResponse[i++];
        parameters.friendMatchDivider = (int)(uint)unpackedResponse[i++];

        // Each match-time entry holds its own period count, followed by one nested entry per
        // period, and the first values are stored under that period count. For example, an entry
        // with count 2 and values 3 and 5 becomes matchTime[2] = [3, 5]. Two entries with the same
        // count make Dictionary.Add throw ArgumentException.
        parameters.matchTime = new Dictionary<int, List<int>>();
        uint matchTimesCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < matchTimesCount; ++k)
        {
            // A separate cursor into the nested entry, restarting at 0 for each entry.
            uint matchTimeDeltaByteIndex = 0;
            List<int> multipliers = new List<int>();
            object[] matchTimeInfo = (object[])unpackedResponse[i++];
            uint matchPeriodsCount = (uint)matchTimeInfo[matchTimeDeltaByteIndex++];
            for (int j = 0; j < matchPeriodsCount; ++j)
            {
                object[] multiplierInfo = (object[])matchTimeInfo[matchTimeDeltaByteIndex++];
                multipliers.Add((int)(uint)multiplierInfo[0]);
            }
            parameters.matchTime.Add((int)matchPeriodsCount, multipliers);
        }

        parameters.speedUps = new List<GameData.SpeedUp>();
        uint speedUpsCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < speedUpsCount; ++k)
        {
            object[] speedUpInfo = (object[])unpackedResponse[i++];
            parameters.speedUps.Add(new GameData.SpeedUp(speedUpInfo));
        }

        // Sorts speed-ups by WaitTime in descending order, because the comparison is p2 minus p1.
        // For example, 60, 600, 300 becomes 600, 300, 60.
        parameters.speedUps.Sort(delegate (GameData.SpeedUp p1, GameData.SpeedUp p2)
        {
            return p2.WaitTime - p1.WaitTime;
        });

        if (OnGenericParametersDownloaded!= null)
            OnGenericParametersDownloaded(parameters);
        DataLoaded();
    }

    /// <summary>
    /// Each entry carries one name in its first slot. It goes through GameUtils.RemoveWhiteSpaces
    /// before the cast to string.
    /// </summary>
    void OnListOfflineTeamNames(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListOfflineTeamNames, true), bytes, ref byteIndex);
        List<string> list = new List<string>();
        uint i = Server.HeaderSize;
        uint teamNamesCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < teamNamesCount; ++k)
        {
            object responseDataMemebr = ((object[])unpackedResponse[i++])[0];

            list.Add((string)GameUtils.RemoveWhiteSpaces(responseDataMemebr));

        }

        if (OnTeamNamesDownloaded!= null)
            OnTeamNamesDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// Builds one OfflineTeam per entry, passing the raw entry and false to the constructor.
    /// </summary>
    void OnListOfflineTeams(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListOfflineTeams, true), bytes, ref byteIndex);
        List<GameData.OfflineTeam> list = new List<GameData.OfflineTeam>();

        uint i = Server.HeaderSize;
        uint teamsCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < teamsCount; ++k)
        {
            object[] offlineTeam = (object[])unpackedResponse[i++];

            list.Add(new GameData.OfflineTeam(offlineTeam, false));

        }

        if (OnOfflineTeamsDownloaded != null)
            OnOfflineTeamsDownloaded(list);
        DataLoaded();
    }


    /// <summary>
    /// One OfflineCup per entry, kept in wire order.
    /// </summary>
    void OnListOfflineCups(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListOfflineCups, true), bytes, ref byteIndex);
        List<GameData.OfflineCup> list = new List<GameData.OfflineCup>();

        uint i = Server.HeaderSize;
        uint cupsCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < cupsCount; ++k)
        {
            object[] cupInfo = (object[])unpackedResponse[i++];

            list.Add(new GameData.OfflineCup(cupInfo));

        }

        if (OnOfflineCupsDownloaded != null)
            OnOfflineCupsDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// This parser and the next two only hold their arrays: each stores its unpacked section, tries
    /// CheckMarketInfoCompleted and counts itself. Whichever of the three arrives last triggers the
    /// combined MarketingCenter. In OnStartData order, starting from null buffers, that is
    /// OnGetMarketingCenterInfo.
    /// </summary>
    void OnListFixedStructuresLevelInfo(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListFixedStructuresLevelInfo, true), bytes, ref byteIndex);
        fixedStructuresLevelInfoData = unpackedResponse;
        CheckMarketInfoCompleted();
        DataLoaded();
    }

    /// <summary>
    /// Holds the marketing cycle section for CheckMarketInfoCompleted.
    /// </summary>
    void OnListMarketingCycles(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListMarketingCycles, true), bytes, ref byteIndex);
        marketingCenterCycleData = unpackedResponse;
        CheckMarketInfoCompleted();
        DataLoaded();
    }

    /// <summary>
    /// Holds the marketing center section; CheckMarketInfoCompleted appends it as one whole
    /// element.
    /// </summary>
    void OnGetMarketingCenterInfo(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.GetMarketingCenterInfo, true), bytes, ref byteIndex);
        marketingCenterData = unpackedResponse;
        CheckMarketInfoCompleted();
        DataLoaded();
    }

    /// <summary>
    /// Hands the whole unpacked array, header entries included, to the Friends constructor, which
    /// does its own indexing. The Friends object is only built when someone is subscribed, but
    /// DataLoaded counts either way.
    /// </summary>
    void OnListFriends(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListFriends, true), bytes, ref byteIndex);
        if (OnFriendsListDownloaded != null)
            OnFriendsListDownloaded(new GameData.Friends(unpackedResponse));

        DataLoaded();
    }

    /// <summary>
    /// Each request has three values: ID, name, then fame. The two strings are whitespace-stripped.
    /// </summary>
    void OnListFriendRequests(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListFriendRequests, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        List<FriendRequest> list = new List<FriendRequest>();
        uint requestsCount = (uint)unpackedResponse[i++];
        for (int k = 0; k < requestsCount; ++k)
        {
            object[] responses = (object[])unpackedResponse[i++];
            FriendRequest request = new FriendRequest();
            request.friendID = (string)GameUtils.RemoveWhiteSpaces(responses[0]);
            request.friendName = (string)GameUtils.RemoveWhiteSpaces(responses[1]);
            request.fame = (int)(uint)responses[2];
            list.Add(request);

        }

        if (OnFriendRequestsDownloaded!= null)
            OnFriendRequestsDownloaded(list);

        DataLoaded();
    }

	/// <summary>
	/// Reads one counted block for guild missions and level rewards, then a presence flag, then the
	/// player's guild block only if the flag allows it. The first format is written here rather
	/// than taken from Server.GetRequestResponseFormat, with Server.HeaderFormat inserted at
	/// position 1, just after the leading character. The whole method counts once.
	/// </summary>
	void OnListGuildInfo(byte[] bytes, ref int byteIndex)
    {
		object[] unpackedResponse = CustomPacker.Unpack("<A I 256s 10I A 9I".Insert(1, Server.HeaderFormat), bytes, ref byteIndex);
		uint i = Server.HeaderSize;
		uint missionsCount = (uint)unpackedResponse[i++];
		List<GameData.GuildMission> missions = new List<GameData.GuildMission>();
		for (int m = 0; m < missionsCount; ++m) {
			object[] missionInfo = (object[])unpackedResponse[i++];
			missions.Add(new GameData.GuildMission(missionInfo));
		}
		if (OnGuildMissionDownloaded != null)	
			OnGuildMissionDownloaded(missions);

		// The level rewards follow the missions in the same unpacked array, so i continues from
		// where the mission loop stopped.
		uint rewardsCount = (uint)unpackedResponse[i++];
		List<GameData.GuildLevelReward> rewards = new List<GameData.GuildLevelReward>();
		for (int r = 0; r < rewardsCount; ++r) {
			object[] rewardInfo = (object[])unpackedResponse[i++];
			rewards.Add(new GameData.GuildLevelReward(rewardInfo));
		}
		if (OnGuildLevelRewardDownloaded != null)
			OnGuildLevelRewardDownloaded (rewards);

        // A second unpack from the same cursor reads the single value right after the first block.
        // Only 1 means the player's guild block follows.
        unpackedResponse = CustomPacker.Unpack("<I", bytes, ref byteIndex);
        uint isInGuild = (uint)unpackedResponse[0];
        bool guildSpecificDownloaded = isInGuild == 1;
        // When the flag is not 1, no guild block is read and the cursor stays just past the flag,
        // so the next section starts there. OnPlayerGuildInfoDownloaded then does not fire in this
        // load.
        if (guildSpecificDownloaded)
        {

            string unpackString = "<256s 64s II 6s 6s 6s II 256s 5I A 64s 64s 64s 9I 6s 6s 6s 6s 6s 6s";
            unpackedResponse = CustomPacker.Unpack(unpackString, bytes, ref byteIndex);
            // This format has no Server.HeaderFormat inserted, unlike the first block, and the raw
            // array goes to CreateWithStartData as it is.
            GameData.GuildInfo guild = GameData.GuildInfo.CreateWithStartData(unpackedResponse);

            if (OnPlayerGuildInfoDownloaded != null)
                OnPlayerGuildInfoDownloaded(guild);

        }

        DataLoaded();
    }

    /// <summary>
    /// Each invitation holds the player's name at index 0 and the ID at index 1, the reverse of the
    /// field order in InvitedPlayer.
    /// </summary>
    void OnListGuildInvitedPlayers(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListGuildInvitedPlayers, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        uint invitationsCount = (uint)unpackedResponse[i++];
        List<InvitedPlayer> list = new List<InvitedPlayer>();
        for (int k = 0; k < invitationsCount; ++k)
        {
            object[] invitation = (object[])unpackedResponse[i++];
            InvitedPlayer player = new InvitedPlayer();
            player.playerName = (string)GameUtils.RemoveWhiteSpaces(invitation[0]);
            player.playerID = (string)GameUtils.RemoveWhiteSpaces(invitation[1]);
            list.Add(player);


        }

        if (OnGuildInvitationsSentDownloaded!= null)
            OnGuildInvitationsSentDownloaded(list);

        DataLoaded();
    }

    /// <summary>
    /// Each application contributes one whitespace-stripped string, taken from its first value.
    /// </summary>
    void OnListPlayerApplications(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListPlayerApplications, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        uint applicationsCount = (uint)unpackedResponse[i++];
        List<string> list = new List<string>();
        for (int k = 0; k < applicationsCount; ++k)
        {
            object[] application = (object[])unpackedResponse[i++];
            list.Add((string)GameUtils.RemoveWhiteSpaces(application[0]));


        }

        if (OnGuildApplicationsSentDownloaded!= null)
            OnGuildApplicationsSentDownloaded(list);

        DataLoaded();
    }

    /// <summary>
    /// Each slot has five values, passed in order to the SlotStruct constructor; the second is cast
    /// to StructureSlotType. i advances at the end of the loop body instead of in the read.
    /// </summary>
    void OnListSlotsInfo(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListSlotInfo, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        uint size = (uint)unpackedResponse[i++];
        List<ClubData.SlotStruct> list = new List<ClubData.SlotStruct>();
        for(int k = 0; k < size; ++k)
        {
            object[] m = (object[])unpackedResponse[i];
            ClubData.SlotStruct slotStruct = new ClubData.SlotStruct((int)(uint)m[0], (StructureSlotType)(uint)m[1], (int)(uint)m[2], (int)(uint)m[3], (int)(uint)m[4]);
            list.Add(slotStruct);
            ++i;
        }
        if (OnSlotsInfoDownloaded != null)
            OnSlotsInfoDownloaded(list);

        DataLoaded();


    }

    /// <summary>
    /// Each entry contributes one slot ID from its first value; the count is converted to int
    /// before the loop.
    /// </summary>
    void OnListOwnedSlots(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListOwnedSlots, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        int size = (int)(uint)unpackedResponse[i++];
        List<int> list = new List<int>();
        for(int k = 0; k < size; ++k)
        {
            object[] m = (object[])unpackedResponse[i++];
            list.Add((int)(uint)m[0]);
        }

        if (OnOwnedSlotsDownloaded != null)
            OnOwnedSlotsDownloaded(list);

        DataLoaded();
    }

    /// <summary>
    /// One GuildAppliedTournament per entry, kept in wire order.
    /// </summary>
    void OnListAppliedTournaments(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListAppliedTournaments, true), bytes, ref byteIndex);
        List<GameData.GuildAppliedTournament> appliedGuildTournaments = new List<GameData.GuildAppliedTournament>();
        uint i = Server.HeaderSize;

        uint appliedCount = (uint)unpackedResponse[i++];
        for (int j = 0; j < appliedCount; ++j)
        {
            object[] response = (object[])unpackedResponse[i++];
            appliedGuildTournaments.Add(new GameData.GuildAppliedTournament(response));

        }

        if (OnAppliedGuildTournamentsDownloaded!= null)
            OnAppliedGuildTournamentsDownloaded(appliedGuildTournaments);

        DataLoaded();
    }


    /// <summary>
    /// Builds the club levels and sorts them by clubLevel in ascending order, so index order
    /// follows level order whatever order the server sends.
    /// </summary>
    void OnListClubLevelUpInfo(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListClubLevelUpInfo, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        uint levelsCount = (uint)unpackedResponse[i++];
        List<ClubData.ClubLevelStruct> clubLevelStructs = new List<ClubData.ClubLevelStruct>();
        for (int k = 0; k < levelsCount; ++k)
        {
            object[] level = (object[])unpackedResponse[i++];
            // The upgrade id is at position 2 even though it is passed last to the constructor.
            string upgradeId = (string)GameUtils.RemoveWhiteSpaces(level[2]);
            clubLevelStructs.Add(new ClubData.ClubLevelStruct((int)(uint)level[0], (int)(uint)level[1], upgradeId));


        }
        clubLevelStructs.Sort(delegate(ClubData.ClubLevelStruct a, ClubData.ClubLevelStruct b)
        {
            return a.clubLevel - b.clubLevel;
        });

        if (OnClubLevelUpsDownloaded!= null)
            OnClubLevelUpsDownloaded(clubLevelStructs);

        DataLoaded();
    }

    /// <summary>
    /// One SocialTraining per entry, kept in wire order.
    /// </summary>
    void OnListAvailableSocialTrainings(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListAvailableSocialTrainings, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        uint trainingsCount = (uint)unpackedResponse[i++];
        List<GameData.SocialTraining> list = new List<GameData.SocialTraining>();
        for (int k = 0; k < trainingsCount; ++k)
        {
            object[] trainingInfo = (object[])unpackedResponse[i++];
            list.Add(new GameData.SocialTraining(trainingInfo));
        }

        if (OnSocialTrainingsDownloaded!= null)
            OnSocialTrainingsDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// Achievement.Create may return null. Such entries are dropped, so the list can be shorter
    /// than the count, while DataLoaded still runs once.
    /// </summary>
    void OnListAvailableAchievements(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListAvailableAchievements, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        uint achievementsCount = (uint)unpackedResponse[i++];
        List<GameData.Achievement> list = new List<GameData.Achievement>();
        for (int k = 0; k < achievementsCount; ++k)
        {
            object[] achievementInfo = (object[])unpackedResponse[i++];
            GameData.Achievement ach =  GameData.Achievement.Create(achievementInfo);
            if (ach == null)
                continue;
            list.Add(ach);
        }

        if (OnAvailableAchievementsDownloaded!= null)
            OnAvailableAchievementsDownloaded(list);
        DataLoaded();
    }

    /// <summary>
    /// Each entry contributes one completed achievement ID from its first value.
    /// </summary>
    void OnListCompletedAchievements(byte[] bytes, ref int byteIndex)
    {
        object[] unpackedResponse = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.ListCompletedAchievements, true), bytes, ref byteIndex);
        uint i = Server.HeaderSize;
        uint achievementsCount = (uint)unpackedResponse[i++];
        List<int> list = new List<int>();
        for (int k = 0; k < achievementsCount; ++k)
        {
            object[] achievementInfo = (object[])unpackedResponse[i++];
            list.Add((int)(uint)achievementInfo[0]);
        }

        if (OnCompletedAchievementsDownloaded!= null)
            OnCompletedAchievementsDownloaded(list);
        DataLoaded();
    }
    
    

    /// <summary>
    /// Combines the three held arrays into the flat array that the MarketingCenter constructor
    /// reads. It holds the fixed-structure count and entries, the cycle count and entries, then the
    /// whole marketing-center array as one final element, header included. For example, 2 fixed
    /// entries and 3 cycles give 1 + 2 + 1 + 3 + 1 = 8 elements. The first two arrays lose their
    /// header entries because reading starts at Server.HeaderSize.
    /// </summary>
    void CheckMarketInfoCompleted()
    {
        // Returns quietly until all three sections are held. Nothing is counted here, because each
        // caller counts itself.
        if (fixedStructuresLevelInfoData == null || marketingCenterCycleData == null || marketingCenterData == null)
            return;
        uint i = Server.HeaderSize;

        List<object> unpackedResponse = new List<object>();

        uint fixedStructuresLevelInfoCount = (uint)fixedStructuresLevelInfoData[i];
        unpackedResponse.Add(fixedStructuresLevelInfoCount);
        for (int k = 0; k < fixedStructuresLevelInfoCount; ++k)
        {
            // Entry k sits at i + k + 1, just after the count at index i.
            unpackedResponse.Add(fixedStructuresLevelInfoData[i + k + 1]);

        }

        uint marketingCyclesCount = (uint)marketingCenterCycleData[i];
        unpackedResponse.Add(marketingCyclesCount);
        for (int k = 0; k < marketingCyclesCount; ++k)
        {
            unpackedResponse.Add(marketingCenterCycleData[i + k + 1]);
        }
        unpackedResponse.Add(marketingCenterData);


        GameData.MarketingCenter marketingCenter = new GameData.MarketingCenter(unpackedResponse.ToArray());

        if (OnMarketingCenterDownloaded!= null)
            OnMarketingCenterDownloaded(marketingCenter);
    }

    DateTime startDate;
    /// <summary>
    /// Counts one parsed section. At the threshold it sets the cache flag, raises
    /// OnRequestsCompleted and, if assets are ready and someone listens, fires OnAllDataLoaded
    /// once. If assets are not ready, the AssetManager handler in Awake fires it later. Because the
    /// check is &gt;=, any call past the threshold raises OnRequestsCompleted again.
    /// </summary>
    void DataLoaded()
    {
        dataLoadedCount++;
        
        if (dataLoadedCount >= totalDataRequired)
        {
            allDataCached = true;
            if (OnRequestsCompleted!= null)
                OnRequestsCompleted();
            // The subscriber check is part of the guard. With no OnAllDataLoaded subscriber,
            // dataLoaded stays false, so the Awake handler can still fire the event when assets
            // update.
            if (!dataLoaded && AssetManager.AllAssetsUpdated && OnAllDataLoaded!= null)
            {
                dataLoaded = true;
                if (OnAllDataLoaded!= null)
                    OnAllDataLoaded();
            }
        }
    }

   
    /// <summary>
    /// Writes only the allDataCached flag to DataManager.xml through PersistentData's Save.
    /// </summary>
    void SaveInCache()
    {
        new Data()
        {
            allDataCached = allDataCached
        }.Save();
    }

    void LoadFromCache()
    {
        Data data = Data.Load();
        // A null from Data.Load leaves allDataCached false.
        if (data == null)
        {
            allDataCached = false;
            return;
        }
        
        allDataCached = data.allDataCached;
    }

    /// <summary>
    /// Public relay that lets code outside this class push a server time to the same subscribers
    /// OnLogged notifies.
    /// </summary>
    public static void ServerTimeDownloaded(DateTime time)
    {
        if (OnServerTimeDownloaded!= null)
            OnServerTimeDownloaded(time);
    }

    /// <summary>
    /// One pending friend request, filled by OnListFriendRequests.
    /// </summary>
    public class FriendRequest
    {
        public string friendID;
        public string friendName;
        public int fame;
    }

    /// <summary>
    /// Player progress snapshot built by OnGetGameState and passed by value to
    /// OnGameStateDownloaded. Receivers get a copy of the fields, but boostersAlreadyUsed is a
    /// reference shared by every copy.
    /// </summary>
    public struct GameState
    {

        public int xp;
        public int fame;
        public int talentPointsAvailable;
        public GameData.TalentPoints talentPoints;
        public int energy;
        public DateTime energyLastUpdate;
        public int signatureMoveSlotsUnlocked;
        public int victories;
        public int goals;
        public int guildGoals;
        public bool tutorialDone;
        public bool needsToSelectedContract;
        public int activeContractID;
        public int hatTrickCount;

        /// <summary>
        /// Keyed by grade; each list holds the talents whose booster of that grade is marked used.
        /// OnGetGameState adds all four grade keys.
        /// </summary>
        public Dictionary<BoosterType, List<Talent>> boostersAlreadyUsed;

        public bool usedAttackBoosterC;
        public bool usedAttackBoosterB;
        public bool usedAttackBoosterA;
        public bool usedAttackBoosterS;
        public bool usedDefenseBoosterC;
        public bool usedDefenseBoosterB;
        public bool usedDefenseBoosterA;
        public bool usedDefenseBoosterS;
        public bool usedTechniqueBoosterC;
        public bool usedTechniqueBoosterB;
        public bool usedTechniqueBoosterA;
        public bool usedTechniqueBoosterS;
        public bool usedSpeedBoosterC;
        public bool usedSpeedBoosterB;
        public bool usedSpeedBoosterA;
        public bool usedSpeedBoosterS;

        public int totalCollectedBoosters;
        public int totalCollectedSoftCurrency;
        public int totalCollectedHardCurrency;
        public int totalDreamTeamFirstPlaces;
        public int totalSocialTrainings;
        public int totalBoostersB;
        public int totalBoostersA;
        public int totalBoostersS;
        public int totalMarketingCycles;
        public int totalGuildTourmanentsParticipations;
    }

    /// <summary>
    /// Tuning values filled by OnGetGameParameters. boosterGradeValues, matchTime and speedUps are
    /// references, so copies of this struct share them.
    /// </summary>
    public struct GenericParameters
    {
        public int secondsToNewEnergy;
        public int maxEnergy;
        public int matchEnergy;
        public int[] boosterGradeValues;
        public int superPercentage;
        public DateTime serverTime;
        /// <summary>
        /// Keyed by a period count, holding that count's list of values; see OnGetGameParameters.
        /// </summary>
        public Dictionary<int,List<int>> matchTime;
        public int maxGuildMembers;
        public int scoutCostSC;
        public int scoutCostHC;
        public int createGuildPrice;
        public int loginWithFacebookSCReward;
        public int videoAdSCReward;
        public int videoAdHCReward;
        public int friendMatchDivider;
        public List<GameData.SpeedUp> speedUps;
    }

    /// <summary>
    /// One sent guild invitation, filled by OnListGuildInvitedPlayers.
    /// </summary>
    public class InvitedPlayer
    {
        public string playerID;
        public string playerName;
    }

    /// <summary>
    /// Persistent cache record stored under the file name below through PersistentData; only
    /// allDataCached is kept.
    /// </summary>
    public class Data : PersistentData
    {
        static string fileName = "DataManager.xml";

        public bool allDataCached;

        public Data() : base(fileName) { }

        /// <summary>
        /// Reads the XML through a fresh instance and casts the result; LoadFromCache handles a
        /// null result.
        /// </summary>
        public static Data Load()
        {
            Data data = (Data)new Data().ReadXML();
            return data;
        }

    }
}

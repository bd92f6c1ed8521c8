/*
 * Keeps the local player's profile on one scene object and exposes it through static properties
 * and methods. The profile covers currencies, XP and fame levels, talent points, energy,
 * contracts, the avatar's look, the generated teammates and a set of lifetime counters. Values
 * come from the XML cache, which is read in Awake and on DataManager.OnLoadData, and are then
 * overwritten by DataManager's download events. They are written back to the cache on
 * DataManager.OnSaveData. Most changes raise a matching static event so views can refresh, and
 * several also send a Server request. Energy regenerates every frame once DataManager reports all
 * data loaded, after a catch-up for the time spent away.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
public class PlayerData : MonoBehaviour
{
    #region singleton
    /// <summary>
    /// Backing field for the scene's single PlayerData; Awake sets it and OnDestroy clears it.
    /// </summary>
    static PlayerData instance;
    /// <summary>
    /// When the field is empty it falls back to a scene search, logs if nothing is found and then
    /// returns null. Static members that test Instance == null then return early or a default,
    /// while the ones without that test throw.
    /// </summary>
    static PlayerData Instance
    {
        get
        {
            if (instance == null)
                instance = (PlayerData)FindObjectOfType(typeof(PlayerData));

            if (instance == null)
                Debug.Log("PlayerData not loaded");

            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Appearance of one footballer, used both for the player's avatar and for each teammate; the
    /// int fields are indices and the colours are tints.
    /// </summary>
    public class AvatarData
    {
        public int hair;
        public bool beard;
        public int uniform;
        public Color hairColor1;
        public Color hairColor2;
        public Color uniformColor1;
        public Color uniformColor2;
        public Color uniformColor3;
        public Color skinColor;
        public int shieldShape;

        /// <summary>
        /// Starting look, kept until a cached, downloaded or randomized look replaces it.
        /// </summary>
        public AvatarData()
        {
            hair = 2;
            beard = false;
            uniform = 0;

            hairColor1 = new Color(0.2f, 0.2f, 0.2f); //dark gray
            hairColor2 = Color.blue;
            uniformColor1 = Color.green;
            uniformColor2 = Color.yellow;
            uniformColor3 = Color.black;
            skinColor = new Color(0.9f, 0.9f, 0.9f); //light gray
            shieldShape = 0;
        }

        /// <summary>
        /// Builds a random look for a new user. Unity's integer Random.Range excludes its maximum,
        /// so hair is 0 to 10, uniform is 1 to 29 and shieldShape is 1 to 20.
        /// </summary>
        public void Randomize()
        {
            hair = UnityEngine.Random.Range(0, 11);
            uniform = UnityEngine.Random.Range(1, 30);
            shieldShape = UnityEngine.Random.Range(1, 21);

            // The integer range gives 0, 1 or 2, which picks one of the fixed hair colours below.
            int colour = UnityEngine.Random.Range(0, 3);
            switch (colour)
            {
                case 0:
                    hairColor1 = new Color(0.255f, 0.165f, 0.102f); //dark brown
                    break;
                case 1:
                    hairColor1 = new Color(0.996f, 0.82f, 0.42f); //gold
                    break;
                case 2:
                    hairColor1 = new Color(0f, 0.027f, 0.18f); //dark blue
                    break;
                default:
                    hairColor1 = new Color(0.961f, 0.424f, 0.078f); //orange
                    break;
            }

            // Even picks get a beard: 0 (dark brown) and 2 (dark blue) are bearded, 1 (gold) is
            // not.
            beard = (colour % 2 == 0) ? true : false;

            hairColor2 = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
            uniformColor1 = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
            uniformColor2 = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
            uniformColor3 = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
            // Because 0.9f is a float, the float overload is used and the tone can be any grey
            // from black up to 0.9; setting R, G and B to the same value keeps it grey.
            float skinTone = UnityEngine.Random.Range(0, 0.9f);
            skinColor = new Color(skinTone, skinTone, skinTone);
        }

        /// <summary>
        /// Copies only the kit, meaning the uniform index and its three colours, while hair, beard,
        /// skin and shieldShape are kept. This is how teammates follow the player's uniform.
        /// </summary>
        public void ReplaceUniform(AvatarData newUniform)
        {
            uniform = newUniform.uniform;
            uniformColor1 = newUniform.uniformColor1;
            uniformColor2 = newUniform.uniformColor2;
            uniformColor3 = newUniform.uniformColor3;
        }
    }

    /// <summary>
    /// Flat snapshot that the PersistentData base writes to and reads from the XML cache. Colours
    /// are stored as strings from SolriMex.ToHex, and the energy timestamp is stored as a string.
    /// </summary>
    public class Data : PersistentData
    {
        public int softCurrency;
        public int hardCurrency;
        public int xp;
        public int fame;
        public int talentPointsAvailable;
        public object[] talentPoints;
        public string energyLastUpdate;
        public int signatureMoveSlotsUnlocked;
        public int victories;
        public int goals;
        public bool tutorialDone;
        public bool needsToSelectedContract;
        public int activeContractID;
        public List<int> contractsUsed;
        public List<int> teamPlayersHair;
        public List<bool> teamPlayersBeard;
        public List<string> teamPlayersHairColor1;
        public List<string> teamPlayersHairColor2;
        public List<string> teamPlayersSkinColor;
        public DateTime? lastFameUpTime;

        /// <summary>
        /// Every list starts empty, so a fresh save or a file with missing entries still leaves
        /// non-null lists.
        /// </summary>
        public Data() : base(fileName)
        {
            contractsUsed = new List<int>();
            teamPlayersHair = new List<int>();
            teamPlayersBeard = new List<bool>();
            teamPlayersHairColor1 = new List<string>();
            teamPlayersHairColor2 = new List<string>();
            teamPlayersSkinColor = new List<string>();

            // The constructor also gives the live PlayerData singleton its eleven teammates when
            // it has none yet (a new player).
            if (TeamPlayers.Count == 0)
                for (int i = 0; i < 11; i++) //init with 11 new players
                    TeamPlayers.Add(PlayerData.GenerateTeamPlayer());

            lastFameUpTime = null;
        }

        static private readonly string fileName = "PlayerData.xml";

        /// <summary>
        /// Creates a throwaway instance only to call ReadXML for this file name and casts the
        /// result. LoadFromCache returns early when this gives null.
        /// </summary>
        static public Data Load()
        {
            return (Data)new Data().ReadXML();
        }
    }

    /// <summary>
    /// All events are static and are raised only when a handler is attached; each one passes the
    /// new value or the changed object, so listeners don't need to read it back.
    /// </summary>
    public static event System.Action<GameData.TalentPoints, GameData.TalentPoints> OnTalentPointsUpdated;
    public static event System.Action<int> OnTalentPointsAvailableUpdated;
    public static event System.Action<int> OnEnergyUpdated;
    public static event System.Action<float> OnEnergyTimerUpdated;
    public static event System.Action<int> OnXPUpdated;
    public static event System.Action<int> OnFameUp;
    public static event System.Action<List<GameData.Contract>> OnNewContractsAvailable;
    public static event System.Action<int> OnSoftCurrencyUpdated;
    public static event System.Action<int> OnHardCurrencyUpdated;
    public static event System.Action<GameData.Booster> OnBoosterAmountUpdated;
    public static event System.Action OnAvatarUpdated;
    public static event System.Action<int> OnTotalCollectedBoostersUpdated;
    public static event System.Action<int> OnTotalCollectedSoftCurrencyUpdated;
    public static event System.Action<int> OnTotalCollectedHardCurrencyUpdated;
    public static event System.Action<int> OnTotalGuildTournamentFirstPlacesUpdated;
    public static event System.Action<int> OnTotalSocialTrainingsUpdated;
    public static event System.Action<int> OnTotalBoostersBUpdated;
    public static event System.Action<int> OnTotalBoostersAUpdated;
    public static event System.Action<int> OnTotalBoostersSUpdated;
    public static event System.Action<int> OnTotalMarketingCyclesUpdated;
    public static event System.Action<int> OnTotalGuildTournamentParticipationsUpdated;
    public static event System.Action<int> OnTotalHatTrickUpdated;
    public static event System.Action<Dictionary<BoosterType, List<Talent>>> OnBoostersAlreadyUsedUpdated;
    public static event System.Action<int> OnGoalsUpdated;
    public static event System.Action<int> OnVictoriesUpdated;

    // PlayerData
    int softCurrency;
    int hardCurrency;
    int activeContractID;
    /// <summary>
    /// Lifetime counters. The handlers in Awake and the booster and currency methods raise them
    /// through their setters, while the game-state download overwrites them directly and raises no
    /// events.
    /// </summary>
    int totalCollectedBoosters = 0;
    int totalCollectedSoftCurrency = 0;
    int totalCollectedHardCurrency = 0;
    int totalGuildTournamentFirstPlaces = 0;
    int totalSocialTrainings = 0;
    int totalBoostersB = 0;
    int totalBoostersA = 0;
    int totalBoostersS = 0;
    int totalMarketingCycles = 0;
    int totalGuildTournamentParticipations = 0;
    int totalHatTrick = 0;
    /// <summary>
    /// For each booster type, the talents whose boosters have been used at least once. Only the
    /// game-state download fills it, so it stays null until then.
    /// </summary>
    Dictionary<BoosterType, List<Talent>> boostersAlreadyUsed;

    //Energy
    float energy;
    /// <summary>
    /// Integer part of energy, used to serve Energy and to notice when a whole unit has been
    /// gained.
    /// </summary>
    int roundEnergy;
    /// <summary>
    /// The moment the stored energy value refers to; OnAllDataLoaded measures the time away from
    /// it.
    /// </summary>
    DateTime energyLastUpdate;

    //Contracts
    List<int> contractsUsed;

    //Avatar
    AvatarData avatar;
    /// <summary>
    /// Teammates' looks; their uniform fields are copied from the avatar rather than stored for
    /// each teammate.
    /// </summary>
    List<AvatarData> teamPlayers;

    //Single Player Data
    int goals;
    int victories;

    /// <summary>
    /// Points the player has distributed, without any contract bonus.
    /// </summary>
    public static GameData.TalentPoints PlayerTalentPoints { get; private set; }
    /// <summary>
    /// The player's points plus the active contract's bonus when a contract is set; null when there
    /// is no PlayerData object.
    /// </summary>
    public static GameData.TalentPoints TotalTalentPoints
    {
        get
        {
            if (Instance == null)
                return null;

            return ActiveContract != null ? PlayerTalentPoints + ActiveContract.TalentPointsBonus : PlayerTalentPoints;
        }
    }

    public static int TalentPointsAvailable { get; private set; }

    /// <summary>
    /// Lists the signature moves unlocked by the player's own points; the contract bonus does not
    /// count here.
    /// </summary>
    public static List<GameData.SignatureMove> SignatureMoves
    {
        get
        {
            if (Instance == null)
                return null;

            // Moves are bucketed by talent, so the result runs Attack, Defense, Speed, Technique,
            // each bucket in ParametersData order. For example, a Speed move listed before an
            // Attack move still comes after it.
            Dictionary<Talent, List<GameData.SignatureMove>> signatureMovesByTalent = new Dictionary<Talent, List<GameData.SignatureMove>>()
            {
                { Talent.Attack, new List<GameData.SignatureMove>() },
                { Talent.Defense, new List<GameData.SignatureMove>() },
                { Talent.Speed, new List<GameData.SignatureMove>() },
                { Talent.Technique, new List<GameData.SignatureMove>() }
            };

            foreach (GameData.SignatureMove sm in ParametersData.SignatureMoves)
            {
                if (PlayerTalentPoints.Points(sm.Talent) >= sm.RequiredTalentPoints)
                    signatureMovesByTalent[sm.Talent].Add(sm);
            }

            List<GameData.SignatureMove> signatureMoves = new List<GameData.SignatureMove>();
            foreach (var dictionaryEntry in signatureMovesByTalent)
                signatureMoves.AddRange(dictionaryEntry.Value);

            return signatureMoves;
        }
    }

    public static bool NeedsToSelectContract { get; private set; }

    public static List<GameData.Booster> Boosters
    {
        get
        {
            // Keeps only the booster kinds the player holds at least one of; the amounts live on
            // the ParametersData entries themselves.
            return ParametersData.Boosters.FindAll(b => b.Amount > 0);
        }
    }

    public static GameData.Contract ActiveContract
    {
        get
        {
            // An ID of -1 means no contract, and an ID with no match in ParametersData.Contracts
            // also gives null.
            return Instance.activeContractID != -1 ? ParametersData.Contracts.Find(c => c.ID == Instance.activeContractID) : null;
        }
    }

    /// <summary>
    /// Offers the contracts of the highest fame level, at or below the player's, that has any
    /// contracts, minus the contract already active.
    /// </summary>
    public static List<GameData.Contract> AvailableContracts
    {
        get
        {
            List<GameData.Contract> contracts = new List<GameData.Contract>();

            int fame = Fame;
            // Steps down one fame level at a time until a level has contracts. For example, at
            // Fame 5 with no contracts at levels 5 or 4 but two at level 3, those two are
            // returned. If no level from Fame down to 1 has contracts, including at Fame 0, the
            // list is empty.
            while (contracts.Count == 0 && fame > 0)
            {
                contracts = ParametersData.Contracts.FindAll(c => c.Fame == fame);
                fame--;
            }

            GameData.Contract activeContract = ActiveContract;

            // Removing the active contract keeps the player from being offered the contract
            // already signed.
            if (activeContract != null && contracts.Find(c => c == activeContract) != null)
                contracts.Remove(activeContract);

            return contracts;
        }
    }

    public static int MaxEnergy
    {
        get
        {
            // The base cap from ParametersData, raised by the active contract's EnergyIncrease.
            return ActiveContract != null ? ParametersData.MaxEnergy + ActiveContract.EnergyIncrease : ParametersData.MaxEnergy;
        }
    }

    public static int Energy
    {
        get
        {
            return Instance.roundEnergy;
        }
    }

    public static float AccurateEnergy
    {
        get
        {
            // Fractional energy, including progress toward the next whole unit.
            return Instance.energy;
        }
    }

    public static int XP { get; private set; }

    public static int Victories {
        // The setter raises OnVictoriesUpdated only on a real change; assigning the same value
        // does nothing.
        get
        {
            return Instance.victories;
        }
        set
        {
            if (Instance.victories == value)
                return;

            Instance.victories = value;
            if (OnVictoriesUpdated != null)
                OnVictoriesUpdated(Instance.victories);
        }
    }

    public static int Goals
    {
        // The setter follows the same rule as Victories: it writes and raises OnGoalsUpdated only
        // on a change.
        get
        {
            return Instance.goals;
        }
        set
        {
            if (Instance.goals == value)
                return;

            Instance.goals = value;
            if (OnGoalsUpdated != null)
                OnGoalsUpdated(Instance.goals);
        }
    }

    public static int GuildGoals { get; set; }
    public static int Fame { get; private set; }

    public static int SoftCurrency
    {
        get
        {
            // Returns -1 when there is no PlayerData object, which HasEnoughSoftCurrency then
            // treats as too little.
            if (Instance == null)
                return -1;

            return Instance.softCurrency;
        }
        set
        {
            if (Instance == null || Instance.softCurrency == value)
                return;

            // Only gains count toward the lifetime total. For example, 100 to 150 adds 50, while
            // 150 to 120 leaves the total alone.
            if (Instance.softCurrency < value)
                TotalCollectedSoftCurrency += value - Instance.softCurrency;

            Instance.softCurrency = value;
            if (OnSoftCurrencyUpdated != null)
                OnSoftCurrencyUpdated(Instance.softCurrency);
        }
    }

    public static int HardCurrency
    {
        get
        {
            if (Instance == null)
                return -1;

            return Instance.hardCurrency;
        }
        set
        {
            if (Instance == null || Instance.hardCurrency == value)
                return;

            // Same rule as soft currency: only increases add to the lifetime hard currency total.
            if (Instance.hardCurrency < value)
                TotalCollectedHardCurrency += value - Instance.hardCurrency;

            Instance.hardCurrency = value;
            if (OnHardCurrencyUpdated != null)
                OnHardCurrencyUpdated(Instance.hardCurrency);
        }
    }

    public static bool TutorialDone { get; private set; }
    public static int SignatureMoveSlotsUnlocked { get; private set; }

    public static AvatarData Avatar
    {
        get
        {
            // With no PlayerData object this returns a new default look each time and stores
            // nothing.
            if (Instance == null)
                return new AvatarData();

            // Created once on first use and then shared, so callers edit the stored look in place.
            if (Instance.avatar == null)
                Instance.avatar = new AvatarData();

            return Instance.avatar;
        }

        private set
        {
            Instance.avatar = value;
        }
    }

    public static List<AvatarData> TeamPlayers
    {
        get
        {
            // The list is created on first read, but unlike Avatar this getter reads Instance
            // without a null check.
            if (Instance.teamPlayers == null)
                Instance.teamPlayers = new List<AvatarData>();

            return Instance.teamPlayers;
        }

        private set
        {
            Instance.teamPlayers = value;
        }
    }

    public static int TotalCollectedBoosters
    {
        get
        {
            return Instance.totalCollectedBoosters;
        }
        set
        {
            // Like the other Total counters below, this setter stores the value and raises its
            // event only when the value differs.
            if (Instance.totalCollectedBoosters == value)
                return;

            Instance.totalCollectedBoosters = value;
            if (OnTotalCollectedBoostersUpdated != null)
                OnTotalCollectedBoostersUpdated(Instance.totalCollectedBoosters);
        }
    }

    public static int TotalCollectedSoftCurrency
    {
        get
        {
            return Instance.totalCollectedSoftCurrency;
        }
        set
        {
            if (Instance.totalCollectedSoftCurrency == value)
                return;

            Instance.totalCollectedSoftCurrency = value;
            if (OnTotalCollectedSoftCurrencyUpdated != null)
                OnTotalCollectedSoftCurrencyUpdated(Instance.totalCollectedSoftCurrency);
        }
    }

    public static int TotalCollectedHardCurrency
    {
        get
        {
            return Instance.totalCollectedHardCurrency;
        }
        set
        {
            if (Instance.totalCollectedHardCurrency == value)
                return;

            Instance.totalCollectedHardCurrency = value;
            if (OnTotalCollectedHardCurrencyUpdated != null)
                OnTotalCollectedHardCurrencyUpdated(Instance.totalCollectedHardCurrency);
        }
    }

    public static int TotalGuildTournamentFirstPlaces
    {
        get
        {
            return Instance.totalGuildTournamentFirstPlaces;
        }
        set
        {
            if (Instance.totalGuildTournamentFirstPlaces == value)
                return;

            Instance.totalGuildTournamentFirstPlaces = value;
            if (OnTotalGuildTournamentFirstPlacesUpdated != null)
                OnTotalGuildTournamentFirstPlacesUpdated(Instance.totalGuildTournamentFirstPlaces);
        }
    }

    public static int TotalSocialTrainings
    {
        get
        {
            return Instance.totalSocialTrainings;
        }
        set
        {
            if (Instance.totalSocialTrainings == value)
                return;

            Instance.totalSocialTrainings = value;
            if (OnTotalSocialTrainingsUpdated != null)
                OnTotalSocialTrainingsUpdated(Instance.totalSocialTrainings);
        }
    }

    public static int TotalBoostersB
    {
        get
        {
            return Instance.totalBoostersB;
        }

        set
        {
            if (Instance.totalBoostersB == value)
                return;

            Instance.totalBoostersB = value;
            if (OnTotalBoostersBUpdated != null)
                OnTotalBoostersBUpdated(Instance.totalBoostersB);
        }
    }

    public static int TotalBoostersA
    {
        get
        {
            return Instance.totalBoostersA;
        }
        set
        {
            if (Instance.totalBoostersA == value)
                return;

            Instance.totalBoostersA = value;
            if (OnTotalBoostersAUpdated != null)
                OnTotalBoostersAUpdated(Instance.totalBoostersA);
        }
    }

    public static int TotalBoostersS
    {
        get
        {
            return Instance.totalBoostersS;
        }
        set
        {
            if (Instance.totalBoostersS == value)
                return;

            Instance.totalBoostersS = value;
            if (OnTotalBoostersSUpdated != null)
                OnTotalBoostersSUpdated(Instance.totalBoostersS);
        }
    }

    public static int TotalMarketingCycles
    {
        get
        {
            return Instance.totalMarketingCycles;
        }
        set
        {
            if (Instance.totalMarketingCycles == value)
                return;

            Instance.totalMarketingCycles = value;
            if (OnTotalMarketingCyclesUpdated != null)
                OnTotalMarketingCyclesUpdated(Instance.totalMarketingCycles);
        }
    }

    public static int TotalGuildTournamentParticipations
    {
        get
        {
            return Instance.totalGuildTournamentParticipations;
        }
        set
        {
            if (Instance.totalGuildTournamentParticipations == value)
                return;

            Instance.totalGuildTournamentParticipations = value;
            if (OnTotalGuildTournamentParticipationsUpdated != null)
                OnTotalGuildTournamentParticipationsUpdated(Instance.totalGuildTournamentParticipations);
        }
    }

    public static int TotalHatTrick
    {
        get
        {
            return Instance.totalHatTrick;
        }
        set
        {
            if (Instance.totalHatTrick == value)
                return;

            Instance.totalHatTrick = value;
            if (OnTotalHatTrickUpdated != null)
                OnTotalHatTrickUpdated(Instance.totalHatTrick);
        }
    }

    public static Dictionary<BoosterType, List<Talent>> BoostersAlreadyUsed
    {
        get
        {
            // Returns the live dictionary, so callers see entries that BoosterAmountDecreased adds
            // later.
            return Instance.boostersAlreadyUsed;
        }
    }

    /// <summary>
    /// Time of the latest fame level-up; when none is known, server time fills it.
    /// </summary>
    public static DateTime? LastFameUpTime { get; private set; }

    // ONLINE

    void OnDistributePoints(Server.RequestResponse response)
    {
        // Only prints the reply type; IncreaseTalentPoints has already applied the change locally
        // before sending the request.
        print("DistributePoints: " + response.type);
    }

    void OnSelectContract(Server.RequestResponse response)
    {
        // Only prints the reply; SetContract has already switched the contract locally.
        print("SelectContract: " + response.type + ": " + response.error);
    }

    void Awake()
    {
        // Registers the singleton before anything else, then loads the cache before the
        // subscriptions below, so downloaded data overwrites the cached values. OnDestroy removes
        // the named handlers.
        instance = this;
        LoadFromCache();
        DataManager.OnLoadData += LoadFromCache;
        DataManager.OnSaveData += SaveInCache;

        DataManager.OnServerTimeDownloaded += (DateTime serverTime) =>
        {
            // Server time is used only when neither the cache nor a level-up has set
            // LastFameUpTime.
            if (!LastFameUpTime.HasValue)
                LastFameUpTime = serverTime;
        };

        SessionManager.OnCreateUserCompleted += OnCreateUserCompleted;

        DataManager.OnCurrencyDownloaded += (int softCurrency, int hardCurrency) =>
        {
            // Writes the fields directly, skipping the currency setters, so no update events fire
            // and the lifetime totals don't grow from a download.
            this.softCurrency = softCurrency;
            this.hardCurrency = hardCurrency;
        };

        DataManager.OnGameStateDownloaded += (DataManager.GameState gameState) =>
        {
            // Replaces the cached values with the server's. Victories and Goals go through their
            // setters and raise events on change, while the lifetime counters are written as
            // fields and raise none.
            XP = gameState.xp;
            Fame = gameState.fame;
            TalentPointsAvailable = gameState.talentPointsAvailable;
            PlayerTalentPoints = gameState.talentPoints;

            energy = gameState.energy;
            // The whole units are the floor, so 7.6 gives 7.
            roundEnergy = Mathf.FloorToInt(energy);
            energyLastUpdate = gameState.energyLastUpdate;

            SignatureMoveSlotsUnlocked = gameState.signatureMoveSlotsUnlocked;
            Victories = gameState.victories;
            Goals = gameState.goals;
            GuildGoals = gameState.guildGoals;
            TutorialDone = gameState.tutorialDone;
            activeContractID = gameState.activeContractID;
            totalCollectedBoosters = gameState.totalCollectedBoosters;
            totalCollectedSoftCurrency = gameState.totalCollectedSoftCurrency;
            totalCollectedHardCurrency = gameState.totalCollectedHardCurrency;
            totalGuildTournamentFirstPlaces = gameState.totalDreamTeamFirstPlaces;
            totalSocialTrainings = gameState.totalSocialTrainings;
            totalBoostersB = gameState.totalBoostersB;
            totalBoostersA = gameState.totalBoostersA;
            totalBoostersS = gameState.totalBoostersS;
            totalMarketingCycles = gameState.totalMarketingCycles;
            totalGuildTournamentParticipations = gameState.totalGuildTourmanentsParticipations;
            totalHatTrick = gameState.hatTrickCount;
            boostersAlreadyUsed = gameState.boostersAlreadyUsed;
        };

        DataManager.OnAlreadyUsedContractsDownloaded += (List<int> list) =>
        {
            // Replaces the list object, so SetContract later adds to the downloaded list.
            contractsUsed = list;
        };

        DataManager.OnAllDataLoaded += OnAllDataLoaded;

        GuildData.OnTournamentFinished += (GameData.GuildTournament tournament, int position) =>
        {
            // Position 0 counts as first place, and only after the team tutorial check passes.
            if (UIGameData.DreamTeamTutorialCompleted() && position == 0)
                TotalGuildTournamentFirstPlaces++;

        };

        GameData.MarketingCenter.OnCycleDone += delegate
        {
            TotalMarketingCycles++;
        };

        GameData.BuiltSocialTraining.OnCollected += (GameData.BuiltSocialTraining builtSocialTraining) =>
        {
            TotalSocialTrainings++;
        };

        // This second handler on the same event counts every finished tournament, whatever the
        // finishing position.
        GuildData.OnTournamentFinished += (GameData.GuildTournament tournament, int position) =>
        {
            if (UIGameData.DreamTeamTutorialCompleted())
                TotalGuildTournamentParticipations++;
        };

        MatchData.OnMatchFinished += (GameData.MatchEvent matchEvent, MatchResult result, int playerGoals, int rivalGoals) =>
        {
            // Reads MatchData.OwnPlayerGoals rather than the playerGoals argument; three or more
            // goals count as one hat trick.
            if (MatchData.OwnPlayerGoals >= 3 && UIGameData.MatchTutorialCompleted() && UIGameData.DreamTeamTutorialCompleted())
                TotalHatTrick++;
        };
    }

    void Update()
    {
        // Energy only regenerates once DataManager reports that all data has loaded.
        if (!DataManager.AllDataLoaded)
            return;

        // Adds a fraction of a unit each frame. For example, with SecondsToNewEnergy at 300, a
        // 0.02 s frame adds about 0.0000667, so a whole unit takes 300 seconds of game time.
        IncreaseEnergy(GameTime.DeltaTime / ParametersData.SecondsToNewEnergy);

        // Sends the progress toward the next unit, the part of energy above its stored floor.
        if (OnEnergyTimerUpdated != null)
            OnEnergyTimerUpdated(energy - roundEnergy);
    }

    void OnLevelWasLoaded(int level)
    {
        // Re-raises the avatar event after a scene loads, so views in that scene draw the current
        // look.
        if (OnAvatarUpdated != null)
            OnAvatarUpdated();
    }

    void OnDestroy()
    {
        // Clears the singleton so Instance searches again, and removes the named handlers.
        instance = null;
        DataManager.OnLoadData -= LoadFromCache;
        DataManager.OnSaveData -= SaveInCache;
        DataManager.OnAllDataLoaded -= OnAllDataLoaded;
        SessionManager.OnCreateUserCompleted -= OnCreateUserCompleted;
    }

    void OnAllDataLoaded()
    {
        // Converts the time away into energy units. For example, a last update 15 minutes before
        // GameTime.Date with SecondsToNewEnergy at 300 gives 900 / 300 = 3 units.
        float delta = (float)(GameTime.Date - energyLastUpdate).TotalSeconds / ParametersData.SecondsToNewEnergy;
        // A last-update time in the future would give a negative delta, so it is treated as no
        // time passed.
        if (delta < 0)
            delta = 0;

        // IncreaseEnergy clamps to MaxEnergy, so a long absence fills energy only up to the cap.
        IncreaseEnergy(delta);
    }

    void OnAvatarDownloaded(Server.RequestResponse response)
    {
        Debug.Log("OnAvatarDownloaded: " + response.type);

        // Fields are read in a fixed order: hair, beard, uniform, shieldShape, then six colour
        // strings. The numbers arrive as uint, and beard is true only for 1.
        uint i = 0;
        Avatar.hair = (int)((uint)response.data[i++]);
        Avatar.beard = ((uint)response.data[i++]) == 1;
        Avatar.uniform = (int)((uint)response.data[i++]);
        Avatar.shieldShape = (int)((uint)response.data[i++]);

        Avatar.hairColor1 = SolriMex.HexToColor((string)response.data[i++]);
        Avatar.hairColor2 = SolriMex.HexToColor((string)response.data[i++]);
        Avatar.uniformColor1 = SolriMex.HexToColor((string)response.data[i++]);
        Avatar.uniformColor2 = SolriMex.HexToColor((string)response.data[i++]);
        Avatar.uniformColor3 = SolriMex.HexToColor((string)response.data[i++]);
        Avatar.skinColor = SolriMex.HexToColor((string)response.data[i++]);

        // Teammates take the new kit but keep their own hair and skin.
        foreach (AvatarData player in TeamPlayers)
            player.ReplaceUniform(Avatar);

        if (OnAvatarUpdated != null)
            OnAvatarUpdated();
    }

    public static void CreateAvatarWithStartData(byte[] bytes, ref int byteIndex)
    {
        // Unpacks a GetAvatar-format reply from a larger buffer; byteIndex is advanced by ref so
        // the caller can keep reading what follows.
        object[] response = CustomPacker.Unpack(Server.GetRequestResponseFormat(RequestType.GetAvatar, true), bytes, ref byteIndex);

        // The first two unpacked entries are skipped; the avatar fields start at index 2, in the
        // same order as OnAvatarDownloaded.
        int i = 2;
        Avatar.hair = (int)((uint)response[i++]);
        Avatar.beard = ((uint)response[i++]) == 1;
        Avatar.uniform = (int)((uint)response[i++]);
        Avatar.shieldShape = (int)((uint)response[i++]);

        Avatar.hairColor1 = SolriMex.HexToColor((string)response[i++]);
        Avatar.hairColor2 = SolriMex.HexToColor((string)response[i++]);
        Avatar.uniformColor1 = SolriMex.HexToColor((string)response[i++]);
        Avatar.uniformColor2 = SolriMex.HexToColor((string)response[i++]);
        Avatar.uniformColor3 = SolriMex.HexToColor((string)response[i++]);
        Avatar.skinColor = SolriMex.HexToColor((string)response[i++]);

        foreach (AvatarData player in TeamPlayers)
            player.ReplaceUniform(Avatar);

        if (OnAvatarUpdated != null)
            OnAvatarUpdated();
    }

    void OnCreateUserCompleted()
    {
        // Gives a new user a random look, then sends it through SetAvatar, which also dresses the
        // teammates in it.
        Avatar.Randomize();
        SetAvatar(Avatar.hair, Avatar.beard, Avatar.uniform, Avatar.hairColor1, Avatar.hairColor2, Avatar.uniformColor1, avatar.uniformColor2, Avatar.uniformColor3, Avatar.skinColor, Avatar.shieldShape);
    }

    public static void GetAvatar()
    {
        // The reply arrives later in OnAvatarDownloaded.
        Server.Request(RequestType.GetAvatar, Instance.OnAvatarDownloaded);
    }

    public static void SetAvatar(int hair, bool beard, int uniform, Color hairColor1, Color hairColor2, Color uniformColor1, Color uniformColor2, Color uniformColor3, Color skinColor, int shieldShape)
    {
        // Updates the shared local look before sending it, so views reflect the change without
        // waiting for the server.
        Avatar.hair = hair;
        Avatar.beard = beard;
        Avatar.uniform = uniform;
        Avatar.hairColor1 = hairColor1;
        Avatar.hairColor2 = hairColor2;
        Avatar.uniformColor1 = uniformColor1;
        Avatar.uniformColor2 = uniformColor2;
        Avatar.uniformColor3 = uniformColor3;
        Avatar.skinColor = skinColor;
        Avatar.shieldShape = shieldShape;

        // The request puts shieldShape last, after the colours; beard is sent as 1 or 0, and the
        // colours as SolriMex.ToHex strings.
        Server.Request(RequestType.SetAvatar, (uint)hair, (uint)(beard ? 1 : 0), (uint)uniform, SolriMex.ToHex(hairColor1), SolriMex.ToHex(hairColor2), SolriMex.ToHex(uniformColor1), SolriMex.ToHex(uniformColor2), SolriMex.ToHex(uniformColor3), SolriMex.ToHex(skinColor), (uint)shieldShape);

        foreach (AvatarData player in TeamPlayers)
            player.ReplaceUniform(Avatar);

        if (OnAvatarUpdated != null)
            OnAvatarUpdated();
    }

    public static AvatarData GenerateTeamPlayer()
    {
        // Uses the same random hair, beard and skin rules as AvatarData.Randomize, but copies the
        // uniform from the player's avatar and leaves shieldShape at its default of 0.
        AvatarData avatar = new AvatarData();
        avatar.hair = UnityEngine.Random.Range(0, 11);
        int colour = UnityEngine.Random.Range(0, 3);
        switch (colour)
        {
            case 0:
                avatar.hairColor1 = new Color(0.255f, 0.165f, 0.102f); //dark brown
                break;
            case 1:
                avatar.hairColor1 = new Color(0.996f, 0.82f, 0.42f); //gold
                break;
            case 2:
                avatar.hairColor1 = new Color(0f, 0.027f, 0.18f); //dark blue
                break;
            default:
                avatar.hairColor1 = new Color(0.961f, 0.424f, 0.078f); //orange
                break;
        }
        avatar.hairColor2 = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
        avatar.beard = (colour % 2 == 0) ? true : false;

        // These are copied at generation time; later avatar changes reach teammates through
        // ReplaceUniform.
        avatar.uniform = Avatar.uniform;
        avatar.uniformColor1 =Avatar.uniformColor1;
        avatar.uniformColor2 = Avatar.uniformColor2;
        avatar.uniformColor3 = Avatar.uniformColor3;
        float skinTone = UnityEngine.Random.Range(0, 0.9f);
        avatar.skinColor = new Color(skinTone, skinTone, skinTone);

        return avatar;
    }

    public static void IncreaseTalentPoints(int attack, int defense, int technique, int speed)
    {
        if (Instance == null)
            return;

        // The four values are spent together from the free pool. For example, 2, 1, 0, 0 with 5
        // available leaves 3, while a total of 6 logs an error and changes nothing.
        int amount = attack + defense + technique + speed;
        // A total of zero sends no request and raises no event.
        if (amount == 0)
            return;

        if (amount > TalentPointsAvailable)
        {
            Debug.LogError("Increase Talent Points Error");
            return;
        }

        TalentPointsAvailable -= amount;
        if (OnTalentPointsAvailableUpdated != null)
            OnTalentPointsAvailableUpdated(TalentPointsAvailable);

        // Local points rise before the request is sent, and the reply handler only prints, so it
        // does not undo anything.
        PlayerTalentPoints.Increase(attack, defense, technique, speed);
        Server.Request(RequestType.DistributePoints, Instance.OnDistributePoints, (uint)attack, (uint)defense, (uint)technique, (uint)speed);

        // Sends both the player's own points and the total with the contract bonus.
        if (OnTalentPointsUpdated != null)
            OnTalentPointsUpdated(PlayerTalentPoints, TotalTalentPoints);
    }

    public static void IncreaseXP(int amount)
    {
        // Amounts below 1 are ignored, including 0 and negatives.
        if (Instance == null || amount < 1)
            return;

        Debug.Log("Increasing XP: " + XP + " + " + amount);

        // XP keeps growing at the top level; only fame stops rising.
        XP += amount;

        // The last FameUps index is the top level. For example, with 10 entries, fame 9 can no
        // longer rise.
        if (Fame >= ParametersData.FameUps.Count - 1)
        {
            Debug.LogWarning("O nivel maximo foi atingido!");
        }
        else
        {
            // FameUps[Fame] holds the XP needed to leave level Fame and the rewards paid for doing
            // so.
            GameData.FameUp fameUp = ParametersData.FameUps[Fame];
            bool fameUpgraded = false;

            // One gain can cross several levels. For example, at Fame 2 with XP 450, adding 500
            // gives 950. If FameUps[2] requires 500 and FameUps[3] requires 900, fame rises to 3
            // and then 4, collecting both rewards, and stops once FameUps[4] requires more than
            // 950.
            while (XP >= fameUp.RequiredXP)
            {
                Fame++;

                TalentPointsAvailable += fameUp.RewardTalentPoints;
                SignatureMoveSlotsUnlocked += fameUp.SignatureMoveSlotsUnlocked;

                // Goes through the setters, so rewards raise currency events and count toward the
                // lifetime totals.
                SoftCurrency += fameUp.RewardSoftCurrency;
                HardCurrency += fameUp.RewardHardCurrency;

                // Each booster listed in the level's reward gets one more unit.
                foreach (GameData.Booster booster in fameUp.RewardBoosters)
                    booster.Increase(1, true);  

                fameUpgraded = true;

                // Loads the next threshold before the top-level check, so the loop condition tests
                // the new level.
                fameUp = ParametersData.FameUps[Fame];

				// Reaching the last index ends the loop even if XP exceeds its requirement.
				if (Fame == ParametersData.FameUps.Count - 1)
				{
                    Debug.LogWarning("O nivel maximo foi atingido!");
                    break;
                }
			}

            if (fameUpgraded)
            {
                // These events fire once per call, not once per level gained.
                LastFameUpTime = GameTime.Date;

                if (OnFameUp != null)
                    OnFameUp(Fame);

                if (OnTalentPointsAvailableUpdated != null)
                    OnTalentPointsAvailableUpdated(TalentPointsAvailable);

                // A contract choice is forced only when the best available set belongs exactly to
                // the new fame; if the nearest contracts come from a lower level, nothing is
                // asked.
                List<GameData.Contract> availableContracts = AvailableContracts;
                if (availableContracts.Count > 0 && availableContracts[0].Fame == Fame)
                {
                    NeedsToSelectContract = true;
                    if (OnNewContractsAvailable != null)
                        OnNewContractsAvailable(availableContracts);
                }

                // Reports the new level with the player's ID once per call.
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("PlayerID", SessionManager.PlayerID);
                data.Add("Fame", Fame);
                AnalyticsManager.CurrentLevel(data);

				// Fame 4 and fame 7 also report the start of the marketing and team tutorials. A
				// multi-level jump that passes over these values without ending on them reports
				// neither.
				if (Fame == 4) {
						data = new Dictionary<string, object> ();
						data.Add ("TutorialMarketingStart", string.Empty);
						AnalyticsManager.TutorialMarketingStart (data);
				} else if (Fame == 7) {
						data = new Dictionary<string, object> ();
						data.Add ("TutorialDreamTeamStart", string.Empty);
						AnalyticsManager.TutorialDreamTeamStart (data);
				}
			}
        }

        // Raised for every accepted amount, whether or not fame changed.
        if (OnXPUpdated != null)
            OnXPUpdated(XP);
    }

    public static void ConsumeEnergy(int amount)
    {
        // Refuses negative amounts and any amount larger than the current energy. For example, 2.5
        // energy allows 2 but not 3, and the fraction toward the next unit is kept.
        if (Instance == null || amount < 0 || Instance.energy - amount < 0)
            return;

        // roundEnergy is not changed here; the next IncreaseEnergy call recomputes it and raises
        // OnEnergyUpdated if the new floor differs from the stored one.
        Instance.energy -= amount;

        if (OnEnergyUpdated != null)
            OnEnergyUpdated(Mathf.FloorToInt(Instance.energy));
    }

    public static void IncreaseEnergy(float amount)
    {
        if (Instance == null)
            return;

        // Clamps energy to 0..MaxEnergy and raises the event only when the whole-unit count
        // changes. For example, 4.95 + 0.1 gives 5.05 and raises 5, while a further 0.1 raises
        // nothing.
        Instance.energy += amount;
        Instance.energy = Mathf.Clamp(Instance.energy, 0, MaxEnergy);
        int roundEnergy = Mathf.FloorToInt(Instance.energy);

        if (roundEnergy != Instance.roundEnergy)
        {
            Instance.roundEnergy = roundEnergy;
            if (OnEnergyUpdated != null)
                OnEnergyUpdated(Instance.roundEnergy);
        }
    }

    public static void IncreaseGoals(int amount)
    {
        // Goals count only after both the match and team tutorials are done; amounts of 0 or less
        // are ignored.
        if (!UIGameData.MatchTutorialCompleted() || !UIGameData.DreamTeamTutorialCompleted())
            return;

        if (amount > 0)
            Goals += amount;
    }

    public static void IncreaseVictories(int amount)
    {
        // Victories follow the same tutorial and positive-amount rules as IncreaseGoals.
        if (!UIGameData.MatchTutorialCompleted() || !UIGameData.DreamTeamTutorialCompleted())
            return;

        if (amount > 0)
            Victories += amount;
    }

    public static List<ActionPendency> ContractPending(GameData.Contract contract)
    {
        // Lists what blocks switching to this contract. While a choice is forced after a level-up,
        // switching is free, so nothing is checked and the list is empty.
        List<ActionPendency> pendencies = new List<ActionPendency>();

        if (!NeedsToSelectContract)
        {
            // Each shortfall adds one pendency carrying the full price, not the missing
            // difference.
            if (contract.ChangePriceSoftCurrency > SoftCurrency)
                pendencies.Add(new ActionPendency(ActionPendency.Type.SoftCurrencyNotEnough, contract.ChangePriceSoftCurrency));

            if (contract.ChangePriceHardCurrency > HardCurrency)
                pendencies.Add(new ActionPendency(ActionPendency.Type.HardCurrencyNotEnough, contract.ChangePriceHardCurrency));
        }

        return pendencies;
    }

    public static void SetContract(GameData.Contract contract, bool newChoice)
    {
        // Refuses to switch while either currency falls short.
        if (ContractPending(contract).Count != 0)
        {
            Debug.LogError("Change Contract Error");
            return;
        }

        // Choosing the active contract again does nothing and costs nothing.
        if (Instance.activeContractID == contract.ID)
            return;

        // Sets the ID only, without charging, paying rewards or telling the server.
        if (!newChoice)
        {
            Instance.activeContractID = contract.ID;
            return;
        }

        // A forced choice after a level-up is free; otherwise both prices are deducted through the
        // setters.
        if (!NeedsToSelectContract)
        {
            SoftCurrency -= contract.ChangePriceSoftCurrency;
            HardCurrency -= contract.ChangePriceHardCurrency;
        }

        // One-time rewards are paid only the first time a contract ID is chosen, and contractsUsed
        // remembers that ID.
        if (!Instance.contractsUsed.Contains(contract.ID))
        {
            Instance.contractsUsed.Add(contract.ID);
            HardCurrency += contract.OneTimeHardCurrency;
            SoftCurrency += contract.OneTimeSoftCurrency;
        }

        Instance.activeContractID = contract.ID;
        // Clearing the flag means the next switch is charged.
        NeedsToSelectContract = false;

        Server.Request(RequestType.SelectContract, Instance.OnSelectContract, (uint)Instance.activeContractID);
    }

    public static void BoosterAmountIncreased(GameData.Booster booster, int amountInc, bool updateCounters)
    {
        // Listeners are notified of every change, even when no counters are updated.
        if (OnBoosterAmountUpdated != null)
            OnBoosterAmountUpdated(booster);

        if (!updateCounters || !UIGameData.MatchTutorialCompleted() || !UIGameData.DreamTeamTutorialCompleted())
            return;

        // The overall total counts only after loading is done, while the per-grade totals below
        // count regardless.
        if (DataManager.AllDataLoaded)
            TotalCollectedBoosters += amountInc;

        // Only the B, A and S kinds have counters; other types change nothing.
        switch (booster.Type)
        {
            case BoosterType.B: TotalBoostersB += amountInc; break;
            case BoosterType.A: TotalBoostersA += amountInc; break;
            case BoosterType.S: TotalBoostersS += amountInc; break;
        }
    }

    public static void BoosterAmountDecreased(GameData.Booster booster, int amountDec, bool updateCounters)
    {
        if (OnBoosterAmountUpdated != null)
            OnBoosterAmountUpdated(booster);

        if (!updateCounters || !UIGameData.MatchTutorialCompleted() || !UIGameData.DreamTeamTutorialCompleted())
            return;

        // Looks up the dictionary entry for this type as filled by the game-state download, and
        // adds each talent only once.
        if (!Instance.boostersAlreadyUsed[booster.Type].Contains(booster.Talent))
        {
            Instance.boostersAlreadyUsed[booster.Type].Add(booster.Talent);
            if (OnBoostersAlreadyUsedUpdated != null)
                OnBoostersAlreadyUsedUpdated(Instance.boostersAlreadyUsed);
        }
    }

    public static bool IsNullInstance()
    {
        return Instance == null;
    }

    public static bool HasEnoughSoftCurrency(int price)
    {
        // Because SoftCurrency returns -1 without a PlayerData object, even a price of 0 then
        // fails.
        return SoftCurrency >= price;
    }

    public static bool HasEnoughHardCurrency(int price)
    {
        return HardCurrency >= price;
    }

    void SaveInCache()
    {
        // Snapshot written by the PersistentData base. Teammate uniforms are left out because
        // LoadFromCache copies them from Avatar. energyLastUpdate is written with ToString and
        // read back with DateTime.Parse.
        new Data
        {
            //TalentPoints
            softCurrency = softCurrency,
            hardCurrency = hardCurrency,
            xp = XP,
            fame = Fame,
            talentPointsAvailable = TalentPointsAvailable,
            talentPoints = PlayerTalentPoints.Data,

            //Energy
            energyLastUpdate = energyLastUpdate.ToString(),

            //Signature Moves
            signatureMoveSlotsUnlocked = SignatureMoveSlotsUnlocked,

            //Single Player Data
            victories = victories,
            goals = goals,
            tutorialDone = TutorialDone,

            //Contracts
            needsToSelectedContract = NeedsToSelectContract,
            activeContractID = activeContractID,
            contractsUsed = contractsUsed,

            //Avatar
            teamPlayersHair = teamPlayers.Select(a => a.hair).ToList(),
            teamPlayersBeard = teamPlayers.Select(a => a.beard).ToList(),
            teamPlayersHairColor1 = teamPlayers.Select(a => SolriMex.ToHex(a.hairColor1)).ToList(),
            teamPlayersHairColor2 = teamPlayers.Select(a => SolriMex.ToHex(a.hairColor2)).ToList(),
            teamPlayersSkinColor = teamPlayers.Select(a => SolriMex.ToHex(a.skinColor)).ToList(),

            //FameUps
            lastFameUpTime = LastFameUpTime
        }.Save();
    }

    void LoadFromCache()
    {
        // Runs from Awake and on DataManager.OnLoadData; a null result leaves every value as it
        // is.
        Data data = Data.Load();
        if (data == null)
            return;

        contractsUsed = new List<int>();

        softCurrency = data.softCurrency;
        hardCurrency = data.hardCurrency;
        XP = data.xp;
        Fame = data.fame;
        TalentPointsAvailable = data.talentPointsAvailable;
        PlayerTalentPoints = new GameData.TalentPoints(data.talentPoints);
        energyLastUpdate = DateTime.Parse(data.energyLastUpdate);
        SignatureMoveSlotsUnlocked = data.signatureMoveSlotsUnlocked;
        // Goes through the setters, so OnVictoriesUpdated and OnGoalsUpdated fire when the cached
        // values differ.
        Victories = data.victories;
        Goals = data.goals;
        TutorialDone = data.tutorialDone;
        NeedsToSelectContract = data.needsToSelectedContract;
        activeContractID = data.activeContractID;
        contractsUsed = data.contractsUsed;

        // Rebuilds the team from scratch. Each teammate's values come from lists read at the same
        // index, so every list needs at least as many entries as teamPlayersHair.
        teamPlayers = new List<AvatarData>();
        if (data.teamPlayersHair.Count <= 0) //new player, init cache
        {
            for (int i = 0; i < 11; i++) //init with 11 new players
                TeamPlayers.Add(PlayerData.GenerateTeamPlayer());
        }
        else
        {
            for (int i = 0; i < data.teamPlayersHair.Count; i++)
            {
                AvatarData avatar = new AvatarData();
                avatar.hair = data.teamPlayersHair[i];
                avatar.beard = data.teamPlayersBeard[i];
                avatar.hairColor1 = SolriMex.HexToColor(data.teamPlayersHairColor1[i]);
                avatar.hairColor2 = SolriMex.HexToColor(data.teamPlayersHairColor2[i]);
                avatar.skinColor = SolriMex.HexToColor(data.teamPlayersSkinColor[i]);

                // The kit comes from the current avatar, so teammates match the player's uniform.
                avatar.uniform = Avatar.uniform;
                avatar.uniformColor1 = Avatar.uniformColor1;
                avatar.uniformColor2 = Avatar.uniformColor2;
                avatar.uniformColor3 = Avatar.uniformColor3;

                TeamPlayers.Add(avatar);
            }
        }

        // Can be null, in which case the server-time handler in Awake fills it.
        LastFameUpTime = data.lastFameUpTime;
    }
}

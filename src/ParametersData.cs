/*
 * Keeps game tuning parameters in static properties that the rest of the game reads. Those
 * properties are filled from an XML cache or from DataManager download events. Awake stores the
 * instance, hooks LoadFromCache and SaveInCache to DataManager's load and save events, and assigns
 * each downloaded collection straight to its property. The cache stores each domain object as an
 * object-array row: the type's constructor reads the row, and its Data property writes it back.
 * The static lookups scan those lists in order. The second tutorial replaces the match events with
 * four fixed ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameData;


public class ParametersData : MonoBehaviour
{

    #region Cache

    /// <summary>
    /// Serialized shape of the cache. Every field must be public so the XML round trip keeps it.
    /// Each object[] is one row, produced by an item's Data property and consumed by that type's
    /// constructor.
    /// </summary>
    public class Data : PersistentData
    {
        static string fileName = "ParametersData.xml";

        public List<object[]> structures;
        public List<object[]> boosters;
        public int[] boosterGradeValues;
        public List<object[]> signatureMoves;
        public List<object[]> leagues;
        public List<object[]> contractsBonus;
        public List<object[]> contracts;
        public List<object[]> fameUps;
        public List<object[]> matchEvents;
        public List<List<int>> matchTime;
        public int maxEnergy;
        public int secondsToNewEnergy;
        public int matchEnergyCost;
        public int matchSuperPercentage;

        /// <summary>
        /// The lists start empty so SaveInCache can Add rows without null checks.
        /// boosterGradeValues is left null until it is assigned.
        /// </summary>
        public Data() : base(fileName)
        {
            structures = new List<object[]>();
            boosters = new List<object[]>();
            signatureMoves = new List<object[]>();
            leagues = new List<object[]>();
            contractsBonus = new List<object[]>();
            contracts = new List<object[]>();
            fameUps = new List<object[]>();
            matchEvents = new List<object[]>();
            matchTime = new List<List<int>>();
        }

        /// <summary>
        /// LoadFromCache treats a null result as no cache being present.
        /// </summary>
        public static Data Load()
        {
            return (Data)new Data().ReadXML();
        }
    }

    void LoadFromCache()
    {
        Data data = Data.Load();

        // With no cache, every property keeps its earlier value. That value is null if nothing was
        // downloaded yet.
        if (data == null)
            return;

        // These collections are rebuilt from scratch. Properties that are only filled by downloads
        // (guild, speed-up, social training, ad and friend-match values) are left untouched here.
        AvailableStructures = new List<Structure>();
        Boosters = new List<Booster>();
        SignatureMoves = new List<SignatureMove>();
        Leagues = new List<League>();
        ContractsBonus = new List<ContractBonus>();
        Contracts = new List<Contract>();
        FameUps = new List<FameUp>();
        MatchEvents = new Dictionary<int, MatchEvent>();

        foreach (var structure in data.structures)
        {
            AvailableStructures.Add(new Structure(structure));
        }

        for (int i = 0; i < 4; i++)
        {
            Talent talent = (Talent)i;
            Boosters.Add(new Booster(talent, BoosterType.C));
            Boosters.Add(new Booster(talent, BoosterType.B));
            Boosters.Add(new Booster(talent, BoosterType.A));
            Boosters.Add(new Booster(talent, BoosterType.S));
        }

        BoosterGradeValues = data.boosterGradeValues;

        data.signatureMoves.ForEach(s => SignatureMoves.Add(new SignatureMove(s)));
        data.leagues.ForEach(l => Leagues.Add(new League(l)));
        data.contractsBonus.ForEach(c => ContractsBonus.Add(new ContractBonus(c)));
        data.contracts.ForEach(c => Contracts.Add(new Contract(c)));
        data.fameUps.ForEach(f => FameUps.Add(new FameUp(f)));
        // This must run after the creation loop above, because GetBooster is dereferenced without
        // a check. Each row must hold boxed ints for talent, type and amount. For example, a row
        // {2, 1, 3} calls Increase(3, true) on the booster for talent 2, type 1.
        data.boosters.ForEach(b => GetBooster((Talent)(int)b[0], (BoosterType)(int)b[1]).Increase((int)b[2], true));

        MaxEnergy = data.maxEnergy;
        SecondsToNewEnergy = data.secondsToNewEnergy;
        MatchEnergyCost = data.matchEnergyCost;
        MatchSuperPercentage = data.matchSuperPercentage;

        foreach (var ev in data.matchEvents)
        {
            MatchEvent e = new MatchEvent(ev);
            // Dictionary.Add throws if two cached events share an ID.
            MatchEvents.Add(e.ID, e);
        }

        // Each list is keyed by its own length. For example, {30, 60, 90} becomes key 3. Two lists
        // of equal length would make ToDictionary throw.
        MatchTime = data.matchTime.ToDictionary(t => t.Count, t => t);
    }


    /// <summary>
    /// Speed-ups, guild data, social trainings and the guild, ad and friend-match values are not
    /// written here, so after a restart they come only from a new download or the defaults in
    /// LoadFromCache.
    /// </summary>
    void SaveInCache()
    {
        // A fresh Data is filled from the current static properties and then written as a whole.
        Data data = new Data();
        foreach (var structure in AvailableStructures)
        {
            data.structures.Add(structure.Data);
        }

        Boosters.ForEach(b => data.boosters.Add(b.Data));
        data.boosterGradeValues = BoosterGradeValues;

        SignatureMoves.ForEach(s => data.signatureMoves.Add(s.Data));
        Leagues.ForEach(l => data.leagues.Add(l.Data));
        ContractsBonus.ForEach(c => data.contractsBonus.Add(c.Data));
        Contracts.ForEach(c => data.contracts.Add(c.Data));
        FameUps.ForEach(f => data.fameUps.Add(f.Data));

        data.maxEnergy = MaxEnergy;
        data.secondsToNewEnergy = SecondsToNewEnergy;
        data.matchEnergyCost = MatchEnergyCost;
        data.matchSuperPercentage = MatchSuperPercentage;

        foreach (var matchEvent in MatchEvents)
        {
            data.matchEvents.Add(matchEvent.Value.Data);
        }

        // Only the lists are stored. Their keys are recovered from list length on load.
        foreach (var time in MatchTime)
        {
            data.matchTime.Add(time.Value);
        }

        data.Save();
    }

    #endregion Cache

    #region Properties

    private static ParametersData instance;

    /// <summary>
    /// Falls back to a scene search when Awake has not run yet or OnDestroy cleared the field. The
    /// static getters below need a ParametersData in the scene.
    /// </summary>
    private static ParametersData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (ParametersData)FindObjectOfType(typeof(ParametersData));
            }
            return instance;
        }
    }

    /// <summary>
    /// Inspector-set values on the scene object, exposed statically through Instance rather than
    /// loaded from cache or downloads.
    /// </summary>
    public int levelToMarketingCenter;
    public static int LevelToMarketingCenter
    {
        get { return Instance.levelToMarketingCenter; }
    }

    public int levelToGuildCenter;
    public static int LevelToGuildCenter
    {
        get { return Instance.levelToGuildCenter; }
    }

    /// <summary>
    /// 150 unless overridden in the Inspector.
    /// </summary>
    public int guildMatchTime = 150;
    public static int GuildMatchTime
    {
        get { return Instance.guildMatchTime; }
    }

    /// <summary>
    /// Shared game-wide state. Setters are private, so only the cache load, the download handlers
    /// and the tutorial setup change them.
    /// </summary>
    public static List<Structure> AvailableStructures { get; private set; }
    public static List<Booster> Boosters { get; private set; }
    public static int[] BoosterGradeValues { get; private set; }
    public static List<SignatureMove> SignatureMoves { get; private set; }
    public static List<Contract> Contracts { get; private set; }
    public static List<ContractBonus> ContractsBonus { get; private set; }
    public static List<League> Leagues { get; private set; }
    public static List<FameUp> FameUps { get; private set; }
    public static int MaxEnergy { get; private set; }
    public static int SecondsToNewEnergy { get; private set; }
    public static Dictionary<int, MatchEvent> MatchEvents { get; private set; }
    public static int MatchEnergyCost { get; private set; }
    public static int MatchSuperPercentage { get; private set; }
    public static Dictionary<int, List<int>> MatchTime { get; private set; }
    public static List<GuildMission> GuildMissions { get; private set; }
    public static List<GuildLevelReward> GuildLevelRewards { get; private set; }
    public static List<SocialTraining> SocialTrainings { get; private set; }
    public static List<SpeedUp> SpeedUps { get; private set; }
    public static int CreateGuildSC { get; private set; }
    public static int VideoAdSCReward { get; private set; }      
    public static int VideoAdHCReward { get; private set; }
    public static int FriendMatchDivider { get; private set; }

    #endregion Properties

    void Awake()
    {
        // Set first so the static getters work at once without a scene search.
        instance = this;

        DataManager.OnLoadData += LoadFromCache;
        DataManager.OnSaveData += SaveInCache;

        // Each handler replaces the whole collection reference. Callers holding the old list keep
        // seeing the old contents.
        DataManager.OnAvailableStructuresDownloaded += delegate (List<Structure> list) { AvailableStructures = list; };
        DataManager.OnBoostersDownloaded += delegate (List<Booster> list) { Boosters = list; };
        DataManager.OnSignatureMovesDownloaded += delegate (List<SignatureMove> list) { SignatureMoves = list; };
        DataManager.OnContractsBonusDownloaded += delegate (List<ContractBonus> list) { ContractsBonus = list; };
        DataManager.OnContractsDownloaded += delegate (List<Contract> list) { Contracts = list; };
        DataManager.OnLeaguesDownloaded += delegate (List<League> list) { Leagues = list; };
        DataManager.OnFameUpsDownloaded += delegate (List<FameUp> list) { FameUps = list; };
        // ToDictionary throws if the downloaded events repeat an ID.
        DataManager.OnMatchEventsDownloaded += delegate (List<MatchEvent> list) { MatchEvents = list.ToDictionary(m => m.ID, m => m); };

        // One download sets many scalar values together. SpeedUps and the guild, ad and
        // friend-match values are set only here.
        DataManager.OnGenericParametersDownloaded += delegate (DataManager.GenericParameters parameters)
        {
            BoosterGradeValues = parameters.boosterGradeValues;
            SecondsToNewEnergy = parameters.secondsToNewEnergy;
            MaxEnergy = parameters.maxEnergy;
            MatchEnergyCost = parameters.matchEnergy;
            MatchSuperPercentage = parameters.superPercentage;
            MatchTime = parameters.matchTime;
            SpeedUps = parameters.speedUps;
            CreateGuildSC = parameters.createGuildPrice;
            VideoAdSCReward = parameters.videoAdSCReward;
            VideoAdHCReward = parameters.videoAdHCReward;
            FriendMatchDivider = parameters.friendMatchDivider;
        };

        DataManager.OnGuildMissionDownloaded += delegate (List<GuildMission> list) { GuildMissions = list; };
        DataManager.OnGuildLevelRewardDownloaded += delegate (List<GuildLevelReward> list) { GuildLevelRewards = list; };
        DataManager.OnSocialTrainingsDownloaded += delegate (List<SocialTraining> list) { SocialTrainings = list; };
    }

    void OnDestroy()
    {
        // Clearing the field makes the next Instance access search the scene again.
        instance = null;
    }

    public static List<Structure> AvailableStructuresByType(StructureSlotType type)
    {
        // Linear scan. It returns an empty list when nothing matches.
        return AvailableStructures.FindAll(s => s.SlotType == type);
    }

    public static Structure AvailableStructureByID(int id)
    {
        // Returns null when no structure has the ID.
        return AvailableStructures.Find(s => s.ID == id);
    }

    public static Booster GetBooster(Talent talent, BoosterType type)
    {
        // First booster matching both talent and type, or null. After a cache load there is one
        // per pair.
        return Boosters.FindAll(b => b.Talent == talent).Find(b => b.Type == type);
    }

    public static SignatureMove GetSignatureMoveByID(int id)
    {
        return SignatureMoves.Find(s => s.ID == id);
    }

    public static List<Booster> GetBoosters(Talent talent)
    {
        // Every booster for the talent, in list order. After a cache load that order is C, B, A,
        // S.
        return Boosters.FindAll(b => b.Talent == talent).FindAll(b => b.Talent == talent);
    }

    public static League GetLeagueByID(int id)
    {
        return Leagues.Find(l => l.ID == id);
    }

    public static ContractBonus GetContractBonusByID(int id)
    {
        return ContractsBonus.Find(c => c.ID == id);
    }

    /// <summary>
    /// Picks the first entry whose WaitTime is at or below waitTime, so the result depends on list
    /// order. For example, with WaitTimes ordered 3600, 600, 0, a waitTime of 1000 returns the 600
    /// entry.
    /// </summary>
    public static SpeedUp GetSpeedUp(int waitTime)
    {
        // A negative wait is logged and yields null instead of a lookup.
        if (waitTime < 0)
        {
            Debug.LogError("WaitTime nao pode ser negativo!");
            return null;
        }

        return SpeedUps.Find(s => waitTime >= s.WaitTime);
    }

    public static SocialTraining GetSocialTraining(int index)
    {
        // Looks up by the Index field rather than by list position.
        return SocialTrainings.Find(s => s.Index == index);
    }

    #region Match Tutorial 1 Data

    public static void GenerateTutorial1Data()
    {
        // Uses whatever parameters are already loaded. Unlike tutorial 2, no data is changed here.
        MatchData.NewTutorialMatch();
    }

    #endregion Match Tutorial 1 Data

    #region Match Tutorial 2 Data

    public static void GenerateTutorial2Data()
    {
        // Discards the loaded match events. A SaveInCache that runs after this writes only these
        // four to the cache.
        MatchEvents = new Dictionary<int, MatchEvent>();

        // Each event takes an ID, prompt text, field area, two talents and two move names. The IDs
        // are not sequential, so lookups must go through the dictionary key.
        MatchEvent id9 = new MatchEvent(9, "Your opponent is the box, be careful!", MatchEventArea.PlayerGoal, Talent.Defense, Talent.Technique, "Shoulder Charge", "Steal the Ball");
        MatchEvents.Add(id9.ID, id9);

        MatchEvent id18 = new MatchEvent(18, "Start your attack in the midfield!", MatchEventArea.Neutral, Talent.Attack, Talent.Defense, "Kick Foward", "Short Pass");
        MatchEvents.Add(id18.ID, id18);

        MatchEvent id13 = new MatchEvent(13, "You are under pressure, recover the ball", MatchEventArea.PlayerMid, Talent.Technique, Talent.Attack, "Steal the Ball", "Tackle");
        MatchEvents.Add(id13.ID, id13);

        MatchEvent id28 = new MatchEvent(28, "Foul!", MatchEventArea.RivalMid, Talent.Speed, Talent.Defense, "Quick Pass", "Long Pass");
        MatchEvents.Add(id28.ID, id28);

        // Runs only after the four tutorial events are in MatchEvents.
        MatchData.NewTutorialMatch();
    }

    #endregion Match Tutorial 2 Data
}

/*
 * Keeps the state of a single current match behind static members, so UI code can start matches,
 * forward player choices and read scores without holding a reference. A MatchController (online,
 * offline or tutorial) is created for each new match, and the getters below read through it.
 * Controller callbacks such as StartMatchSuccess, EventStarted, EventFinished and MatchFinished
 * raise the static events and collect analytics choices. An unfinished offline match is written to
 * an XML cache when DataManager saves and is rebuilt on Awake, while a restored online match
 * arrives through DataManager.OnMatchRestored.
 */
using UnityEngine;
using GameData;
using System.Collections;
using System.Collections.Generic;
using P31UnityExtensions.DesignPatterns;


public class MatchData:MonoBehaviour
{
	private static MatchData instance;
	
	/// <summary>
	/// Falls back to searching the scene when Awake has not yet set the field. If none is found it
	/// logs a message and returns null.
	/// </summary>
	private static MatchData Instance{
		get
		{
			if (instance == null)
    			instance = (MatchData) FindObjectOfType(typeof(MatchData));
			if (instance == null)
				Debug.Log("MatchData not loaded");
			return instance;
		}
	}
	
	/// <summary>
	/// Replaced by each New*Match call and set to null by NewMatchError. The getters below
	/// dereference it directly, so they throw when no match exists; only MatchRestored checks for
	/// null.
	/// </summary>
	private static MatchController controller;
	/// <summary>
	/// Set by SelectAction and consumed by EventFinished, which records it once for the event it
	/// was used in.
	/// </summary>
	private GameData.Booster currentUsedBooster = null;

	public static MatchController GetController()
	{
		return controller;
	}
	
	public static string FriendIDToMatch {get; set;}
	public static int FriendFameToMatch {get; set;}

	public static bool MatchRestored
	{
		get
		{
			return controller!=null && controller.MatchRestored;
		}
	}
	
	
	//----------------------------------------------------//
	//---------------------GET PROPERTIES-----------------//
	//----------------------------------------------------//
	
	public static int TotalEvents{
		get{
			return controller.TotalEvents;
		}
	}
	
	public static int EventCount{
		get{
			return controller.EventCount;
		}
	}
	
	public static string RivalName{
		get{
			return controller.RivalName;
		}
	}
	
	public static GameData.TalentPoints RivalTalentPoints{
		get{
			return controller.RivalTalentPoints;
		}
		set{
			controller.RivalTalentPoints = value;
		}
	}

	public static GameData.MatchEvent MatchEvent{
		get{
			// Looks up the controller's current event ID in the shared event table, so the result
			// follows the controller's progress through the match.
			return ParametersData.MatchEvents[controller.EventID];
		}
	}
	
	public static int PlayerGoals{
		get{
			return controller.PlayerGoals;
		}
	}
	
	public static int OwnPlayerGoals{
		get{
			return controller.OwnPlayerGoals;
		}
	}
	
	public static int RivalGoals{
		get{
			return controller.RivalGoals;			
		}
	}
	
	public static List<GameData.SignatureMove> SignatureMoves{
		get{
			return controller.SignatureMoves;
		}
	}
	
	public static int XPGained {
		get {
			return controller.XpGained;
		}
	}
	
	public static int CurrencyGained {
		get {
			return controller.CurrencyGained;
		}
	}
	
	public static int WinCount {
		get {
			return controller.WinCount;
		}
	}
	
	public static int SuperWinCount {
		get {
			return controller.SuperWinCount;
		}
	}

	// Save in cache
	public static ulong MatchesPlayed { get; private set; }


	/// <summary>
	/// Counts finished matches since login or the last cache save, and both of those reset it to
	/// zero.
	/// </summary>
	public static int MatchsPerSession {get; private set; }
	
	/// <summary>
	/// Analytics log for the current match, keyed per event number. It is rebuilt with the contract
	/// ID when a non-tutorial match starts and is sent in MatchFinished.
	/// </summary>
	private static Dictionary<string, object> matchChoices = new Dictionary<string, object>();
	private static int eventNumber = 0;

	//----------------------------------------------------//
	//---------------------EVENTS-------------------------//
	//----------------------------------------------------//
	
	public static event System.Action OnNewMatchSuccess;
	public static event System.Action OnStartMatchSuccess;
	public static event System.Action OnNewMatchError;
	public static event System.Action<string> OnStartMatchError;
	public static event System.Action<GameData.MatchEvent, bool /*firstEvent*/> OnEventStarted;
	public static event System.Action<GameData.MatchEvent, GameData.MatchEvent.Option, MatchEventResult /*result*/, bool /*goal*/> OnEventFinished;
	public static event System.Action<GameData.MatchEvent, MatchResult, int /*player goals*/, int /*rival goals*/> OnMatchFinished;

	// Second parameter is the talent; third is the booster
	public static event System.Action<GameData.MatchEvent, Talent, GameData.Booster> OnActionSelected;

	void Awake()
	{
		// The instance is set before the cache load, so Instance does not need a scene search
		// during startup.
		instance = this;
		LoadFromCache();
		
		DataManager.OnSaveData += SaveInCache;
		SessionManager.OnLogged += OnLogged;
		// A restored online match gets a fresh online controller and is treated as a random match,
		// which makes StartMatch show the server wait.
		DataManager.OnMatchRestored += delegate(MatchState state) {
			controller = new OnlineMatchController();
			controller.RestoreMatch(state);
			UIGameData.MatchType = MatchType.RandomMatch;
		};
	}
	
	void OnDestroy()
	{
		instance = null;
	}

	//----------------------------------------------------//
	//---------------------MATCH CREATION-----------------//
	//----------------------------------------------------//
	
	public static void NewOnlineMatch()
	{
		controller = new OnlineMatchController();
		controller.NewMatch();
	}



	public static void NewFriendMatch()
	{
		Debug.Log("Function: NewFriendMatch. " + FriendIDToMatch);
		controller = new OnlineMatchController();
		print (controller.XpGained);
		controller.NewMatch(FriendIDToMatch);
	}
	
	public static void NewOfflineMatch(string rivalName, GameData.TalentPoints rivalTalentPoints)
	{
		controller =new OfflineMatchController(rivalName, rivalTalentPoints);
		controller.NewMatch();
	}
	
	public static void NewTutorialMatch()
	{
		controller = new TutorialMatchController();
		controller.StartTutorialMatch();
	}

	public static void StartRestoredMatch()
	{
		controller.StartRestoredMatch();
	}

	public static void StartMatch(List<GameData.SignatureMove> signatureMoves)
	{
		controller.StartMatch(signatureMoves);
		// Only random matches wait on a server reply. StartMatchSuccess or StartMatchError ends
		// the wait.
		if(UIGameData.MatchType == MatchType.RandomMatch)
			WaitForServerCoroutine();
	}

	//----------------------------------------------------//
	//---------------------SELECT ACTION------------------//
	//----------------------------------------------------//

	public static void SelectAction(Talent talent, GameData.Booster booster)
	{
		controller.SelectAction(talent, booster);
		if(OnActionSelected != null)
			OnActionSelected(MatchEvent, talent, booster);

		// Stored after the controller call and the event, so EventFinished can log the booster for
		// this event.
		Instance.currentUsedBooster = booster;
	}
	
	//----------------------------------------------------//
	//---------------------WAIT SERVER -------------------//
	//----------------------------------------------------//
	
	public static bool waitingServerResponse = false;
	
	//Coroutine Logic
	IEnumerator WaitServerResponse(){
		waitingServerResponse = true;
		yield return new WaitForSeconds(1);
		UIMatchManager.BlockUICamera(true);
		WaitingServerPopupProxy.Instance.WaitingServerPopup.ShowLoading(Localization.Localize("waitingServerPopupWaiting"));
		waitingServerResponse = false;	
	}

	public static void WaitForServerCoroutine(){
		// Started by name so that StopWaitForServerCoroutine can stop it by the same name, because
		// Unity stops string-started coroutines only by their name.
		Instance.StartCoroutine("WaitServerResponse");
	}
	
	public static void StopWaitForServerCoroutine(){
		Instance.StopCoroutine("WaitServerResponse");
		// The popup is hidden and the camera unblocked even when the coroutine never reached
		// showing them.
		WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
		UIMatchManager.BlockUICamera(false);
	}
	
	//----------------------------------------------------//
	//---------------------MATCH METHOD-------------------//
	//----------------------------------------------------//
	
	public static void NewMatchSuccess()
	{
		if(OnNewMatchSuccess != null)
			OnNewMatchSuccess();
	}
	
	public static void NewMatchError()
	{
		// Dropping the controller makes MatchRestored false. Other getters will throw until a new
		// match is created.
		controller = null;
		if(OnNewMatchError != null)
			OnNewMatchError();	
	}

	public static void StartMatchSuccess()
	{
		// Energy is paid only once the start is confirmed, so failed starts cost nothing.
		PlayerData.ConsumeEnergy(ParametersData.MatchEnergyCost);
		StopWaitForServerCoroutine();
		if(OnStartMatchSuccess != null)
			OnStartMatchSuccess();
		
		// Tutorial matches skip analytics and keep the previous choice log and event counter.
		if(UIGameData.MatchType == MatchType.TutorialMatch)
			return;

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("PlayerID", SessionManager.PlayerID);
		AnalyticsManager.StartedMatch(parameters);
		
		matchChoices = new Dictionary<string, object>();
		eventNumber = 0;
		matchChoices.Add("ContractID", PlayerData.ActiveContract.ID);
	}
	
	public static void StartMatchError(string error)
	{
		StopWaitForServerCoroutine();
		if(OnStartMatchError != null)
			OnStartMatchError(error);
	}
	
	public static void MatchFinished(MatchResult result)
	{
		// Counted before listeners run, so handlers see the new total. The value is persisted
		// through Data.matchesPlayed.
		MatchesPlayed ++;

		// Listeners run before signature moves are cleared, so they can still read this match's
		// assignments.
		if(OnMatchFinished != null)
			OnMatchFinished(MatchEvent, result, PlayerGoals, RivalGoals);

		// Clears the signature moves attached to every event's options, so the next match starts
		// without them.
		foreach(GameData.MatchEvent ev in ParametersData.MatchEvents.Values)
		{
			ev.OptionA.SignatureMove = null;
			ev.OptionB.SignatureMove = null;
		}
		
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("PlayerID", SessionManager.PlayerID);
		AnalyticsManager.FinishedMatch(parameters);
		
		AnalyticsManager.MatchChoices(matchChoices);
		
		MatchsPerSession ++;

		if(result == MatchResult.Win)
			UIGameData.Victories++;
		else if(result == MatchResult.Lose)
			UIGameData.Defeats++;
	}
	
	public static void EventStarted(bool firstEvent)
	{
		// Boosters attached to event options last for one event only, so every option is cleared
		// before listeners see the new event.
		foreach(GameData.MatchEvent ev in ParametersData.MatchEvents.Values)
		{
			ev.OptionA.Booster = null;
			ev.OptionB.Booster = null;
		}
		
		if(OnEventStarted != null)
			OnEventStarted(MatchEvent, firstEvent);
	}
	
	public static void EventFinished(GameData.MatchEvent matchEvent, MatchEventResult result, bool goal)
	{	
		if(OnEventFinished != null)
		{
			OnEventFinished(matchEvent, controller.LastOptionChoosed, result, goal);
		}
		
		if(instance.currentUsedBooster != null)
		{
			// Uses the event number before it is incremented below, so the booster entry pairs
			// with the same event's result key. For the first event this gives "Used Booster0" and
			// "Choice Result0".
			matchChoices.Add("Used Booster" + eventNumber, Instance.currentUsedBooster.QualitiesToString());
			Instance.currentUsedBooster = null;
		}
		
		// Dictionary.Add throws on a repeated key. The post-increment keeps keys unique until
		// StartMatchSuccess resets the counter to zero.
		matchChoices.Add("Choice Result" + eventNumber++, result.ToString());
	}
	
	public static bool CanNewMatch()
	{
		// Equality is enough. For example, energy 5 with a cost of 5 allows a match.
		return PlayerData.Energy >= ParametersData.MatchEnergyCost;
	}

	//----------------------------------------------------//
	//---------------------SAVE CACHE---------------------//
	//----------------------------------------------------//

	public class MatchState
	{
		public string rivalName;
		public GameData.TalentPoints rivalTalentPoints;
		public PlayerData.AvatarData rivalAvatar;
		public int eventCount;
		public int playerGoals;
		public int ownPlayerGoals;
		public int rivalGoals;
		public int totalEvents;
		public int superWinCount;
		public int winCount;
		public int eventID;
		public List<int> signatureMoves;

		public MatchState()
		{
		}

		public MatchState(string rivalName, GameData.TalentPoints rivalTalentPoints, PlayerData.AvatarData rivalAvatar, int eventCount, int playerGoals, int ownPlayerGoals, int rivalGoals, int totalEvents, int eventID, List<GameData.SignatureMove> signatureMoves)
		{
			this.rivalName = rivalName;
			this.rivalTalentPoints = rivalTalentPoints;
			this.rivalAvatar = rivalAvatar;
			this.eventCount = eventCount;
			this.playerGoals = playerGoals;
			this.ownPlayerGoals = ownPlayerGoals;
			this.rivalGoals = rivalGoals;
			this.totalEvents = totalEvents;
			this.eventID = eventID;
			this.signatureMoves = new List<int>();
			// Only the IDs of the signature moves are kept. A null list throws here.
			signatureMoves.ForEach(delegate(GameData.SignatureMove s) {
				this.signatureMoves.Add(s.ID);
			});
		}

		/// <summary>
		/// Reads fields in the exact order the Data property writes them. Hair, beard and uniform
		/// are unboxed as uint, so the stored values must be boxed uints or the cast throws
		/// InvalidCastException.
		/// </summary>
		public MatchState(object[] data)
		{
			uint count=0;
			rivalName = (string) data[count++];
			rivalTalentPoints = new GameData.TalentPoints((object[]) data[count++]);
			rivalAvatar = new PlayerData.AvatarData();
			rivalAvatar.hair = (int)(uint) data[count++];
			// Only a stored 1 means a beard. Any other value reads as none.
			rivalAvatar.beard = (uint) data[count++] == 1;
			rivalAvatar.uniform = (int)(uint) data[count++];
			// Colors are stored as hex strings and converted back here.
			rivalAvatar.hairColor1 = SolriMex.HexToColor((string) data[count++]);
			rivalAvatar.hairColor2 = SolriMex.HexToColor((string) data[count++]);
			rivalAvatar.uniformColor1 = SolriMex.HexToColor((string) data[count++]);
			rivalAvatar.uniformColor2 = SolriMex.HexToColor((string) data[count++]);
			rivalAvatar.uniformColor3 = SolriMex.HexToColor((string) data[count++]);
			rivalAvatar.skinColor = SolriMex.HexToColor((string) data[count++]);
			eventCount = (int) data[count++];
			playerGoals = (int) data[count++];
			ownPlayerGoals = (int) data[count++];
			rivalGoals = (int) data[count++];
			totalEvents = (int) data[count++];
			eventID = (int) data[count++];
			signatureMoves = new List<int>();
			object[] signatureMovesData = (object[])data[count++];
			for (int i = 0; i < signatureMovesData.Length; i++) {
				signatureMoves.Add((int)signatureMovesData[i]);
			}
		}


		public object[] Data
		{
			get
			{
				// The 18 slots hold the name, talent data, nine avatar values, six match counters
				// and the signature move IDs as a nested array.
				object[] data = new object[18];
				uint count = 0;
				data[count++] = rivalName;
				data[count++] = rivalTalentPoints.Data;
				data[count++] = (uint)rivalAvatar.hair;
				data[count++] = rivalAvatar.beard ? 1u : 0u;
				data[count++] = (uint)rivalAvatar.uniform;
				data[count++] = rivalAvatar.hairColor1.ToHex();
				data[count++] = rivalAvatar.hairColor2.ToHex();
				data[count++] = rivalAvatar.uniformColor1.ToHex();
				data[count++] = rivalAvatar.uniformColor2.ToHex();
				data[count++] = rivalAvatar.uniformColor3.ToHex();
				data[count++] = rivalAvatar.skinColor.ToHex();
				data[count++] = eventCount;
				data[count++] = playerGoals;
				data[count++] = ownPlayerGoals;
				data[count++] = rivalGoals;
				data[count++] = totalEvents;
				data[count++] = eventID;
				object[] signatureMovesData = new object[signatureMoves.Count];
				for(int i=0;i<signatureMoves.Count;i++)
					signatureMovesData[i] = signatureMoves[i];
				data[count++] = signatureMovesData;
				return data;
			}
		}

	}

	/// <summary>
	/// XML-persisted cache. It holds a serialized MatchState, null when there is none to resume,
	/// and the lifetime match count.
	/// </summary>
	public class Data : PersistentData
	{
		public object[] matchState;
		public ulong matchesPlayed;

		private static string fileName = "MatchData.xml";
		
		public Data() : base(fileName)
		{
		}
		
		public static Data Load()
		{
			// LoadFromCache treats a null result as "no cache".
			return (Data)new Data().ReadXML();
		}
	}


	// Save and Load Match State

	private static void SaveInCache()
	{
		Data saveData = new Data();

		// Only offline matches are cached, and only while in progress or restored. Otherwise
		// matchState stays null, which clears any earlier snapshot on save.
		if(controller != null && controller is OfflineMatchController)
		{
			if(controller.DuringMatch || controller.MatchRestored)
				saveData.matchState = new MatchState(RivalName, RivalTalentPoints, GetController().GetRivalBaseAvatar(), EventCount, PlayerGoals, OwnPlayerGoals, RivalGoals, TotalEvents, MatchEvent.ID, SignatureMoves).Data;
		}
		saveData.matchesPlayed = MatchesPlayed;
		saveData.Save();

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("MatchsPerSession",MatchsPerSession);		
		AnalyticsManager.MatchesDoneInSession(parameters);
		// Each save reports the session's match count to analytics and then starts a new count.
		MatchsPerSession = 0;
	}

	private static void OnLogged(SessionManager.LoginData loginData)
	{
		MatchsPerSession = 0;
	}

		
	private static void LoadFromCache()
	{
		Data saveData = Data.Load();
		if (saveData == null)
			return;

		if(saveData.matchState != null){
			// A cached snapshot always restores as an offline match, matching what SaveInCache
			// writes.
			controller = new OfflineMatchController();
			controller.RestoreMatch(new MatchState(saveData.matchState));
			UIGameData.MatchType = MatchType.OfflineMatch;
		}
		MatchesPlayed = saveData.matchesPlayed;
		
	}

}

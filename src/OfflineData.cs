/*
 * Keeps the offline tournament state in static members shared through one scene component: cached
 * teams, cups and the index of the current cup. Awake loads the cache from an XML file and
 * subscribes to server downloads, which replace the cups and add any teams not cached yet.
 * SaveInCache writes everything back when DataManager asks for a save. Winning offline matches
 * counts victories on the current cup; once the cup is cleared, the index moves to the next cup
 * and OnCupVictory is raised.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using System;
using System.IO;

using UnityEngine;

public class OfflineData : MonoBehaviour
{
	#region inner classes
	/// <summary>
	/// The XML-serialised form holds teams and cups as raw object arrays, in the slot layout their
	/// constructors read, plus the cup index.
	/// </summary>
	public class Data : PersistentData
	{
		#region constructor

		public Data() : base(fileName)
		{
			teams = new List<object[]>();
			cups = new List<object[]>();
		}

		#endregion

		#region properties

		// Saved data
		public List<object[]> teams;
		public List<object[]> cups;
		public int currentCupIndex;

		#endregion

		#region public methods

		/// <summary>
		/// ReadXML runs on a fresh instance and its result is cast back. LoadFromCache treats a
		/// null result as no cache.
		/// </summary>
		public static OfflineData.Data Load()
		{
			return (OfflineData.Data)((new OfflineData.Data()).ReadXML());
		}
		#endregion
	}
	#endregion

	#region private fields / properties
	private static OfflineData instance;

	private static string fileName = "OfflineData.xml";

	private static int currentCupIndex;

	// The download handlers Awake adds, kept so OnDestroy can remove them.
	private Action<List<string>> onTeamNamesDownloaded;
	private Action<List<GameData.OfflineTeam>> onOfflineTeamsDownloaded;
	private Action<List<GameData.OfflineCup>> onOfflineCupsDownloaded;

	#endregion

	#region internal events
	public static event Action<GameData.OfflineCup> OnCupVictory;

	#endregion
	#region properties

	public static OfflineData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (OfflineData)FindObjectOfType(typeof(OfflineData));
			}

			if (instance == null)
			{
				UnityEngine.Debug.LogError("OfflineData not loaded");
			}

			return instance;
		}
	}

	public static List<GameData.OfflineCup> Cups { get; private set; }
	public static List<GameData.OfflineCup> AvailableCups {
		get
		{
			var retValue = new List<GameData.OfflineCup>();
			// Cups up to and including the current one are available: with currentCupIndex 1 and
			// three cups, cups 0 and 1 are returned. The Count check stops at the last cup once
			// every cup is won.
			for (int i = 0; i <= currentCupIndex && i < Cups.Count; i++)
			{
				retValue.Add(Cups[i]);
			}
			return retValue;
		}
	}
	public static List<GameData.OfflineTeam> Teams { get; private set; }
	public static GameData.OfflineCup CurrentCup
	{
		get
		{
			// Past the last cup the tournament is over, so null is returned.
			if (currentCupIndex >= Cups.Count)
			{
				//Tournament end
				return null;
			}
			return Cups[currentCupIndex];
		}
	}

	#endregion

	#region unity methods
	private void Awake()
	{
		instance = this;
		currentCupIndex = 0;
		DataManager.OnSaveData += SaveInCache;
		MatchData.OnMatchFinished += OnMatchFinished;

		//Be sure that we get teams multi-language name ALWAYS translated to local device language.
		List<GameData.OfflineTeam> serverTeams = null;
		List<string> serverTeamNames = null;
		DataManager.OnTeamNamesDownloaded += onTeamNamesDownloaded = delegate(List<string> list) {
			serverTeamNames = list;
			if (serverTeams != null)
				SortTeamNames(serverTeams, serverTeamNames);
		};
		DataManager.OnOfflineTeamsDownloaded += onOfflineTeamsDownloaded = delegate(List<GameData.OfflineTeam> list) {
			serverTeams = list;
			if (serverTeamNames != null)
				SortTeamNames(serverTeams, serverTeamNames);
		};
		// Be sure that we always have the latest tournaments version from server (update our cache quietly) 
		DataManager.OnOfflineCupsDownloaded += onOfflineCupsDownloaded = delegate(List<GameData.OfflineCup> list) {
			Cups = list;
		};
		LoadFromCache();
	}

	void OnDestroy()
	{
		instance = null;
		DataManager.OnSaveData -= SaveInCache;
		MatchData.OnMatchFinished -= OnMatchFinished;
		DataManager.OnTeamNamesDownloaded -= onTeamNamesDownloaded;
		DataManager.OnOfflineTeamsDownloaded -= onOfflineTeamsDownloaded;
		DataManager.OnOfflineCupsDownloaded -= onOfflineCupsDownloaded;
	}
	#endregion

	#region private methods
	void SortTeamNames(List<GameData.OfflineTeam> serverTeams, List<string> serverTeamNames)
	{
		// Counts decide the work: fewer server teams than cached ones are ignored, and equal
		// counts mean every team is already cached.
		if(Teams != null)
		{
			if (serverTeams.Count < Teams.Count)
			{
				//Not enough data from server, skipping...
				return;
			}
			if (serverTeams.Count == Teams.Count)
			{
				//Already sorted
				return;
			}
		}

		List<GameData.OfflineTeam> missingTeams = new List<GameData.OfflineTeam>();
		List<string> missingNames = new List<string>();
		//Check mismatches: This must be executed when we don't get all data...
		if (Teams == null)
		{
			//first time caching teams
			missingTeams = serverTeams;
			missingNames = serverTeamNames;
		}
		else 
		{
			// Teams are matched by ID and names by exact text, so only server entries absent from
			// the cache are handed out below.
			foreach (var serverTeam in serverTeams)
			{
				if (Teams.Find(cachedTeam => cachedTeam.ID == serverTeam.ID) == null)
				{
					missingTeams.Add(serverTeam);
				}
			}
			foreach (var serverTeamName in serverTeamNames)
			{
				if (Teams.Find(cachedTeam => cachedTeam.Name.Equals(serverTeamName)) == null)
				{
					missingNames.Add(serverTeamName);
				}
			}
		}

		//Fake random data
		foreach (var team in missingTeams)
		{
			//Be sure found team name is not re-used
			int teamRandIndex = UnityEngine.Random.Range(0, missingNames.Count);
			team.Name = missingNames[teamRandIndex];
			missingNames.RemoveAt(teamRandIndex);
		}

		if (Teams != null)
			Teams.AddRange(missingTeams);
		else
			Teams = missingTeams;

		UnityEngine.Debug.Log("Cached teams updated!");
	}

	void OnMatchFinished(GameData.MatchEvent lastEvent, MatchResult result, int playerGoals, int rivalGoals)
	{
		if (UIGameData.MatchType != MatchType.OfflineMatch)
		{
			return;
		}
		if (result != MatchResult.Win)
		{
			return;
		}

		GameData.OfflineCup cup = CurrentCup;
		if (cup == null)
		{
			return;
		}
		cup.Victories++;
		// The cup is cleared once its victories reach its team count, which is five for a cup read
		// from data. OnCupVictory then receives the next cup, or null after the last one.
		if (cup.Victories >= cup.Teams.Count)
		{
			currentCupIndex++;
			if (OnCupVictory != null)
			{
				OnCupVictory(CurrentCup);
			}
		}
	}

	#endregion

	#region public methods

	public void SaveInCache()
	{
		OfflineData.Data saveData = new OfflineData.Data();

		Teams.ForEach(t => saveData.teams.Add(t.Data));
		Cups.ForEach(t => saveData.cups.Add(t.Data));

		saveData.currentCupIndex = currentCupIndex;

		saveData.Save();
	}

	public void LoadFromCache()
	{
		OfflineData.Data data = OfflineData.Data.Load();

		if (data == null)
		{
			return;
		}

		Teams = new List<GameData.OfflineTeam>();
		Cups = new List<GameData.OfflineCup>();

		currentCupIndex = data.currentCupIndex;

		data.teams.ForEach(teamData => Teams.Add(new GameData.OfflineTeam(teamData, true)));
		data.cups.ForEach(cupData => Cups.Add(new GameData.OfflineCup(cupData)));
	}
	#endregion
}

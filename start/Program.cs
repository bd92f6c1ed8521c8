// The program's start: points the game at its server, loads the first scene and runs the frames.
using System;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// args[0] (or env GAME_HOST_URL): the game server, e.g. http://127.0.0.1:8080/; args[1]: seconds to
	/// run (default: until Club or Match has run 10 s); env GAME_DATA_PATH: the data folder.
	/// </summary>
	public static int Main(string[] args)
	{
		string host = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_HOST_URL");
		if (string.IsNullOrEmpty(host))
		{
			Console.Error.WriteLine("usage: Start <host url> [seconds]   (or env GAME_HOST_URL)");
			return 2;
		}
		float seconds = args.Length > 1 ? float.Parse(args[1]) : 0f;
		Console.WriteLine("[start] host " + host + ", data folder " + System.IO.Path.GetFullPath(Host.DataPath));

		SessionManager.OnLogged += delegate(SessionManager.LoginData d)
		{
			Console.WriteLine("[start] logged in (" + SessionManager.currentAttempt + "), tutorial step " + d.tutorialStep);
		};
		ClubController.OnClubInitialized += delegate
		{
			Console.WriteLine("[start] club laid out: " + ClubController.Instance.slots.Count + " slots, " + ClubData.OwnedSlotsIds.Count + " owned");
		};
		DataManager.OnAllDataLoaded += delegate { Console.WriteLine("[start] " + GameStart.DataSummary()); };
		GameStart.Boot(host);
		if (Environment.GetEnvironmentVariable("TMP_TREE") != null) { GameStart.RegisterScenes(); Application.LoadLevel("Match"); Dbg.Tree(((GameObject)Resources.Load("Prefabs/_GUI/Club/PlayerStatsPopUp")).transform, ""); return 0; }
		string scene = null;
		bool popup = false;
		float reached = -1f;
		Host.RunUntil(delegate
		{
			if (scene != Application.loadedLevelName)
			{
				scene = Application.loadedLevelName;
				Console.WriteLine("[start] scene " + scene + " reached at " + Time.time.ToString("0.0") + " s");
				if ((scene == "Club" || scene == "Match") && reached < 0f)
					reached = Time.time;
				if (scene == "Match" && Environment.GetEnvironmentVariable("TMP_TUT") != null) ParametersData.GenerateTutorial1Data();
			}
			UIMessagePopup p = UIPopupProxy.Instance != null ? UIPopupProxy.Instance.Popup : null;
			if (p != null && p.IsOpen != popup)
			{
				popup = p.IsOpen;
				if (popup)
					Console.WriteLine("[start] popup: " + p.descLabel.text);
			}
			if (scene == "Match" && Environment.GetEnvironmentVariable("TMP_SKIP") != null && Time.time - reached > 3f && UIGameData.CurrentTutorial == -1) { Console.WriteLine("TMP skip story"); UIGameData.CurrentTutorial++; UILoadingPopup.LoadClub(); reached = -1f; }
			if (scene == "Club" && Environment.GetEnvironmentVariable("TMP_CLUB") != null && reached > 0f && Time.time - reached > 3f && ClubData.BuiltStructures.Count == 0) {
				typeof(ClubController).GetProperty("ClickedSlotID").SetValue(ClubController.Instance, 1);
				Console.WriteLine("TMP build -> " + ClubController.Build(ParametersData.AvailableStructures[0]));
			}
			if (scene == "Club" && Environment.GetEnvironmentVariable("TMP_CUP") != null && reached > 0f && Time.time - reached > 6f) { Console.WriteLine("TMP cup"); Application.LoadLevel("OfflineCup"); }
			if (scene == "Match" && Environment.GetEnvironmentVariable("TMP_TAP") != null) { int f = (int)(Time.time * 30f); if (f % 30 == 0) Host.SetKey(KeyCode.Mouse0, true); if (f % 30 == 2) Host.SetKey(KeyCode.Mouse0, false); }
			if (Host.QuitRequested)
				return true;
			return seconds > 0f ? Time.time >= seconds : reached >= 0f && Time.time - reached >= 10f;
		}, 100000, 5);

		Console.WriteLine("[start] " + GameStart.DataSummary());
		Host.SendApplicationQuit();
		if (Environment.GetEnvironmentVariable("TMP_TUT") != null) Console.WriteLine("TMP controller " + MatchData.GetController() + " tutorial " + (TutorialManager.Instance ? "" + TutorialManager.Instance.GetTutorial() : "none") + " story " + UnityEngine.Object.FindObjectOfType(typeof(StorySequence)));
		Console.WriteLine("[start] stopped in scene " + Application.loadedLevelName + " at " + Time.time.ToString("0.0") + " s");
		Environment.Exit(0);
		return 0;
	}
}

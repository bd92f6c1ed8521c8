// The program's start: points the game at its server, loads the first scene and runs the frames.
using System;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// args[0] (or env GAME_HOST_URL): the game server, e.g. http://127.0.0.1:8080/; args[1]: seconds of
	/// game time to run (default: until Club or Match has run 10 s, at most 60 s without them);
	/// env GAME_DATA_PATH: the data folder.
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
		string scene = null;
		string popup = null;
		float reached = -1f;
		Host.RunUntil(delegate
		{
			if (scene != Application.loadedLevelName)
			{
				scene = Application.loadedLevelName;
				Console.WriteLine("[start] scene " + scene + " reached at " + Time.time.ToString("0.0") + " s");
				if ((scene == "Club" || scene == "Match") && reached < 0f)
					reached = Time.time;
			}
			UIMessagePopup p = UIPopupProxy.Instance != null ? UIPopupProxy.Instance.Popup : null;
			string text = p != null && p.IsOpen ? p.descLabel.text : null;
			if (text != popup && text != null)
				Console.WriteLine("[start] popup: " + text);
			popup = text;
			if (Host.QuitRequested)
				return true;
			if (seconds > 0f)
				return Time.time >= seconds;
			return reached >= 0f ? Time.time - reached >= 10f : Time.time >= 60f;
		}, 100000, 5);

		Console.WriteLine("[start] " + GameStart.DataSummary());
		Host.SendApplicationQuit();
		Console.WriteLine("[start] stopped in scene " + Application.loadedLevelName + " at " + Time.time.ToString("0.0") + " s");
		Environment.Exit(0);
		return 0;
	}
}

// Unity's part of the game: a builder per scene (the objects a saved scene holds), then the first scene.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using static SceneKit;

public static class GameStart
{
	/// <summary>The scene the player starts in: its DownloadObb loads Persistent.</summary>
	public const string FirstScene = "DownloadObb";

	public static void Boot(string hostUrl)
	{
		PlayerPrefs.SetString("HostUrl", hostUrl);
		PlayerPrefs.Save();
		RegisterScenes();
		Application.LoadLevel(FirstScene);
	}

	public static void RegisterScenes()
	{
		Host.RegisterScene(FirstScene, delegate { Wake(false, Make<DownloadObb>("DownloadObb")); });
		Host.RegisterScene("Persistent", Persistent);
		Host.RegisterScene("Login", Login);
		Host.RegisterScene("Club", Club);
		Host.RegisterScene("Match", Match);
		Host.RegisterScene("OfflineCup", OfflineCup);
	}

	static string Embedded(string file)
	{
		var asm = typeof(Server).Assembly;
		foreach (string n in asm.GetManifestResourceNames())
			if (n.EndsWith(file))
				using (var r = new StreamReader(asm.GetManifestResourceStream(n)))
					return r.ReadToEnd();
		throw new FileNotFoundException(file);
	}

	/// <summary>The objects kept for the whole run, each woken in the order the others expect.</summary>
	static void Persistent()
	{
		var constants = Make<Constants>("Constants");
		constants.configFile = new TextAsset(Embedded("Build_Config.txt"));
		var assets = Make<AssetManager>("AssetManager");
		Set(assets, "localAssetVersions", new TextAsset(""));
		var session = Make<SessionManager>("SessionManager");
		session.secondsToExpire = 1800;
		var parameters = Make<ParametersData>("ParametersData");
		parameters.levelToMarketingCenter = 3;
		parameters.levelToGuildCenter = 5;
		var references = Make<References>("References");
		var holder = ScriptableObject.CreateInstance<ReferencesHolder>();
		holder.objects = new List<ReferencesHolder.ObjectReference>();
		Set(references, "holder", holder);
		var sfx = Make<SoundFXManager>("SoundFXManager");
		sfx.audioSources = new List<AudioSource> { Make<AudioSource>("fx", sfx.transform) };
		sfx.loopedAudioSources = new List<AudioSource> { Make<AudioSource>("loop", sfx.transform) };
		var popups = Make<UIPopupProxy>("UIPopupProxy");
		popups.popup = Make<UIMessagePopup>("MessagePopup", popups.transform);
		var waiting = Make<WaitingServerPopupProxy>("WaitingServerPopupProxy");
		waiting.waitingServerPopup = Make<UIWaitingServerPopup>("WaitingServerPopup", waiting.transform);
		var splash = Make<UISplashScreen>("UISplashScreen");
		splash.individualSplashTime = 1f;
		splash.nextScene = "Login";
		GameObject logo = Child(splash.transform, "Splash");
		logo.SetActive(false);
		splash.splashScreens = new[] { logo };

		Wake(true, Make<Loom>("Loom"), constants, popups, waiting, references, sfx, Make<SoundMusicManager>("SoundMusicManager"),
			Make<PersistentObject>("PersistentObject"), Make<UILoadingPopup>("UILoadingPopup"), Make<Server>("Server"), session,
			Make<DataManager>("DataManager"), assets, Make<GameTime>("GameTime"), Make<PlayerData>("PlayerData"),
			Make<ClubData>("ClubData"), parameters, Make<MatchData>("MatchData"), Make<OfflineData>("OfflineData"),
			Make<GuildData>("GuildData"), Make<SocialData>("SocialData"), Make<GameData.LeaderboardData>("LeaderboardData"),
			Make<ShopData>("ShopData"), Make<InAppPurchase>("InAppPurchase"), Make<Store>("Store"),
			Make<SpecialOfferData>("SpecialOfferData"), Make<AchievementsData>("AchievementsData"),
			Make<ContractsManager>("ContractsManager"), Make<OptionsData>("OptionsData"), Make<GameNotification>("GameNotification"),
			Make<FacebookController>("FacebookController"), Make<LeaderboardNotifier>("LeaderboardNotifier"), splash);
	}

	static void Login()
	{
		var loginPopup = Make<UILoginPopUp2>("UILoginPopUp2");
		var config = Make<LoginModeConfig>("LoginModeConfig");
		config.uiLoginPopUp = loginPopup;
		GameObject root = Child(null, "LoginProgress");
		root.SetActive(false);
		var progress = Make<UILoginProgress>("UILoginProgress", root.transform);
		progress.root = root;
		progress.statusLabel = new[] { Make<UILabel>("StatusLabel", progress.transform) };
		Wake(false, loginPopup, progress, Make<AutomaticLoginProcess>("AutomaticLoginProcess"), config);
	}

	static void Club()
	{
	}

	static void Match()
	{
	}

	static void OfflineCup()
	{
	}

	/// <summary>One line on the player and the data loaded.</summary>
	public static string DataSummary()
	{
		return "player " + SessionManager.PlayerID + " (" + SessionManager.PlayerName + "), data loaded " + DataManager.AllDataLoaded
			+ ": SC " + PlayerData.SoftCurrency + ", HC " + PlayerData.HardCurrency + ", XP " + PlayerData.XP + ", fame " + PlayerData.Fame
			+ ", tutorial step " + UIGameData.CurrentTutorial + ", club level " + ClubData.Level + ", structures "
			+ (ClubData.BuiltStructures == null ? 0 : ClubData.BuiltStructures.Count);
	}

	/// <summary>Sets a private serialized field, as the inspector would.</summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
	}
}

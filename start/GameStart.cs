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
			Make<ContractsManager>("ContractsManager"), Make<GameNotification>("GameNotification"), Make<FacebookController>("FacebookController"),
			Make<LeaderboardNotifier>("LeaderboardNotifier"), Make<OptionsData>("OptionsData"), splash);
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

	/// <summary>Club popups ClubGUICreator instantiates: prefab path under Prefabs/_GUI/Club/, then its class.</summary>
	static readonly string[] clubPopups =
	{
		"Club", "UIClubScreen", "BuildStructPopUp", "UIBuildPopUp", "GuildPopUp", "UIGuildPopUp2",
		"MarketingCenterPopUp", "UIMarketingCenterPopUp", "NoGuildPopUp", "UIInitialGuildPopUp", "StructPopUp", "UIStructurePopUp",
		"Store", "UIStoreScreen", "TournamentResultsPopUp", "UIGuildTournamentResultPopUp", "UIUpSellPopUp", "UIUpSellPopUp",
		"UIUnlockSlotPopup", "UIUnlockSlotPopUp", "TournamentCancel", "UITournamentCancel", "ClubManager", "UIClubManager",
		"BoosterPopUp", "UIBoosterPopUp", "SocialPopUp", "UISocialPopUp", "OptionsPopUp", "UIOptionsPopUp",
		"GuildRewardPopUp", "UIGuildRewardPopUp", "SpecialOfferPopUp", "UISpecialOfferPopUp", "MatchPopUp", "UILoadingScreen"
	};

	/// <summary>Slot layout of every club level: slot id and slot type.</summary>
	static readonly int[,] slots = { { 1, 0 }, { 2, 0 }, { 3, 1 }, { 4, 1 }, { 5, 0 }, { 6, 1 }, { 7, 0 }, { 8, 1 } };

	static void ClubResources()
	{
		for (int level = 1; level <= 3; level++)
		{
			Prefab("Slots_" + level, null, delegate(Component root)
			{
				for (int i = 0; i < slots.GetLength(0); i++)
				{
					var slot = Make<StructureSlot>("Slot" + slots[i, 0], root.transform);
					slot.gameObject.AddComponent<MeshRenderer>();
					slot.transform.localPosition = new Vector3(10f * i, 0f, 0f);
					Set(slot, "id", slots[i, 0]);
					slot.SlotType = (StructureSlotType)slots[i, 1];
					slot.signPrefab = Prefab("Prefabs/Club/SlotSign", null);
					slot.feedbackPrefab = Prefab("Prefabs/Club/SlotFeedback", "StructureFeedback");
					slot.signFeedbackPrefab = Prefab("Prefabs/Club/SlotSignFeedback", null);
					slot.fameRequiredLabel = new[] { Make<UILabel>("FameLabel", slot.transform) };
				}
			});
			Prefab("ClubLevel_" + level, "ClubCenterController");
		}
		foreach (string asset in new[] { "struct_attack_1", "struct_defense_1", "struct_technique_1", "struct_speed_1" })
			Prefab(asset, "BuiltStructureBehaviour", delegate(Component c) { Building((IBehaviour)c); });
	}

	/// <summary>
	/// A club building's parts: reward icon with its tweens, feedback, a mesh per level (3) and the
	/// construction sites (one ahead of the level). The behaviour starts disabled: the club enables it
	/// once its data is set.
	/// </summary>
	static void Building(IBehaviour b)
	{
		b.enabled = false;
		var icon = Make<UISprite>("RewardIcon", b.transform);
		icon.gameObject.AddComponent<TweenPosition>();
		icon.gameObject.AddComponent<TweenAlpha>();
		icon.gameObject.AddComponent<TweenScale>();
		icon.gameObject.AddComponent<TweenRotation>();
		b.rewardIcon = icon;
		b.rewardIconMessage = icon.gameObject.AddComponent<UIButtonMessage>();
		b.feedback = Make<StructureFeedback>("Feedback", b.transform);
		foreach (string drop in new[] { "starDropped", "boosterDropped" })
		{
			var sprite = Make<UISprite>(drop, b.feedback.transform);
			sprite.gameObject.AddComponent<UIButtonMessage>();
			b.feedback.GetType().GetField(drop).SetValue(b.feedback, sprite.gameObject);
		}
		for (int i = 0; i < 4; i++)
		{
			if (i < 3)
				b.upgradeMeshes.Add(Child(b.transform, "Level" + i));
			GameObject site = Child(b.transform, "Construction" + i);
			Child(site.transform, "CFXM_GroundSmokeExplosionAlt");
			b.constructionSiteMeshes.Add(site);
		}
	}

	static void Club()
	{
		ClubResources();
		var rig = Make<CameraControl>("CameraRig");
		rig.cameraPositions = new[] { new Vector3(0f, 30f, -30f) };
		rig.gameObject.AddComponent<DragRecognizer>();
		rig.dragFilter = rig.gameObject.AddComponent<DragFilter>();
		rig.gameObject.AddComponent<PinchRecognizer>();
		var cam = Make<Camera>("Main Camera", rig.transform);
		cam.tag = "MainCamera";
		var tutorials = Make<TutorialManager>("TutorialManager");
		tutorials.harvestTutorial = Tutorial<HarvestTutorial, HarvestTutorialStep>("HarvestTutorial", 20, "harvestTutorial");
		var uiRoot = Child(null, "UI Root");
		uiRoot.SetActive(false);
		var uiCam = Make<Camera>("Camera", uiRoot.transform);
		uiCam.gameObject.AddComponent<UICamera>();
		var gui = Make<ClubGUICreator>("ClubGUICreator", uiRoot.transform);
		var prefabs = new List<GameObject>();
		for (int i = 0; i < clubPopups.Length; i += 2)
		{
			string type = clubPopups[i + 1];
			prefabs.Add(Prefab("Prefabs/_GUI/Club/" + clubPopups[i], type, delegate(Component c)
			{
				var hud = c as UIClubScreen;
				if (hud != null)
					hud.uiCam = uiCam;
				var loading = c as UILoadingScreen;
				if (loading != null)
					loading.gameSceneName = "Match";
			}));
		}
		gui.gameObjectPrefabsToInstantiate = prefabs.ToArray();
		var market = Make<MarketingCenterBehaviour>("MarketingCenter");
		market.gameObject.AddComponent<BoxCollider>();
		Building(market);
		var club = Make<ClubController>("ClubController");
		club.mainCam = cam;
		club.signLvlPrefab = Prefab("Prefabs/Club/sign_lvl", null, delegate(Component sign) { Make<UILabel>("Label", sign.transform); });
		Set(club, "canInteract", true);
		Wake(false, rig, tutorials, gui, market, Make<Spawner>("Spawner"), club);
	}

	/// <summary>
	/// A tutorial object (inactive until TutorialManager starts it) with its steps.
	/// </summary>
	static GameObject Tutorial<T, TStep>(string name, int steps, string backField) where T : Component where TStep : Component
	{
		var tutorial = Make<T>(name);
		Steps<TStep>(tutorial, steps, backField);
		Fill(tutorial, tutorial.transform, 2);
		return tutorial.gameObject;
	}

	/// <summary>Steps under the tutorial: each knows its tutorial, its targets stay unset as in the scene.</summary>
	static void Steps<TStep>(Component tutorial, int steps, string backField) where TStep : Component
	{
		var list = new TStep[steps];
		for (int i = 0; i < steps; i++)
		{
			list[i] = Make<TStep>("Step" + i, tutorial.transform);
			list[i].GetType().GetField(backField).SetValue(list[i], tutorial);
		}
		tutorial.GetType().GetField("tutorialSteps").SetValue(tutorial, list);
	}

	static void Match()
	{
		var manager = Make<UIMatchManager>("UIMatchManager");
		var kickOff = Make<UIKickOffScreen>("KickOffScreen");
		var screen = Make<UIMatchScreen>("MatchScreen");
		Path(screen.transform, "Panel/Common/Top/Player/UIShieldBuilder").AddComponent<UIShieldBuilder>();
		Path(screen.transform, "Panel/Common/Top/Opponent/UIShieldBuilder").AddComponent<UIShieldBuilder>();
		screen.clockSlider = Make<UISprite>("ClockSlider", Path(screen.transform, "Panel/Common/Clock").transform);
		var result = Make<UIResultScreen>("ResultScreen");
		result.storeGameObjectPrefab = Prefab("Prefabs/_GUI/Club/Store", "UIStoreScreen");
		Path(result.transform, "Panel/Center/Player/TweenScorePlayer/UIShieldBuilder").AddComponent<UIShieldBuilder>();
		Path(result.transform, "Panel/Center/Opponent/TweenScoreOpp/UIShieldBuilder").AddComponent<UIShieldBuilder>();

		var field = Make<FieldViewer3DInGame>("FieldViewer3D");
		var material = new Material(Shader.Find("Diffuse"));
		field.rivalUniforms = field.rivalGoalKeeperUniforms = field.rivalGoalKeeperSkins = new[] { material };
		field.matchConfig = ScriptableObject.CreateInstance<MatchConfig>();
		field.matchConfig.playerGoalCommemorations = new List<GameObject> { Prefab("Prefabs/Match/PlayerGoal", null) };
		field.matchConfig.rivalGoalCommemorations = new List<GameObject> { Prefab("Prefabs/Match/RivalGoal", null) };
		field.preMatch = Prefab("Prefabs/Match/PreMatch", null);
		field.posMatch = Prefab("Prefabs/Match/PosMatch", null);
		GameObject stadium = Child(field.transform, "Stadium");
		Child(stadium.transform, "gol_animated").AddComponent<Animation>();
		field.stadiums = new List<FieldViewer3DInGame.StadiumConfig> { new FieldViewer3DInGame.StadiumConfig { minFame = 0, obj = stadium } };

		var tutorials = Make<TutorialManager>("TutorialManager");
		var tutorial = Child(null, "MatchTutorial");
		tutorial.SetActive(false);
		var story = Make<StorySequence>("StorySequence", tutorial.transform);
		var matchTutorial = Make<MatchTutorial>("Tutorial", tutorial.transform);
		matchTutorial.gameObject.SetActive(false);
		matchTutorial.storySequence = story;
		Steps<MatchTutorialStep>(matchTutorial, 12, "matchTutorial");
		story.matchTutorial = matchTutorial;
		story.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "Story0" };
		story.clipNames = new string[13];
		story.storyTexts = new GameObject[13];
		for (int i = 0; i < 13; i++)
		{
			story.clipNames[i] = "Story" + i;
			story.storyTexts[i] = Make<StoryText>("Text" + i, story.transform).gameObject;
		}
		story.scenes = new GameObject[10];
		for (int i = 0; i < story.scenes.Length; i++)
			story.scenes[i] = Child(story.transform, "Scene" + i);
		story.tutorialTalk = Make<Animation>("TutorialTalk", story.transform).gameObject;
		story.uiStatsPrefab = Prefab("Prefabs/_GUI/Club/PlayerStatsPopUp", "UIStatsPopUp");
		Fill(story, story.transform, 2);
		Fill(matchTutorial, matchTutorial.transform, 2);
		tutorials.matchTutorial = tutorial;
		Wake(false, manager, tutorials, kickOff, screen, result, field);
	}

	static void OfflineCup()
	{
		var manager = Make<UIOfflineCupManager>("UIOfflineCupManager");
		var selection = Make<UICupSelectionScreen>("CupSelectionScreen", manager.transform);
		selection.cupButtons = new List<UICupSelectionButton>();
		for (int i = 0; i < 6; i++)
		{
			var button = Make<UICupSelectionButton>("Cup" + i, selection.transform);
			button.selectedCup = i;
			button.button = button.gameObject.AddComponent<UIButton>();
			button.gameObject.AddComponent<UIButtonMessage>();
			selection.cupButtons.Add(button);
		}
		var cup = Make<UIOfflineCupMatches>("CupMatchesScreen", manager.transform);
		cup.positions = new Transform[5];
		for (int i = 0; i < 5; i++)
			cup.positions[i] = Child(cup.transform, "Round" + i).transform;
		cup.firstRoundTeams = Labels(cup.transform, "First", 6);
		cup.secondRoundTeams = Labels(cup.transform, "Second", 3);
		cup.thirdRoundTeams = Labels(cup.transform, "Third", 2);
		cup.fourthRoundTeams = Labels(cup.transform, "Fourth", 2);
		cup.lastRoundTeams = Labels(cup.transform, "Last", 2);
		cup.randomTeams = Labels(cup.transform, "Random", 16);
		var matches = Make<UIOfflineScreen>("MatchesScreen", manager.transform);
		matches.matches = new List<UIMatch>();
		for (int i = 0; i < 5; i++)
		{
			var match = Make<UIMatch>("Match" + i, matches.transform);
			Make<UILabel>("Label", match.transform);
			match.colliderButton = match.gameObject.AddComponent<BoxCollider>();
			matches.matches.Add(match);
		}
		var loading = Make<UILoadingScreen>("LoadingScreen", manager.transform);
		loading.gameSceneName = "Match";
		Wake(false, manager);
	}

	static UILabel[] Labels(Transform parent, string name, int count)
	{
		var labels = new UILabel[count];
		for (int i = 0; i < count; i++)
			labels[i] = Make<UILabel>(name + i, parent);
		return labels;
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

// Unity's part of the game: a builder per scene (the objects a saved scene holds), then the first scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using static SceneKit;

public static class GameStart
{
	/// <summary>The scene the player starts in: its DownloadObb loads Persistent.</summary>
	public const string FirstScene = "DownloadObb";

	/// <summary>Points the game at its server (the PlayerPrefs setting Server reads), then loads the first scene.</summary>
	public static void Boot(string hostUrl)
	{
		PlayerPrefs.SetString("HostUrl", hostUrl);
		PlayerPrefs.Save();
		RegisterScenes();
		Application.LoadLevel(FirstScene);
	}

	/// <summary>The project's Resources (textures, prefabs) and a builder for every scene the code loads.</summary>
	public static void RegisterScenes()
	{
		Textures("UniformPatterns/pattern_", 31);
		Textures("CrestPatterns/custom_crest_", 21);
		ClubPrefabs();
		MatchPrefabs();
		Host.RegisterScene(FirstScene, delegate { Wake(false, Make<DownloadObb>("DownloadObb")); });
		Host.RegisterScene("Persistent", Persistent);
		Host.RegisterScene("Login", Login);
		Host.RegisterScene("Club", Club);
		Host.RegisterScene("Match", Match);
		Host.RegisterScene("OfflineCup", OfflineCup);
	}

	/// <summary>The pattern textures the characters and crests load by name: path1..pathN.</summary>
	static void Textures(string path, int count)
	{
		for (int i = 1; i <= count; i++)
			Host.RegisterResource(path + i, new Texture2D(64, 64) { name = path.Substring(path.IndexOf('/') + 1) + i });
	}

	/// <summary>A text file shipped in the game assembly (src/Resources).</summary>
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

	/// <summary>The login: its config checks the server and starts the automatic login; the progress bar is kept.</summary>
	static void Login()
	{
		var loginPopup = Make<UILoginPopUp2>("UILoginPopUp2");
		var config = Make<LoginModeConfig>("LoginModeConfig");
		config.uiLoginPopUp = loginPopup;
		GameObject root = Child(null, "LoginProgress");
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

	/// <summary>The club's prefabs: slot layouts and club models per level, buildings, popups.</summary>
	static void ClubPrefabs()
	{
		GameObject sign = Prefab("Prefabs/Club/SlotSign", null), signFeedback = Prefab("Prefabs/Club/SlotSignFeedback", null);
		GameObject feedback = Prefab("Prefabs/Club/SlotFeedback", "StructureFeedback");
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
					slot.signPrefab = sign;
					slot.feedbackPrefab = feedback;
					slot.signFeedbackPrefab = signFeedback;
					slot.fameRequiredLabel = new[] { Make<UILabel>("FameLabel", slot.transform) };
				}
			});
			Prefab("ClubLevel_" + level, "ClubCenterController");
		}
		foreach (string asset in new[] { "struct_attack_1", "struct_defense_1", "struct_technique_1", "struct_speed_1" })
			Prefab(asset, "BuiltStructureBehaviour", delegate(Component c) { Building((IBehaviour)c); });
		Prefab("Prefabs/Club/sign_lvl", null, delegate(Component c) { Make<UILabel>("Label", c.transform); });
		for (int i = 0; i < clubPopups.Length; i += 2)
			Prefab("Prefabs/_GUI/Club/" + clubPopups[i], clubPopups[i + 1], delegate(Component c)
			{
				if (c is UIClubScreen)
					Avatar(((UIClubScreen)c).statsPopUp = Make<UIStatsPopUp>("PlayerStatsPopUp", c.transform));
				if (c is UILoadingScreen)
					((UILoadingScreen)c).gameSceneName = "Match";
			});
		Prefab("Prefabs/_GUI/Club/PlayerStatsPopUp", "UIStatsPopUp", Avatar);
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

	/// <summary>The club: camera rig, tutorials, the HUD and popups (ClubGUICreator), marketing centre, spawner, controller.</summary>
	static void Club()
	{
		var rig = Make<CameraControl>("CameraRig");
		rig.cameraPositions = new[] { new Vector3(0f, 30f, -30f) };
		rig.gameObject.AddComponent<DragRecognizer>();
		rig.dragFilter = rig.gameObject.AddComponent<DragFilter>();
		rig.gameObject.AddComponent<PinchRecognizer>();
		var cam = Make<Camera>("Main Camera", rig.transform);
		cam.tag = "MainCamera";
		var tutorials = Make<TutorialManager>("TutorialManager");
		tutorials.harvestTutorial = Tutorial<HarvestTutorial, HarvestTutorialStep>(20, "harvestTutorial");
		tutorials.marketingTutorial = Tutorial<MarketingTutorial, MarketingTutorialStep>(5, "marketingTutorial");
		tutorials.guildTutorial = Tutorial<DreamTeamTutorial, DreamTeamTutorialStep>(15, "dreamTeamTutorial");
		var gui = Make<ClubGUICreator>("ClubGUICreator", Child(null, "UI Root").transform);
		var prefabs = new List<GameObject>();
		for (int i = 0; i < clubPopups.Length; i += 2)
			prefabs.Add((GameObject)Resources.Load("Prefabs/_GUI/Club/" + clubPopups[i]));
		gui.gameObjectPrefabsToInstantiate = prefabs.ToArray();
		var market = Make<MarketingCenterBehaviour>("MarketingCenter");
		market.gameObject.AddComponent<BoxCollider>();
		Building(market);
		var club = Make<ClubController>("ClubController");
		club.mainCam = cam;
		club.signLvlPrefab = (GameObject)Resources.Load("Prefabs/Club/sign_lvl");
		Set(club, "canInteract", true);
		Wake(false, rig, tutorials, gui, market, Make<Spawner>("Spawner"), club);
	}

	/// <summary>A tutorial object (inactive until TutorialManager starts it) with its steps.</summary>
	static GameObject Tutorial<T, TStep>(int steps, string backField) where T : Component where TStep : Component
	{
		var tutorial = Make<T>(typeof(T).Name);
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

	/// <summary>The match: its screens, the 3D field with one stadium, and the tutorial (story, then the guided match).</summary>
	static void Match()
	{
		var manager = Make<UIMatchManager>("UIMatchManager");
		var kickOff = Make<UIKickOffScreen>("KickOffScreen");
		var screen = Make<UIMatchScreen>("MatchScreen");
		Path(screen.transform, "Panel/Common/Top/Player/UIShieldBuilder").AddComponent<UIShieldBuilder>();
		Path(screen.transform, "Panel/Common/Top/Opponent/UIShieldBuilder").AddComponent<UIShieldBuilder>();
		screen.clockSlider = Make<UISprite>("ClockSlider", Path(screen.transform, "Panel/Common/Clock").transform);
		var result = Make<UIResultScreen>("ResultScreen");
		result.storeGameObjectPrefab = (GameObject)Resources.Load("Prefabs/_GUI/Club/Store");
		Path(result.transform, "Panel/Center/Player/TweenScorePlayer/UIShieldBuilder").AddComponent<UIShieldBuilder>();
		Path(result.transform, "Panel/Center/Opponent/TweenScoreOpp/UIShieldBuilder").AddComponent<UIShieldBuilder>();

		var field = Make<FieldViewer3DInGame>("FieldViewer3D");
		var material = new Material(Shader.Find("Diffuse"));
		field.rivalUniforms = field.rivalGoalKeeperUniforms = field.rivalGoalKeeperSkins = new[] { material };
		field.matchConfig = ScriptableObject.CreateInstance<MatchConfig>();
		field.matchConfig.playerGoalCommemorations = new List<GameObject> { (GameObject)Resources.Load("Prefabs/Match/PlayerGoal") };
		field.matchConfig.rivalGoalCommemorations = new List<GameObject> { (GameObject)Resources.Load("Prefabs/Match/RivalGoal") };
		field.characterPrefab = (GameObject)Resources.Load("Prefabs/Match/Character");
		field.preMatch = (GameObject)Resources.Load("Prefabs/Match/PreMatch");
		field.posMatch = (GameObject)Resources.Load("Prefabs/Match/PosMatch");
		GameObject stadium = Child(field.transform, "Stadium");
		Child(stadium.transform, "gol_animated").AddComponent<Animation>();
		field.stadiums = new List<FieldViewer3DInGame.StadiumConfig> { new FieldViewer3DInGame.StadiumConfig { minFame = 0, obj = stadium } };

		var tutorials = Make<TutorialManager>("TutorialManager");
		var tutorial = Child(null, "MatchTutorial");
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
		story.uiStatsPrefab = (GameObject)Resources.Load("Prefabs/_GUI/Club/PlayerStatsPopUp");
		Fill(story, story.transform, 2);
		Fill(matchTutorial, matchTutorial.transform, 2);
		tutorials.matchTutorial = tutorial;
		Wake(false, manager, tutorials, kickOff, screen, result, field);
	}

	/// <summary>The match's prefabs: a character, the players before and after the match, goal celebrations.</summary>
	static void MatchPrefabs()
	{
		GameObject character = Prefab("Prefabs/Match/Character", "CharacterBuilder", delegate(Component c)
		{
			Skins((CharacterBuilder)c);
			GameObject main = Child(c.transform, "Main");
			Child(main.transform, "ball1").AddComponent<MeshRenderer>();
			Child(main.transform, "shadow_ball").AddComponent<MeshRenderer>();
		});
		Prefab("Prefabs/Match/PreMatch", null, delegate(Component c) { Make<MatchPlayerSpawner>("Player", c.transform).prefab = character; });
		Prefab("Prefabs/Match/PosMatch", null);
		Prefab("Prefabs/Match/PlayerGoal", null);
		Prefab("Prefabs/Match/RivalGoal", null);
	}

	/// <summary>The stats popup's visual tab, which shows the avatar.</summary>
	static void Avatar(Component statsPopUp)
	{
		var tab = Make<UIVisualTab>("Visual", statsPopUp.transform);
		tab.characterBuilder = Make<CharacterBuilder>("Character", tab.transform);
		Skins(tab.characterBuilder);
	}

	/// <summary>A character's three skin tones (dark, middle, light).</summary>
	static void Skins(CharacterBuilder character)
	{
		character.skinMaterials = new Material[3];
		for (int i = 0; i < 3; i++)
			character.skinMaterials[i] = new Material(Shader.Find("Diffuse")) { name = "skin" + i };
	}

	/// <summary>The offline cups: selection (six cups), bracket and match screens under their manager.</summary>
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

	/// <summary>count labels named name0.. under parent.</summary>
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
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}

// Unity's part of the game: a builder per scene (the objects a saved scene holds), then the first scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using static SceneKit;

/// <summary>
/// Builds every scene of the game in code and then starts it. Boot saves the server address,
/// RegisterScenes registers textures, prefabs and one builder delegate per scene name with Host,
/// and then the first scene is loaded. Each builder makes its scene's objects with the SceneKit
/// helpers, wires their fields and button messages, and passes them to Wake. Many fields and button
/// targets are reached by reflection or by child names built from strings, so these strings must
/// keep matching the classes' field names and the paths other builders look up. The prefab
/// registration in RegisterScenes has to come before any scene loads, because Club and Match load
/// prefabs by the same paths.
/// </summary>
public static class GameStart
{
	/// <summary>The scene the player starts in: its DownloadObb loads Persistent.</summary>
	public const string FirstScene = "DownloadObb";

	/// <summary>Points the game at its server (the PlayerPrefs setting Server reads), then loads the first scene.</summary>
	public static void Boot(string hostUrl)
	{
		// The key must be the one the server code reads. Save writes it to disk at once, so the
		// value is stored before the first scene starts.
		PlayerPrefs.SetString("HostUrl", hostUrl);
		PlayerPrefs.Save();
		// The builders and prefabs are registered before the load, so the scene that is loaded can
		// be matched to its builder.
		RegisterScenes();
		// Loads the scene by name; its builder, registered just above, makes and wakes one
		// DownloadObb component.
		Application.LoadLevel(FirstScene);
	}

	/// <summary>The project's Resources (textures, prefabs) and a builder for every scene the code loads.</summary>
	public static void RegisterScenes()
	{
		// The counts match the pickers made in Avatar: 31 uniform options and 21 crest options, so
		// every index a picker can reach has a registered texture.
		Textures("UniformPatterns/pattern_", 31);
		Textures("CrestPatterns/custom_crest_", 21);
		// Club popups and match prefabs are registered here, ahead of the scenes, because the Club
		// and Match builders load them with Resources.Load by the same paths.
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
		// Runs from 1 to count inclusive. For "UniformPatterns/pattern_" and 31 it registers
		// UniformPatterns/pattern_1 through pattern_31, and the texture name drops everything up
		// to the first slash, giving "pattern_1".
		for (int i = 1; i <= count; i++)
			Host.RegisterResource(path + i, new Texture2D(64, 64) { name = path.Substring(path.IndexOf('/') + 1) + i });
	}

	/// <summary>A text file shipped in the game assembly (src/Resources).</summary>
	static string Embedded(string file)
	{
		// Manifest resource names carry a prefix before the file name, so the loop matches by
		// suffix. The first resource whose name ends with the file is returned; if none matches,
		// it throws FileNotFoundException and the scene build stops.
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
		// Every object is made and configured before the single Wake call below, so each one is
		// filled in by the time the list is woken.
		var constants = Make<Constants>("Constants");
		// If the config text is not embedded, Embedded throws here and the Persistent scene is not
		// built.
		constants.configFile = new TextAsset(Embedded("Build_Config.txt"));
		var assets = Make<AssetManager>("AssetManager");
		// localAssetVersions is not public, so it is set by reflection through Set.
		Set(assets, "localAssetVersions", new TextAsset(""));
		var session = Make<SessionManager>("SessionManager");
		// The session expires after 1800 seconds, which is 30 minutes.
		session.secondsToExpire = 1800;
		var parameters = Make<ParametersData>("ParametersData");
		// The marketing centre unlocks at club level 3 and the guild centre at level 5, as the
		// field names state.
		parameters.levelToMarketingCenter = 3;
		parameters.levelToGuildCenter = 5;
		var references = Make<References>("References");
		// ReferencesHolder is a ScriptableObject and not a component, so it is made with
		// CreateInstance. It starts with an empty reference list.
		var holder = ScriptableObject.CreateInstance<ReferencesHolder>();
		holder.objects = new List<ReferencesHolder.ObjectReference>();
		Set(references, "holder", holder);
		var sfx = Make<SoundFXManager>("SoundFXManager");
		// One AudioSource serves one-shot effects and another serves looped sounds, each under the
		// manager.
		sfx.audioSources = new List<AudioSource> { Make<AudioSource>("fx", sfx.transform) };
		sfx.loopedAudioSources = new List<AudioSource> { Make<AudioSource>("loop", sfx.transform) };
		var popups = Make<UIPopupProxy>("UIPopupProxy");
		// The same new popup is stored both in the proxy's popup field and in a local variable,
		// which the wiring below uses.
		UIMessagePopup message = popups.popup = Make<UIMessagePopup>("MessagePopup", popups.transform);
		// The message popup has two layouts: a question with Yes and No buttons, and a message
		// with only an Ok button.
		message.questionFormat = Child(message.transform, "Question");
		message.messageFormat = Child(message.transform, "Message");
		// Only Yes sends YesClicked. No and Ok both just close the popup.
		Msg(Child(message.questionFormat.transform, "YesButton"), message, "YesClicked");
		Msg(Child(message.questionFormat.transform, "NoButton"), message, "Close");
		Msg(Child(message.messageFormat.transform, "OkButton"), message, "Close");
		var waiting = Make<WaitingServerPopupProxy>("WaitingServerPopupProxy");
		// Setting the field here means WaitingServerPopupProxy.WaitingServerPopup returns it
		// directly. Its fallback search over the children would find this same object anyway,
		// since it is made under the proxy.
		waiting.waitingServerPopup = Make<UIWaitingServerPopup>("WaitingServerPopup", waiting.transform);
		var splash = Make<UISplashScreen>("UISplashScreen");
		// There is one splash image, shown for 1 second before the splash moves on to the Login
		// scene.
		splash.individualSplashTime = 1f;
		splash.nextScene = "Login";
		GameObject logo = Child(splash.transform, "Splash");
		// The logo starts inactive; the splash screen shows it when its turn comes.
		logo.SetActive(false);
		splash.splashScreens = new[] { logo };

		// Objects are woken in the order of this list. Loom and the config come first, then the
		// popups and waiting popup, the server, session and data holders, and the splash screen
		// last.
		Wake(true, Make<Loom>("Loom"), constants, popups, waiting, references, sfx, Make<SoundMusicManager>("SoundMusicManager"),
			Make<PersistentObject>("PersistentObject"), Make<UILoadingPopup>("UILoadingPopup"), Make<Server>("Server"), session,
			Make<DataManager>("DataManager"), assets, Make<GameTime>("GameTime"), Make<PlayerData>("PlayerData"),
			Make<ClubData>("ClubData"), parameters, Make<MatchData>("MatchData"), Make<OfflineData>("OfflineData"),
			Make<GuildData>("GuildData"), Make<SocialData>("SocialData"), Make<GameData.LeaderboardData>("LeaderboardData"),
			Make<ShopData>("ShopData"), Make<InAppPurchase>("InAppPurchase"), Make<InAppPurchaseGoogle>("InAppPurchaseGoogle"), Make<Store>("Store"),
			Make<SpecialOfferData>("SpecialOfferData"), Make<AchievementsData>("AchievementsData"),
			Make<ContractsManager>("ContractsManager"), Make<GameNotification>("GameNotification"), Make<FacebookController>("FacebookController"),
			Make<LeaderboardNotifier>("LeaderboardNotifier"), Make<OptionsData>("OptionsData"), splash);
		// A second Wake call, so the social services are woken only after every object of the
		// first list.
		Wake(true, SocialServices());
	}

	/// <summary>Google Play games (its stand-in answers not signed in) and the score posting call points.</summary>
	static Component[] SocialServices()
	{
		// Both posters use the call point "PostScore", the same one that SocialPrefabs gives the
		// leaderboard's post-score button.
		var twitter = Make<TwitterPostScore>("TwitterPostScore");
		twitter.callPoints.Add("PostScore");
		twitter.postScoreMessage = Make<DynamicMessage>("Message", twitter.transform);
		// The message has one component, the localization key postScoreMessage, which is
		// translated when the message is built.
		twitter.postScoreMessage.components = new[] { new DynamicMessage.MessageComponent { text = "postScoreMessage", translate = true, posChar = "" } };
		var facebook = Make<RaltazoFacebookAndroid>("RaltazoFacebookAndroid");
		// The Facebook poster gets a single call configuration, also for PostScore.
		facebook.callPoints = new List<RaltazoFacebookAndroid.CallConfig> { new RaltazoFacebookAndroid.CallConfig { callPoint = "PostScore" } };
		facebook.postScoreDescription = Make<DynamicMessage>("Description", facebook.transform);
		facebook.postScoreDescription.components = new[] { new DynamicMessage.MessageComponent { text = "postScoreDescription", translate = true, posChar = "" } };
		// The Google Play platform comes first in the returned array, so it is woken before the
		// two posters.
		return new Component[] { Make<GooglePlaySocialPlatform>("GooglePlaySocialPlatform"), twitter, facebook };
	}

	/// <summary>The login: its config checks the server and starts the automatic login; the progress bar is kept.</summary>
	static void Login()
	{
		// The login popup is given to the config, which starts the login.
		var loginPopup = Make<UILoginPopUp2>("UILoginPopUp2");
		var config = Make<LoginModeConfig>("LoginModeConfig");
		config.uiLoginPopUp = loginPopup;
		// A new root object holds the progress bar, and progress.root points at that root and not
		// at the bar itself.
		GameObject root = Child(null, "LoginProgress");
		var progress = Make<UILoginProgress>("UILoginProgress", root.transform);
		progress.root = root;
		progress.statusLabel = new[] { Make<UILabel>("StatusLabel", progress.transform) };
		// The config is woken last, after the popup, progress bar and automatic login object it
		// works with.
		Wake(false, loginPopup, progress, Make<AutomaticLoginProcess>("AutomaticLoginProcess"), config);
	}

	/// <summary>Club popups ClubGUICreator instantiates: prefab path under Prefabs/_GUI/Club/, then its class.</summary>
	static readonly string[] clubPopups =
	{
		"Club", "UIClubScreen", "BuildStructPopUp", "UIBuildPopUp", "GuildPopUp", "UIGuildPopUp2",
		"MarketingCenterPopUp", "UIMarketingCenterPopUp", "NoGuildPopUp", "UIInitialGuildPopUp", "StructPopUp", "UIStructurePopUp",
		"Store", "UIStoreScreen", "TournamentResultsPopUp", "UIGuildTournamentResultPopUp", "UIUpSellPopUp", "UIUpSellPopUp",
		"UIUnlockSlotPopup", "UIUnlockSlotPopUp", "TournamentCancel", "UITournamentCancel", "ClubManager", "UIClubManager",
		"BoosterPopUp", "UIBoosterPopUp", "SocialPopUp", "UISocialPopUp", "LeaderboardPopUp", "UILeaderboardPopUp", "AchievementPopUp", "UIAchievementPopup", "OptionsPopUp", "UIOptionsPopUp",
		"GuildRewardPopUp", "UIGuildRewardPopUp", "SocialTrainingPopUp", "UISocialTrainingPopUp", "SpecialOfferPopUp", "UISpecialOfferPopUp", "MatchPopUp", "UIMatchPopUp"
	};

	/// <summary>Slot layout of every club level: slot id and slot type.</summary>
	static readonly int[,] slots = { { 0, 0 }, { 1, 0 }, { 2, 1 }, { 3, 1 }, { 4, 0 }, { 5, 1 }, { 6, 0 }, { 7, 1 } };

	/// <summary>The club's prefabs: slot layouts and club models per level, buildings, popups.</summary>
	static void ClubPrefabs()
	{
		// A null type makes a prefab with no component of its own. The slot prefabs below share it
		// and the two feedback prefabs.
		GameObject sign = Prefab("Prefabs/Club/SlotSign", null);
		// The sparkles of a newly unlocked slot last 2 seconds.
		GameObject signFeedback = Prefab("Prefabs/Club/SlotSignFeedback", null, delegate(Component c) { Make<ParticleSystem>("newSlotSparkles", c.transform).duration = 2f; });
		// A slot's cost feedback reports to OnSlotCostFeedbackFinished, while a building's reports
		// to OnCostFeedbackFinished (see Building).
		GameObject feedback = Prefab("Prefabs/Club/SlotFeedback", "StructureFeedback", delegate(Component c) { FeedbackIcon((StructureFeedback)c, "scCostFeedbackIcon", "OnSlotCostFeedbackFinished"); });
		// Levels 1 to 3 each get a Slots_n layout and a ClubLevel_n model. The layout delegate
		// does not use level, so all three layouts are the same.
		for (int level = 1; level <= 3; level++)
		{
			Prefab("Slots_" + level, null, delegate(Component root)
			{
				// One slot per row of slots, 8 in all. Row 2, for example, is {2, 1}: Slot2 with
				// id 2 and slot type 1, placed at x = 20.
				for (int i = 0; i < slots.GetLength(0); i++)
				{
					var slot = Make<StructureSlot>("Slot" + slots[i, 0], root.transform);
					slot.gameObject.AddComponent<MeshRenderer>();
					slot.gameObject.AddComponent<BoxCollider>();
					slot.tag = "StructSlot";
					slot.transform.localPosition = new Vector3(10f * i, 0f, 0f);
					// The slot id is a non-public field, so it is set through Set.
					Set(slot, "id", slots[i, 0]);
					slot.SlotType = (StructureSlotType)slots[i, 1];
					slot.signPrefab = sign;
					slot.feedbackPrefab = feedback;
					slot.signFeedbackPrefab = signFeedback;
					slot.fameRequiredLabel = new[] { Make<UILabel>("FameLabel", slot.transform) };
				}
			});
			// The club model is a ClubCenterController tagged ClubCenter. Its achievement icon
			// sends AchievementIconClicked to the centre.
			Prefab("ClubLevel_" + level, "ClubCenterController", delegate(Component c)
			{
				var center = (ClubCenterController)c;
				c.tag = "ClubCenter";
				c.gameObject.AddComponent<BoxCollider>();
				center.achievementIcon = Msg(Child(c.transform, "AchievementIcon"), c, "AchievementIconClicked");
				center.achievementAmount = Make<UILabel>("Amount", center.achievementIcon.transform);
			});
		}
		// The four trainable building kinds share one setup: Building parts, a collider and the
		// HarvestStruct tag.
		foreach (string asset in new[] { "struct_attack_1", "struct_defense_1", "struct_technique_1", "struct_speed_1" })
			Prefab(asset, "BuiltStructureBehaviour", delegate(Component c)
			{
				// Building has to run first, because it creates the rewardIconMessage that gets
				// its function name further down.
				Building((IBehaviour)c);
				c.gameObject.AddComponent<BoxCollider>();
				c.tag = "HarvestStruct";
				((IBehaviour)c).rewardIconMessage.functionName = "IconClicked";
			});
		Prefab("Prefabs/Club/sign_lvl", null, delegate(Component c) { Make<UILabel>("Label", c.transform); });
		// clubPopups holds pairs, so the index steps by 2. For i = 0 the path is
		// Prefabs/_GUI/Club/Club and the component is UIClubScreen.
		for (int i = 0; i < clubPopups.Length; i += 2)
			Prefab("Prefabs/_GUI/Club/" + clubPopups[i], clubPopups[i + 1], delegate(Component c)
			{
				// The stats popup is built first, because ClubPopups reads the talents tab that
				// Avatar creates in it.
				if (c is UIClubScreen)
					Avatar(((UIClubScreen)c).statsPopUp = Make<UIStatsPopUp>("PlayerStatsPopUp", c.transform));
				// Every builder is called for every popup. Each one checks the type it handles and
				// does nothing for the others.
				MatchScenes.Popups(c);
				StorePrefabs(c);
				ClubPopups(c);
				SocialPrefabs(c);
				// GuildPopups must run before ClubTutorials.DreamTeam, which looks up the
				// enter-guild pages, the tab bar, the scout popup and the member rows that
				// GuildPopups makes.
				GuildPopups(c);
				ClubTutorials.DreamTeam(c);
				if (c is UIOptionsPopUp)
					Options((UIOptionsPopUp)c);
				// The popups and screens whose prefab holds a close button.
				if (c is UIOptionsPopUp || c is UIUpSellPopUp || c is UIStoreScreen || c is UILeaderboardPopUp || c is UISocialPopUp || c is UIAchievementPopup || c is UIStructurePopUp || c is UIMarketingCenterPopUp
					|| c is UIUnlockSlotPopUp || c is UISocialTrainingPopUp || c is UIMatchPopUp || c is UIGuildTournamentResultPopUp)
					Button<UIButtonMessage>("CloseButton", c, "Close");
			});
		// A standalone stats popup prefab, built by Avatar. The match story loads it by this path.
		Prefab("Prefabs/_GUI/Club/PlayerStatsPopUp", "UIStatsPopUp", Avatar);
	}

	/// <summary>The options popup's tabs: configuration (music, sound, notifications), support, credits.</summary>
	static void Options(UIOptionsPopUp options)
	{
		// The tab order on the bar is configuration, support, credits.
		var config = Make<UIConfigurationTab>("Configuration", options.transform);
		var support = Make<UISupportTab>("Support", options.transform);
		var credits = Make<UICreditsTab>("Credits", options.transform);
		options.tabBar = Make<UITabBar>("TabBar", options.transform);
		options.tabBar.tabs = new UITab[] { config, support, credits };
		// With no paths given, the buttons are looked up as ConfigurationButton, SupportButton and
		// CreditsButton, which are the tab names plus "Button".
		TabButtons(options.tabBar);
		Msg(Child(config.transform, "MusicButton"), config, "OnMusicButtonClicked");
		Msg(Child(config.transform, "SoundButton"), config, "OnSoundButtonClicked");
		Msg(Child(config.transform, "NotificationsButton"), config, "OnNotificationsButtonClicked");
		Msg(Child(config.transform, "GoButton"), config, "OnGoButtonClicked");
		support.subjectPopupList = Make<UIPopupList>("Subject", support.transform);
		// The three support subjects are localization keys.
		support.subjectPopupList.items.AddRange(new[] { "options_sup_subject_bug", "options_sup_subject_purchase", "options_sup_subject_other" });
		Msg(Child(support.transform, "SendButton"), support, "OnSendButtonClicked");
		// The credits roll at 30 units per second until y reaches 600, as the field names state.
		credits.rollSpeed = 30f;
		credits.rollEndY = 600f;
	}

	/// <summary>The tab strip's buttons, at the paths given (else TabNameButton) under the bar: a tap opens its tab.</summary>
	static void TabButtons(UITabBar bar, params string[] paths)
	{
		// When paths are given there must be one per tab, matched by index. Avatar passes four
		// paths for its four tabs.
		for (int i = 0; i < bar.tabs.Length; i++)
		{
			GameObject button = Path(bar.transform, paths.Length > 0 ? paths[i] : bar.tabs[i].name + "Button");
			// Msg adds a collider and a message that sends TabClicked to the bar. The UIButton
			// added next is stored as the tab's button.
			bar.tabs[i].button = Msg(button, bar, "TabClicked").AddComponent<UIButton>();
		}
	}

	/// <summary>
	/// The store screen's tabs (one per item category, named as the code opens them), each with its list,
	/// row prefab and button, and its restore button; the upsell popup's shortfall groups with their amounts,
	/// its buy button; the special offer popup's item layouts (1 to 4 items) and buttons.
	/// </summary>
	static void StorePrefabs(Component c)
	{
		// The store gets one tab per Item.Category name. UIUpSellPopUp.BuyButton opens tabs by
		// name ("HardCurrency", "SoftCurrency", "Energy", "Booster"), so those names must be
		// category names.
		var store = c as UIStoreScreen;
		if (store != null)
		{
			store.tabBar = store.gameObject.AddComponent<UITabBar>();
			string[] names = Enum.GetNames(typeof(Item.Category));
			store.tabBar.tabs = new UITab[names.Length];
			store.lists = new UIStoreList[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				// Each tab object takes its category's name, and that name is what TabButtons and
				// the store's TabToOpen match.
				store.tabBar.tabs[i] = Make<UITab>(names[i], c.transform);
				store.lists[i] = Make<UIStoreList>("List", store.tabBar.tabs[i].transform);
				// names[i] is paired with (Item.Category)i. This holds only while the enum's
				// values run 0, 1, 2… in the order they are declared.
				store.lists[i].category = (Item.Category)i;
				store.lists[i].prefabs = new List<GameObject> { StoreRow(names[i]) };
			}
			// The buttons are looked up as "<Category>Button" under the store.
			TabButtons(store.tabBar);
			// The restore button only gets a collider; no message is attached.
			Make<UIStoreRestoreButton>("RestoreButton", c.transform).gameObject.AddComponent<BoxCollider>();
		}
		if (c is UIUpSellPopUp)
		{
			// The field names are built by reflection. "hardCurrency" becomes hardCurrencyObject
			// and hardCurrencyLabel, which are UIUpSellPopUp's public fields. A rename on either
			// side makes GetField return null and SetValue throw.
			foreach (string kind in new[] { "hardCurrency", "softCurrency", "booster", "energy" })
			{
				GameObject group = Child(c.transform, kind);
				typeof(UIUpSellPopUp).GetField(kind + "Object").SetValue(c, group);
				// Each shortfall group gets one Amount label, the label UIUpSellPopUp.Open writes
				// the amount into.
				typeof(UIUpSellPopUp).GetField(kind + "Label").SetValue(c, new[] { Make<UILabel>("Amount", group.transform) });
			}
			// Sends BuyButton to the popup. That method closes it and opens the store on the tab
			// of the shortfall.
			Button<UIButtonMessage>("BuyButton", c, "BuyButton");
		}
		var offer = c as UISpecialOfferPopUp;
		if (offer == null)
			return;
		// Package n holds n items under child Items<n>. Package 3, for example, has Title0 to
		// Title2 and Icon0 to Icon2 under Items3.
		offer.packages = new List<UISpecialOfferPopUp.ItemsPackage>();
		for (int n = 1; n <= 4; n++)
		{
			var package = new UISpecialOfferPopUp.ItemsPackage { parent = Child(c.transform, "Items" + n), items = new List<UISpecialOfferPopUp.ItemsPackage.Item>() };
			for (int i = 0; i < n; i++)
				package.items.Add(new UISpecialOfferPopUp.ItemsPackage.Item { titleLabel = Make<UILabel>("Title" + i, package.parent.transform), iconSprite = Make<UISprite>("Icon" + i, package.parent.transform) });
			offer.packages.Add(package);
		}
		offer.totalPriceLabel = new List<UILabel> { Make<UILabel>("TotalPrice", c.transform) };
		offer.buyButtonLabel = new List<UILabel> { Make<UILabel>("BuyPrice", c.transform) };
		offer.discountLabel = new List<UILabel> { Make<UILabel>("Discount", c.transform) };
		// The function names are built from the button names: OnBuyButtonClicked and
		// OnCloseButtonClicked, both sent to the offer popup.
		foreach (string button in new[] { "BuyButton", "CloseButton" })
		{
			var message = Make<UIButtonMessage>(button, c.transform);
			message.gameObject.AddComponent<BoxCollider>();
			message.target = c.gameObject;
			message.functionName = "On" + button + "Clicked";
		}
	}

	/// <summary>A store row prefab of a category; a tap on it buys its item (or plays the video).</summary>
	static GameObject StoreRow(string category)
	{
		// Picks the row class. Video becomes UIStoreVideoItem, SpecialOffer becomes
		// UISpecialOfferStoreItem, and HardCurrency or SoftCurrency (ending in "Currency") become
		// UIStoreCoinsItem. Any other category, for example Energy, becomes UIStoreConsumableItem.
		string type = category == "Video" ? "UIStoreVideoItem" : category == "SpecialOffer" ? "UISpecialOfferStoreItem"
			: category.EndsWith("Currency") ? "UIStoreCoinsItem" : "UIStoreConsumableItem";
		return Prefab("Prefabs/_GUI/Club/Store/" + category + "Row", type, delegate(Component row)
		{
			row.gameObject.AddComponent<BoxCollider>();
			// A video row sends Watch and every other row sends BuyItem.
			row.gameObject.AddComponent<UIButtonMessage>().functionName = category == "Video" ? "Watch" : "BuyItem";
			((UIStoreItem)row).priceLabel = new[] { Make<UILabel>("Price", row.transform) };
			if (row is UIStoreVideoItem)
				((UIStoreVideoItem)row).rewardLabel = new[] { Make<UILabel>("Reward", row.transform) };
		});
	}

	/// <summary>
	/// The club popups' widgets: buttons sending their messages, the structure and marketing cycle
	/// slots, the process status with its speed-up, the level-up popup's close, the stats popup's tabs.
	/// </summary>
	static void ClubPopups(Component c)
	{
		var build = c as UIBuildPopUp;
		if (build != null)
		{
			// The three arrays are indexed alike: button i, its name label and its price label all
			// belong to building i.
			build.buildingButtons = new UIButton[4];
			build.nameLabel = new UILabel[4];
			build.priceLabel = new UILabel[4];
			Transform page = Path(c.transform, "Panel/Pages/Page1").transform;
			for (int i = 0; i < 4; i++)
			{
				// Msg returns the GameObject, so the UIButton is fetched back from it. Every
				// building button sends BuildingClicked to the popup.
				build.buildingButtons[i] = Msg(Make<UIButton>("Building" + i, page).gameObject, c, "BuildingClicked").GetComponent<UIButton>();
				build.buildingButtons[i].gameObject.AddComponent<UIButtonTween>();
				build.nameLabel[i] = Make<UILabel>("Name", build.buildingButtons[i].transform);
				build.priceLabel[i] = Make<UILabel>("Price", build.buildingButtons[i].transform);
			}
			Msg(Path(c.transform, "Panel/Center/CloseButton"), c, "Close");
		}
		var structure = c as UIStructurePopUp;
		if (structure != null)
		{
			Transform cycles = Path(c.transform, "Panel/BottomRight/Offset/Tween/TrainingCycles").transform;
			structure.cycles = new UICycle[3];
			for (int i = 0; i < 3; i++)
				structure.cycles[i] = Button<UICycle>("Cycle" + (i + 1), cycles, null).gameObject.AddComponent<UIButtonTween>().GetComponent<UICycle>();
			structure.upgradeCycle = Button<UICycle>("UpgradeCycle", c, null);
			Button<UIButtonMessage>("MoveButton", c, "MoveButton");
			Button<UIButtonMessage>("SellButton", c, "SellButton");
		}
		if (c is UIUnlockSlotPopUp)
			Button<UIButtonMessage>("BuyButton", c, "BuyButton");
		var market = c as UIMarketingCenterPopUp;
		if (market != null)
		{
			// The setup delegate refers to market, the popup this call is building, so cycles made
			// from this prefab point back at it.
			market.cyclePrefab = Prefab("Prefabs/_GUI/Club/MarketingCycle", "UIMarketingCycle", delegate(Component k)
			{
				k.gameObject.AddComponent<BoxCollider>();
				((UIMarketingCycle)k).popup = market;
			});
			market.upgradeCycle = Button<UIMarketingCycle>("UpgradeCycle", c, null);
			market.cyclesList = Make<UIList>("MarketingCycles", Path(c.transform, "Panel/BottomRight/Offset/Tween").transform);
		}
		var screen = c as UIClubScreen;
		if (screen == null)
			return;
		// The screen's camera is tagged UICamera.
		screen.uiCam = Make<Camera>("Camera", c.transform);
		screen.uiCam.tag = "UICamera";
		screen.processStatusPopUp = Make<UISingleProcessStatus>("SingleProcessStatusPopUp", c.transform);
		// The finish-now button sends SpeedUpButton to the process status popup, and its
		// GameObject is kept as speedUpButton.
		screen.processStatusPopUp.speedUpButton = Button<FinishNowButton>("FinishNowButton", screen.processStatusPopUp, "SpeedUpButton").gameObject;
		Button<UIButtonMessage>("CloseButton", screen.processStatusPopUp, "Close");
		screen.levelUpPopUp = Make<UILevelUpPopUp>("LevelUpPopUp", c.transform);
		Button<UIButtonMessage>("CloseButton", screen.levelUpPopUp, "Close");
		// This reads statsPopUp, which the prefab setup created through Avatar just before calling
		// ClubPopups.
		UITalentsTab talents = screen.statsPopUp.talentsTab;
		foreach (string talent in new[] { "Attack", "Defense", "Technique", "Speed" })
		{
			// The message names are built from the talent: Attack gives AddAttack and SubtAttack,
			// sent to the talents tab.
			UIButton add = Button<UIButton>(talent + "Add", talents, "Add" + talent);
			Button<UIButton>(talent + "Subtract", talents, "Subt" + talent);
			// The field name is the lower-cased talent plus AddButton, such as attackAddButton.
			// Technique maps to the spelling its field has in UITalentsTab.
			typeof(UITalentsTab).GetField((talent == "Technique" ? "tehcnique" : talent.ToLower()) + "AddButton").SetValue(talents, add);
		}
	}

	/// <summary>
	/// Friends, leaderboard and achievement popups: the social popup's row (layouts and buttons sending to
	/// the row), the leaderboard's row (enter tween, marker) and post-score button, the achievement's claim button.
	/// </summary>
	static void SocialPrefabs(Component c)
	{
		var social = c as UISocialPopUp;
		if (social != null)
		{
			social.itemPrefab = Prefab("Prefabs/_GUI/Club/SocialItem", "UISocialItem", delegate(Component k)
			{
				var item = (UISocialItem)k;
				item.socialPopUp = social;
				item.guildShield = Make<UIShieldBuilder>("guildShield", item.transform).gameObject;
				// The five layout children are made before the buttons, because the button loop
				// finds its parents among them with Find.
				foreach (string layout in new[] { "itemGameFriend", "itemFacebookFriend", "itemGuildInvitation", "itemFriendshipInvitation", "itemSearchResult" })
					typeof(UISocialItem).GetField(layout).SetValue(item, Child(item.transform, layout));
				// Each row is field, parent layout and message. A null parent puts the button on
				// the item itself; for example deleteBtn goes on the item and sends
				// OnDeleteFriend.
				string[,] buttons = { { "acceptFriendBtn", "itemFriendshipInvitation", "OnAcceptFriendship" }, { "rejectFriendBtn", "itemFriendshipInvitation", "OnRejectFriendship" },
					{ "acceptGuildBtn", "itemGuildInvitation", "OnAcceptGuild" }, { "rejectGuildBtn", "itemGuildInvitation", "OnRejectGuild" }, { "addBtn", "itemSearchResult", "OnAddFriend" },
					{ "deleteBtn", null, "OnDeleteFriend" }, { "callMatchBtn", null, "OnCallMatch" }, { "guildInviteBtn", null, "OnGuildInvite" }, { "itemBtn", null, "OnClickItem" } };
				for (int i = 0; i < buttons.GetLength(0); i++)
				{
					Transform parent = buttons[i, 1] == null ? item.transform : item.transform.Find(buttons[i, 1]);
					// The button field receives the UIButtonMessage that Msg added, whose target
					// is the item.
					typeof(UISocialItem).GetField(buttons[i, 0]).SetValue(item, Msg(Child(parent, buttons[i, 0]), item, buttons[i, 2]).GetComponent<UIButtonMessage>());
				}
			});
			social.searchInput = Make<UIInput>("SearchInput", c.transform);
			Button<UIButtonMessage>("SearchButton", c, "SearchButton");
		}
		var leaderboard = c as UILeaderboardPopUp;
		if (leaderboard != null)
		{
			leaderboard.slotPrefab = Prefab("Prefabs/_GUI/Club/LeaderboardSlot", "UILeaderboardSlot", delegate(Component k)
			{
				var slot = (UILeaderboardSlot)k;
				// The slot gets a position tween on itself and a colour tween on a Marker child.
				k.gameObject.AddComponent<TweenPosition>();
				Make<TweenColor>("Marker", k.transform);
				slot.positionLabel = new[] { Make<UILabel>("Position", k.transform) };
				slot.nameLabel = new[] { Make<UILabel>("Name", k.transform) };
				slot.winsLabel = new[] { Make<UILabel>("Wins", k.transform) };
				slot.goalsLabel = new[] { Make<UILabel>("Goals", k.transform) };
			});
			// The Social button's call point is the same "PostScore" that the social services
			// register.
			Button<Social>("PostScoreButton", c, null).callPoint = "PostScore";
		}
		var achievement = c as UIAchievementPopup;
		if (achievement != null)
		{
			achievement.titleLabel = new[] { Make<UILabel>("Title", c.transform) };
			achievement.descriptionLabel = new[] { Make<UILabel>("Description", c.transform) };
			Button<UIButtonMessage>("ClaimButton", c, "ClaimButton");
		}
	}

	/// <summary>A tappable child of type T (with a collider) whose tap sends message to parent, when one is given.</summary>
	static T Button<T>(string name, Component parent, string message) where T : Component
	{
		// The child gets a collider in every case. A null message returns it at that point, with
		// no message attached.
		T button = Make<T>(name, parent.transform);
		button.gameObject.AddComponent<BoxCollider>();
		if (message == null)
			return button;
		// When T is UIButtonMessage, the new component is reused as the sender, so there is only
		// one message. Any other T gets a message added. For example,
		// Button<UIButtonMessage>("CloseButton", c, "Close") makes one sender that sends Close to
		// c.
		UIButtonMessage send = button as UIButtonMessage ?? button.gameObject.AddComponent<UIButtonMessage>();
		send.target = parent.gameObject;
		send.functionName = message;
		return button;
	}

	/// <summary>
	/// The club's R10 star, woken unfilled (it walks once the club has ground nodes; a tap selects it, the
	/// next tap on a training structure speeds it up) and the markers the club puts on selected structures.
	/// </summary>
	static AIR10 ClubR10(ClubController club)
	{
		// The selection marker, both speed-up selector fields and the R10 marker further down all
		// use one prefab.
		club.structureSelectionMarkerPrefab = club.structureSpeedUpSelectorPrefab = club.structureSpeedUpSelectorPrefabField
			= Prefab("Prefabs/Club/SelectionMarker", null, delegate(Component k) { Make<Animation>("Marker", k.transform); });
		// R10 is a scene object and not a registered prefab. ClubScenery registers this object as
		// Prefabs/Club/R10, and Club sets it active only after the scene's Wake.
		GameObject g = Child(null, "R10");
		g.AddComponent<AIMotor>();
		g.AddComponent<BoxCollider>();
		var r10 = g.AddComponent<AIR10>();
		r10.animationComponent = g.AddComponent<Animation>();
		// The walk and idle clips are named "walk" and "idle".
		r10.walkingClip = new AIMovement.AnimationConfig { clip = new AnimationClip { name = "walk" } };
		r10.idleClip = new AIMovement.AnimationConfig { clip = new AnimationClip { name = "idle" } };
		r10.r10MarkerPrefab = club.structureSelectionMarkerPrefab;
		return r10;
	}

	/// <summary>
	/// A club building's parts: reward icon with its tweens, feedback, a mesh per level (3) and the
	/// construction sites (one ahead of the level). The behaviour starts disabled: the club enables it
	/// once its data is set.
	/// </summary>
	static void Building(IBehaviour b)
	{
		// The behaviour starts disabled. The club enables it once the building's data is set.
		b.enabled = false;
		var icon = Make<UISprite>("RewardIcon", b.transform);
		icon.gameObject.AddComponent<TweenPosition>();
		icon.gameObject.AddComponent<TweenAlpha>();
		icon.gameObject.AddComponent<TweenScale>();
		icon.gameObject.AddComponent<TweenRotation>();
		b.rewardIcon = icon;
		b.rewardIconMessage = icon.gameObject.AddComponent<UIButtonMessage>();
		// The alpha and rotation tweens call ShowGlowEffect when they finish, and the scale tween
		// calls TrainingCompletedFinished.
		icon.GetComponent<TweenAlpha>().callWhenFinished = icon.GetComponent<TweenRotation>().callWhenFinished = "ShowGlowEffect";
		icon.GetComponent<TweenScale>().callWhenFinished = "TrainingCompletedFinished";
		b.feedback = Make<StructureFeedback>("Feedback", b.transform);
		// Both cost icons report to the same OnCostFeedbackFinished. The two reward icons each
		// have their own handler.
		FeedbackIcon(b.feedback, "scCostFeedbackIcon", "OnCostFeedbackFinished");
		FeedbackIcon(b.feedback, "energyCostFeedbackIcon", "OnCostFeedbackFinished");
		FeedbackIcon(b.feedback, "rewardFeedbackIcon", "OnRewardFeedbackFinished");
		FeedbackIcon(b.feedback, "rewardBoosterFeedbackIcon", "OnRewardBoosterFeedbackFinished");
		// Each dropped-reward sprite is stored in the feedback field of the same name. starDropped
		// sends CollectStarReward and boosterDropped sends CollectBoosterReward.
		foreach (string drop in new[] { "starDropped", "boosterDropped" })
		{
			var sprite = Make<UISprite>(drop, b.feedback.transform);
			sprite.gameObject.AddComponent<UIButtonMessage>().functionName = drop == "starDropped" ? "CollectStarReward" : "CollectBoosterReward";
			b.feedback.GetType().GetField(drop).SetValue(b.feedback, sprite.gameObject);
		}
		b.feedback.glowScaleTween = Make<TweenScale>("Glow", b.feedback.transform);
		// The glow's scale tween calls ShowFameStar when it finishes.
		b.feedback.glowScaleTween.callWhenFinished = "ShowFameStar";
		b.feedback.fameStar = Make<Animation>("FameStar", b.feedback.transform).gameObject;
		b.feedback.booster = Make<Animation>("Booster", b.feedback.transform).gameObject;
		// There are four construction sites (Construction0 to Construction3) but only three level
		// meshes (Level0 to Level2), since i = 3 skips the mesh.
		for (int i = 0; i < 4; i++)
		{
			if (i < 3)
				b.upgradeMeshes.Add(Child(b.transform, "Level" + i));
			GameObject site = Child(b.transform, "Construction" + i);
			Child(site.transform, "CFXM_GroundSmokeExplosionAlt");
			b.constructionSiteMeshes.Add(site);
		}
	}

	/// <summary>A feedback's icon (hidden until played) with its fade, which the feedback plays with it and which tells the feedback when it ends, and the amount's label beside it.</summary>
	static void FeedbackIcon(StructureFeedback feedback, string field, string finished)
	{
		// The icon is disabled here, so it stays hidden until the feedback plays it.
		var icon = Make<UISprite>(field, feedback.transform);
		icon.enabled = false;
		FadeOut(icon.gameObject, feedback, finished);
		typeof(StructureFeedback).GetField(field).SetValue(feedback, icon);
		// The label's name and field come from the icon's name. "scCostFeedbackIcon" gives
		// "scCostFeedbackLabel", which must be a StructureFeedback field holding a label array.
		string labels = field.Replace("Icon", "Label");
		var label = Make<UILabel>(labels, feedback.transform);
		label.enabled = false;
		// The label sits one unit to the right of its icon.
		label.transform.localPosition = icon.transform.localPosition + Vector3.right;
		typeof(StructureFeedback).GetField(labels).SetValue(feedback, new[] { label });
	}

	/// <summary>The club: camera rig, tutorials, the HUD and popups (ClubGUICreator), marketing centre, spawner, controller.</summary>
	static void Club()
	{
		var rig = Make<CameraControl>("CameraRig");
		// The rig has a single camera position, 30 up and 30 back.
		rig.cameraPositions = new[] { new Vector3(0f, 30f, -30f) };
		rig.gameObject.AddComponent<DragRecognizer>();
		rig.dragFilter = rig.gameObject.AddComponent<DragFilter>();
		rig.gameObject.AddComponent<PinchRecognizer>();
		var cam = Make<Camera>("Main Camera", rig.transform);
		cam.tag = "MainCamera";
		var tutorials = Make<TutorialManager>("TutorialManager");
		// Step counts and back-field names per tutorial: harvest has 20 steps, marketing 5, dream
		// team 15. The back field is the field in each step that points at its tutorial.
		tutorials.harvestTutorial = Tutorial<HarvestTutorial, HarvestTutorialStep>(20, "harvestTutorial");
		tutorials.marketingTutorial = Tutorial<MarketingTutorial, MarketingTutorialStep>(5, "marketingTutorial");
		tutorials.guildTutorial = Tutorial<DreamTeamTutorial, DreamTeamTutorialStep>(15, "dreamTeamTutorial");
		// The GUI creator sits under a new UI Root object, which also becomes the parent of the
		// special offer opener further down.
		var gui = Make<ClubGUICreator>("ClubGUICreator", Child(null, "UI Root").transform);
		var prefabs = new List<GameObject>();
		// Only the even entries of clubPopups are paths. They load the prefabs that ClubPrefabs
		// registered by the same paths.
		for (int i = 0; i < clubPopups.Length; i += 2)
			prefabs.Add((GameObject)Resources.Load("Prefabs/_GUI/Club/" + clubPopups[i]));
		gui.gameObjectPrefabsToInstantiate = prefabs.ToArray();
		var market = Make<MarketingCenterBehaviour>("MarketingCenter");
		market.gameObject.AddComponent<BoxCollider>();
		market.tag = "MarketingCenter";
		// The marketing centre gets the same reward icon, feedback and meshes as a training
		// building.
		Building(market);
		var club = Make<ClubController>("ClubController");
		club.mainCam = cam;
		club.signLvlPrefab = (GameObject)Resources.Load("Prefabs/Club/sign_lvl");
		// canInteract is not public, so it is set through Set.
		Set(club, "canInteract", true);
		// R10 is made before the scenery, because ClubScenery registers its object as the star's
		// prefab.
		var r10 = ClubR10(club);
		var scenery = ClubScenery(r10);
		var training = Make<GuildTrainingStructure>("GuildTraining");
		training.tag = "GuildTrainingStruct";
		training.gameObject.AddComponent<BoxCollider>();
		// scenery.transform.parent is the Nodes root, so Wake gets all the nodes, the animator and
		// the guild centre spawner together.
		Wake(false, rig, tutorials, gui, market, Make<Spawner>("Spawner"), club, training, scenery.transform.parent);
		// The guild centre is the spawner's to make: the scene leaves this field unset, so Wake's filler is taken back.
		UnityEngine.Object.DestroyImmediate(club.guildCenterStructure.gameObject);
		// Clearing the field leaves no reference to the destroyed object.
		club.guildCenterStructure = null;
		// R10 is set active only after Wake has run.
		r10.gameObject.SetActive(true);
		// The special offer opener is made and woken on its own, after the rest of the club, under
		// UI Root.
		Wake(false, Make<UISpecialOfferPopUpOpener>("UISpecialOfferPopUpOpener", gui.transform.parent));
	}

	/// <summary>
	/// The club's scenery: a 3x3 grid of ground nodes, a runners' loop and two air nodes, and the ClubAnimator
	/// (under them) that spawns the birds, the coach, the players (the first shows the avatar), the runners
	/// and the star, whose scene object becomes its prefab; the guild centre, the sounds of the club's events, its music,
	/// and an ambience sound at random times.
	/// </summary>
	static ClubAnimator ClubScenery(AIR10 r10)
	{
		GameObject nodes = Child(null, "Nodes");
		var ground = new DefaultGroundNode[9];
		for (int i = 0; i < 9; i++)
		{
			ground[i] = Make<DefaultGroundNode>("Ground" + i, nodes.transform);
			// Position (20·(i mod 3), 0, 20·(i div 3)). Node 4, for example, sits at (20, 0, 20).
			ground[i].transform.position = new Vector3(20f * (i % 3), 0f, 20f * (i / 3));
			ground[i].neighbors = new List<GroundNode>();
			// Only the left and lower neighbours are linked, one way. Node 4 links to 3 and 1;
			// node 0 has none.
			if (i % 3 > 0) ground[i].neighbors.Add(ground[i - 1]);
			if (i >= 3) ground[i].neighbors.Add(ground[i - 3]);
		}
		var runners = new RunnersGroundNode[4];
		for (int i = 0; i < 4; i++)
		{
			runners[i] = Make<RunnersGroundNode>("Runners" + i, nodes.transform);
			// The four corners: 0 at (-20, -20), 1 at (60, -20), 2 at (-20, 60), 3 at (60, 60).
			runners[i].transform.position = new Vector3(i % 2 == 0 ? -20f : 60f, 0f, i < 2 ? -20f : 60f);
		}
		for (int i = 0; i < 4; i++)
			runners[i].neighbors = new List<GroundNode> { runners[new[] { 1, 3, 0, 2 }[i]] };
		var air = new[] { Make<AirNode>("Air0", nodes.transform), Make<AirNode>("Air1", nodes.transform) };
		air[0].transform.position = new Vector3(-50f, 30f, 0f);
		air[1].transform.position = new Vector3(100f, 30f, 40f);
		// Air0 leads to Air1, and Air1 has no neighbours.
		air[0].neighbors = new List<AirNode> { air[1] };
		air[1].neighbors = new List<AirNode>();
		var animator = Make<ClubAnimator>("ClubAnimator", nodes.transform);
		animator.birdPrefab = Prefab("Prefabs/Club/Bird", "AISimpleMotor", delegate(Component c) { c.gameObject.AddComponent<AIBird>(); });
		// There are two birds, spawned every 2 to 5 seconds.
		animator.birdAmount = 2;
		animator.birdSpawnerTime = new Range { min = 2f, max = 5f };
		animator.coachPrefab = Walker("Prefabs/Club/Coach", "AICoach");
		animator.playerPrefab = Walker("Prefabs/Club/Player", "AIPlayer");
		animator.playerRunnerPrefab = Walker("Prefabs/Club/Runner", "AIPlayer");
		// The runner uses the player AI with the runner type, so it walks the runners' loop.
		animator.playerRunnerPrefab.GetComponent<AIPlayer>().playerType = AIMovement.PlayerType.Runner;
		animator.playerMarkerPrefab = Prefab("Prefabs/Club/PlayerMarker", null);
		// The R10 scene object is registered as a resource and used directly as the animator's R10
		// prefab.
		Host.RegisterResource("Prefabs/Club/R10", r10.gameObject);
		animator.r10Prefab = r10.gameObject;
		GuildCenter(nodes.transform);
		Make<ClubSoundEvents>("ClubSoundEvents", nodes.transform);
		// The event sounds are registered under FX/ with their own names.
		foreach (string fx in new[] { "SFX_Achievement_Unlock", "SFX_Structure_Selection1", "SFX_Level_Up", "SFX_Shop", "SFX_Match", "SFX_Click_TrainingCycle", "SFX_XP" })
			Host.RegisterResource("FX/" + fx, new AudioClip { name = fx });
		Host.RegisterResource("Music/BGM_Club", new AudioClip { name = "BGM_Club" });
		var music = Make<SoundPlayOnEvent>("Music", nodes.transform);
		// A single event plays the BGM_Club music on enable. The alias matches the clip registered
		// just above.
		music.events = new List<SoundPlayOnEvent.EventInformation> { new SoundPlayOnEvent.EventInformation { OnEnable = true, eventType = SoundPlayOnEvent.EventInformation.EventTypeSound.PlayMusic, audioAlias = "BGM_Club", audioAliasList = new List<string>() } };
		var ambience = Make<AudioSource>("Ambience", nodes.transform).gameObject.AddComponent<SoundRandomTime>();
		// soundName is not public, so it is set through Set. The path is registered next with a
		// 20-second clip.
		Set(ambience, "soundName", "Sounds/club_ambience");
		Host.RegisterResource("Sounds/club_ambience", new AudioClip { name = "club_ambience", length = 20f });
		return animator;
	}

	/// <summary>
	/// The guild centre's spawner with the three training grounds' places, and the prefabs it puts there: the centre (a tap opens
	/// the guild) and the grounds, each locked (with the fame label) until the player's fame reaches them.
	/// </summary>
	static void GuildCenter(Transform parent)
	{
		Transform spawner = Make<GuildCenterSpawner>("GuildCenterSpawner", parent).transform;
		// The spawner sits at (-40, 0, 20), to the left of the ground grid.
		spawner.localPosition = new Vector3(-40f, 0f, 20f);
		// The active guild centre is tagged GuildCenterStruct and has a collider so it can be
		// tapped. The deactivated one only gets a label.
		Prefab("GuildStructures/GuildCenter", "GuildCenterStructure", delegate(Component c)
		{
			c.tag = "GuildCenterStruct";
			c.gameObject.AddComponent<BoxCollider>();
		});
		Prefab("GuildStructures/GuildCenter_Deactivated", "GuildCenterStructure", delegate(Component c) { Make<UILabel>("Label", c.transform); });
		for (int i = 1; i <= 3; i++)
		{
			// Each training ground has a place (Guild_Training1 to Guild_Training3) under the
			// spawner, plus an active prefab and a deactivated one with a label.
			Child(spawner, "Guild_Training" + i);
			Prefab("GuildStructures/Guild_Training" + i, null);
			Prefab("GuildStructures/Guild_Training" + i + "_Deactivated", null, delegate(Component c) { Make<UILabel>("Label", c.transform); });
		}
	}

	/// <summary>A club walker's prefab: its AI with a motor, animation clips and times, and a character holding a ball.</summary>
	static GameObject Walker(string path, string type)
	{
		return Prefab(path, type, delegate(Component c)
		{
			c.gameObject.AddComponent<AIMotor>();
			c.gameObject.AddComponent<BoxCollider>();
			var model = Make<Animation>("Model", c.transform);
			// Fills the AI's public fields by type. Every Animation field gets the model, every
			// AnimationConfig gets a clip named after its field, and every Range is set to 1 to 3.
			foreach (FieldInfo f in c.GetType().GetFields())
			{
				if (f.FieldType == typeof(Animation))
					f.SetValue(c, model);
				if (f.FieldType == typeof(AIMovement.AnimationConfig))
					f.SetValue(c, new AIMovement.AnimationConfig { clip = new AnimationClip { name = f.Name } });
				if (f.FieldType == typeof(Range))
					f.SetValue(c, new Range { min = 1f, max = 3f });
			}
			var character = Make<CharacterBuilder>("Character", model.transform);
			Skins(character);
			Child(character.transform, "ball1");
		});
	}

	/// <summary>A tutorial object (inactive until TutorialManager starts it) with its steps.</summary>
	static GameObject Tutorial<T, TStep>(int steps, string backField) where T : Component where TStep : Component
	{
		// The object is named after its type, for example "HarvestTutorial".
		var tutorial = Make<T>(typeof(T).Name);
		Steps<TStep>(tutorial, steps, backField);
		Fill(tutorial, tutorial.transform, 2);
		return tutorial.gameObject;
	}

	/// <summary>Steps under the tutorial: each knows its tutorial, its targets stay unset as in the scene.</summary>
	static void Steps<TStep>(Component tutorial, int steps, string backField) where TStep : Component
	{
		// Each step is named Step0, Step1 and so on. Its back field, such as harvestTutorial,
		// points at its tutorial, and the array is stored in the tutorial's tutorialSteps field.
		var list = new TStep[steps];
		for (int i = 0; i < steps; i++)
		{
			list[i] = Make<TStep>("Step" + i, tutorial.transform);
			list[i].GetType().GetField(backField).SetValue(list[i], tutorial);
		}
		tutorial.GetType().GetField("tutorialSteps").SetValue(tutorial, list);
	}

	/// <summary>The match: its screens, the upsell popup, the 3D field with one stadium, and the tutorial (story, then the guided match).</summary>
	static void Match()
	{
		var manager = Make<UIMatchManager>("UIMatchManager");
		var kickOff = Make<UIKickOffScreen>("KickOffScreen");
		var screen = Make<UIMatchScreen>("MatchScreen");
		Path(screen.transform, "Panel/Common/Top/Player/UIShieldBuilder").AddComponent<UIShieldBuilder>();
		Path(screen.transform, "Panel/Common/Top/Opponent/UIShieldBuilder").AddComponent<UIShieldBuilder>();
		screen.clockSlider = Make<UISprite>("ClockSlider", Path(screen.transform, "Panel/Common/Clock").transform);
		var result = Make<UIResultScreen>("ResultScreen");
		// The result screen gets the store prefab that ClubPrefabs registered under this path.
		result.storeGameObjectPrefab = (GameObject)Resources.Load("Prefabs/_GUI/Club/Store");
		// The match scene gets its own copy of the upsell popup, kept inactive and passed to Wake
		// by its transform.
		var upSell = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/_GUI/Club/UIUpSellPopUp"));
		upSell.SetActive(false);
		Path(result.transform, "Panel/Center/Player/TweenScorePlayer/UIShieldBuilder").AddComponent<UIShieldBuilder>();
		Path(result.transform, "Panel/Center/Opponent/TweenScoreOpp/UIShieldBuilder").AddComponent<UIShieldBuilder>();

		var field = Make<FieldViewer3DInGame>("FieldViewer3D");
		var material = new Material(Shader.Find("Diffuse"));
		// One Diffuse material serves the rival uniforms, the goalkeeper uniforms and the
		// goalkeeper skins.
		field.rivalUniforms = field.rivalGoalKeeperUniforms = field.rivalGoalKeeperSkins = new[] { material };
		field.matchConfig = ScriptableObject.CreateInstance<MatchConfig>();
		field.matchConfig.playerGoalCommemorations = new List<GameObject> { (GameObject)Resources.Load("Prefabs/Match/PlayerGoal") };
		field.matchConfig.rivalGoalCommemorations = new List<GameObject> { (GameObject)Resources.Load("Prefabs/Match/RivalGoal") };
		field.characterPrefab = (GameObject)Resources.Load("Prefabs/Match/Character");
		field.preMatch = (GameObject)Resources.Load("Prefabs/Match/PreMatch");
		field.posMatch = (GameObject)Resources.Load("Prefabs/Match/PosMatch");
		GameObject stadium = Child(field.transform, "Stadium");
		Child(stadium.transform, "gol_animated").AddComponent<Animation>();
		// There is a single stadium, used from fame 0.
		field.stadiums = new List<FieldViewer3DInGame.StadiumConfig> { new FieldViewer3DInGame.StadiumConfig { minFame = 0, obj = stadium } };

		var tutorials = Make<TutorialManager>("TutorialManager");
		var tutorial = Child(null, "MatchTutorial");
		var story = Make<StorySequence>("StorySequence", tutorial.transform);
		var matchTutorial = Make<MatchTutorial>("Tutorial", tutorial.transform);
		// The match tutorial starts inactive. The story sequence refers to it and it refers back
		// to the story.
		matchTutorial.gameObject.SetActive(false);
		matchTutorial.storySequence = story;
		// There are 12 guided steps, each with its matchTutorial field set.
		Steps<MatchTutorialStep>(matchTutorial, 12, "matchTutorial");
		story.matchTutorial = matchTutorial;
		story.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "Story0" };
		// 13 story clips (Story0 to Story12) with a text object each. The Animation's default clip
		// is Story0, the first of them.
		story.clipNames = new string[13];
		story.storyTexts = new GameObject[13];
		for (int i = 0; i < 13; i++)
		{
			story.clipNames[i] = "Story" + i;
			story.storyTexts[i] = Make<StoryText>("Text" + i, story.transform).gameObject;
		}
		// The story has 10 scene objects, Scene0 to Scene9.
		story.scenes = new GameObject[10];
		for (int i = 0; i < story.scenes.Length; i++)
			story.scenes[i] = Child(story.transform, "Scene" + i);
		story.tutorialTalk = Make<Animation>("TutorialTalk", story.transform).gameObject;
		story.uiStatsPrefab = (GameObject)Resources.Load("Prefabs/_GUI/Club/PlayerStatsPopUp");
		Fill(story, story.transform, 2);
		Fill(matchTutorial, matchTutorial.transform, 2);
		// The manager's match tutorial is the root object holding both the story and the guided
		// tutorial.
		tutorials.matchTutorial = tutorial;
		// Every object is made before MatchScenes fills them, and Wake runs last.
		MatchScenes.Match(manager, kickOff, screen, result, field);
		MatchScenes.TutorialSteps(matchTutorial);
		Wake(false, manager, tutorials, kickOff, screen, result, upSell.transform, field);
	}

	/// <summary>The match's prefabs: a character, the players before and after the match, goal celebrations.</summary>
	static void MatchPrefabs()
	{
		GameObject character = Prefab("Prefabs/Match/Character", "CharacterBuilder", delegate(Component c)
		{
			Skins((CharacterBuilder)c);
			GameObject main = Child(c.transform, "Main");
			GameObject ball = Child(main.transform, "ball1");
			ball.AddComponent<MeshRenderer>();
			Child(main.transform, "shadow_ball").AddComponent<MeshRenderer>();
			// The ball's collider is a trigger and carries the ball sound trigger, and the body
			// has its own trigger collider, so the sounds respond to the two overlapping.
			ball.AddComponent<SphereCollider>().isTrigger = true;
			ball.AddComponent<MatchPlayerSound.BallSoundTrigger>();
			Make<MatchPlayerSound.PlayerSoundTrigger>("Body", main.transform).gameObject.AddComponent<BoxCollider>().isTrigger = true;
			c.gameObject.AddComponent<MatchPlayerSound.MatchPlayerSoundConfig>();
		});
		// The pre-match player spawner uses the character prefab made just above.
		Prefab("Prefabs/Match/PreMatch", null, delegate(Component c) { Make<MatchPlayerSpawner>("Player", c.transform).prefab = character; });
		Prefab("Prefabs/Match/PosMatch", null);
		Prefab("Prefabs/Match/PlayerGoal", null);
		Prefab("Prefabs/Match/RivalGoal", null);
		MatchScenes.Prefabs(character);
	}

	/// <summary>
	/// The stats popup with its tab strip (its buttons where the story hides them) and the visual tab as the
	/// saved popup holds them: the character and crest, the hair, uniform and crest pickers, the colour
	/// swatches and pickers, the name input.
	/// </summary>
	static void Avatar(Component statsPopUp)
	{
		var popup = (UIStatsPopUp)statsPopUp;
		popup.talentsTab = Make<UITalentsTab>("Talents", popup.transform);
		var tab = Make<UIVisualTab>("Visual", popup.transform);
		popup.visualTab = tab;
		popup.tabBar = Path(popup.transform, "Panel/Top/TabBar").AddComponent<UITabBar>();
		// The tab order is talents, stats, visual, achievements. The four paths passed below are
		// matched by that index.
		popup.tabBar.tabs = new UITab[] { popup.talentsTab, Make<UITab>("Stats", popup.transform), tab, Make<UITab>("Achievements", popup.transform) };
		TabButtons(popup.tabBar, "Tween_tab1/Button", "Tween_tab2/Button", "Tween_tab3/Button", "Tween_tab4/Button");
		Msg(Child(popup.transform, "CloseButton"), popup, "Close");
		tab.characterBuilder = Make<CharacterBuilder>("Character", tab.transform);
		Skins(tab.characterBuilder);
		var c = tab.characterBuilder;
		// There are ten hair renderers, Hair1 to Hair10.
		c.hairRenderers = new Renderer[10];
		for (int i = 0; i < 10; i++)
			c.hairRenderers[i] = Make<MeshRenderer>("Hair" + (i + 1), c.transform);
		c.beardRenderer = Make<MeshRenderer>("Beard", c.transform);
		c.uniformRenderer = Make<MeshRenderer>("Uniform", c.transform);
		c.skinRenderer = Make<MeshRenderer>("Skin", c.transform);
		var crest = Make<UITexture>("Crest", tab.transform);
		crest.material = new Material(Shader.Find("Crest"));
		tab.crestCustomizer = crest.gameObject.AddComponent<UIShieldBuilder>();
		// The option counts match the registered textures: 31 uniforms and 21 crests. Hair allows
		// 11.
		tab.uniformPopup = Picker<UISelectSpritePopup, UISelectSpriteButton>(tab, "Uniform", 31);
		tab.crestPopup = Picker<UISelectSpritePopup, UISelectSpriteButton>(tab, "Crest", 21);
		tab.hairPopup = Picker<UISelectHairPopup, UISelectHairButton>(tab, "Hair", 11);
		tab.teamColorPopup = ColorPicker(tab, "TeamColorPopup");
		tab.bandanaColorPopup = ColorPicker(tab, "BandanaColorPopup");
		tab.teamColors = new List<UIColorPickerButton>();
		for (int i = 0; i < 3; i++)
			tab.teamColors.Add(Swatch(tab, "TeamColor" + (i + 1), tab.teamColorPopup));
		tab.bandanaButton = Child(tab.transform, "BandanaButton");
		tab.bandanaColor = Swatch(tab, "BandanaColor", tab.bandanaColorPopup);
		// The bandana swatch is moved under the bandana button.
		tab.bandanaColor.transform.parent = tab.bandanaButton.transform;
		tab.beardCheckbox = Make<UICheckbox>("Beard", tab.transform);
		tab.beardCheckbox.eventReceiver = tab.gameObject;
		tab.beardCheckbox.functionName = "EnableBeard";
		tab.hairColorButton = Msg(Make<UISprite>("HairColorButton", tab.transform).gameObject, tab, "OpenHairColorPopup").GetComponent<UISprite>();
		tab.skinColorButton = Msg(Make<UISprite>("SkinColorButton", tab.transform).gameObject, tab, "OpenSkinColorPopup").GetComponent<UISprite>();
		tab.hairColorPopup = Child(tab.transform, "HairColorPopup");
		tab.skinColorPopup = Child(tab.transform, "SkinColorPopup");
		Msg(Child(tab.hairColorPopup.transform, "Confirm"), tab, "ConfirmHairColor");
		Msg(Child(tab.skinColorPopup.transform, "Confirm"), tab, "ConfirmSkinColor");
		// The hair colours are given as 0–255 components scaled to 0..1. 65/255 is about 0.255,
		// for example.
		tab.hairColorsCheckbox = Swatches(tab, tab.hairColorPopup, "ChangeHairColor", new Color(65 / 255f, 42 / 255f, 26 / 255f), new Color(254 / 255f, 209 / 255f, 107 / 255f), new Color(0f, 7 / 255f, 46 / 255f), new Color(245 / 255f, 108 / 255f, 20 / 255f));
		tab.skinColorsCheckbox = Swatches(tab, tab.skinColorPopup, "ChangeSkinColor", new Color(0.965f, 0.843f, 0.663f), new Color(0.749f, 0.576f, 0.388f), new Color(0.576f, 0.396f, 0.243f));
		// The randomize button gets two messages through nested Msg calls. One sends Randomize to
		// the character builder and the other sends AvatarRandomlyUpdated to the tab. The collider
		// is added only once, because Msg checks for it first.
		tab.randomizeButton = Msg(Msg(Child(tab.transform, "RandomizeButton"), c, "Randomize"), tab, "AvatarRandomlyUpdated");
		tab.saveButton = Msg(Child(tab.transform, "SaveButton"), popup, "SaveButton");
		tab.input = Make<UIInput>("NameInput", tab.transform);
		tab.input.label = Make<UILabel>("Label", tab.input.transform);
		tab.input.eventReceiver = tab.gameObject;
		tab.input.functionName = "OnNameSubmit";
		tab.nameInput = tab.input.gameObject;
		tab.playerNameLabel = new[] { Make<UILabel>("NameLabel", tab.transform) };
		// The name label's GameObject is also kept separately as nameLabel.
		tab.nameLabel = tab.playerNameLabel[0].gameObject;
		tab.characterRotate = Make<RotateOnDrag>("Rotate", tab.transform);
		tab.characterRotate.target = c.transform;
	}

	/// <summary>A button: a collider and a UIButtonMessage sending function to target on click.</summary>
	internal static GameObject Msg(GameObject button, Component target, string function)
	{
		// A collider is added only when none is there, so repeated calls on one object share it
		// while each call adds another UIButtonMessage. The object is returned so that calls can
		// be chained.
		if (button.GetComponent<BoxCollider>() == null)
			button.AddComponent<BoxCollider>();
		var m = button.AddComponent<UIButtonMessage>();
		m.target = target.gameObject;
		m.functionName = function;
		return button;
	}

	/// <summary>A sprite picker (uniform, crest, hair): its open and confirm buttons, the scroll list and the option button prefab.</summary>
	static TPopup Picker<TPopup, TButton>(Component tab, string name, int count) where TPopup : Component where TButton : Component
	{
		var popup = Make<TPopup>(name + "Popup", tab.transform);
		GameObject parent = Child(popup.transform, "Popup");
		var panel = Make<UIDraggablePanel>("Panel", parent.transform);
		var grid = Make<UIGrid>("Grid", panel.transform);
		// The option prefab path and type come from the generic arguments. For name "Hair" the
		// path is Prefabs/_GUI/Club/HairOption, with type name UISelectHairButton.
		var button = Prefab("Prefabs/_GUI/Club/" + name + "Option", typeof(TButton).Name, delegate(Component b)
		{
			b.gameObject.AddComponent<UIDragPanelContents>();
			b.gameObject.AddComponent<BoxCollider>();
		});
		// The popup type must have public fields named popupParent, spritesParent, draggablePanel,
		// buttonPrefab, mainSprite and maxSpriteIndex. A missing one makes GetField return null
		// and SetValue throw.
		Type t = typeof(TPopup);
		t.GetField("popupParent").SetValue(popup, parent);
		t.GetField("spritesParent").SetValue(popup, grid.gameObject);
		t.GetField("draggablePanel").SetValue(popup, panel);
		t.GetField("buttonPrefab").SetValue(popup, button.GetComponent<TButton>());
		t.GetField("mainSprite").SetValue(popup, Make<UISprite>(name + "Sprite", tab.transform));
		t.GetField("maxSpriteIndex").SetValue(popup, count);
		// The tab's "<name>Button" sends Open to the picker. The Confirm button inside the popup
		// sends ConfirmButton.
		Msg(Child(tab.transform, name + "Button"), popup, "Open");
		Msg(Child(parent.transform, "Confirm"), popup, "ConfirmButton");
		return popup;
	}

	/// <summary>A hue and brightness colour picker with its two sliders and confirm button.</summary>
	static UIColorPickerPopup ColorPicker(Component tab, string name)
	{
		var picker = Make<UIColorPickerPopup>(name, tab.transform);
		picker.hueSlider = Make<UISimpleSlider>("Hue", picker.transform);
		picker.brightnessSlider = Make<UISimpleSlider>("Brightness", picker.transform);
		foreach (UISimpleSlider s in new[] { picker.hueSlider, picker.brightnessSlider })
		{
			// Both sliders get a tall 20 × 200 collider to drag along.
			s.gameObject.AddComponent<BoxCollider>().size = new Vector3(20f, 200f, 1f);
			s.thumb = Child(s.transform, "Thumb").transform;
			s.backgroundSprite = Make<MeshRenderer>("Background", s.transform).gameObject;
		}
		Msg(Child(picker.transform, "Confirm"), picker, "ConfirmButton");
		return picker;
	}

	/// <summary>
	/// A colour button, with a Color sprite, that opens the given picker.
	/// </summary>
	static UIColorPickerButton Swatch(Component tab, string name, UIColorPickerPopup picker)
	{
		var swatch = Make<UIColorPickerButton>(name, tab.transform);
		swatch.gameObject.AddComponent<BoxCollider>();
		swatch.colorSprite = Make<UISprite>("Color", swatch.transform);
		swatch.picker = picker;
		return swatch;
	}

	/// <summary>Colour checkboxes Color1..N in a popup, each with its Fill sprite, sending function with itself to the tab.</summary>
	static UICheckbox[] Swatches(Component tab, GameObject popup, string function, params Color[] colors)
	{
		var boxes = new UICheckbox[colors.Length];
		for (int i = 0; i < colors.Length; i++)
		{
			boxes[i] = Make<UICheckbox>("Color" + (i + 1), popup.transform);
			// The boxes share the popup as radio root, so NGUI keeps only one of them checked.
			// None starts checked.
			boxes[i].radioButtonRoot = popup.transform;
			boxes[i].startsChecked = false;
			Make<UISprite>("Fill", boxes[i].transform).color = colors[i];
			// Each box sends its function to the tab, such as ChangeHairColor.
			Msg(boxes[i].gameObject, tab, function);
		}
		return boxes;
	}

	/// <summary>A character's three skin tones (dark, middle, light).</summary>
	static void Skins(CharacterBuilder character)
	{
		// Three Diffuse skin materials, named skin0 to skin2.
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
			// The six buttons select cups 0 to 5.
			button.selectedCup = i;
			button.button = button.gameObject.AddComponent<UIButton>();
			button.gameObject.AddComponent<UIButtonMessage>();
			selection.cupButtons.Add(button);
		}
		var cup = Make<UIOfflineCupMatches>("CupMatchesScreen", manager.transform);
		// There are five round positions, Round0 to Round4.
		cup.positions = new Transform[5];
		for (int i = 0; i < 5; i++)
			cup.positions[i] = Child(cup.transform, "Round" + i).transform;
		// Label counts per round: 6, 3, 2, 2, 2, plus 16 random team labels.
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
		// The loading screen loads "Match", the name the Match builder is registered under.
		loading.gameSceneName = "Match";
		MatchScenes.OfflineCup(manager, selection, cup, matches);
		Wake(false, manager);
	}

	/// <summary>count labels named name0.. under parent.</summary>
	static UILabel[] Labels(Transform parent, string name, int count)
	{
		// For name "First" and count 6 it makes First0 to First5 under the parent.
		var labels = new UILabel[count];
		for (int i = 0; i < count; i++)
			labels[i] = Make<UILabel>(name + i, parent);
		return labels;
	}

	/// <summary>One line on the player and the data loaded.</summary>
	public static string DataSummary()
	{
		// A null structure list counts as 0 structures.
		return "player " + SessionManager.PlayerID + " (" + SessionManager.PlayerName + "), data loaded " + DataManager.AllDataLoaded
			+ ": SC " + PlayerData.SoftCurrency + ", HC " + PlayerData.HardCurrency + ", XP " + PlayerData.XP + ", fame " + PlayerData.Fame
			+ ", tutorial step " + UIGameData.CurrentTutorial + ", club level " + ClubData.Level + ", structures "
			+ (ClubData.BuiltStructures == null ? 0 : ClubData.BuiltStructures.Count);
	}

	/// <summary>
	/// The guild popups as the saved prefabs hold them: the enter-guild popup (on the club screen) with its
	/// four pages, the guild popup's tab bar and tabs (overview, matches, tournament sign-up) with their buttons
	/// and row prefabs, the match tab's booster list and signature move picker, and the social training popup.
	/// </summary>
	static void GuildPopups(Component c)
	{
		// Makes n components named name0, name1… under parent.
		T[] Many<T>(Transform parent, string name, int n) where T : Component
		{
			var list = new T[n];
			for (int i = 0; i < n; i++)
				list[i] = Make<T>(name + i, parent);
			return list;
		}
		if (c is UIClubScreen)
		{
			var enter = Make<UIEnterGuildPopUp>("EnterGuildPopUp", c.transform);
			((UIClubScreen)c).enterGuildPopUp = enter;
			var initial = Make<UIEnterGuildInitialContent>("Initial", enter.transform);
			var search = Make<UIEnterGuildJoinSearchContent>("JoinSearch", enter.transform);
			var details = Make<UIEnterGuildJoinDetailsContent>("JoinDetails", enter.transform);
			var create = Make<UIEnterGuildCreateContent>("CreateEdit", enter.transform);
			// The page order is initial, search, details, create. ClubTutorials.DreamTeam looks up
			// "Initial/CreateButton" and "Initial/JoinButton" by these names.
			enter.contents = new UIPopUpContent[] { initial, search, details, create };
			Msg(Child(initial.transform, "CreateButton"), initial, "CreateButton");
			Msg(Child(initial.transform, "JoinButton"), initial, "JoinButton");
			search.uiGuildPrefab = Prefab("Prefabs/_GUI/Club/GuildPopUp/Guild", "UIGuild", delegate(Component g) { g.gameObject.AddComponent<BoxCollider>(); });
			Msg(Child(search.transform, "SearchButton"), search, "SearchButton");
			details.joinButton = Msg(Child(details.transform, "JoinButton"), details, "JoinButton");
			Msg(Child(details.transform, "BackButton"), details, "BackButton");
			create.typeLabel = Make<UILabel>("TypeLabel", create.transform);
			// A new guild's type label starts as "Public".
			create.typeLabel.text = "Public";
			Msg(Child(create.transform, "TypeLeftButton"), create, "TypeLeftButton");
			Msg(Child(create.transform, "TypeRightButton"), create, "TypeRightButton");
			Msg(Child(create.transform, "CreateButton"), create, "CreateButton");
			Msg(Child(create.transform, "BackButton"), create, "BackButton");
		}
		if (c is UIGuildPopUp2)
		{
			var popup = (UIGuildPopUp2)c;
			Transform tabs = Path(popup.transform, "Panel/Tabs").transform;
			var overview = Make<UIGuildOverviewTab>("OverviewTab", tabs);
			overview.memberPrefab = Prefab("Prefabs/_GUI/Club/GuildPopUp/Member", "UIGuildMember2", delegate(Component m)
			{
				var member = (UIGuildMember2)m;
				member.overviewTab = overview;
				member.kickOutButton = Make<UIButton>("KickOut", m.transform);
				Msg(member.kickOutButton.gameObject, m, "KickOut");
			});
			overview.membersList = Make<UIList>("Members", overview.transform);
			overview.leaveButton = Msg(Path(overview.transform, "Left/Leave"), overview, "LeaveButton");
			var matches = Make<UIGuildMatchTab>("MatchesTab", tabs);
			foreach (string side in new[] { "Mine", "Opponent" })
			{
				// Each side gets 10 rows, named Mine0 to Mine9 or Opponent0 to Opponent9.
				var rows = Many<UIGuildMatchMember>(matches.transform, side, 10);
				foreach (var row in rows)
				{
					row.boosterIcons = Many<UIBoosterIcon>(row.transform, "Booster", 3);
					row.boosterObjects = new GameObject[3];
					for (int i = 0; i < 3; i++)
						row.boosterObjects[i] = Msg(Child(row.transform, "BoosterSlot" + i), matches, "BoosterClicked" + i);
					row.boosterPlusIcons = new[] { Child(row.transform, "Plus0"), Child(row.transform, "Plus1"), Child(row.transform, "Plus2") };
					row.signatureMoveObject = Msg(Child(row.transform, "SignatureMove"), matches, "SignatureMoveClicked");
				}
				if (side == "Mine") matches.myGuildMembers = rows; else matches.opponentGuildMembers = rows;
			}
			foreach (string talent in new[] { "Attack", "Defense", "Technique", "Speed" })
			{
				// The fields are named from the talent: attackBoosters gets four labels and
				// attackButtons gets four collider children.
				typeof(UIGuildMatchTab).GetField(talent.ToLower() + "Boosters").SetValue(matches, Labels(matches.transform, talent + "Booster", 4));
				var list = Many<BoxCollider>(matches.transform, talent + "Button", 4);
				for (int i = 0; i < 4; i++)
					Msg(list[i].gameObject, matches, "SelectBooster" + talent + (BoosterType)i);
				typeof(UIGuildMatchTab).GetField(talent.ToLower() + "Buttons").SetValue(matches, list);
			}
			var moves = matches.signatureMovesPopup = Make<UIGuildSignatureMoves>("SignatureMovesPopup", matches.transform);
			moves.signatureMoves = new List<UIButton>();
			for (int i = 1; i <= 8; i++)
			{
				// The format "00" gives SignatureMove01 to SignatureMove08.
				var move = Make<UIButton>("SignatureMove" + i.ToString("00"), moves.transform);
				move.gameObject.AddComponent<UISprite>();
				Msg(move.gameObject, moves, "SigMoveSelected");
				moves.signatureMoves.Add(move);
			}
			Msg(Child(moves.transform, "BackButton"), moves, "CloseSigMovePopup");
			// My rows' signature move object gets a second message, so a tap sends both
			// SignatureMoveClicked to the tab and UnselectSignatureMove to the moves popup.
			foreach (UIGuildMatchMember row in matches.myGuildMembers)
				Msg(row.signatureMoveObject, moves, "UnselectSignatureMove");
			// The scout popup has to exist before ClubTutorials.DreamTeam wires its Accept and
			// Cancel children.
			matches.scoutPopUp = Make<UIScoutPopUp>("ScoutPopUp", matches.transform);
			matches.matchEventPrefab = Prefab("Prefabs/_GUI/Club/GuildPopUp/MatchEvent", null, delegate(Component e) { Make<UISprite>("EventIcon", e.transform); });
			matches.scoutButton = Msg(Child(matches.transform, "ScoutButton"), matches, "OpenScoutPopUp");
			matches.prevMatchButton = Msg(Child(matches.transform, "PrevMatchButton"), matches, "GoToPrevMatch");
			matches.nextMatchButton = Msg(Child(matches.transform, "NextMatchButton"), matches, "GoToNextMatch");
			var signUp = Make<UITournamentSignUp>("TournamentSignInTab", tabs);
			signUp.tournamentListParent = Make<UIDraggablePanel>("List", signUp.transform).transform;
			signUp.tournamentSignUpSlotPrefab = Prefab("Prefabs/_GUI/Club/GuildPopUp/TournamentSlot", "UITournamentSignUpSlot", delegate(Component s)
			{
				var slot = (UITournamentSignUpSlot)s;
				slot.tournamentName = Labels(s.transform, "Name", 1);
				slot.playerFrames = Many<UISprite>(s.transform, "Frame", 5);
				slot.playerIcons = Many<UISprite>(s.transform, "Icon", 5);
				slot.playerPhotos = Many<UITexture>(s.transform, "Photo", 5);
				slot.signUpButton = Make<UIButton>("SignUpButton", s.transform);
				Msg(slot.signUpButton.gameObject, s, "SignUp");
			});
			// The bar has three tabs with paths bt1, bt2 and bt4. ClubTutorials.DreamTeam gives
			// Tween_bt3's ranking button a collider under this same bar.
			popup.tabBar = Make<UITabBar>("TabBar", Path(popup.transform, "Panel/BottomLeft").transform);
			popup.tabBar.tabs = new UITab[] { overview, matches, signUp };
			TabButtons(popup.tabBar, "Tween_bt1/ButtonOverview", "Tween_bt2/ButtonMatches", "Tween_bt4/ButtonTournamentSignIn");
		}
		if (c is UISocialTrainingPopUp)
		{
			var training = (UISocialTrainingPopUp)c;
			// The join and collect buttons are kept in fields. The next button only sends
			// NextButton.
			training.joinButton = Msg(Child(c.transform, "JoinButton"), c, "JoinButton");
			training.collectButton = Msg(Child(c.transform, "CollectButton"), c, "CollectButton");
			Msg(Child(c.transform, "NextButton"), c, "NextButton");
		}
	}

	/// <summary>Sets a private serialized field, as the inspector would.</summary>
	static void Set(object target, string field, object value)
	{
		// Looks up public or non-public instance fields on the object's runtime type. A misspelled
		// name makes GetField return null, and SetValue then throws NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}

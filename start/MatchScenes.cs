// The match scenes' parts a saved scene holds: the screens' buttons and widgets, the field's scenery, the club's match popup and the cups' buttons.
using System.Collections.Generic;
using GameData;
using UnityEngine;
using static SceneKit;

static class MatchScenes
{
	static GameObject spot, group, action, goal;
	static readonly MatchEventResult[] results = { MatchEventResult.SuperLose, MatchEventResult.Lose, MatchEventResult.Win, MatchEventResult.SuperWin };

	/// <summary>
	/// The parts of the stats popup the story hides when it opens it for the name, and the field's prefabs: a root spot (the player, the rival with the ball, the two talent spots), a group
	/// of a teammate and a rival, an animation and a goal celebration that move the field on when they end.
	/// </summary>
	public static void Prefabs(GameObject character)
	{
		spot = Prefab("Prefabs/Match/Spot", null, delegate(Component c)
		{
			Spawner("Player", c, MatchPlayerSpawner.Type.Player, false, character);
			Spawner("RivalAgent", c, MatchPlayerSpawner.Type.Rival, true, character);
			Child(c.transform, "TalentLeft");
			Child(c.transform, "TalentRight");
		});
		group = Prefab("Prefabs/Match/Group", null, delegate(Component c)
		{
			Spawner("Mate", c, MatchPlayerSpawner.Type.Teammate, false, character);
			Spawner("Rival", c, MatchPlayerSpawner.Type.Rival, false, character);
		});
		GameObject stats = (GameObject)Resources.Load("Prefabs/_GUI/Club/PlayerStatsPopUp");
		foreach (string part in new[] { "Panel/TopLeft/Tween_btClose", "Panel/Top/Tween_header/TitleLabel", "Panel/Top/Tween_header/TitleLabel_stroke", "Panel/Top/TabBar/Tween_tab3" })
			Path(stats.transform, part);
		Host.RegisterResource("Prefabs/_GUI/Club/PlayerStatsPopUp", stats);
		action = Prefab("Prefabs/Match/Action", "CustomEventTimeController", delegate(Component c) { ((CustomEventTimeController)c).finishTime = 1f; });
		goal = Prefab("Prefabs/Match/Goal", "CustomEventTimeController", delegate(Component c) { ((CustomEventTimeController)c).finishTime = 1.5f; });
	}

	static void Spawner(string name, Component parent, MatchPlayerSpawner.Type type, bool ball, GameObject character)
	{
		var s = Make<MatchPlayerSpawner>(name, parent.transform);
		s.type = type;
		s.withBall = ball;
		s.prefab = character;
	}

	/// <summary>The Match scene's links, buttons, widgets and the field's plays for every event the game knows.</summary>
	public static void Match(UIMatchManager manager, UIKickOffScreen kickOff, UIMatchScreen screen, UIResultScreen result, FieldViewer3DInGame field)
	{
		manager.kickOffScreen = kickOff;
		manager.matchScreen = screen;
		manager.resultScreen = result;
		manager.uiCamera = Make<UICamera>("UICamera", manager.transform);
		manager.uiCamera.gameObject.AddComponent<Camera>().tag = "UICamera";
		Make<Camera>("Main Camera", field.transform).tag = "MainCamera";
		kickOff.kickOffButton = Button("KickOffButton", kickOff, kickOff, "KickOff");
		// The move slots: the start's one and one per fame-up of the content that unlocks one; each sends itself to SigMoveClicked.
		kickOff.sigMoves = new List<UISprite>();
		kickOff.icons = new List<UISprite>();
		kickOff.unlockLevels = new List<UILabel>();
		for (int i = 1; i <= 4; i++)
		{
			GameObject slot = Button("SigMove" + i, kickOff, kickOff, "SigMoveClicked");
			kickOff.sigMoves.Add(slot.AddComponent<UISprite>());
			kickOff.icons.Add(Make<UISprite>("Icon", slot.transform));
			kickOff.unlockLevels.Add(Make<UILabel>("UnlockLevel", slot.transform));
		}
		// The moves' picker: a card per move, whose selection button sends SigMoveCardClicked.
		var picker = Make<UISignatureMovePopup>("SignatureMovesPopup", Path(kickOff.transform, "Panel").transform);
		kickOff.signatureMovesPopup = picker.gameObject.AddComponent<TweenScale>();
		picker.cards = new UISignatureMove[ParametersData.SignatureMoves.Count];
		for (int i = 0; i < picker.cards.Length; i++)
		{
			picker.cards[i] = Make<UISignatureMove>("Card" + i, picker.transform);
			picker.cards[i].SelectionButton = Button("SelectionButton", picker.cards[i], picker, "SigMoveCardClicked").AddComponent<UIButton>();
		}

		screen.eventTime = 5f;
		screen.eventAnimation = Make<Animation>("EventAnimation", screen.transform);
		screen.eventAnimation.clip = new AnimationClip { name = "EventDescription", wrapMode = WrapMode.ClampForever };
		screen.tpComparison = new UIMatchScreen.TalentPointsComparison { animation = Make<Animation>("Comparison", screen.transform) };
		screen.tpComparison.animation.AddClip(new AnimationClip { name = "intro", wrapMode = WrapMode.ClampForever }, "intro");
		foreach (string points in new[] { "playerPoints", "playerPointsStroke", "rivalPoints", "rivalPointsStroke", "cross" })
		{
			UILabel label = Make<UILabel>(points, screen.tpComparison.animation.transform);
			RaltazoTweenAlpha fade = label.gameObject.AddComponent<RaltazoTweenAlpha>();
			fade.from = 1;
			fade.to = 0;
			typeof(UIMatchScreen.TalentPointsComparison).GetField(points).SetValue(screen.tpComparison, label.gameObject);
		}
		// The end of the player's points' fade-out hides the comparison.
		RaltazoTweenAlpha pointsFade = screen.tpComparison.playerPoints.GetComponent<RaltazoTweenAlpha>();
		pointsFade.eventReceiver = screen.gameObject;
		pointsFade.callWhenFinished = "OnTalentComparisonFinished";
		screen.tpComparison.animation.gameObject.SetActive(false);
		// The fade between events: in, then out, whose end hides it.
		GameObject between = Make<UISprite>("Fade", screen.transform).gameObject;
		screen.fadeIn = between.AddComponent<RaltazoTweenAlpha>();
		screen.fadeOut = between.AddComponent<RaltazoTweenAlpha>();
		screen.fadeOut.from = 1;
		screen.fadeOut.to = 0;
		screen.fadeOut.eventReceiver = screen.gameObject;
		screen.fadeOut.callWhenFinished = "FadeOutFinished";
		screen.boosterPlusLabel = new[] { Make<UILabel>("BoosterPlus", screen.transform) };
		RaltazoTweenAlpha plusFade = screen.boosterPlusLabel[0].gameObject.AddComponent<RaltazoTweenAlpha>();
		plusFade.eventReceiver = screen.gameObject;
		plusFade.callWhenFinished = "BoosterPlusLabelFinished";
		screen.talentA = Talent(screen, "TalentA");
		screen.talentB = Talent(screen, "TalentB");

		foreach (System.Reflection.FieldInfo f in typeof(UIResultScreen).GetFields())
			if (f.FieldType == typeof(UILabelAnimation))
				f.SetValue(result, new UILabelAnimation { label = Make<UILabel>(f.Name, result.transform), updateSeconds = 1 });
		result.rewardBoxes = new List<GameObject>();
		for (int i = 0; i < 3; i++)
			result.rewardBoxes.Add(Child(result.transform, "RewardBox" + i));
		result.nextMatchButton = Button("NextMatchButton", result, result, "NextMatch");
		result.buttons = new List<GameObject> { Button("ClubButton", result, result, "Club"), result.nextMatchButton };
		result.skipButtons = new List<GameObject> { Button("SkipButton", result, result, "Skip") };
		result.resultLabel = new[] { Make<UILabel>("ResultLabel", result.transform) };
		result.shareButton = Button("ShareButton", result, result, "Share");
		Button("EnergyButton", result, result, "ShowStore");

		MatchConfig config = field.matchConfig;
		config.playerGoalCommemorations = config.rivalGoalCommemorations = new List<GameObject> { goal };
		config.defenses = new List<FieldViewer3DInGame.Defense>();
		config.offenseRootSpots = new List<FieldViewer3DInGame.OffenseRootSpots>();
		config.signatureMoveAnimations = new List<FieldViewer3DInGame.SignatureMoveAnimation>();
		config.defenseGroups = new List<FieldViewer3DInGame.DefenseGroups>();
		foreach (MatchEventResult a in results)
			foreach (MatchEventResult b in results)
				config.defenseGroups.Add(new FieldViewer3DInGame.DefenseGroups { resultA = a, resultAPrefabs = new List<GameObject> { group }, resultB = b, resultBPrefabs = new List<GameObject> { group } });
		var names = new List<string>();
		foreach (MatchEvent e in ParametersData.MatchEvents.Values)
		{
			if (e.Offensive)
				config.offenseRootSpots.Add(new FieldViewer3DInGame.OffenseRootSpots { eventID = e.ID, spots = new List<FieldViewer3DInGame.OffenseRootSpots.SpotConfig>
				{
					new FieldViewer3DInGame.OffenseRootSpots.SpotConfig { spot = spot, leftTalentAnimation = action, rightTalentAnimation = action, leftTalentGroups = Offense(), rightTalentGroups = Offense() }
				} });
			else
				config.defenses.Add(new FieldViewer3DInGame.Defense { eventID = e.ID, rootSpot = spot, talentLeftAnimation = action, talentRightAnimation = action, talentLeftConfigs = Defense(), talentRightConfig = Defense() });
			foreach (string n in new[] { e.AnimationName, e.OptionA.WinAnimationName, e.OptionA.SuperWinAnimationName, e.OptionA.LoseAnimationName, e.OptionA.SuperLoseAnimationName,
				e.OptionB.WinAnimationName, e.OptionB.SuperWinAnimationName, e.OptionB.LoseAnimationName, e.OptionB.SuperLoseAnimationName })
				if (!names.Contains(n))
					names.Add(n);
		}
		var animations = Make<MatchAnimationController>("MatchAnimationController", field.transform);
		animations.animations = new List<Animation>();
		foreach (string n in names)
			animations.animations.Add(Make<Animation>(n, animations.transform));
	}

	/// <summary>
	/// The tutorial's steps: those read with a touch (0, 2, 3, 5) and those under the story (8, 11) leave both
	/// actions off; the rest point at the left action (11: at its S booster, which the player gets at 10).
	/// </summary>
	public static void TutorialSteps(MatchTutorial tutorial)
	{
		for (int i = 0; i < tutorial.tutorialSteps.Length; i++)
		{
			bool read = i == 0 || i == 2 || i == 3 || i == 5 || i == 8 || i == 11;
			tutorial.tutorialSteps[i].enableLeftTalent = !read;
			tutorial.tutorialSteps[i].enableRightTalent = false;
			tutorial.tutorialSteps[i].teacherText = "tutorialMatchStep" + i;
		}
	}

	static List<FieldViewer3DInGame.OffenseRootSpots.OffenseGroups> Offense()
	{
		var list = new List<FieldViewer3DInGame.OffenseRootSpots.OffenseGroups>();
		foreach (MatchEventResult r in results)
			list.Add(new FieldViewer3DInGame.OffenseRootSpots.OffenseGroups { result = r, animation = action, groups = new List<GameObject> { group } });
		return list;
	}

	static List<FieldViewer3DInGame.Defense.ResultConfig> Defense()
	{
		var list = new List<FieldViewer3DInGame.Defense.ResultConfig>();
		foreach (MatchEventResult r in results)
			list.Add(new FieldViewer3DInGame.Defense.ResultConfig { result = r, animation = action });
		return list;
	}

	/// <summary>
	/// An action button (pressed: the talent; released: the action) and its four boosters (C, B, A, S), each sending to the screen;
	/// its sprite's fade-out, played when the action is taken, hides both actions when it ends.
	/// </summary>
	static UIMatchScreen.Buttons Talent(UIMatchScreen screen, string name)
	{
		var b = new UIMatchScreen.Buttons { root = Child(Path(screen.transform, "Panel/Actions").transform, name + "Root") };
		b.root.SetActive(false);
		b.talentSprite = Make<UISprite>("talentSprite", b.root.transform);
		FadeOut(b.talentSprite.gameObject, screen, "OnTalentButtonFadeOutFinished");
		b.talent = Make<UIButton>(name, b.root.transform);
		Send(b.talent.gameObject, screen, "OnTalentPressDown").trigger = UIButtonMessage.Trigger.OnPress;
		Send(b.talent.gameObject, screen, "OnTalentPressUp").trigger = UIButtonMessage.Trigger.OnRelease;
		b.boosters = new List<UIButton>();
		for (int i = 0; i < 4; i++)
		{
			UIButton booster = Make<UIButton>("Booster" + i, b.root.transform);
			Make<UILabel>("Amount", booster.transform);
			booster.gameObject.SetActive(false);
			Send(booster.gameObject, screen, "OnBoosterSingle");
			b.boosters.Add(booster);
		}
		Fill(b, b.root.transform, 1);
		return b;
	}

	static UIButtonMessage Send(GameObject button, Component target, string function)
	{
		if (button.GetComponent<BoxCollider>() == null)
			button.AddComponent<BoxCollider>();
		var m = button.AddComponent<UIButtonMessage>();
		m.target = target.gameObject;
		m.functionName = function;
		return m;
	}

	static GameObject Button(string name, Component parent, Component target, string function)
	{
		GameObject g = Child(parent.transform, name);
		Send(g, target, function);
		return g;
	}

	/// <summary>The club's match popup (random match, friend match, the cups) and the HUD's buttons (match, store, leaderboard, social, focus, options, Facebook).</summary>
	public static void Popups(Component c)
	{
		if (c is UIMatchPopUp)
			foreach (string choice in new[] { "RandomMatch", "FriendMatch", "OfflineCup" })
				Button(choice + "Button", c, c, choice);
		if (c is UIClubScreen)
		{
			Make<MatchButton>("MatchButton", c.transform).gameObject.AddComponent<BoxCollider>();
			Make<StoreButton>("StoreButton", c.transform).gameObject.AddComponent<BoxCollider>();
			Make<LeaderboardButton>("LeaderboardButton", c.transform).gameObject.AddComponent<BoxCollider>();
			Make<SocialButton>("SocialButton", c.transform).gameObject.AddComponent<BoxCollider>();
			Make<FocusButton>("FocusButton", c.transform).gameObject.AddComponent<BoxCollider>();
			Button("OptionsButton", c, c, "OptionsButton");
			((UIClubScreen)c).facebookButton = Button("FacebookButton", c, c, "FacebookButton");
		}
	}

	/// <summary>The cups' buttons: a cup button chooses its cup, the bracket's play button opens the match map; the back buttons lead to the club and to the cups.</summary>
	public static void OfflineCup(UIOfflineCupManager manager, UICupSelectionScreen selection, UIOfflineCupMatches cup, UIOfflineScreen matches)
	{
		foreach (UICupSelectionButton b in selection.cupButtons)
		{
			UIButtonMessage m = b.GetComponent<UIButtonMessage>();
			m.target = selection.gameObject;
			m.functionName = "CupSelected";
			b.gameObject.AddComponent<BoxCollider>();
		}
		Button("PlayButton", cup, manager, "OpenMatches");
		Button("BackButton", selection, selection, "BackToClub");
		Button("BackButton", matches, matches, "ReturnToCup");
	}
}

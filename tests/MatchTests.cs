/*
 * Plays matches of every kind end to end against the in-process server. Each test makes a
 * Club-ready player through Game, drives screens by sending NGUI press and click messages, and
 * runs frames until a scene, a screen or a server log count shows that the step took effect.
 * Rewards are checked on the client and again after a fresh Boot has read them back from the
 * server. The last test bypasses the screens: InPlay writes a controller's private state through
 * reflection and Reply feeds it packed server answers, so goal, area and cup rules can be checked
 * one event at a time.
 */
using System.Collections.Generic;
using GameData;
using Prime31;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Online, friend, offline cup and tutorial matches, and the match scenery.</summary>
	public class MatchTests
	{
		/// <summary>A touch on an NGUI button: pressed, released, clicked.</summary>
		static void Tap(GameObject button)
		{
			// Press down, press up, then click, in the order of a real touch; the two frames after
			// that let the handlers' effects reach the screen.
			UICamera.Notify(button, "OnPress", true);
			UICamera.Notify(button, "OnPress", false);
			UICamera.Notify(button, "OnClick", null);
			Host.RunFrames(2);
		}

		[Fact]
		public void NewPlayerPlaysTheTutorialMatchAndReachesTheClubWithTheStepSaved()
		{
			string dir = Game.NewDataDir();
			Game.Boot(dir);
			Game.Reach("Match");
			// A running total read before the match, so the AwaitServer after it waits for one
			// more setTutorialStep than this.
			int saved = Game.ServerSaw("setTutorialStep");
			int frames = 0;
			// Every 20th frame takes one action, picked in order: fill in and save the name popup
			// if it is open, else use talent A's fourth booster when shown and enabled, else tap
			// talent A, else talent B, else touch the screen on nothing. The loop stops once Club
			// loads, within 20000 frames.
			bool reached = Game.RunUntil(delegate
			{
				if (++frames % 20 == 0)
				{
					UIMatchScreen s = UIMatchScreen.Instance;
					UIStatsPopUp stats = (UIStatsPopUp)Object.FindObjectOfType(typeof(UIStatsPopUp));
					if (stats != null && stats.IsOpen)
					{
						stats.visualTab.input.text = "Tutee" + frames;
						// The submit message is sent as the input field would send it, so the name
						// is taken before Save is tapped.
						stats.visualTab.SendMessage("OnNameSubmit", stats.visualTab.input.text);
						Tap(stats.visualTab.saveButton);
					}
					else if (s != null && s.talentA.boosters[3].gameObject.activeInHierarchy && s.talentA.boosters[3].isEnabled)
					{
						Tap(s.talentA.boosters[3].gameObject);
						Host.RunFrames(40);
						Assert.False(s.boosterPlusLabel[0].gameObject.activeSelf);
					}
					else if (s != null && s.talentA.root.activeInHierarchy && s.talentA.talent.isEnabled)
						Tap(s.talentA.talent.gameObject);
					else if (s != null && s.talentB.root.activeInHierarchy && s.talentB.talent.isEnabled)
						Tap(s.talentB.talent.gameObject);
					else
						Game.Touch(null);
				}
				return Application.loadedLevelName == "Club";
			}, 20000);
			Assert.True(reached, "still in " + Application.loadedLevelName);
			Game.AwaitServer("setTutorialStep", saved);
			// A fresh boot rebuilds the client from the server, so the checks below pass only if
			// the server kept the step.
			Game.Boot(dir);
			Game.Reach("Club");
			Assert.Equal(0, UIGameData.CurrentTutorial);
			Assert.Same(TutorialManager.Instance.harvestTutorial, TutorialManager.Instance.GetTutorial());
			Assert.True(TutorialManager.Instance.harvestTutorial.activeSelf);
			// The tutorial hides the HUD's buttons until it ends.
			Host.RunFrames(5);
			foreach (MonoBehaviour hud in new MonoBehaviour[] { StoreButton.Instance, MatchButton.Instance, LeaderboardButton.Instance, SocialButton.Instance, FocusButton.Instance })
				Assert.False(hud.gameObject.activeSelf, hud.name + " shown");
			Assert.False(UIClubScreen.Instance.facebookButton.activeSelf);
		}

		/// <summary>The screens of the Match scene.</summary>
		static T Screen<T>() where T : Component
		{
			// FindObjectOfType returns null until a screen of that type is loaded, which is why
			// callers poll it inside RunUntil.
			return (T)Object.FindObjectOfType(typeof(T));
		}

		/// <summary>Kicks off once the opponent is in, then lets the countdown choose every action until the result screen shows.</summary>
		static void PlayToTheResult(int choiceOnB)
		{
			UIKickOffScreen kickOff = null;
			// The delegate stores the screen it found, so the button tapped next belongs to the
			// screen that passed the check.
			Assert.True(Game.RunUntil(delegate { kickOff = Screen<UIKickOffScreen>(); return kickOff != null && kickOff.IsOpen && kickOff.kickOffButton.activeSelf; }), "no opponent");
			Tap(kickOff.kickOffButton);
			UIMatchScreen screen = UIMatchScreen.Instance;
			// Option B is tapped choiceOnB times; every event after that is left to the countdown.
			for (int i = 0; i < choiceOnB; i++)
			{
				Assert.True(Game.RunUntil(delegate { return screen.talentB.root.activeInHierarchy && screen.talentB.talent.isEnabled; }));
				MatchEvent shown = MatchData.MatchEvent;
				// Before each choice, the server's record of the match's moves must match the
				// signature moves the client holds for it.
				Assert.Equal(MatchData.SignatureMoves.ConvertAll(s => s.ID), Game.ServerPlayer().Match.Moves);
				Tap(screen.talentB.talent.gameObject);
				// The controller must record the very option object of the event shown before the
				// tap.
				Assert.Same(shown.OptionB, MatchData.GetController().LastOptionChoosed);
				// The comparison and the spent actions go once their fades end.
				Assert.True(Game.RunUntil(delegate { return !screen.tpComparison.animation.gameObject.activeSelf && !screen.talentA.root.activeSelf && !screen.talentB.root.activeSelf; }), "comparison or actions still shown");
			}
			// The remaining events and the result screen get up to 20000 frames.
			Assert.True(Game.RunUntil(delegate { UIResultScreen r = Screen<UIResultScreen>(); return r != null && r.IsOpen; }, 20000), "no result");
		}

		[Fact]
		public void RandomMatchFromTheClubsPopupRunsToItsResultAndTheServerKeepsTheRewards()
		{
			string dir = Game.NewClubPlayer(6);
			// Energy for one match, at a fame that one match can't raise (a level-up hides the next-match button).
			var account = Game.ServerPlayer();
			// Energy is exactly one match's cost, so the next-match tap further down finds none
			// left; the XP is FameUps[1]'s requirement for fame 2.
			account.Energy = ParametersData.MatchEnergyCost;
			account.Fame = 2;
			account.Xp = ParametersData.FameUps[1].RequiredXP;
			// The account was changed on the server directly, so the client must boot again to
			// load it.
			Game.Boot(dir);
			Game.Reach("Club");
			int xp = PlayerData.XP, sc = PlayerData.SoftCurrency, choices = Game.ServerSaw("sendChoice");
			// Opening and closing the popup once checks its close button before the real pick.
			Tap(MatchButton.Instance.gameObject);
			Assert.True(UIMatchPopUp.Instance.IsOpen);
			Tap(UIMatchPopUp.Instance.transform.Find("CloseButton").gameObject);
			Assert.False(UIMatchPopUp.Instance.IsOpen);
			Tap(MatchButton.Instance.gameObject);
			Tap(UIMatchPopUp.Instance.transform.Find("RandomMatchButton").gameObject);
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "Match"; }));
			Assert.Equal(MatchType.RandomMatch, UIGameData.MatchType);
			Assert.True(Game.RunUntil(delegate { return Screen<MatchPlayerSound.MatchPlayerSoundConfig>() != null; }), "no player sounds");
			// The first move slot opens the picker; its first card goes into the slot and into the match.
			UIKickOffScreen kickOff = null;
			Assert.True(Game.RunUntil(delegate { kickOff = Screen<UIKickOffScreen>(); return kickOff != null && kickOff.IsOpen; }), "no kick-off");
			// SigMove1 opens the picker; its first card must fill slot 0 with the player's first
			// move's icon and, after the match, be the only move the match used.
			Tap(kickOff.transform.Find("SigMove1").gameObject);
			UISignatureMovePopup picker = kickOff.GetComponentInChildren<UISignatureMovePopup>();
			Tap(picker.cards[0].SelectionButton.gameObject);
			Assert.False(picker.IsOpen);
			Assert.Equal(PlayerData.SignatureMoves[0].IconName, kickOff.sigMoves[0].spriteName);
			PlayToTheResult(1);
			Assert.Equal(new List<SignatureMove> { PlayerData.SignatureMoves[0] }, MatchData.SignatureMoves);

			// Every event sent exactly one choice, so sendChoice log lines grew by the event
			// total.
			Assert.Equal(MatchData.TotalEvents, Game.ServerSaw("sendChoice") - choices);
			Assert.True(MatchData.XPGained > 0 && MatchData.CurrencyGained > 0);
			Assert.Equal(xp + MatchData.XPGained, PlayerData.XP);
			// At least base plus reward: the check allows the soft currency to end higher than
			// that.
			Assert.True(PlayerData.SoftCurrency >= sc + MatchData.CurrencyGained);
			// Victories must read 1 after a win and 0 after a draw or a loss.
			Assert.Equal(MatchData.PlayerGoals > MatchData.RivalGoals ? 1 : 0, PlayerData.Victories);
			UIResultScreen result = Screen<UIResultScreen>();
			// The label shows the key of win, lose or draw, chosen by comparing the goals.
			Assert.Equal(MatchData.PlayerGoals > MatchData.RivalGoals ? "matchResultsWin" : MatchData.PlayerGoals < MatchData.RivalGoals ? "matchResultsLose" : "matchResultsDraw", result.resultLabel[0].text);

			// Share: signed in to Facebook, the publish permission is asked for and the post waits for the next frame drawn.
			try
			{
				FacebookAndroid.StandInSignIn("fb" + SessionManager.PlayerID, "Sam", "Post", null);
				Tap(result.shareButton);
				// The share tap must have obtained the publish permission and hidden the share
				// button.
				Assert.True(FacebookController.Instance.PublishPermitted());
				Assert.False(result.shareButton.activeSelf);
			}
			finally { FacebookAndroid.StandInSignIn(null, null, null, null); }

			// The match took the last energy: the next match asks for more.
			int errors = Host.ErrorCount;
			Assert.True(Game.RunUntil(delegate { return result.nextMatchButton.activeInHierarchy; }));
			Tap(result.nextMatchButton);
			// With the energy spent, next match opens the up-sell popup instead, and no error is
			// logged along the way.
			Assert.True(UIUpSellPopUp.Instance.IsOpen);
			Assert.Equal(errors, Host.ErrorCount);

			// The energy shortcut opens the store on energy; a refill is bought there.
			int hc = PlayerData.HardCurrency, bought = Game.ServerSaw("buyStoreItemGoogle");
			Tap(result.transform.Find("EnergyButton").gameObject);
			UIStoreScreen store = Screen<UIStoreScreen>();
			Assert.Equal("Energy", store.tabBar.CurrentTab);
			// The store row is found by item ID, since row order is not fixed by this test.
			Tap(System.Array.Find(store.GetComponentsInChildren<UIStoreItem>(), r => r.Item != null && r.Item.ID == "energy_refill").gameObject);
			// The refill costs 2 hard currency; RunUntil waits for the purchase answer to change
			// the balance, and exactly one purchase must have reached the server.
			Assert.True(Game.RunUntil(delegate { return PlayerData.HardCurrency == hc - 2; }));
			Assert.Equal(bought + 1, Game.ServerSaw("buyStoreItemGoogle"));
			// The purchase ends with a message popup that is dismissed with Ok before the store is
			// closed.
			Game.Answer("OkButton");
			Tap(store.transform.Find("CloseButton").gameObject);
			Assert.False(store.IsOpen);

			// The baseline is read after the purchase, so the reboot below compares against the
			// final state.
			xp = PlayerData.XP;
			sc = PlayerData.SoftCurrency;
			GameObject club = result.transform.Find("ClubButton").gameObject;
			Assert.True(Game.RunUntil(delegate { return club.activeInHierarchy; }));
			Tap(club);
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "Club"; }));

			Game.Boot(dir);
			Game.Reach("Club");
			// After a fresh boot, the XP and soft currency must equal what the client held before
			// leaving, so the server kept both.
			Assert.Equal(xp, PlayerData.XP);
			Assert.Equal(sc, PlayerData.SoftCurrency);
		}

		static void Choose(string choice)
		{
			// Opens the Club's match popup and taps the button named choice plus Button.
			Tap(MatchButton.Instance.gameObject);
			Assert.True(UIMatchPopUp.Instance.IsOpen);
			Tap(UIMatchPopUp.Instance.transform.Find(choice + "Button").gameObject);
		}

		[Fact]
		public void FriendChallengedFromTheFriendsListIsTheOpponentAndTheServerKeepsTheRewards()
		{
			// Account A is made first; making B boots the game as B, so B's friend request goes to
			// A while B is logged in.
			string dirA = Game.NewClubPlayer(6);
			string nameA = SessionManager.PlayerName;
			Game.NewClubPlayer(6);
			string idB = SessionManager.PlayerID, nameB = SessionManager.PlayerName;
			int sent = Game.ServerSaw("sendFriendRequest");
			SocialData.SendFriendRequest(nameA);
			Game.AwaitServer("sendFriendRequest", sent);
			// Booting as A again lets A accept B's request.
			Game.Boot(dirA);
			Game.Reach("Club");
			int accepted = Game.ServerSaw("acceptFriend");
			SocialData.AcceptFriend(idB);
			Game.AwaitServer("acceptFriend", accepted);

			// Counted before the popup opens, since opening it sends the listFriends request
			// awaited below.
			int listed = Game.ServerSaw("listFriends [");
			Choose("FriendMatch");
			Assert.True(UISocialPopUp.Instance.IsOpen);
			Game.AwaitServer("listFriends [", listed);
			UISocialItem row = null;
			Assert.True(Game.RunUntil(delegate
			{
				// Rows fill in after the answer arrives, so the search repeats until B's row
				// appears.
				row = System.Array.Find(UISocialPopUp.Instance.friendsList.GetComponentsInChildren<UISocialItem>(), r => r.friendID == idB);
				return row != null;
			}), "no friend row");
			int opponent = Game.ServerSaw("setFriendOpponent");
			Tap(row.itemBtn.gameObject);
			Tap(row.callMatchBtn.gameObject);
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "Match"; }));
			Assert.Equal(MatchType.FriendMatch, UIGameData.MatchType);
			PlayToTheResult(0);
			// Exactly one setFriendOpponent is sent, and the rival's name must be B's.
			Assert.Equal(opponent + 1, Game.ServerSaw("setFriendOpponent"));
			Assert.Equal(nameB, MatchData.RivalName);
			int xp = PlayerData.XP;
			Assert.True(MatchData.XPGained > 0);

			Game.Boot(dirA);
			Game.Reach("Club");
			Assert.Equal(xp, PlayerData.XP);
		}

		[Fact]
		public void OfflineCupMatchIsPlayedOnTheClientAndAWinMovesTheCupOn()
		{
			Game.NewClubPlayer(6);
			Choose("OfflineCup");
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "OfflineCup"; }));
			Host.RunFrames(5);
			// Back leads from the cups to the club, and from the match map to the cups.
			Tap(Screen<UICupSelectionScreen>().transform.Find("BackButton").gameObject);
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "Club"; }));
			Host.RunFrames(30);
			Choose("OfflineCup");
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "OfflineCup"; }));
			Host.RunFrames(5);
			// Opens the first cup's matches from the selection screen, checks the player's name
			// heads the first round, and taps Play to reach the match map. It is called twice, so
			// the map's back button can be tested in between.
			UIOfflineScreen OpenMap()
			{
				var selection = Screen<UICupSelectionScreen>();
				Assert.True(selection.IsOpen);
				Tap(selection.cupButtons[0].gameObject);
				var cup = Screen<UIOfflineCupMatches>();
				Assert.True(cup.IsOpen);
				Assert.Equal(SessionManager.PlayerName, cup.firstRoundTeams[0].text);
				Tap(cup.transform.Find("PlayButton").gameObject);
				var opened = Screen<UIOfflineScreen>();
				Assert.True(opened.IsOpen);
				return opened;
			}
			var first = OpenMap();
			Tap(first.transform.Find("BackButton").gameObject);
			// !first is Unity's null test: it holds once the map from the first opening has been
			// destroyed.
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "OfflineCup" && !first; }));
			Host.RunFrames(5);
			var map = OpenMap();
			// On a fresh cup only the first match can be tapped; the second one's collider is
			// disabled.
			Assert.False(map.matches[1].colliderButton.enabled);
			Tap(map.matches[0].gameObject);
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "Match"; }));
			// The rival is the current cup's first team.
			Assert.Equal(OfflineData.CurrentCup.Teams[0].Name, MatchData.RivalName);

			int progress = Game.ServerSaw("offlineProgress"), choices = Game.ServerSaw("sendChoice");
			PlayToTheResult(0);
			Game.AwaitServer("offlineProgress", progress);
			// Offline matches resolve on the client: only offlineProgress reaches the server, and
			// sendChoice stays unchanged.
			Assert.Equal(choices, Game.ServerSaw("sendChoice"));
			Assert.InRange(MatchData.TotalEvents, 6, 8);
			Assert.Equal(MatchData.PlayerGoals > MatchData.RivalGoals ? 1 : 0, OfflineData.CurrentCup.Victories);
			GameObject back = Screen<UIResultScreen>().transform.Find("ClubButton").gameObject;
			Assert.True(Game.RunUntil(delegate { return back.activeInHierarchy; }));
			Tap(back);
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "OfflineCup"; }));
		}

		/// <summary>
		/// Binding flags for every member kind, used to reach private fields and setters of the
		/// controllers.
		/// </summary>
		const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

		/// <summary>A controller made the match in play, at an event, with the option A chosen.</summary>
		static T InPlay<T>(T c, int eventId, TalentPoints rival) where T : MatchController
		{
			// The controller is installed and its event set before MatchData.MatchEvent is read
			// for OptionA, so the chosen option is that event's.
			typeof(MatchData).GetField("controller", Any).SetValue(null, c);
			typeof(MatchController).GetProperty("EventID").SetValue(c, eventId);
			// Empty move and booster lists, so the comparisons below involve the talents alone.
			typeof(MatchController).GetField("signatureMoves", Any).SetValue(c, new List<SignatureMove>());
			typeof(MatchController).GetField("usedBoosters", Any).SetValue(c, new List<Booster>());
			typeof(MatchController).GetProperty("LastOptionChoosed").SetValue(c, MatchData.MatchEvent.OptionA);
			c.RivalTalentPoints = rival;
			return c;
		}

		/// <summary>The server's answer to a choice: result code, then the next event or the final totals.</summary>
		static void Reply(OnlineMatchController c, int eventId, uint code, params uint[] rest)
		{
			InPlay(c, eventId, c.RivalTalentPoints);
			// The packed answer holds the code, a flag that is 1 when rest has two values (final
			// XP and soft currency) and 0 otherwise, then rest. For example, Reply(c, 55, 3, 54)
			// packs 3, 0, 54 as "<III".
			var values = new List<object> { code, rest.Length == 2 ? 1u : 0u };
			foreach (uint v in rest)
				values.Add(v);
			var r = new Server.RequestResponse { type = RequestResponseType.OK, bytes = CustomPacker.Pack(values.ToArray(), rest.Length == 2 ? "<IIII" : "<III") };
			// OnSendChoice is private, so it is invoked through reflection with a successful
			// response.
			typeof(OnlineMatchController).GetMethod("OnSendChoice", Any).Invoke(c, new object[] { r });
		}

		[Fact]
		public void ResultsAreComparedWithTheRivalsCounterTalentAndTheAreaDecidesTheGoals()
		{
			Game.NewClubPlayer(6);
			Assert.Equal(Talent.Defense, GameUtils.GetRivalTalent(Talent.Attack));
			Assert.Equal(Talent.Attack, GameUtils.GetRivalTalent(Talent.Defense));
			Assert.Equal(Talent.Speed, GameUtils.GetRivalTalent(Talent.Technique));
			Assert.Equal(Talent.Technique, GameUtils.GetRivalTalent(Talent.Speed));
			int mine = PlayerData.TotalTalentPoints.Attack;
			UIGameData.MatchType = MatchType.RandomMatch;

			// Online: the server's codes 0-4 (a draw reads as a loss); near a goal any result scores, mid-field only a super one.
			var online = InPlay(new OnlineMatchController(), 57, new TalentPoints(mine, mine, mine, mine));
			Assert.Equal(MatchEventResult.Lose, GameUtils.GetTalentComparison(MatchData.MatchEvent.OptionA, null));
			online.RivalTalentPoints = new TalentPoints(mine, 1, mine, mine);
			Assert.Equal(MatchEventResult.SuperWin, GameUtils.GetTalentComparison(MatchData.MatchEvent.OptionA, null));
			online.RivalTalentPoints = new TalentPoints(mine, mine * 4, mine, mine);
			Assert.Equal(MatchEventResult.SuperLose, GameUtils.GetTalentComparison(MatchData.MatchEvent.OptionA, null));
			// At event 55 code 3 scores nothing, while code 4 there and code 3 at event 57 each
			// score, for two goals.
			Reply(online, 55, 3, 54);
			Assert.Equal(0, online.PlayerGoals);
			Reply(online, 55, 4, 54);
			Reply(online, 57, 3, 54);
			Assert.Equal(2, online.PlayerGoals);
			Assert.Equal(2, online.OwnPlayerGoals);
			// On the rival's side, code 1 at event 58 gives nothing, while code 0 at 58 and code 2
			// at 59 each give the rival a goal: two in all.
			Reply(online, 58, 1, 54);
			Assert.Equal(0, online.RivalGoals);
			Reply(online, 58, 0, 54);
			Reply(online, 59, 2, 54);
			Assert.Equal(2, online.RivalGoals);
			// Of the scoring-side replies, the two code 3 answers count as wins and the code 4
			// answer as the one super win.
			Assert.Equal(2, online.WinCount);
			Assert.Equal(1, online.SuperWinCount);
			int xp = PlayerData.XP, sc = PlayerData.SoftCurrency;
			// The last answer carries new totals xp+7 and sc+9; the gains come out as 7 and 9
			// against the client's values, and the match ends.
			Reply(online, 56, 3, (uint)(xp + 7), (uint)(sc + 9));
			Assert.Equal(7, online.XpGained);
			Assert.Equal(9, online.CurrencyGained);
			Assert.Equal(xp + 7, PlayerData.XP);
			Assert.False(online.DuringMatch);

			// Offline: the client resolves it; a tie loses, a super win past the rival's goal scores and play restarts in the middle.
			UIGameData.MatchType = MatchType.OfflineMatch;
			var offline = InPlay(new OfflineMatchController("Rivals", new TalentPoints(mine, mine, mine, mine)), 57, new TalentPoints(mine, mine, mine, mine));
			// Eight events, so the match does not end after the actions below.
			typeof(MatchController).GetProperty("TotalEvents").SetValue(offline, 8);
			// Equal talents: a tie loses, no goal is scored, and the event area moves to RivalMid.
			offline.SelectAction(Talent.Attack, null);
			Assert.Equal(0, offline.PlayerGoals);
			Assert.Equal(MatchEventArea.RivalMid, MatchData.MatchEvent.EventArea);
			// Rival talents of 1 make a super win; the event is reset to 57, so the win scores and
			// the area returns to Neutral.
			offline.RivalTalentPoints = new TalentPoints(1, 1, 1, 1);
			typeof(MatchController).GetProperty("EventID").SetValue(offline, 57);
			offline.SelectAction(Talent.Attack, null);
			Assert.Equal(1, offline.PlayerGoals);
			Assert.Equal(1, offline.OwnPlayerGoals);
			Assert.Equal(MatchEventArea.Neutral, MatchData.MatchEvent.EventArea);

			// The cup: a win moves the current cup on, a loss or another kind of match does not; its last team's win opens the next cup.
			OfflineCup cup = OfflineData.CurrentCup;
			// A loss leaves the cup's victories at 0, and so does a win in a random match.
			MatchData.MatchFinished(MatchResult.Lose);
			Assert.Equal(0, cup.Victories);
			UIGameData.MatchType = MatchType.RandomMatch;
			MatchData.MatchFinished(MatchResult.Win);
			Assert.Equal(0, cup.Victories);
			UIGameData.MatchType = MatchType.OfflineMatch;
			// One short of the team count, so this win beats the last team: the current cup
			// changes and a second cup becomes available.
			cup.Victories = cup.Teams.Count - 1;
			MatchData.MatchFinished(MatchResult.Win);
			Assert.NotSame(cup, OfflineData.CurrentCup);
			Assert.Equal(2, OfflineData.AvailableCups.Count);
		}
	}
}

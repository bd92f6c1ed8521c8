/*
 * Exercises club building, upgrades, training cycles, slots, the marketing center, fame-ups and
 * contracts against the test server, mostly through the UI calls the game itself uses. Player
 * seeds the server account with currencies and fame, then relogs so the client loads them. Build
 * and Collect wrap a tap with a Game.ServerSaw count before and Game.AwaitServer after. Later
 * first waits until every start has been answered, then moves both the server clock and GameTime's
 * private date by the same number of seconds. Most tests end with Relog and compare values read
 * before it, so each change is checked after a round trip through the server.
 */
using System;
using System.Linq;
using System.Reflection;
using GameData;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The club's structures, slots, marketing center, level-ups, talent points and contracts.</summary>
	public class ClubTests
	{
		static void Tap(Component c) { Tap(c.gameObject); }

		/// <summary>
		/// Five frames after the click give the handler and the popups it opens time to act before
		/// the caller asserts.
		/// </summary>
		static void Tap(GameObject g)
		{
			UICamera.Notify(g, "OnClick", null);
			Host.RunFrames(5);
		}

		/// <summary>A tap on a slot, as ClubController.CheckInteraction takes it: it records the slot, then calls UIClubScreen.</summary>
		static StructureSlot TapSlot(int id)
		{
			StructureSlot slot = ClubController.Instance.slots[id];
			// The private clickedSlotID is set by reflection as ClubController.CheckInteraction
			// would set it. An unlocked slot then opens the build path and a locked one the unlock
			// path, matching what a real tap does.
			typeof(ClubController).GetField("clickedSlotID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ClubController.Instance, id);
			if (slot.Unlocked)
				UIClubScreen.Instance.SelectSlot(slot);
			else
				UIClubScreen.Instance.UnlockSlot(slot);
			Host.RunFrames(5);
			return slot;
		}

		/// <summary>Time passes on the server's clock and the game's.</summary>
		static void Later(int seconds)
		{
			// Before moving time it waits until neither the marketing center nor any built
			// structure is still waiting for the server to confirm a start, so the jump lands
			// after the process has begun; if that never happens, the assert fails with its
			// message.
			Assert.True(Game.RunUntil(delegate
			{
				return !ClubData.MarketingCenter.WaitingToStartProcess && !ClubData.BuiltStructures.Exists(x => x.WaitingToStartProcess);
			}), "a start is not answered");
			// Server and client clocks move together so both agree on elapsed time. Later(15), for
			// example, adds 15 seconds to the server offset and 15 seconds to GameTime's date.
			Game.Server.ClockOffset += TimeSpan.FromSeconds(seconds);
			FieldInfo date = typeof(GameTime).GetField("date", BindingFlags.Instance | BindingFlags.NonPublic);
			date.SetValue(GameTime.Instance, ((DateTime)date.GetValue(GameTime.Instance)).AddSeconds(seconds));
			Host.RunFrames(5);
		}

		static BuiltStructureBehaviour FindBehaviour(int slot)
		{
			// Returns the first behaviour whose built structure stands on the slot, or null for a
			// slot with nothing built.
			foreach (BuiltStructureBehaviour b in UnityEngine.Object.FindObjectsOfType(typeof(BuiltStructureBehaviour)))
				if (b.builtStructure != null && b.builtStructure.SlotPosition == slot)
					return b;
			return null;
		}

		/// <summary>A club player whose account the server set up with the given currencies and fame, logged in again.</summary>
		static string Player(int sc, int hc, int fame)
		{
			string dir = Game.NewClubPlayer(6);
			var p = Game.ServerPlayer();
			p.SC = sc;
			p.HC = hc;
			p.Fame = fame;
			// The XP matches the fame's threshold so the two stay consistent: fame 2 takes
			// FameUps[1].RequiredXP, and fame 0 has no entry, so it gets 0.
			p.Xp = fame == 0 ? 0 : ParametersData.FameUps[fame - 1].RequiredXP;
			Relog(dir);
			return dir;
		}

		static void Relog(string dir)
		{
			Game.Boot(dir);
			Game.Reach("Club");
		}

		/// <summary>Builds the first structure of the slot's list there and waits for the server.</summary>
		static BuiltStructureBehaviour Build(int slot)
		{
			int sent = Game.ServerSaw("buildStructure");
			TapSlot(slot);
			// Only the first building in the popup's list is built, so each caller's slot must
			// offer that building first.
			Tap(UIBuildPopUp.Instance.buildingButtons[0]);
			Game.AwaitServer("buildStructure", sent);
			return FindBehaviour(slot);
		}

		/// <summary>Taps the reward icon of a finished process and waits for the server's answer to the collect.</summary>
		static void Collect(BuiltStructureBehaviour b, string request)
		{
			int sent = Game.ServerSaw(request);
			// Collecting needs the reward icon active in the hierarchy, meaning the process has
			// finished on the client; the 150 frames afterwards let the reward feedback play out.
			Assert.True(b.rewardIcon.gameObject.activeInHierarchy, "no reward to collect");
			Tap(b.rewardIcon);
			Game.AwaitServer(request, sent);
			Host.RunFrames(150);
		}

		[Fact]
		public void BuildAStructureOnAnEmptySlot()
		{
			string dir = Game.NewClubPlayer(6);
			int errors = Host.ErrorCount, sent = Game.ServerSaw("buildStructure");
			TapSlot(0);
			Assert.True(UIBuildPopUp.Instance.IsOpen);
			Tap(UIBuildPopUp.Instance.buildingButtons[0]);
			Game.AwaitServer("buildStructure", sent);
			// The default new player is expected to hold 150 soft currency after the build, and
			// the same value must survive the restart.
			Assert.Equal(150, PlayerData.SoftCurrency);
			Assert.NotNull(FindBehaviour(0));
			Assert.Equal(errors, Host.ErrorCount);
			Game.Boot(dir);
			Game.Reach("Club");
			Assert.Equal(150, PlayerData.SoftCurrency);
			// A fresh build comes back from the server in the Upgrading state at slot 0, since
			// building counts as the first upgrade.
			Assert.Equal(StructureState.Upgrading, ClubData.BuiltStructures[0].State);
			Assert.Equal(0, ClubData.BuiltStructures[0].SlotPosition);
		}
	
		[Fact]
		public void UpgradeAStructureAndCollectIt()
		{
			string dir = Player(1000, 0, 2);
			BuiltStructureBehaviour b = Build(0);
			Later(15);
			// Collecting the finished build leaves the structure at level 0; only the paid upgrade
			// below raises it to 1.
			Collect(b, "upgradingDone");
			Assert.Equal(0, b.builtStructure.Level);
			Host.RunFrames(30);
			Assert.False(b.feedback.rewardFeedbackIcon.enabled);
			int sent = Game.ServerSaw("upgradeStructure");
			UIClubScreen.Instance.SelectStructure(b);
			Assert.True(UIStructurePopUp.Instance.IsOpen);
			Tap(UIStructurePopUp.Instance.transform.Find("CloseButton"));
			Assert.False(UIStructurePopUp.Instance.IsOpen);
			UIClubScreen.Instance.SelectStructure(b);
			Tap(UIStructurePopUp.Instance.upgradeCycle);
			// The cost label is checked before awaiting the server, so it shows the charge is
			// displayed as soon as the tap lands.
			Assert.Equal("- 300", b.feedback.scCostFeedbackLabel[0].text);
			Game.AwaitServer("upgradeStructure", sent);
			// The build cost 100 and the upgrade 300, so 1000 - 100 - 300 = 600 soft currency
			// remain.
			Assert.Equal(1000 - 100 - 300, PlayerData.SoftCurrency);
			Later(65);
			Collect(b, "upgradingDone");
			Assert.Equal(1, b.builtStructure.Level);
			Assert.False(b.feedback.scCostFeedbackIcon.enabled || b.feedback.scCostFeedbackLabel[0].enabled);
			// The level-one structure lifts the club to level 1, which opens the level-up popup
			// closed on the next line.
			Assert.Equal(1, ClubData.Level);
			Tap(UIClubScreen.Instance.levelUpPopUp.transform.Find("CloseButton"));
			Host.RunFrames(300);
			// After 300 frames the next slot group, Slots_2, must exist in the scene.
			Assert.NotNull(GameObject.Find("Slots_2"));
			// Soft currency and XP are read before the relog so the server's values can be
			// compared exactly afterwards.
			int sc = PlayerData.SoftCurrency, xp = PlayerData.XP;
			Relog(dir);
			Assert.Equal(1, ClubData.BuiltStructures[0].Level);
			Assert.Equal(StructureState.Idle, ClubData.BuiltStructures[0].State);
			Assert.Equal(sc, PlayerData.SoftCurrency);
			Assert.Equal(xp, PlayerData.XP);
		}

		[Fact]
		public void TrainAndCollectTheBooster()
		{
			string dir = Player(1000, 0, 2);
			BuiltStructureBehaviour b = Build(0);
			Later(15);
			Collect(b, "upgradingDone");
			int sent = Game.ServerSaw("startHarvest"), energy = PlayerData.Energy;
			UIClubScreen.Instance.SelectStructure(b);
			Tap(UIStructurePopUp.Instance.cycles[0]);
			Game.AwaitServer("startHarvest", sent);
			Assert.Equal(StructureState.Cycle, b.builtStructure.State);
			// Starting a training cycle takes one energy and puts the structure in the Cycle state
			// once the server answers.
			Assert.Equal(energy - 1, PlayerData.Energy);
			Later(15);
			Collect(b, "collectHarvest");
			Host.RunFrames(30);
			Assert.False(b.feedback.rewardBoosterFeedbackIcon.enabled);
			// The first training cycle's booster is expected to have an amount of 1 after the
			// harvest, and again after the relog.
			Booster made = b.builtStructure.Structure.TrainingCycles[0].BoosterGenerated;
			Assert.Equal(1, made.Amount);
			Relog(dir);
			Assert.Equal(StructureState.Idle, ClubData.BuiltStructures[0].State);
			Assert.Equal(1, ClubData.BuiltStructures[0].Structure.TrainingCycles[0].BoosterGenerated.Amount);
		}
	
		[Fact]
		public void SpeedUpUseR10MoveAndSell()
		{
			string dir = Player(1000, 50, 2);
			BuiltStructureBehaviour b = Build(0);
			// The request key keeps its trailing space, and the same string is passed to
			// AwaitServer below, so both calls count the same request.
			int sent = Game.ServerSaw("speedUp ");
			UIClubScreen.Instance.SingleBuiltProcessStatus(b, true);
			Assert.True(UIClubScreen.Instance.processStatusPopUp.IsOpen);
			Tap(UIClubScreen.Instance.processStatusPopUp.transform.Find("CloseButton"));
			Assert.False(UIClubScreen.Instance.processStatusPopUp.IsOpen);
			UIClubScreen.Instance.SingleBuiltProcessStatus(b, true);
			Tap(FinishNowButton.Instance);
			Game.AwaitServer("speedUp ", sent);
			// Finishing the build now costs one hard currency, so 50 becomes 49.
			Assert.Equal(49, PlayerData.HardCurrency);
			Collect(b, "upgradingDone");

			// Notifications are switched on here so that using R10 schedules the notification with
			// id 7 checked below.
			GameNotification.Instance.SetActivated(true, null);
			sent = Game.ServerSaw("useR10");
			UIClubScreen.Instance.SelectStructure(b);
			Tap(UIStructurePopUp.Instance.cycles[0]);
			Tap(AIR10.Instance);
			Assert.True(AIR10.IsSelected);
			// Tapping R10 only selects it; SpeedUp is called directly for the structure whose
			// cycle was just started.
			AIR10.SpeedUp(b);
			Game.AwaitServer("useR10", sent);
			Assert.False(AIR10.Instance.gameObject.activeSelf);
			// Seconds from GameTime's now to the next midnight; at 22:00 it would be 7200. The
			// last scheduled id-7 notification must fall within five seconds below that.
			double toMidnight = (GameTime.Date.Date.AddDays(1) - GameTime.Date).TotalSeconds;
			Assert.InRange(ALNManager.Scheduled.FindLast(n => n.id == 7).delaySeconds, toMidnight - 5, toMidnight);
			Collect(b, "collectHarvest");

			sent = Game.ServerSaw("moveStructure");
			UIClubScreen.Instance.SelectStructure(b);
			Tap(UIStructurePopUp.Instance.transform.Find("MoveButton"));
			Assert.True(ClubController.Instance.ChangeStructPosition);
			// The private MoveStructure overload taking a behaviour and a slot index is invoked by
			// reflection in place of a drag, moving the structure to slot 1.
			typeof(ClubController).GetMethod("MoveStructure", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(BuiltStructureBehaviour), typeof(int) }, null).Invoke(ClubController.Instance, new object[] { b, 1 });
			Game.AwaitServer("moveStructure", sent);
			Relog(dir);
			Assert.Equal(1, ClubData.BuiltStructures[0].SlotPosition);
			Assert.Equal(49, PlayerData.HardCurrency);
			// After the relog the server has recorded today as the day R10 was used, and R10 stays
			// hidden; a missing instance also passes.
			Assert.Equal(GameTime.Date.Date, SessionManager.loginData.lastUsedR10);
			Assert.False(AIR10.Instance != null && AIR10.Instance.gameObject.activeSelf);

			// A paid finish tapped before the server has confirmed the cycle's start stays finished.
			sent = Game.ServerSaw("startHarvest");
			UIClubScreen.Instance.SelectStructure(FindBehaviour(1));
			// The click is sent without running frames, so the start request has not been answered
			// when Finish Now is tapped just after.
			UICamera.Notify(UIStructurePopUp.Instance.cycles[0].gameObject, "OnClick", null);
			UIClubScreen.Instance.SingleBuiltProcessStatus(FindBehaviour(1), true);
			Tap(FinishNowButton.Instance);
			Game.AwaitServer("startHarvest", sent);
			Assert.True(FindBehaviour(1).builtStructure.HarvestIsDone);
			Collect(FindBehaviour(1), "collectHarvest");

			sent = Game.ServerSaw("sellStructure");
			int sc = PlayerData.SoftCurrency;
			UIClubScreen.Instance.SelectStructure(FindBehaviour(1));
			Tap(UIStructurePopUp.Instance.transform.Find("SellButton"));
			// Game.Answer presses the confirmation popup's Yes button, which sends the sell.
			Game.Answer("YesButton");
			Game.AwaitServer("sellStructure", sent);
			// Selling returns 50 soft currency, and the structure list is empty after the relog.
			Assert.Equal(sc + 50, PlayerData.SoftCurrency);
			Relog(dir);
			Assert.Empty(ClubData.BuiltStructures);
			Assert.Equal(sc + 50, PlayerData.SoftCurrency);
		}

		[Fact]
		public void BuyAClubSlot()
		{
			string dir = Player(200, 0, 1);
			int errors = Host.ErrorCount, sent = Game.ServerSaw("buySlot");
			// Slot 4 starts locked, so TapSlot opens the unlock popup; the first opening is closed
			// only to check that CloseButton works.
			TapSlot(4);
			Assert.True(UIUnlockSlotPopUp.Instance.IsOpen);
			Tap(UIUnlockSlotPopUp.Instance.transform.Find("CloseButton"));
			Assert.False(UIUnlockSlotPopUp.Instance.IsOpen);
			TapSlot(4);
			Tap(UIUnlockSlotPopUp.Instance.transform.Find("BuyButton"));
			Game.AwaitServer("buySlot", sent);
			Assert.True(ClubController.Instance.slots[4].Unlocked);
			Assert.Contains(4, ClubData.OwnedSlotsIds);
			// Buying the slot takes 200 down to 50. The club must stay interactive and log no
			// errors for 300 frames afterwards.
			Assert.Equal(50, PlayerData.SoftCurrency);
			Assert.Equal(errors, Host.ErrorCount);
			Assert.True(ClubController.Instance.CanInteract);
			Host.RunFrames(300);
			Assert.Equal(errors, Host.ErrorCount);
			// No StructureFeedback may appear under the newly bought slot.
			Assert.True(ClubController.Instance.slots[4].GetComponentInChildren<StructureFeedback>() == null);
			Relog(dir);
			Assert.Contains(4, ClubData.OwnedSlotsIds);
			Assert.Equal(50, PlayerData.SoftCurrency);
		}

		[Fact]
		public void MarketingCenterCycleUpgradeAndSpeedUp()
		{
			string dir = Player(1000, 50, 3);
			MarketingCenterBehaviour mc = MarketingCenterBehaviour.Instance;
			MarketingCenter center = ClubData.MarketingCenter;
			int sent = Game.ServerSaw("startMarketingCycle");
			UIClubScreen.Instance.SelectMarketCenter(mc);
			Assert.True(UIMarketingCenterPopUp.Instance.IsOpen);
			Tap(UIMarketingCenterPopUp.Instance.transform.Find("CloseButton"));
			Assert.False(UIMarketingCenterPopUp.Instance.IsOpen);
			UIClubScreen.Instance.SelectMarketCenter(mc);
			// The first child of the cycle list starts the first marketing cycle.
			Tap(UIMarketingCenterPopUp.Instance.cyclesList.transform.GetChild(0));
			Game.AwaitServer("startMarketingCycle", sent);
			Assert.Equal(StructureState.Cycle, center.State);
			Later(35);
			Assert.True(center.CycleIsDone);
			sent = Game.ServerSaw("collectMarketingCycleResult");
			// Collect and CycleDone are called directly, as one reward collection, instead of
			// tapping a reward icon.
			mc.Collect(false);
			center.CycleDone();
			Game.AwaitServer("collectMarketingCycleResult", sent);
			// The cycle cost 30 and paid 60, so 1000 - 30 + 60 = 1030 soft currency.
			Assert.Equal(1000 - 30 + 60, PlayerData.SoftCurrency);

			sent = Game.ServerSaw("upgradeMarketingCenter");
			UIClubScreen.Instance.SelectMarketCenter(mc);
			Tap(UIMarketingCenterPopUp.Instance.upgradeCycle);
			Game.AwaitServer("upgradeMarketingCenter", sent);
			sent = Game.ServerSaw("speedUpMarketingCenter");
			UIClubScreen.Instance.MarketingCenterProcessStatus(mc);
			Tap(FinishNowButton.Instance);
			Game.AwaitServer("speedUpMarketingCenter", sent);
			Assert.True(center.UpgradeIsDone);
			sent = Game.ServerSaw("doneUpgradingMarketingCenter");
			// Collect(true) takes the upgrade path; UpgradeDone then sends the finish that is
			// awaited below.
			mc.Collect(true);
			center.UpgradeDone();
			Game.AwaitServer("doneUpgradingMarketingCenter", sent);
			int sc = PlayerData.SoftCurrency, hc = PlayerData.HardCurrency;
			Relog(dir);
			Assert.Equal(1, ClubData.MarketingCenter.Level);
			Assert.Equal(StructureState.Idle, ClubData.MarketingCenter.State);
			Assert.Equal(sc, PlayerData.SoftCurrency);
			Assert.Equal(hc, PlayerData.HardCurrency);
		}

		[Fact]
		public void LevelUpChoosesAContractAndTalentPointsAreDistributed()
		{
			// A player at fame 0 reaches fame 1 when the first build's upgrade is collected. That
			// level-up sends selectContract once without any tap.
			string dir = Player(1000, 0, 0);
			BuiltStructureBehaviour b = Build(0);
			Later(15);
			int contracts = Game.ServerSaw("selectContract");
			Collect(b, "upgradingDone");
			Assert.Equal(1, PlayerData.Fame);
			Assert.Equal(contracts + 1, Game.ServerSaw("selectContract"));
			Assert.True(UIClubScreen.Instance.levelUpPopUp.IsOpen);
			int contract = PlayerData.ActiveContract.ID;
			// The contract the level-up picked is expected to be 2 or 3.
			Assert.Contains(contract, new[] { 2, 3 });
			Tap(UIClubScreen.Instance.levelUpPopUp.transform.Find("CloseButton"));
			// Closing the level-up popup clears the pending level-up flag.
			Assert.False(UIGameData.LevelUp);

			int sent = Game.ServerSaw("distributePoints");
			UIClubScreen.Instance.ShowStats();
			UITalentsTab tab = UIClubScreen.Instance.statsPopUp.talentsTab;
			// Three adds followed by three subtracts on attack cancel out, then two defense adds
			// spend the available points, leaving 0.
			Tap(tab.attackAddButton);
			Tap(tab.attackAddButton);
			Tap(tab.attackAddButton);
			Tap(tab.transform.Find("AttackSubtract"));
			Tap(tab.transform.Find("AttackSubtract"));
			Tap(tab.transform.Find("AttackSubtract"));
			Tap(tab.transform.Find("DefenseAdd"));
			Tap(tab.transform.Find("DefenseAdd"));
			Assert.Equal(0, tab.CurrentAvailableTalentPoints);
			Tap(UIClubScreen.Instance.statsPopUp.transform.Find("CloseButton"));
			// The points are sent when the stats popup closes, so the request is awaited after
			// CloseButton rather than after each tap.
			Game.AwaitServer("distributePoints", sent);
			Relog(dir);
			// Defense ends two above the other talents, 3 + 2 = 5, matching the two adds kept;
			// attack's adds were undone.
			Assert.Equal(new[] { 3, 5, 3, 3 }, new[] { PlayerData.PlayerTalentPoints.Attack, PlayerData.PlayerTalentPoints.Defense, PlayerData.PlayerTalentPoints.Technique, PlayerData.PlayerTalentPoints.Speed });
			Assert.Equal(0, PlayerData.TalentPointsAvailable);
			Assert.Equal(contract, PlayerData.ActiveContract.ID);
			Assert.Equal(1, PlayerData.Fame);
		}
	
		[Fact]
		public void PendingListsKeepBuildsUpgradesAndCyclesFromStarting()
		{
			Player(150, 0, 0);
			BuiltStructureBehaviour b = Build(0);
			Structure shooting = b.builtStructure.Structure;
			// With 150 soft currency spent on the first build, building the same structure on slot
			// 0 is blocked twice: the slot is occupied and money is short. Slot 1 is blocked by
			// money alone.
			Assert.Equal(new[] { ActionPendency.Type.SlotOcupied, ActionPendency.Type.SoftCurrencyNotEnough },
				ClubData.BuildStructurePending(shooting, 0).ConvertAll(x => x.type));
			Assert.Equal(ActionPendency.Type.SoftCurrencyNotEnough, ClubData.BuildStructurePending(shooting, 1).Single().type);
			int builds = Game.ServerSaw("buildStructure"), upgrades = Game.ServerSaw("upgradeStructure");
			TapSlot(1);
			Tap(UIBuildPopUp.Instance.buildingButtons[0]);
			Assert.True(UIUpSellPopUp.Instance.IsOpen);
			Assert.True(UIUpSellPopUp.Instance.softCurrencyObject.activeSelf);
			// The missing amount is the cost reported by the pending entry minus the coins held; a
			// cost of 100 with 40 held would show "40"... held 60.
			int missing = (int)ClubData.BuildStructurePending(shooting, 2).Single().val - PlayerData.SoftCurrency;
			Assert.Equal(missing.ToString(), UIUpSellPopUp.Instance.softCurrencyLabel[0].text);
			// Buy opens the Club's store on the coins.
			Tap(UIUpSellPopUp.Instance.transform.Find("BuyButton"));
			Assert.False(UIUpSellPopUp.Instance.IsOpen);
			var store = UIStoreScreen.Instance;
			Assert.Equal("SoftCurrency", store.tabBar.CurrentTab);
			// The store must open on the soft currency tab with the coins-for-gems item among its
			// rows.
			Assert.Contains(store.GetComponentsInChildren<UIStoreItem>(), r => r.Item != null && r.Item.ID == "coins_for_gems");
			Later(15);
			Collect(b, "upgradingDone");

			// After collecting, the upgrade is blocked by soft currency and fame, and the second
			// training cycle by level, fame and booster amount, in that order.
			Assert.Equal(new[] { ActionPendency.Type.SoftCurrencyNotEnough, ActionPendency.Type.FameNotEnough }, b.builtStructure.UpgradePending().ConvertAll(x => x.type));
			Assert.Equal(new[] { ActionPendency.Type.LevelNotEnough, ActionPendency.Type.FameNotEnough, ActionPendency.Type.BoosterAmountNotEnough },
				b.builtStructure.CyclePending(shooting.TrainingCycles[1]).ConvertAll(x => x.type));
			UIClubScreen.Instance.SelectStructure(b);
			Assert.True(UIStructurePopUp.Instance.cycles[1].disabledElements.activeSelf);
			// Tapping upgrade only shows a popup; the unchanged counts below prove neither a build
			// nor an upgrade request was sent.
			Tap(UIStructurePopUp.Instance.upgradeCycle);
			Assert.True(UIPopupProxy.Instance.Popup.IsOpen);
			Assert.Equal(builds, Game.ServerSaw("buildStructure"));
			Assert.Equal(upgrades, Game.ServerSaw("upgradeStructure"));
			Assert.Equal(StructureState.Idle, b.builtStructure.State);
		}

		[Fact]
		public void SpeedUpsArePricedByTimeLeftAndTheTopLevelStaysAndR10ComesBackTheNextDay()
		{
			string dir = Game.NewClubPlayer(6);
			// Speed-up cost rises in steps at the boundaries tested: 59 seconds costs 1 and 60
			// costs 2, 3599 costs 5 and 3600 costs 10.
			Assert.Equal(new[] { 1, 2, 5, 10 }, new[] { 59, 60, 3599, 3600 }.Select(t => ParametersData.GetSpeedUp(t).HardCurrencyCost).ToArray());
			var p = Game.ServerPlayer();
			p.Fame = 5;
			p.Xp = 240;
			p.HC = 10;
			p.McLevel = 2;
			// The server record puts the marketing center at level 2 with cycle 3 running, started
			// at the server's current time.
			p.McState = 1;
			p.McCycle = 3;
			p.McStart = DateTime.Now + Game.Server.ClockOffset;
			// Marking R10 as used today keeps it hidden until the day after, as the relog after
			// Later(86400) checks.
			p.LastR10 = (DateTime.Now + Game.Server.ClockOffset).Date;
			Relog(dir);
			MarketingCenter center = ClubData.MarketingCenter;
			// The cycle started at login, so between 290 and 300 seconds remain, depending on the
			// time taken by the relog.
			Assert.InRange(center.TimeToFinishProcess, 290, 300);
			Assert.False(AIR10.Instance.gameObject.activeSelf);
			int sent = Game.ServerSaw("speedUpMarketingCenter");
			UIClubScreen.Instance.MarketingCenterProcessStatus(MarketingCenterBehaviour.Instance);
			Tap(FinishNowButton.Instance);
			Game.AwaitServer("speedUpMarketingCenter", sent);
			// Finishing the roughly 300 seconds left costs 2 hard currency, so 10 becomes 8.
			Assert.Equal(8, PlayerData.HardCurrency);
			sent = Game.ServerSaw("collectMarketingCycleResult");
			MarketingCenterBehaviour.Instance.Collect(false);
			center.CycleDone();
			Game.AwaitServer("collectMarketingCycleResult", sent);
			// Level 2 is the marketing center's top level here, so its only pending entry is
			// MaxLevelReached and the upgrade button is hidden.
			Assert.Equal(new[] { ActionPendency.Type.MaxLevelReached }, center.UpgradePending().ConvertAll(x => x.type));
			UIClubScreen.Instance.SelectMarketCenter(MarketingCenterBehaviour.Instance);
			Assert.False(UIMarketingCenterPopUp.Instance.upgradeCycle.gameObject.activeSelf);
			Later(86400);
			Relog(dir);
			Assert.Equal(8, PlayerData.HardCurrency);
			Assert.Equal(2, ClubData.MarketingCenter.Level);
			Assert.Equal(StructureState.Idle, ClubData.MarketingCenter.State);
			Assert.True(AIR10.Instance.gameObject.activeSelf);
		}

		[Fact]
		public void ContractChangesAreChargedAndFameUpsLoopOverEveryLevelReached()
		{
			string dir = Player(1000, 10, 3);
			int fameUps = 0;
			Action<int> count = delegate { fameUps++; };
			Contract striker = ParametersData.Contracts.Find(c => c.ID == 2);
			int sent = Game.ServerSaw("selectContract");
			PlayerData.SetContract(striker, true);
			Game.AwaitServer("selectContract", sent);
			// Switching to the striker contract is expected to charge 100 and return 50, netting
			// 950; after the relog hard currency reads 11.
			Assert.Equal(1000 - 100 + 50, PlayerData.SoftCurrency);
			Relog(dir);
			Assert.Equal(2, PlayerData.ActiveContract.ID);
			Assert.Equal(950, PlayerData.SoftCurrency);
			Assert.Equal(11, PlayerData.HardCurrency);

			// OnFameUp is a static event, so the handler is removed in finally and cannot keep
			// counting in later tests.
			PlayerData.OnFameUp += count;
			try
			{
				// Raising XP to 240 jumps fame from 3 to 5 in one call but raises the event once.
				// The rewards of both levels are summed: 4 talent points, 200 + 300 soft and 2 + 3
				// hard currency.
				PlayerData.IncreaseXP(240 - PlayerData.XP);
				Assert.Equal(1, fameUps);
				Assert.Equal(5, PlayerData.Fame);
				Assert.Equal(3 + 4, PlayerData.TalentPointsAvailable);
				Assert.Equal(950 + 200 + 300, PlayerData.SoftCurrency);
				Assert.Equal(11 + 2 + 3, PlayerData.HardCurrency);
				// A huge XP gain stops at fame 7 and raises the event a second time.
				PlayerData.IncreaseXP(1000000);
				Assert.Equal(7, PlayerData.Fame);
				Assert.Equal(2, fameUps);
			}
			finally
			{
				PlayerData.OnFameUp -= count;
			}
		}
	}
}

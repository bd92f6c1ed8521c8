/*
 * Exercises the store through its UI. OpenStore taps the HUD button and a tab, and Row finds an
 * item's row. Each purchase is checked against the currencies, the server's buyStoreItemGoogle
 * counter, the popup text and the receipt cache Store.xml in the data directory. An in-app
 * purchase succeeds only after GoogleBilling.SetNextPurchasePaid supplies a receipt; without it,
 * nothing is given. Relaunch clears Store's private static loaded flag so the cache is read again,
 * as in a new process. This file's Tap runs no frames, so callers run them or await.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameData;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The store's game-money and in-app purchases, the receipt cache, restore, video, special offers.</summary>
	public class StoreTests
	{
		/// <summary>The store opened by the HUD's store button, on the tab its button opens.</summary>
		static UIStoreScreen OpenStore(string tab)
		{
			Tap(StoreButton.Instance.gameObject);
			Host.RunFrames(2);
			var store = GameObject.Find("UI Root").GetComponentsInChildren<UIStoreScreen>(true)[0];
			Assert.True(store.IsOpen);
			// Each tab's button is named after the tab with "Button" added.
			Tap(store.tabBar.transform.Find(tab + "Button").gameObject);
			Host.RunFrames(2);
			Assert.Equal(tab, store.tabBar.CurrentTab);
			return store;
		}

		/// <summary>The row showing the item (the video row when itemId is null).</summary>
		static GameObject Row(UIStoreScreen store, string itemId)
		{
			// Inactive rows are searched too. A null itemId picks the video row by its type; any
			// other id matches Item.ID.
			foreach (UIStoreItem row in store.GetComponentsInChildren<UIStoreItem>(true))
				if (itemId == null ? row is UIStoreVideoItem : row.Item != null && row.Item.ID == itemId)
					return row.gameObject;
			return null;
		}

		static void Tap(GameObject button)
		{
			Assert.NotNull(button);
			UICamera.Notify(button, "OnClick", null);
		}

		static string Popup()
		{
			UIMessagePopup p = UIPopupProxy.Instance.Popup;
			// Null when no popup is open, so tests can assert that none appeared.
			return p.IsOpen ? p.descLabel.text : null;
		}

		static string[] CachedReceipts(string dir)
		{
			string file = Path.Combine(dir, "Store.xml");
			// A missing file counts as an empty cache; otherwise the receipts stored in it are
			// returned.
			return File.Exists(file) ? ((Store.Data)new Store.Data().ReadXML()).Recs.ToArray() : new string[0];
		}

		/// <summary>
		/// The game quits and starts again as a new process on the same data: the session end resets the data
		/// flags a new process starts with, and the Store reads its receipt cache again (once per process).
		/// </summary>
		static void Relaunch(string dir)
		{
			Host.SendApplicationQuit();
			SessionManager.FinishSession();
			// The private static flag is cleared so Store reads its cache again on Boot.
			typeof(Store).GetField("loaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			Game.Boot(dir);
			Game.Reach("Club");
		}

		/// <summary>Frames until the game shows the purchase's answer.</summary>
		static void Await(Func<bool> answered)
		{
			Assert.True(Game.RunUntil(answered), "no answer in the game");
			// Two more frames let the popup and labels catch up after the answer.
			Host.RunFrames(2);
		}

		static int AttackC { get { return ParametersData.GetBooster(Talent.Attack, BoosterType.C).Amount; } }

		[Fact]
		public void GameMoneyPurchaseFromTheStoreTakesTheCurrencyGivesTheItemAndTheServerKeepsIt()
		{
			string dir = Game.NewClubPlayer(6);
			var store = OpenStore("SoftCurrency");
			GameObject row = Row(store, "coins_for_gems");
			Assert.Equal("[FFFFFF]5²", row.GetComponent<UIStoreItem>().priceLabel[0].text);
			int sent = Game.ServerSaw("buyStoreItemGoogle");
			// The player starts with 10 hard and 250 soft, and each purchase trades 5 hard for 200
			// soft: i=1 gives 5 and 450, i=2 gives 0 and 650.
			for (int i = 1; i <= 2; i++)
			{
				Tap(row);
				Await(delegate { return PlayerData.HardCurrency == 10 - 5 * i; });
				Assert.Equal(sent + i, Game.ServerSaw("buyStoreItemGoogle"));
				Assert.Equal("warningPopupPurchaseCompleted", Popup());
				Assert.Equal(250 + 200 * i, PlayerData.SoftCurrency);
				Assert.Equal(10 - 5 * i, PlayerData.HardCurrency);
			}

			// With no hard currency left, the tap opens the upsell popup and sends no request.
			Tap(row);
			Host.RunFrames(30);
			Assert.True(UIUpSellPopUp.Instance.IsOpen);
			Assert.Equal(sent + 2, Game.ServerSaw("buyStoreItemGoogle"));
			Assert.Equal(0, PlayerData.HardCurrency);
			Tap(store.transform.Find("CloseButton").gameObject);
			Assert.False(store.IsOpen);

			Relaunch(dir);
			Assert.Equal(650, PlayerData.SoftCurrency);
			Assert.Equal(0, PlayerData.HardCurrency);
		}

		[Fact]
		public void UnpaidInAppPurchaseRestoreAndVideoGiveNothing()
		{
			string dir = Game.NewClubPlayer(6);
			int sent = Game.ServerSaw("buyStoreItem");
			var store = OpenStore("HardCurrency");
			Assert.Equal("1.99", Row(store, "com.example.soccer.gems_small").GetComponent<UIStoreItem>().priceLabel[0].text);
			// No paid purchase is set, so the tap, the restore and the video that follow should
			// each give nothing.
			Tap(Row(store, "com.example.soccer.gems_small"));
			Tap(store.GetComponentInChildren<UIStoreRestoreButton>().gameObject);
			Assert.True(UIWaitingServerPopup.IsOpen);
			Host.RunFrames(2);
			Assert.False(UIWaitingServerPopup.IsOpen);
			OpenStore("Video");
			Tap(Row(store, null));
			Host.RunFrames(60);

			// The "buyStoreItem" counter must not move, so no purchase request reached the server.
			Assert.Equal(sent, Game.ServerSaw("buyStoreItem"));
			Assert.Empty(CachedReceipts(dir));
			Assert.Null(Popup());
			Assert.Equal(10, PlayerData.HardCurrency);
			Assert.Equal(250, PlayerData.SoftCurrency);
		}

		[Fact]
		public void InAppPurchasePaidByTheTestIsCachedValidatedAndUsed()
		{
			string dir = Game.NewClubPlayer(6);
			var store = OpenStore("HardCurrency");
			string receipt = "receipt-" + Guid.NewGuid();
			int sent = Game.ServerSaw("buyStoreItemGoogle");
			// The next purchase is reported paid with a unique receipt, so the cache holds only
			// this one.
			GoogleBilling.SetNextPurchasePaid(receipt, "signature");
			Tap(Row(store, "com.example.soccer.gems_small"));
			Host.RunFrames(1);
			// One frame after the tap, the receipt is already cached, before the server has
			// checked it.
			Assert.Equal(new[] { receipt }, CachedReceipts(dir));

			// The small gems pack takes hard currency from 10 to 30.
			Await(delegate { return PlayerData.HardCurrency == 30; });
			Assert.Equal("warningPopupPurchaseCompleted", Popup());
			// Once validated, the receipt leaves the cache.
			Assert.Empty(CachedReceipts(dir));

			Relaunch(dir);
			Assert.Equal(30, PlayerData.HardCurrency);
			// After a restart the purchase is not sent again and not counted twice.
			Assert.Equal(sent + 1, Game.ServerSaw("buyStoreItemGoogle"));
		}

		[Fact]
		public void ReceiptsLeftUnvalidatedAreSentInOrderAfterTheNextDataLoadEachGivingItsOwnItem()
		{
			string dir = Game.NewClubPlayer(6);
			// Two receipts are written to the cache as if earlier purchases were never validated.
			Store.Data.Save(new List<Store.Receipt>
			{
				new Store.Receipt("com.example.soccer.gems_small", "r1-" + Guid.NewGuid(), "s"),
				new Store.Receipt("com.example.soccer.booster_pack", "r2-" + Guid.NewGuid(), "s")
			});
			int sent = Game.ServerSaw("buyStoreItemGoogle");
			Relaunch(dir);
			// Both receipts are sent after the restart, and the cache empties.
			Assert.True(Game.RunUntil(delegate { return Game.ServerSaw("buyStoreItemGoogle") == sent + 2 && CachedReceipts(dir).Length == 0; }));
			Host.RunFrames(10);
			// The gems receipt gave 20 hard (10 to 30), and the booster pack gave two C boosters
			// each of attack and speed.
			Assert.Equal(30, PlayerData.HardCurrency);
			Assert.Equal(2, AttackC);
			Assert.Equal(2, ParametersData.GetBooster(Talent.Speed, BoosterType.C).Amount);

			// A second restart sends nothing and changes nothing.
			Relaunch(dir);
			Assert.Equal(sent + 2, Game.ServerSaw("buyStoreItemGoogle"));
			Assert.Equal(30, PlayerData.HardCurrency);
			Assert.Equal(2, AttackC);
		}

		[Fact]
		public void SpecialOfferOpensADayAfterTheLastFameUpAndItsPurchaseGivesEveryPart()
		{
			string dir = Game.NewClubPlayer(6);
			// The server clock moves two days ahead, past the one day the offer waits after the
			// last fame up.
			Game.Server.ClockOffset += TimeSpan.FromDays(2);
			Relaunch(dir);
			var popup = GameObject.Find("UI Root").GetComponentsInChildren<UISpecialOfferPopUp>(true)[0];
			// The offer waits for the club's other popups (a level-up left from an earlier session): the player closes them.
			Assert.True(Game.RunUntil(delegate
			{
				// On each poll, any other open popup is closed, so the offer can take its turn.
				foreach (UIPopUp other in UnityEngine.Object.FindObjectsOfType(typeof(UIPopUp)))
					if (other != popup && other.IsOpen)
						other.Close();
				return popup.IsOpen;
			}, 600), "the offer did not open");
			SpecialOffer offer = SpecialOfferData.AllowedToOffer;
			// The offer's three parts are 30 hard, 1000 soft and 4 boosters.
			Assert.Equal(new[] { 30, 1000, 4 }, offer.ItemsCategories.ConvertAll(c => c.Amount).ToArray());
			Assert.Equal("4.99", popup.buyButtonLabel[0].text);
			Assert.Equal("9.99", popup.totalPriceLabel[0].text);

			GameObject buy = popup.transform.Find("BuyButton").gameObject;
			// Without a paid purchase, the tap leaves the offer open and the currency unchanged.
			Tap(buy);
			Host.RunFrames(30);
			Assert.True(popup.IsOpen);
			Assert.Equal(10, PlayerData.HardCurrency);

			int sent = Game.ServerSaw("buyStoreItemGoogle");
			GoogleBilling.SetNextPurchasePaid("offer-" + Guid.NewGuid(), "signature");
			Tap(buy);
			Await(delegate { return !popup.IsOpen; });
			Assert.Equal(sent + 1, Game.ServerSaw("buyStoreItemGoogle"));
			Assert.Null(SpecialOfferData.AllowedToOffer);
			// The offer adds 30 hard (10 to 40) and 1000 soft (250 to 1250), plus one attack C
			// booster.
			Assert.Equal(40, PlayerData.HardCurrency);
			Assert.Equal(1250, PlayerData.SoftCurrency);
			Assert.Equal(1, AttackC);

			Relaunch(dir);
			// Enough frames pass for the offer to reopen if it would; it must stay closed, and the
			// rewards stay in place.
			Host.RunFrames(300);
			Assert.False(GameObject.Find("UI Root").GetComponentsInChildren<UISpecialOfferPopUp>(true)[0].IsOpen);
			Assert.Equal(40, PlayerData.HardCurrency);
			Assert.Equal(1250, PlayerData.SoftCurrency);
			Assert.Equal(1, ParametersData.GetBooster(Talent.Defense, BoosterType.C).Amount);
		}
	}
}

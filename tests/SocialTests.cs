/*
 * Drives the social and ranking features end to end through the game's own UI and server. Taps are
 * sent as OnClick notifications. Each test snapshots a server request counter with Game.ServerSaw
 * before acting, then blocks on Game.AwaitServer until that request arrives, and only then asserts
 * on SocialData, LeaderboardData, AchievementsData or PlayerData. Relaunch restarts the game on
 * the same data directory, which shows what was kept by the server or on disk. Facebook and Google
 * Play Games sign-ins are set through their StandInSignIn hooks and reset in finally blocks, so
 * later tests start signed out.
 */
using System.Collections.Generic;
using GameData;
using Prime31;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Friends, Facebook and posting; leaderboards, achievements, Google Play games.</summary>
	public class SocialTests
	{
		/// <summary>
		/// Sends the click straight to the object through UICamera.Notify, then runs five frames so
		/// the handler, any popup it opens and its first request get going before the caller
		/// asserts.
		/// </summary>
		static void Tap(GameObject g)
		{
			UICamera.Notify(g, "OnClick", null);
			Host.RunFrames(5);
		}

		/// <summary>
		/// child is a path relative to the component's transform, in the form Transform.Find takes.
		/// </summary>
		static void Tap(Component c, string child) { Tap(c.transform.Find(child).gameObject); }

		static T Popup<T>() where T : UIPopUp
		{
			// The true argument includes inactive objects, so a popup that is closed or not yet
			// shown is still found; the first match under "UI Root" is used.
			return GameObject.Find("UI Root").GetComponentsInChildren<T>(true)[0];
		}

		/// <summary>The game quits and starts again on the same data (a new process: the session ends first).</summary>
		static void Relaunch(string dir)
		{
			Host.SendApplicationQuit();
			// The session is finished before Boot, as a new process would find it; Boot then loads
			// from dir and Reach drives the scenes on to the Club.
			SessionManager.FinishSession();
			Game.Boot(dir);
			Game.Reach("Club");
		}

		/// <summary>Accounts made straight on the server (createUser), so the ranking has rows around the player.</summary>
		static void MoreAccounts(int n)
		{
			// The accounts are posted straight to Game.Url, so a server must be running.
			Assert.NotNull(Game.Server);
			using (var http = new System.Net.Http.HttpClient())
				for (int i = 0; i < n; i++)
				{
					// Each name is "rank" plus the first 12 hex digits of a new GUID, so repeated
					// runs never reuse a name; name and password are packed with the format string
					// shown.
					byte[] body = CustomPacker.Pack(new object[] { "rank" + System.Guid.NewGuid().ToString("N").Substring(0, 12), "pw" }, "<64s64s");
					// .Result blocks until the server answers; the response is disposed unread
					// because only the new account matters.
					http.PostAsync(Game.Url + "createUser", new System.Net.Http.ByteArrayContent(body)).Result.Dispose();
				}
		}

		/// <summary>The social popup opened by the HUD's social button, with the lists it asked for in.</summary>
		static UISocialPopUp OpenSocial()
		{
			// Counters are taken before the tap, so the awaits below wait for the requests this
			// opening causes and not for earlier ones.
			int friends = Game.ServerSaw("listFriends ["), requests = Game.ServerSaw("listFriendRequests");
			Tap(SocialButton.Instance.gameObject);
			UISocialPopUp social = Popup<UISocialPopUp>();
			Assert.True(social.IsOpen);
			Game.AwaitServer("listFriends [", friends);
			Game.AwaitServer("listFriendRequests", requests);
			return social;
		}

		/// <summary>The leaderboard popup opened by the HUD's leaderboard button.</summary>
		static UILeaderboardPopUp OpenLeaderboard()
		{
			Tap(LeaderboardButton.Instance.gameObject);
			UILeaderboardPopUp board = Popup<UILeaderboardPopUp>();
			Assert.True(board.IsOpen);
			return board;
		}

		static List<UISocialItem> Rows(UIList list)
		{
			// Rows whose own object is inactive are dropped, so hidden rows left in the list are
			// not counted.
			var rows = new List<UISocialItem>(list.GetComponentsInChildren<UISocialItem>());
			rows.RemoveAll(delegate(UISocialItem r) { return !r.gameObject.activeSelf; });
			return rows;
		}

		[Fact]
		public void FriendRequestIsSentFromASearchAndAcceptedByTheOtherAccount()
		{
			// Account A is made first and its data directory kept for the relaunches; the second
			// NewClubPlayer call leaves B as the logged-in player.
			string dirA = Game.NewClubPlayer(6);
			string idA = SessionManager.PlayerID, nameA = SessionManager.PlayerName;
			Game.NewClubPlayer(6);
			string idB = SessionManager.PlayerID;
			// Baseline for the error count; each phase must end with no new errors.
			int errors = Host.ErrorCount;

			UISocialPopUp social = OpenSocial();
			social.searchInput.text = nameA;
			int searched = Game.ServerSaw("searchPlayer");
			Tap(social, "SearchButton");
			Game.AwaitServer("searchPlayer", searched);
			UISocialItem found = null;
			// B searches for A's name; RunUntil polls frames until a result row carrying A's id
			// appears.
			Assert.True(Game.RunUntil(delegate { found = Rows(social.searchList).Find(delegate(UISocialItem r) { return r.friendID == idA; }); return found != null; }));
			int sent = Game.ServerSaw("sendFriendRequest");
			Tap(found.addBtn.gameObject);
			Game.AwaitServer("sendFriendRequest", sent);
			// After a request is sent, the player's row leaves the search results.
			Assert.DoesNotContain(found, Rows(social.searchList));
			Assert.Equal(errors, Host.ErrorCount);

			// The game restarts as A, and B's request must already be loaded at start-up.
			Relaunch(dirA);
			errors = Host.ErrorCount;
			Assert.Contains(SocialData.Instance.FriendRequests, delegate(DataManager.FriendRequest r) { return r.friendID == idB; });
			social = OpenSocial();
			UISocialItem request = null;
			Assert.True(Game.RunUntil(delegate { request = Rows(social.requestsList).Find(delegate(UISocialItem r) { return r.friendID == idB; }); return request != null; }));
			// Accepting causes acceptFriend and then a fresh listFriends, so both counters are
			// taken before the tap.
			int accepted = Game.ServerSaw("acceptFriend"), listed = Game.ServerSaw("listFriends [");
			Tap(request.acceptFriendBtn.gameObject);
			Game.AwaitServer("acceptFriend", accepted);
			Game.AwaitServer("listFriends [", listed);
			Assert.Empty(SocialData.Instance.FriendRequests);
			Assert.True(Game.RunUntil(delegate { return Rows(social.friendsList).Exists(delegate(UISocialItem r) { return r.friendID == idB; }); }));
			Assert.Equal(errors, Host.ErrorCount);

			// A last restart shows that the friendship and the emptied requests were kept on the
			// server.
			Relaunch(dirA);
			Assert.Contains(SocialData.Friends.FriendPlayersInfo, delegate(Friends.FriendInfo f) { return f.FriendID == idB; });
			Assert.Empty(SocialData.Instance.FriendRequests);
		}

		[Fact]
		public void SearchWithAnEmptyNameListsTheFirstPlayersAndRefusedRequestsChangeNothing()
		{
			// Two extra accounts make sure an empty search has other players to return.
			MoreAccounts(2);
			Game.NewClubPlayer(6);
			UISocialPopUp social = OpenSocial();
			social.searchInput.text = "";
			int searched = Game.ServerSaw("searchPlayer");
			Tap(social, "SearchButton");
			Game.AwaitServer("searchPlayer", searched);
			Assert.True(Game.RunUntil(delegate { return Rows(social.searchList).Count > 0; }));
			// Every name holds the empty text: the first page of everyone else, and the total of everyone else.
			Assert.Equal(System.Math.Min(20, (int)SocialData.TotalPlayersFound), Rows(social.searchList).Count);
			// At least the two accounts made above match the empty text.
			Assert.True(SocialData.TotalPlayersFound >= 2);
			Assert.DoesNotContain(Rows(social.searchList), delegate(UISocialItem r) { return r.friendID == SessionManager.PlayerID; });

			// A request to oneself is refused by the server, silently: no popup, still logged in the Club.
			int sent = Game.ServerSaw("sendFriendRequest [");
			// The request goes through SocialData directly, by the player's own name, without the
			// UI.
			SocialData.SendFriendRequest(SessionManager.PlayerName);
			Game.AwaitServer("sendFriendRequest [", sent);
			Assert.False(UIPopupProxy.Instance.Popup.IsOpen);
			Assert.True(SessionManager.IsLogged);
			Assert.Empty(SocialData.Instance.FriendRequests);
		}

		[Fact]
		public void FacebookLinkPaysOnceSyncsFriendsAndScorePostsOpenTheirPages()
		{
			Game.NewClubPlayer(6);
			UILeaderboardPopUp board = OpenLeaderboard();
			// The URL list is cleared so only the pages this tap opens are counted.
			Host.OpenedUrls.Clear();
			Tap(board, "PostScoreButton");
			// Not signed in to Facebook: only the tweet page opens.
			Assert.Single(Host.OpenedUrls);
			Assert.StartsWith("https://twitter.com/intent/tweet?text=", Host.OpenedUrls[0]);

			// The current account is kept as the friend-to-be; its Facebook id is its player id
			// with "fb" in front.
			string other = SessionManager.PlayerID, fbOther = "fb" + other;
			// The finally block signs Facebook out again, whatever fails, so later tests don't
			// start signed in.
			try
			{
				// Signs in to Facebook as the first account, with no friends list.
				FacebookAndroid.StandInSignIn(fbOther, "Ann", "Lee", null);
				int linked = Game.ServerSaw("updateFacebookId");
				// The Club screen's Facebook button links the signed-in Facebook id to the account
				// through updateFacebookId.
				Tap(UIClubScreen.Instance.facebookButton);
				Game.AwaitServer("updateFacebookId", linked);
				Assert.Equal(fbOther, SessionManager.FacebookID);

				string dir = Game.NewClubPlayer(6);
				int sc = PlayerData.SoftCurrency, reward = FacebookController.Instance.FacebookReward;
				Assert.True(reward > 0);
				string fb = "fb" + SessionManager.PlayerID;
				// The second account signs in with two Facebook friends: the first account, which
				// plays, and "fbStranger", which has no account.
				FacebookAndroid.StandInSignIn(fb, "Bob", "Ray", new List<string> { fbOther, "fbStranger" });
				linked = Game.ServerSaw("updateFacebookId");
				Tap(UIClubScreen.Instance.facebookButton);
				Game.AwaitServer("updateFacebookId", linked);
				// The reward is paid on the first link; a second tap on the button leaves the
				// currency unchanged.
				Assert.Equal(sc + reward, PlayerData.SoftCurrency);
				Tap(UIClubScreen.Instance.facebookButton);
				Host.RunFrames(10);
				Assert.Equal(sc + reward, PlayerData.SoftCurrency);

				// The Facebook friends who play, once synced, are in the friends list as Facebook friends.
				int synced = Game.ServerSaw("updateFacebookFriends");
				FacebookController.Instance.UpdateMyFriends();
				Game.AwaitServer("updateFacebookFriends", synced);
				List<FacebookController.FacebookPictureItem> pictures = FacebookController.Instance.MyFBPictures;
				// Polls until two pictures are listed; the second must map fbOther back to the
				// first account's player id.
				Assert.True(Game.RunUntil(delegate { return pictures.Count == 2; }));
				Assert.Equal(fbOther, pictures[1].facebookLink);
				Assert.Equal(other, pictures[1].deviceID);
				UISocialPopUp social = OpenSocial();
				UISocialItem friend = null;
				Assert.True(Game.RunUntil(delegate { friend = Rows(social.friendsList).Find(delegate(UISocialItem r) { return r.friendID == other; }); return friend != null; }));
				// The friend row shows its Facebook marker and carries the Facebook id.
				Assert.True(friend.itemFacebookFriend.activeSelf);
				Assert.Equal(fbOther, friend.fbID);
				Tap(social, "CloseButton");
				Assert.False(social.IsOpen);

				board = OpenLeaderboard();
				Host.OpenedUrls.Clear();
				Tap(board, "PostScoreButton");
				// Signed in: the tweet page and Facebook's feed dialog.
				Assert.Equal(2, Host.OpenedUrls.Count);
				Assert.StartsWith("https://www.facebook.com/dialog/feed?description=postScoreDescription", Host.OpenedUrls[1]);

				// Back to Login with the Facebook session open: the login goes by Facebook and syncs the friends with the new session.
				int errors = Host.ErrorCount;
				synced = Game.ServerSaw("updateFacebookFriends");
				// ResetSession returns to Login; Reach then logs in again while the Facebook
				// session is still open.
				SessionManager.ResetSession();
				Game.Reach("Club");
				Game.AwaitServer("updateFacebookFriends", synced);
				Assert.Equal(SessionManager.LoginAttemptType.Facebook, SessionManager.currentAttempt);
				Assert.Equal(errors, Host.ErrorCount);
				Assert.Equal(fb, SessionManager.FacebookID);
				// Logging in again by Facebook pays no second reward.
				Assert.Equal(sc + reward, PlayerData.SoftCurrency);
			}
			finally { FacebookAndroid.StandInSignIn(null, null, null, null); }
		}

		[Fact]
		public void GlobalRankingShowsThePlayersPositionAndFriendsRankingHoldsThePlayer()
		{
			// Twelve extra accounts push the ranking past ten players, so the top block and the
			// rows around the player can be told apart.
			MoreAccounts(12);
			Game.NewClubPlayer(6);
			UILeaderboardPopUp board = Popup<UILeaderboardPopUp>();
			var global = new List<LeaderboardData.LeaderboardSlotData>();
			var friends = new List<LeaderboardData.LeaderboardSlotData>();
			// The handlers keep the last lists the events deliver; the finally block removes them
			// so they don't outlive this test.
			System.Action<List<LeaderboardData.LeaderboardSlotData>> g = delegate(List<LeaderboardData.LeaderboardSlotData> l) { global = l; };
			System.Action<List<LeaderboardData.LeaderboardSlotData>> f = delegate(List<LeaderboardData.LeaderboardSlotData> l) { friends = l; };
			LeaderboardData.OnGlobalLeaderboardUpdated += g;
			LeaderboardData.OnFriendLeaderboardUpdated += f;
			try
			{
				board = OpenLeaderboard();
				Assert.True(Game.RunUntil(delegate { return global.Count > 0 && friends.Count > 0; }));
				// A few more frames let the popup build its rows from the delivered data.
				Host.RunFrames(5);
			}
			finally
			{
				LeaderboardData.OnGlobalLeaderboardUpdated -= g;
				LeaderboardData.OnFriendLeaderboardUpdated -= f;
			}
			// Top five, then five rows around the player; each row's position is its place on the server's list.
			Assert.True(LeaderboardData.NumberOfPlayers > 10, "players " + LeaderboardData.NumberOfPlayers);
			Assert.Equal(10, global.Count);
			// Positions are zero-based: the top block holds positions 0 to 4.
			for (int i = 0; i < 5; i++)
				Assert.Equal(i, global[i].position);
			// Rows 5 to 9 are consecutive among themselves but may jump from row 4. For example, a
			// player at position 11 gives 9, 10, 11, 12, 13 there.
			for (int i = 6; i < 10; i++)
				Assert.Equal(global[i - 1].position + 1, global[i].position);
			LeaderboardData.LeaderboardSlotData me = global.Find(delegate(LeaderboardData.LeaderboardSlotData s) { return s.playerID == SessionManager.PlayerID; });
			Assert.NotNull(me);
			Assert.Equal(LeaderboardData.GlobalPlayerPosition, me.position);
			// Index 7 is the middle of rows 5 to 9. In the example above, global[7].position is
			// 11, the player's own.
			Assert.True(me.position < 7 || me.position == global[7].position, "the player in the middle of the rows around it");
			var rows = new List<UILeaderboardSlot>(board.globalList.GetComponentsInChildren<UILeaderboardSlot>());
			UILeaderboardSlot myRow = rows.Find(delegate(UILeaderboardSlot r) { return r.nameLabel[0].text == SessionManager.PlayerName; });
			// The label shows the position one-based: position 11 is shown as "12".
			Assert.Equal((me.position + 1).ToString(), myRow.positionLabel[0].text);
			// No friends: the player alone, first.
			Assert.Single(friends);
			Assert.Equal(SessionManager.PlayerID, friends[0].playerID);
			Assert.Equal(0, friends[0].position);
			Tap(board, "CloseButton");
			Assert.False(board.IsOpen);
		}

		[Fact]
		public void CompletedAchievementIsClaimedOnceAndReportedToGooglePlayGamesAfterSignIn()
		{
			// An account at fame 3 (club level 1, set on the server): the club level achievement is complete at load.
			string dir = Game.NewClubPlayer(6);
			// The account record is changed on the server; the client only sees it after the
			// relaunch below. Xp is set to what FameUps[2] requires.
			var account = Game.ServerPlayer();
			account.Fame = 3;
			account.Talents = new[] { 30, 30, 30, 30 };
			account.Xp = ParametersData.FameUps[2].RequiredXP;
			Relaunch(dir);
			Assert.Equal(1, ClubData.Level);
			Achievement clubLevel = AchievementsData.GetAchievementByID(3);
			Achievement goals = AchievementsData.GetAchievementByID(1);
			// The club level achievement is finished at load, while the goals one is still in
			// progress.
			Assert.Contains(clubLevel, AchievementsData.Finished);
			Assert.True(goals.Progress < 1f);
			Assert.Contains(goals, AchievementsData.CurrentAchievements);

			// The club centre's badge counts the unclaimed achievements; a tap on it opens them.
			UIAchievementPopup popup = Popup<UIAchievementPopup>();
			var center = (ClubCenterController)Object.FindObjectOfType(typeof(ClubCenterController));
			// The badge shows how many finished achievements are still unclaimed.
			Assert.Equal(AchievementsData.Finished.Count.ToString(), center.achievementAmount.text);
			bool shown = false;
			System.Action onShow = delegate { shown = true; };
			// The OnShow handler is attached only around this tap, so only this opening is seen.
			UIAchievementPopup.OnShow += onShow;
			Tap(center.achievementIcon);
			UIAchievementPopup.OnShow -= onShow;
			Assert.True(shown);
			// The popup shows the finished club level achievement.
			Assert.Equal(clubLevel.Name, popup.titleLabel[0].text);
			Tap(popup, "CloseButton");
			Assert.False(popup.IsOpen);
			// The popup is opened again, and currencies and the claim counter are taken before
			// claiming.
			Tap(center.achievementIcon);
			int sc = PlayerData.SoftCurrency, hc = PlayerData.HardCurrency, claimed = Game.ServerSaw("claimAchievement");
			Tap(popup, "ClaimButton");
			Game.AwaitServer("claimAchievement", claimed);
			Assert.Equal(sc + clubLevel.SoftCurrencyReward, PlayerData.SoftCurrency);
			Assert.Equal(hc + clubLevel.HardCurrencyReward, PlayerData.HardCurrency);
			Assert.DoesNotContain(clubLevel, AchievementsData.Finished);
			// The reward counts as collected coins: the coins achievement follows PlayerData's total.
			Assert.Equal(PlayerData.TotalCollectedSoftCurrency / 1000f, AchievementsData.GetAchievementByID(6).Progress);
			// A second tap on Claim pays nothing more.
			Tap(popup, "ClaimButton");
			Assert.Equal(sc + clubLevel.SoftCurrencyReward, PlayerData.SoftCurrency);

			// After a restart the achievement stays completed but is no longer unclaimed, so the
			// claim was kept.
			Relaunch(dir);
			Assert.True(AchievementsData.GetAchievementByID(3).IsCompleted);
			Assert.DoesNotContain(AchievementsData.GetAchievementByID(3), AchievementsData.Finished);
			Assert.Equal(sc + clubLevel.SoftCurrencyReward, PlayerData.SoftCurrency);

			// Not signed in: nothing reaches Google. Signed in by the test: every achievement's progress is reported once.
			Assert.False(SocialPlatform.Active.IsAuthenticated);
			Assert.Empty(PlayGameServices.StandInRecorded);
			// The finally block signs out of Google Play Games and clears the recorded calls for
			// later tests.
			try
			{
				// Google knows two achievements: gp_ach_3 with one step and gp_ach_1 with ten
				// steps.
				var google = new List<GPGAchievementMetadata>
				{
					new GPGAchievementMetadata { achievementId = "gp_ach_3", numberOfSteps = 1 },
					new GPGAchievementMetadata { achievementId = "gp_ach_1", numberOfSteps = 10 }
				};
				int updated = Game.ServerSaw("updateGoogleId");
				// Signing in sends updateGoogleId and reports progress for the achievements Google
				// knows.
				PlayGameServices.StandInSignIn("gp" + SessionManager.PlayerID, google);
				Game.AwaitServer("updateGoogleId", updated);
				// Unknown to Google, or no whole step made (no goals yet): nothing sent for those.
				Assert.Equal(new[] { "unlockAchievement gp_ach_3" }, PlayGameServices.StandInRecorded);

				// A random match (a strong player): each goal moves the goals achievement a step, then
				// LeaderboardNotifier reports the totals the match changed.
				PlayGameServices.StandInRecorded.Clear();
				Tap(MatchButton.Instance.gameObject);
				Tap(UIMatchPopUp.Instance, "RandomMatchButton");
				UIKickOffScreen kickOff = null;
				// Waits until the kick-off screen is open and its button is active, so the tap
				// reaches a live button.
				Assert.True(Game.RunUntil(delegate { kickOff = (UIKickOffScreen)Object.FindObjectOfType(typeof(UIKickOffScreen)); return kickOff != null && kickOff.IsOpen && kickOff.kickOffButton.activeSelf; }));
				Tap(kickOff.kickOffButton);
				// A whole match is played out, so this wait gets a larger limit than the default.
				Assert.True(Game.RunUntil(delegate { UIResultScreen r = (UIResultScreen)Object.FindObjectOfType(typeof(UIResultScreen)); return r != null && r.IsOpen; }, 20000));
				var expected = new List<string>();
				// PlayerData.Goals is the account's total; the account had no goals before, so it
				// equals this match's goals, and one increment per goal is expected.
				Assert.InRange(PlayerData.Goals, 1, 9);
				for (int g = 0; g < PlayerData.Goals; g++)
					expected.Add("incrementAchievement gp_ach_1 1");
				if (MatchData.PlayerGoals > MatchData.RivalGoals)
					expected.Add("submitScore VICTORIES_LEADERBOARD_ID " + PlayerData.Victories);
				if (MatchData.PlayerGoals > 0)
					expected.Add("submitScore GOALS_LEADERBOARD_ID " + PlayerData.Goals);
				Assert.Equal(expected, PlayGameServices.StandInRecorded);
			}
			finally
			{
				// Signing out with nulls clears the session for later tests.
				PlayGameServices.StandInSignIn(null, null);
				PlayGameServices.StandInRecorded.Clear();
			}
		}
	}
}

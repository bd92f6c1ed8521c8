using System;
using System.Linq;
using GameData;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Guild membership, tournaments and team matches, social training.</summary>
	public class GuildTests : IDisposable
	{
		/// <summary>The last account's session ends, so no guild state is left to the next test.</summary>
		public void Dispose()
		{
			// xUnit disposes the test class instance after each fact, so this runs once per test
			// whether the test passed or failed.
			SessionManager.FinishSession();
		}

		static void Tap(GameObject button)
		{
			// UICamera.Notify silently ignores an inactive object, so without this assertion a
			// hidden button would fail later and far from the cause.
			Assert.True(button.activeInHierarchy, button.name + " is hidden");
			UICamera.Notify(button, "OnClick", null);
			Host.RunFrames(3);
		}

		/// <summary>
		/// The name may be a path below the page, such as "Tween_bt4/ButtonTournamentSignIn"; a
		/// wrong path makes Find return null and .gameObject throw.
		/// </summary>
		static GameObject Button(Component page, string name)
		{
			return page.transform.Find(name).gameObject;
		}

		/// <summary>A new account in Club, after the last one's session ended (as a logout ends it).</summary>
		static string NewPlayer()
		{
			// Step 6 is the step the dream-team tutorial leaves on the server in
			// ClubTutorialsTests, so the account starts in Club with the Club tutorials done.
			SessionManager.FinishSession();
			return Game.NewClubPlayer(6);
		}

		/// <summary>The account of the data folder logs in again (its next login's data).</summary>
		static void Login(string dir)
		{
			SessionManager.FinishSession();
			// Boot begins with Host.Reset, so every scene object is new afterwards; tests look up
			// structures and popups again after a Login.
			Game.Boot(dir);
			Game.Reach("Club");
		}

		internal static string NewName()
		{
			// The server is static and shared by all tests in the process, and every guild created
			// stays on it; 8 hex digits of a new GUID keep the names apart.
			return "Guild " + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		/// <summary>The player creates a public guild (the create page's own path is tested by GuildIsCreatedFromTheClubJoinedFromTheSearchAndLeft).</summary>
		internal static void Create(string name, bool approval)
		{
			// The count is read before the request, so createGuild lines from earlier tests or
			// guilds cannot satisfy the wait.
			int sent = Game.ServerSaw("/createGuild [");
			GuildData.Create(name, 0, 0, false, Color.red, Color.white, Color.black, "", approval, 0);
			Game.AwaitServer("/createGuild [", sent);
		}

		/// <summary>A new player in Club who creates a public guild.</summary>
		static string Founder(string name, bool approval)
		{
			string dir = NewPlayer();
			Create(name, approval);
			return dir;
		}

		[Fact]
		public void GuildIsCreatedFromTheClubJoinedFromTheSearchAndLeft()
		{
			string name = NewName();
			string ownerDir = NewPlayer();
			UIClubScreen.Instance.Guild(true);
			UIEnterGuildPopUp enter = UIClubScreen.Instance.enterGuildPopUp;
			Tap(Button(enter.contents[0], "CreateButton"));
			var create = (UIEnterGuildCreateContent)enter.contents[3];
			// The back button returns to the first page and hides the create page, as the next
			// assertion checks.
			Tap(Button(create, "BackButton"));
			Assert.True(enter.contents[0].gameObject.activeSelf && !create.gameObject.activeSelf);
			Tap(Button(enter.contents[0], "CreateButton"));
			int sent = Game.ServerSaw("/createGuild [");
			// An empty name must not reach the server: the createGuild count stays at the reading
			// taken before the tap.
			create.nameInput.text = "";
			Tap(Button(create, "CreateButton"));
			Assert.Equal(sent, Game.ServerSaw("/createGuild ["));
			create.nameInput.text = name;
			// One tap to the right switches the type to Private, which the server stores as
			// Approval 1.
			Tap(Button(create, "TypeRightButton"));
			Assert.Equal("Private", create.typeLabel.text);
			Tap(Button(create, "CreateButton"));
			Game.AwaitServer("/createGuild [", sent);
			Assert.Equal(1, Game.ServerPlayer().Guild.Approval);
			// Opened on the server, so the next player joins without the owner's approval.
			Game.ServerPlayer().Guild.Approval = 0;
			Assert.True(UIGuildPopUp2.Instance.IsOpen);
			Assert.Equal(name, GuildData.PlayerGuildInfo.Name);
			Assert.True(GuildData.IsGuildOwner);
			Assert.Equal(150, PlayerData.SoftCurrency);

			NewPlayer();
			string joinerId = SessionManager.PlayerID;
			// The error count is read here so that the joiner's whole path, through the leave, can
			// be checked to log no error.
			int errors = Host.ErrorCount;
			UIClubScreen.Instance.Guild(true);
			enter = UIClubScreen.Instance.enterGuildPopUp;
			int searched = Game.ServerSaw("/searchGuildByName [");
			// The Join button opens the search page, which requests the first page of all guilds.
			Tap(Button(enter.contents[0], "JoinButton"));
			Game.AwaitServer("/searchGuildByName [", searched);
			var search = (UIEnterGuildJoinSearchContent)enter.contents[1];
			// The first page of all guilds is shown before the player searches by name.
			Assert.True(Game.RunUntil(delegate { return !search.loadingParent.activeSelf; }), "no guild list");
			search.guildName.text = name;
			searched = Game.ServerSaw("/searchGuildByName [");
			// Tapped twice before an answer: only the last search's rows are shown.
			UICamera.Notify(Button(search, "SearchButton"), "OnClick", null);
			Tap(Button(search, "SearchButton"));
			Game.AwaitServer("/searchGuildByName [", searched);
			// FindObjectsOfType counts every UIGuild it finds in the scene, so a row left from the
			// all-guilds page or the first search would fail this; the unique name leaves one row.
			Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(UIGuild)));
			UIGuild row = search.uiGuildsParent.GetComponentsInChildren<UIGuild>().Single(g => g.guildInfo.Name == name);
			Tap(row.gameObject);
			var details = (UIEnterGuildJoinDetailsContent)enter.contents[2];
			Assert.True(details.gameObject.activeSelf);
			Tap(details.joinButton);
			Assert.True(Game.RunUntil(delegate { return UIGuildPopUp2.Instance.IsOpen; }), "guild popup not opened after the join");
			Assert.Equal(2, GuildData.PlayerGuildInfo.MembersInfo.Count);
			// The owner is kept out of reach of a plain member's kick.
			Assert.False(GuildData.MemberAllowedToKick(GuildData.PlayerGuildInfo.Owner));

			// The count is filtered by the joiner's id, so only this player's leave ends the wait.
			int left = Game.ServerSaw("/leaveGuild [" + joinerId);
			Tap(UIGuildOverviewTab.Instance.leaveButton);
			// Leaving asks for confirmation first; the request goes out only after Yes.
			Game.Answer("YesButton");
			// Once out of the guild, no tournament was played.
			Assert.Null(GuildData.LastClosedTournamentPlayed);
			Game.AwaitServer("/leaveGuild [" + joinerId, left);
			Assert.False(GuildData.BelongsToAGuild);
			Assert.False(UIGuildPopUp2.Instance.IsOpen);
			Assert.Equal(errors, Host.ErrorCount);

			// The owner's next login shows the guild with one member, so the leave reached the
			// server.
			Login(ownerDir);
			Assert.Equal(name, GuildData.PlayerGuildInfo.Name);
			Assert.Single(GuildData.PlayerGuildInfo.MembersInfo);
		}

		[Fact]
		public void ApplicationsAndInvitationsGoThroughTheOwnerWhoAloneMayKick()
		{
			string name = NewName();
			// Approval true: the applicant below joins only when the owner accepts.
			string ownerDir = Founder(name, true);
			string ownerId = SessionManager.PlayerID;

			NewPlayer();
			string applicantId = SessionManager.PlayerID, applicantName = SessionManager.PlayerName;
			int applied = Game.ServerSaw("/applyForGuild [");
			GuildData.Apply(GuildInfo.CreateWithJoinGuild(name));
			Game.AwaitServer("/applyForGuild [", applied);
			string invitedDir = NewPlayer();
			string invitedId = SessionManager.PlayerID, invitedName = SessionManager.PlayerName;

			// Applications are read as the owner, after logging in again to the owner's folder.
			Login(ownerDir);
			int listed = Game.ServerSaw("/listGuildApplications [");
			GuildData.RefreshApplications();
			Game.AwaitServer("/listGuildApplications [", listed);
			// The answer is read on a later frame, so the test polls until the list is set.
			Assert.True(Game.RunUntil(delegate { return GuildData.ApplicationsReceived != null; }));
			Assert.Equal(new[] { applicantName }, GuildData.ApplicationsReceived);
			int accepted = Game.ServerSaw("/acceptGuildApplication [");
			// The application is accepted by the applicant's name, not the id.
			GuildData.AcceptApplication(applicantName);
			Game.AwaitServer("/acceptGuildApplication [", accepted);
			// A new login loads the member list that now holds the applicant.
			Login(ownerDir);
			Assert.True(GuildData.MemberAllowedToKick(applicantId));
			int errors = Host.ErrorCount, kicked = Game.ServerSaw("/kickGuildMember [");
			UIClubScreen.Instance.Guild(true);
			UIGuildMember2 row = null;
			// The member rows are built over frames, so the test polls until the applicant's row
			// is found.
			Assert.True(Game.RunUntil(delegate { row = UIGuildPopUp2.Instance.GetComponentsInChildren<UIGuildMember2>().FirstOrDefault(m => m.memberID == applicantId); return row != null; }), "no member row");
			Tap(row.kickOutButton.gameObject);
			Game.AwaitServer("/kickGuildMember [", kicked);
			Assert.DoesNotContain(UIGuildPopUp2.Instance.GetComponentsInChildren<UIGuildMember2>(), m => m.memberID == applicantId);
			Assert.Equal(errors, Host.ErrorCount);
			// A UIPlayer built by hand, with a label and nothing to destroy, stands in for a
			// player row; Set gives it the invited player's name and id before Invite sends.
			var player = new GameObject("Player").AddComponent<UIPlayer>();
			player.nameLabel = player.gameObject.AddComponent<UILabel>();
			player.buttonsToDestroy = new GameObject[0];
			player.Set(invitedName, invitedId);
			int invited = Game.ServerSaw("/invitePlayerForGuild [");
			player.Invite();
			Game.AwaitServer("/invitePlayerForGuild [", invited);

			Login(invitedDir);
			int lists = Game.ServerSaw("/listGuildInvitations [");
			GuildData.RefreshInvitations();
			Game.AwaitServer("/listGuildInvitations [", lists);
			Assert.True(Game.RunUntil(delegate { return GuildData.InvitationsReceived != null; }));
			// Single also asserts that exactly one invitation is waiting.
			Assert.Equal(name, GuildData.InvitationsReceived.Single().guildName);
			GuildData.AcceptInvitation(name);
			Assert.True(Game.RunUntil(delegate { return GuildData.BelongsToAGuild; }));
			Assert.Equal(name, GuildData.PlayerGuildInfo.Name);
			Assert.False(GuildData.IsGuildOwner);
			Assert.False(GuildData.MemberAllowedToKick(ownerId));

			Login(ownerDir);
			// OrderBy on a bool puts false first, so the owner comes before the invited player;
			// the applicant, kicked above, must be gone.
			Assert.Equal(new[] { ownerId, invitedId }, GuildData.PlayerGuildInfo.MembersInfo.Select(m => m.ID).OrderBy(x => x == invitedId));
		}

		[Fact]
		public void GuildSignsUpForATournamentPlaysItsTeamMatchesAndCollectsTheReward()
		{
			// Every run open for sign-up starts anew: the Weekend Cup (100 SC, 3 matches, 300 s apart) in 5 minutes.
			Game.Server.ClockOffset += TimeSpan.FromMinutes(31);
			string name = NewName();
			string dir = Founder(name, false);
			string me = SessionManager.PlayerID;
			// Attack points for the Power Shot and an attack C booster to equip.
			Game.ServerPlayer().Talents = new[] { 3, 0, 0, 0 };
			Game.ServerPlayer().Boosters[0, 0] = 1;
			Login(dir);
			UIClubScreen.Instance.Guild(true);
			UIGuildPopUp2 popup = UIGuildPopUp2.Instance;
			Tap(Button(popup.tabBar, "Tween_bt4/ButtonTournamentSignIn"));
			UITournamentSignUpSlot slot = null;
			Assert.True(Game.RunUntil(delegate
			{
				// Slots appear once the tournament list arrives, so the test polls for the Weekend
				// Cup's slot.
				slot = popup.GetComponentsInChildren<UITournamentSignUpSlot>().FirstOrDefault(x => x.tournamentName[0].text == "Weekend Cup");
				return slot != null;
			}), "no sign-up slot");
			int paid = Game.ServerSaw("/payToEnterTournament [" + me);
			Tap(slot.signUpButton.gameObject);
			Game.AwaitServer("/payToEnterTournament [" + me, paid);
			// 150 soft currency after the guild's creation, as the first test shows, minus the
			// cup's 100 fee leaves 50.
			Assert.Equal(50, PlayerData.SoftCurrency);
			GuildTournament cup = GuildData.Tournaments.Single(t => t.Description == "Weekend Cup" && t.StartDate > GameTime.Date);
			Assert.Contains(me, GuildData.AppliedTournaments.Single(a => a.TournamentID == cup.ID).MemberNames);
			// A member signed up for a tournament may not leave the guild.
			Assert.False(GuildData.AllowedToLeave);

			System.Collections.Generic.List<GuildCupMatch> cupMatches = null;
			System.Collections.Generic.List<GuildInfo> cupGuilds = null;
			GuildData.RefreshTournamentMatches(cup, delegate(System.Collections.Generic.List<GuildCupMatch> m, System.Collections.Generic.List<GuildInfo> g) { cupMatches = m; cupGuilds = g; });
			Assert.True(Game.RunUntil(delegate { return cupMatches != null; }), "no tournament matches");
			// Three unplayed matches with this guild as guild A, one for each of the cup's rounds.
			Assert.Equal(3, cupMatches.Count(m => m.GuildAName == name && m.Result == null));
			Assert.Equal(new[] { me }, cupGuilds.Single(g => g.Name == name).AppliedMembers);

			int listed = Game.ServerSaw("/listGuildMatches [");
			GuildData.RefreshGuildMatches();
			Game.AwaitServer("/listGuildMatches [", listed);
			Assert.Equal(3, GuildData.Matches.Count(m => m.tournamentID == cup.ID));
			Tap(Button(popup.tabBar, "Tween_bt2/ButtonMatches"));
			var tab = popup.GetComponentInChildren<UIGuildMatchTab>();
			Assert.Equal("MatchesTab", popup.tabBar.CurrentTab);
			// The next of the cup's three matches, then back to the first (the previous button shows only past it).
			Tap(tab.nextMatchButton);
			Tap(tab.prevMatchButton);
			Assert.False(tab.prevMatchButton.activeSelf);
			// Among the visible member rows, the player's own is the one whose marker is shown.
			UIGuildMatchMember row = tab.myGuildMembers.Single(m => m.gameObject.activeSelf && m.playerMarker.activeSelf);
			int set = Game.ServerSaw("/setGuildMatchSignatureMove [" + me);
			Tap(row.signatureMoveObject);
			Assert.True(tab.signatureMovesPopup.IsOpen);
			Tap(Button(tab.signatureMovesPopup, "SignatureMove01"));
			Tap(Button(tab.signatureMovesPopup, "BackButton"));
			// A tap on the set move takes it off: the picker opens again with none marked.
			Tap(row.signatureMoveObject);
			Tap(row.signatureMoveObject);
			Assert.False(tab.signatureMovesPopup.selectedSigMoveMark.enabled);
			Tap(Button(tab.signatureMovesPopup, "SignatureMove01"));
			Tap(Button(tab.signatureMovesPopup, "BackButton"));
			Game.AwaitServer("/setGuildMatchSignatureMove [" + me, set);
			set = Game.ServerSaw("/setGuildMatchBooster [" + me);
			// The booster slot opens a screen that tweens in; the attack button is tapped only
			// once the tween is done.
			Tap(row.boosterObjects[0]);
			Assert.True(Game.RunUntil(delegate { return !tab.boosterScreenTween.enabled; }));
			Tap(tab.attackButtons[0].gameObject);
			Game.AwaitServer("/setGuildMatchBooster [" + me, set);

			// Past the first match: its events, the goals in the next login's data.
			Game.Server.ClockOffset += TimeSpan.FromMinutes(9);
			// The first match is 5 minutes away and the next 300 s after it, so 9 minutes is past
			// the first match and before the second.
			Login(dir);
			Assert.True(Game.RunUntil(delegate { return GuildData.MatchesResults != null && GuildData.MatchesResults.Count > 0; }), "no match results");
			GuildMatch first = GuildData.Matches.Where(m => m.tournamentID == cup.ID).OrderBy(m => m.Date).First();
			// ID 1 is SignatureMove01, the move picked above.
			Assert.Equal(1, first.GuildAMembers.Single(m => m.ID == me).SignatureMove.ID);
			// Same checks identity: the member's booster is the very object ParametersData holds
			// for attack C.
			Assert.Same(ParametersData.GetBooster(Talent.Attack, BoosterType.C), first.GuildAMembers.Single(m => m.ID == me).Boosters[0]);
			var events = first.MatchEvents.Events;
			Assert.Equal(10, events.Count);
			// The player is the guild's only member, so every goal of guild A is theirs and the
			// guild's goal total equals their count.
			Assert.All(events.Where(e => e.GuildAGoal), e => Assert.Equal(SessionManager.PlayerName, e.GoalMaker));
			Assert.Equal(events.Count(e => e.GuildAGoal), GuildData.PlayerGuildInfo.Goals);

			// After the cup: the reward of the guild's place, in the currency and in the next login's data.
			Game.Server.ClockOffset += TimeSpan.FromMinutes(31);
			Login(dir);
			Assert.True(Game.RunUntil(delegate { return GuildData.PendingTournamentRewards != null && GuildData.PendingTournamentRewards.Count > 0; }), "no reward");
			GuildData.PendingTournamentReward reward = GuildData.PendingTournamentRewards.Single();
			var rewards = GuildData.Tournaments.Single(t => t.ID == reward.tournamentID).Rewards;
			// Positions 1 to 3 pick their own reward, and any place from 4 on uses the fourth:
			// position 6 gives Math.Min(6, 4) - 1 = 3.
			int sc = PlayerData.SoftCurrency, expected = sc + rewards[Math.Min(reward.position, 4) - 1].SoftCurrencyReward;
			int collected = Game.ServerSaw("/collectTournamentReward [" + me);
			GuildData.CollectTournamentReward(reward);
			Game.AwaitServer("/collectTournamentReward [" + me, collected);
			Assert.Equal(expected, PlayerData.SoftCurrency);
			// Logging in again shows that the server kept the collected currency and counted the
			// participation.
			Login(dir);
			Assert.Equal(expected, PlayerData.SoftCurrency);
			Assert.Equal(1, PlayerData.TotalGuildTournamentParticipations);
		}

		[Fact]
		public void SocialTrainingIsStartedOnTheTrainingGroundAndCollectedWhenDone()
		{
			string dir = Founder(NewName(), false);
			// The test takes the first training structure found and assumes the Club holds one.
			var ground = (GuildTrainingStructure)UnityEngine.Object.FindObjectOfType(typeof(GuildTrainingStructure));
			Assert.Equal(GuildTrainingStructure.TrainingState.IDLE, ground.CurrentState);
			// HandleClick is called directly, not through a touch on the collider.
			ground.HandleClick();
			UISocialTrainingPopUp popup = UISocialTrainingPopUp.Instance;
			Assert.True(popup.IsOpen);
			SocialTraining sprint = popup.Selected;
			// One required member lets the founder start the training alone.
			Assert.Equal(1, sprint.RequiredMembers);
			int sc = PlayerData.SoftCurrency, sent = Game.ServerSaw("/startOrJoinSocialTraining [");
			Tap(popup.joinButton);
			Game.AwaitServer("/startOrJoinSocialTraining [", sent);
			Assert.Equal(sc - sprint.SoftCurrencyCost, PlayerData.SoftCurrency);
			Assert.Equal(GuildTrainingStructure.TrainingState.TRAINING, ground.CurrentState);
			Assert.False(popup.joinButton.activeSelf);
			Tap(Button(popup, "CloseButton"));
			Assert.False(popup.IsOpen);

			// 30 seconds beyond the wait time keeps the training clearly finished when the next
			// login reads it.
			Game.Server.ClockOffset += TimeSpan.FromSeconds(sprint.WaitTime + 30);
			Login(dir);
			ground = (GuildTrainingStructure)UnityEngine.Object.FindObjectOfType(typeof(GuildTrainingStructure));
			Assert.True(Game.RunUntil(delegate { return ground.CurrentState == GuildTrainingStructure.TrainingState.READY; }), "training not done");
			Booster reward = sprint.BoosterReward;
			// The amount is read before collecting so the reward can be checked as an increase.
			int boosters = reward.Amount, collected = Game.ServerSaw("/collectSocialTrainingResult [");
			ground.HandleClick();
			Game.AwaitServer("/collectSocialTrainingResult [", collected);
			// The reward's Booster object itself is updated, so its Amount grows by the reward
			// amount.
			Assert.Equal(boosters + sprint.BoosterRewardAmount, reward.Amount);
			Assert.True(Game.RunUntil(delegate { return ground.CurrentState == GuildTrainingStructure.TrainingState.IDLE; }));
			// The save on pause keeps the boosters owned in the cache.
			Host.SendApplicationPause(true);
			// The cache keeps each booster as talent, type and amount ints; the saved entry must
			// hold the new amount.
			Assert.Contains(new object[] { (int)reward.Talent, (int)reward.Type, reward.Amount }, ParametersData.Data.Load().boosters);

			Login(dir);
			// After a fresh login the amount comes from the loaded data, so the server kept the
			// reward.
			Assert.Equal(boosters + sprint.BoosterRewardAmount, sprint.BoosterReward.Amount);
			Assert.Equal(1, PlayerData.TotalSocialTrainings);
		}
	}
}

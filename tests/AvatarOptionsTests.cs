/*
 * Drives avatar, name, options, support and club scenery features end to end. Each test makes a
 * club player with Game.NewClubPlayer and presses buttons by sending OnClick through
 * UICamera.Notify and running frames. Each server request is bracketed by a Game.ServerSaw count
 * taken before the action and Game.AwaitServer handed that count. Persistence is checked by
 * booting again from the same player folder and reaching the Club scene, while Host.ErrorCount is
 * read before and compared after to catch logged errors. The support test points the game's
 * PlayerPrefs SMTP settings at a local netDumbster server, and the scenery test calls PathFinding
 * directly on the scene's ground nodes.
 */
using System;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using netDumbster.smtp;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Avatar, crest and name; options, notifications and support; the scenery.</summary>
	public class AvatarOptionsTests
	{
		/// <summary>
		/// Find takes a slash-separated path relative to parent, so "Tween_tab3/Button" reaches a
		/// grandchild; a missing node fails with a message naming both the path and the parent
		/// instead of a null reference inside Tap.
		/// </summary>
		static void Tap(Transform parent, string path)
		{
			Transform t = parent.Find(path);
			Assert.True(t != null, path + " not found under " + parent.name);
			Tap(t);
		}

		/// <summary>
		/// The click goes to the button's GameObject with a null argument, as a real tap would; the
		/// three frames after it give the handlers and any popups they open time to react before
		/// the next assertion.
		/// </summary>
		static void Tap(Transform button)
		{
			UICamera.Notify(button.gameObject, "OnClick", null);
			Host.RunFrames(3);
		}

		/// <summary>The club's stats popup, opened by a touch on the club centre through the club camera, on its visual tab by its button.</summary>
		static UIVisualTab OpenVisualTab()
		{
			UIStatsPopUp popup = UIClubScreen.Instance.statsPopUp;
			// The touch goes to the one ClubCenterController found in the scene; the popup must be
			// open afterwards, or the tab tap below would hit a closed popup.
			Game.Touch(((ClubCenterController)UnityEngine.Object.FindObjectOfType(typeof(ClubCenterController))).gameObject);
			Assert.True(popup.IsOpen);
			// Tab buttons sit under the tab bar as Tween_tabN/Button; the third one is expected to
			// switch CurrentTab to "Visual".
			Tap(popup.tabBar.transform, "Tween_tab3/Button");
			Assert.Equal("Visual", popup.tabBar.CurrentTab);
			return popup.visualTab;
		}

		[Fact]
		public void AvatarAndNameChosenInTheVisualTabAreSavedAndSeenAtTheNextLogin()
		{
			string dir = Game.NewClubPlayer(6);
			int errors = Host.ErrorCount;
			PlayerData.AvatarData before = PlayerData.Avatar;
			// Each choice is the saved index plus one, wrapped, so it always differs from what was
			// saved: a saved uniform of 30 gives (30 + 1) % 31 = 0, and a saved crest of 20 gives
			// 0 the same way.
			int uniform = (before.uniform + 1) % 31, crest = (before.shieldShape + 1) % 21;
			UIVisualTab tab = OpenVisualTab();
			// The popup must preselect the saved uniform, which shows the tab was filled from
			// PlayerData before any tap.
			Assert.Equal(before.uniform, tab.uniformPopup.IndexSelected);

			Tap(tab.transform, "UniformButton");
			// The chosen index is used as a child position under spritesParent, so this relies on
			// the sprites being ordered by pattern index.
			Tap(tab.uniformPopup.spritesParent.transform.GetChild(uniform));
			Tap(tab.uniformPopup.popupParent.transform, "Confirm");
			Tap(tab.transform, "CrestButton");
			Tap(tab.crestPopup.spritesParent.transform.GetChild(crest));
			Tap(tab.crestPopup.popupParent.transform, "Confirm");
			Tap(tab.transform, "HairColorButton");
			// "Color4" is the fourth swatch; after the restart it is expected at
			// hairColorsCheckbox[3], since the array counts from zero.
			Tap(tab.hairColorPopup.transform, "Color4");
			Tap(tab.hairColorPopup.transform, "Confirm");
			Tap(tab.transform, "SkinColorButton");
			Tap(tab.skinColorPopup.transform, "Color3");
			Tap(tab.skinColorPopup.transform, "Confirm");
			// The Beard tap flips the saved flag, so the expected value is the opposite of the one
			// read before.
			bool beard = !before.beard;
			Tap(tab.transform, "Beard");
			// Both patterns must already show in the builders before anything is sent, so a
			// failure here points at the tab rather than at saving.
			Assert.Equal(uniform, tab.characterBuilder.UniformPattern);
			Assert.Equal(crest, tab.crestCustomizer.CrestPattern);

			// Eight hex characters from a fresh GUID make a name no earlier run has taken, which
			// matters because a used name is refused, as the name test below shows.
			string name = "Av" + Guid.NewGuid().ToString("N").Substring(0, 8);
			tab.input.text = name;
			// Both counts are taken before Submit; changeName is awaited right after Submit, while
			// setAvatar is awaited only after CloseButton, the step the test expects to send the
			// avatar.
			int named = Game.ServerSaw("changeName"), saved = Game.ServerSaw("setAvatar");
			tab.input.Submit();
			Game.AwaitServer("changeName", named);
			Tap(tab.popup.transform, "CloseButton");
			Game.AwaitServer("setAvatar", saved);
			Assert.Equal(errors, Host.ErrorCount);

			// Booting from the same folder makes the client read everything back, so the checks
			// below see what was stored rather than what is still in memory.
			Game.Boot(dir);
			Game.Reach("Club");
			PlayerData.AvatarData after = PlayerData.Avatar;
			Assert.Equal(name, SessionManager.PlayerName);
			Assert.Equal(uniform, after.uniform);
			Assert.Equal(crest, after.shieldShape);
			Assert.Equal(beard, after.beard);
			// Comparing hex strings avoids float mismatches between the swatch colour and the one
			// read back after the restart.
			Assert.Equal(SolriMex.ToHex(new Color(245 / 255f, 108 / 255f, 20 / 255f)), SolriMex.ToHex(after.hairColor1));
			Assert.True(OpenVisualTab().hairColorsCheckbox[3].isChecked);
			// Precision 2 compares the red channel rounded to two decimals, so small float drift
			// from storage does not fail the check.
			Assert.Equal(0.3f, after.skinColor.r, 2);
			// No uniform colour was touched, so the first uniform colour must come back unchanged.
			Assert.Equal(SolriMex.ToHex(before.uniformColor1), SolriMex.ToHex(after.uniformColor1));
		}
		/// <summary>The options popup opened by the HUD's button, on the tab its button opens.</summary>
		static UIOptionsPopUp OpenOptions(string tab)
		{
			// The tab buttons are named after their tab plus "Button", and CurrentTab reports the
			// bare tab name, so one string serves for both.
			Tap(UIClubScreen.Instance.transform, "OptionsButton");
			UIOptionsPopUp options = UIOptionsPopUp.Instance;
			Assert.True(options.IsOpen);
			Tap(options.tabBar.transform, tab + "Button");
			Assert.Equal(tab, options.tabBar.CurrentTab);
			return options;
		}

		/// <summary>
		/// Gives null when the message popup is closed, so an expected text compared with it fails
		/// clearly instead of matching a stale label.
		/// </summary>
		static string PopupText()
		{
			UIMessagePopup p = UIPopupProxy.Instance.Popup;
			return p.IsOpen ? p.descLabel.text : null;
		}

		[Fact]
		public void MusicSoundAndNotificationsGoOffAndBackAndTheChoiceIsKeptAtTheNextStart()
		{
			string dir = Game.NewClubPlayer(6);
			// Statics outlive Host.Reset; a new process starts with notifications off until the options load.
			typeof(OptionsData).GetField("notificationsOn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			// The token count is taken before the boot so the assertion below proves the boot
			// itself sent setGCMToken.
			int tokens = Game.ServerSaw("setGCMToken");
			Game.Boot(dir);
			Game.Reach("Club");
			Assert.True(Game.ServerSaw("setGCMToken") > tokens);
			int errors = Host.ErrorCount;
			Assert.True(OptionsData.NotificationsOn && GameNotification.Instance.Activated);
			UIOptionsPopUp options = OpenOptions("Configuration");
			// The configuration tab is the first entry of the tab bar; its transform is where the
			// Music, Sound, Go and Notifications buttons are found by name.
			Transform config = options.tabBar.tabs[0].transform;
			UIConfigurationTab tab = (UIConfigurationTab)options.tabBar.tabs[0];

			Tap(config, "MusicButton");
			Tap(config, "SoundButton");
			Assert.True(SoundMusicManager.Mute && SoundFXManager.Mute);
			Assert.Equal("options_iconMusicOff", tab.musicSprite.spriteName);
			Assert.Equal("options_iconSoundOff", tab.soundSprite.spriteName);
			Tap(config, "GoButton");
			// The Go button must open a URL, and only the last entry of Host.OpenedUrls is
			// checked, so earlier opens do not matter.
			Assert.Equal("http://www.facebook.com/examplegamepage", Host.OpenedUrls[Host.OpenedUrls.Count - 1]);

			// Scheduling the notification with id 7 first gives the notifications toggle something
			// to clear, which the Assert.Empty below checks.
			GameNotification.Instance.RefreshR10ArrivedLocalNotification(86400);
			Assert.Contains(ALNManager.Scheduled, delegate(ALNManager.Notification n) { return n.id == 7; });
			tokens = Game.ServerSaw("setGCMToken");
			Tap(config, "NotificationsButton");
			Game.AwaitServer("setGCMToken", tokens);
			// The flags may drop a few frames after the server answer, so RunUntil keeps running
			// frames until both are off and reports whether that happened.
			Assert.True(Game.RunUntil(delegate { return !OptionsData.NotificationsOn && !GameNotification.Instance.Activated; }));
			Assert.Empty(ALNManager.Scheduled);
			Assert.Equal("options_iconNotificationOff", tab.notificationsSprite.spriteName);
			// The waiting popup must be closed, or later taps would land behind it.
			Assert.False(UIWaitingServerPopup.IsOpen);

			Host.SendApplicationPause(true);
			Game.Boot(dir);
			Game.Reach("Club");
			// All three switches must read off after the restart, and the audio managers must
			// start muted, which shows the stored options are applied on load.
			Assert.False(OptionsData.MusicOn || OptionsData.SoundOn || OptionsData.NotificationsOn);
			Assert.True(SoundMusicManager.Mute && SoundFXManager.Mute);

			// The error baseline is taken again because the restart may log on its own; only
			// errors from the taps that follow count.
			errors = Host.ErrorCount;
			options = OpenOptions("Configuration");
			config = options.tabBar.tabs[0].transform;
			Tap(config, "MusicButton");
			Tap(config, "SoundButton");
			Assert.False(SoundMusicManager.Mute || SoundFXManager.Mute);
			tokens = Game.ServerSaw("setGCMToken");
			Tap(config, "NotificationsButton");
			Game.AwaitServer("setGCMToken", tokens);
			// Turning notifications back on must reach the server and activate GameNotification
			// again, and the tab must switch to the "On" icon.
			Assert.True(OptionsData.NotificationsOn && GameNotification.Instance.Activated);
			Assert.Equal("options_iconNotificationOn", ((UIConfigurationTab)options.tabBar.tabs[0]).notificationsSprite.spriteName);
			Assert.Equal(errors, Host.ErrorCount);
		}

		[Fact]
		public void SupportMessageReachesTheSmtpServerWhileAnEmptyOrUnsentOneKeepsTheText()
		{
			// The using block stops the SMTP server after the test; the port it listens on is read
			// from its Configuration and written to PlayerPrefs so the game's sends reach it.
			using (SimpleSmtpServer smtp = SimpleSmtpServer.Start())
			{
				Game.NewClubPlayer(6);
				PlayerPrefs.SetString("SmtpHost", "127.0.0.1");
				PlayerPrefs.SetInt("SmtpPort", smtp.Configuration.Port);
				UIOptionsPopUp options = OpenOptions("Support");
				UISupportTab support = (UISupportTab)options.tabBar.tabs[1];
				support.emailInput.text = "player@example.com";

				support.messageInput.text = "";
				Tap(support.transform, "SendButton");
				// An empty message never reaches SMTP: the popup shows the empty-message text and
				// no support email is stored.
				Assert.Equal("Message is empty", PopupText());
				Assert.Equal("", PlayerPrefs.GetString("SupportEmail", ""));

				support.messageInput.text = "My stadium is gone";
				Tap(support.transform, "SendButton");
				// Success needs both one received mail and the waiting popup closed, because the
				// text is cleared and the popup shown only after the send finishes.
				Assert.True(Game.RunUntil(delegate { return smtp.ReceivedEmailCount == 1 && !UIWaitingServerPopup.IsOpen; }));
				SmtpMessage mail = smtp.ReceivedEmail[0];
				Assert.Equal(Constants.SupportEmail, mail.ToAddresses[0].ToString());
				Assert.Equal("player@example.com", mail.FromAddress.ToString());
				Assert.StartsWith("[SocceR10 Support]", mail.Subject);
				// The body is HTML: the message is followed by <br>, and the player ID follows a
				// bold label.
				Assert.Contains("My stadium is gone<br>", mail.MessageParts[0].BodyData);
				Assert.Contains("<b>Player ID: </b>" + SessionManager.PlayerID, mail.MessageParts[0].BodyData);
				Assert.Equal("", support.messageInput.text);
				Assert.Equal(Localization.Localize("options_sup_text_msgsent"), PopupText());
				// The sender's email is stored only after a send that succeeded; after the empty
				// try above it was still "".
				Assert.Equal("player@example.com", PlayerPrefs.GetString("SupportEmail", ""));

				// A listener on port 0 gets a free loopback port from the system; stopping it at
				// once leaves a port number with nothing listening, so the next send fails to
				// connect.
				TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
				closed.Start();
				PlayerPrefs.SetInt("SmtpPort", ((IPEndPoint)closed.LocalEndpoint).Port);
				closed.Stop();
				support.messageInput.text = "Still gone";
				Tap(support.transform, "SendButton");
				Assert.True(Game.RunUntil(delegate { return !UIWaitingServerPopup.IsOpen; }));
				// After a failed send the message text stays in the input, the error popup shows,
				// and the SMTP server still holds just the one earlier mail.
				Assert.Equal("Still gone", support.messageInput.text);
				Assert.Equal(Localization.Localize("options_sup_text_errormsgsent"), PopupText());
				Assert.Equal(1, smtp.ReceivedEmailCount);
			}
		}
			[Fact]
		public void ANameAlreadyUsedShowsTheWarningAndTheServerKeepsTheOldName()
		{
			// The first player's name becomes the taken name; the second player, whose folder is
			// kept, is the one that tries to use it.
			Game.NewClubPlayer(6);
			string taken = SessionManager.PlayerName;
			string dir = Game.NewClubPlayer(6);
			string own = SessionManager.PlayerName;
			UIVisualTab tab = OpenVisualTab();
			Assert.Equal(own, tab.playerNameLabel[0].text);
			int named = Game.ServerSaw("changeName");
			tab.input.text = taken;
			tab.input.Submit();
			Game.AwaitServer("changeName", named);
			Assert.Equal(Localization.Localize("warningPopupNameUsed"), PopupText());
			// A refused name clears the label instead of keeping the typed text, and the game
			// stays in the Club scene.
			Assert.Equal("", tab.playerNameLabel[0].text);
			Assert.Equal("Club", Application.loadedLevelName);

			Game.Boot(dir);
			Game.Reach("Club");
			// After the restart the server's record still has the second player's own name, so the
			// refused change was not stored.
			Assert.Equal(own, SessionManager.PlayerName);
		}

		[Fact]
		public void ClubSceneryWalkersRoamTheGroundNodesAndPathFindingRoutesAroundAnObstacle()
		{
			Game.NewClubPlayer(6);
			int errors = Host.ErrorCount;
			AIPlayer[] walkers = (AIPlayer[])UnityEngine.Object.FindObjectsOfType(typeof(AIPlayer));
			// Seven AIPlayer walkers are expected in the club scene, plus exactly one coach and
			// one AIR10.
			Assert.Equal(5 + 2, walkers.Length);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(AICoach)));
			Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(AIR10)));
			AIPlayer walker = Array.Find(walkers, delegate(AIPlayer w) { return w.playerType == AIMovement.PlayerType.Default; });
			Vector3 start = walker.transform.position;
			// Three hundred frames give the default walker time to leave its starting point; an
			// unchanged position means it never walked.
			Host.RunFrames(300);
			Assert.NotEqual(start, walker.transform.position);
			// The guild center is spawned as a clone of the deactivated prefab, so its name
			// carries the (Clone) suffix Unity adds.
			Assert.Equal("GuildCenter_Deactivated(Clone)", ClubController.Instance.guildCenterStructure.name);
			Assert.NotNull(SoundMusicManager.GetAudioClip("BGM_Club"));
			UIClubScreen.Instance.SelectSlot(ClubController.Instance.slots[0]);
			Assert.True(SoundFXManager.IsPlaying("SFX_Structure_Selection1"));
			Assert.Equal(errors, Host.ErrorCount);

			// The scene's DefaultGroundNode objects are copied into a list of GroundNode, so
			// PathFinding is given the base type.
			var nodes = new System.Collections.Generic.List<GroundNode>((DefaultGroundNode[])UnityEngine.Object.FindObjectsOfType(typeof(DefaultGroundNode)));
			GroundNode from = nodes.Find(delegate(GroundNode n) { return n.name == "Ground0"; });
			GroundNode to = nodes.Find(delegate(GroundNode n) { return n.name == "Ground2"; });
			GroundNode middle = nodes.Find(delegate(GroundNode n) { return n.name == "Ground1"; });
			// The route leaves out the start node and ends with the target: Ground0 to Ground2
			// through Ground1 gives [Ground1, Ground2].
			Assert.Equal(new[] { middle, to }, PathFinding.Find(nodes, from, to).ToArray());
			// With Ground1 blocked, the route must take four steps, skip it, end at Ground2, and
			// each step must be a neighbour of the one before, starting from Ground0.
			middle.obstructed = true;
			var path = PathFinding.Find(nodes, from, to);
			Assert.Equal(4, path.Count);
			Assert.DoesNotContain(middle, path);
			Assert.Same(to, path[3]);
			for (int i = 0; i < path.Count; i++)
				Assert.True((i == 0 ? from : path[i - 1]).IsNeighbor(path[i]));
		}
	}
}

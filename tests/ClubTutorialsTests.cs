using System;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The harvest, marketing and dream-team tutorials in the Club, each followed by the taps its arrows point at.</summary>
	public class ClubTutorialsTests
	{
		/// <summary>
		/// A tap on what the arrow points at (a widget through NGUI, a club object through the club camera's touch; no arrow:
		/// a touch on the screen), then the frames until the server has answered what it sent.
		/// </summary>
		static void TapOn(GameObject target)
		{
			if (target != null && target.transform.root.name == "UI Root")
			{
				while (target.collider == null)
					target = target.transform.parent.gameObject;
				UICamera.Notify(target, "OnPress", true);
				UICamera.Notify(target, "OnPress", false);
				UICamera.Notify(target, "OnClick", null);
			}
			else
				Game.Touch(target);
			Game.RunUntil(Game.Idle, 300);
			Host.RunFrames(10);
		}

		/// <summary>Taps what the current step points at until the tutorial ends and the server keeps the step it moved on to.</summary>
		static void Follow(Func<GameObject> arrow, Func<int> step, int next)
		{
			int errors = Host.ErrorCount;
			Assert.True(Host.RunUntil(delegate { TapOn(arrow()); return Game.ServerPlayer().TutorialStep == next; }, 1000, 20), "stopped at step " + step());
			Assert.Equal(errors, Host.ErrorCount);
		}

		/// <summary>The server's player reaches the fame and logs in again; frames of 40 ms, as a device's are never the exact thirtieth the collect's flight overshoots.</summary>
		static void Fame(string dir, int fame)
		{
			var p = Game.ServerPlayer();
			p.Fame = fame;
			p.Xp = ParametersData.FameUps[fame - 1].RequiredXP;
			Game.Boot(dir);
			Game.Reach("Club");
			Host.DeltaTime = 0.04f;
		}

		[Fact]
		public void HarvestMarketingAndDreamTeamTutorialsRunToTheirEndAndTheServerKeepsTheStep()
		{
			string dir = Game.NewClubPlayer(0);
			Host.DeltaTime = 0.04f;
			var harvest = TutorialManager.Instance.harvestTutorial.GetComponent<HarvestTutorial>();
			Follow(() => harvest.tutorialSteps[Math.Min(harvest.GetCurrentTutorial(), 19)].arrowTarget1, harvest.GetCurrentTutorial, 4);

			Fame(dir, 3);
			var marketing = TutorialManager.Instance.marketingTutorial.GetComponent<MarketingTutorial>();
			Follow(() => marketing.tutorialSteps[Math.Min(marketing.GetCurrentTutorial(), 4)].arrowTarget, marketing.GetCurrentTutorial, 5);

			Fame(dir, 5);
			var dreamTeam = TutorialManager.Instance.guildTutorial.GetComponent<DreamTeamTutorial>();
			Follow(() => dreamTeam.tutorialSteps[Math.Min(dreamTeam.GetStepNumber(), 14)].arrowTarget, dreamTeam.GetStepNumber, 6);

			// Then a guild of the player's own in a cup: its match tab shows that guild, not the tutorial's.
			string name = GuildTests.NewName();
			GuildTests.Create(name, false);
			int sent = Game.ServerSaw("/payToEnterTournament [");
			GuildData.ApplyToTournament(GuildData.Tournaments.Find(t => t.Description == "Champions Trophy" && t.StartDate > GameTime.Date), delegate { });
			Game.AwaitServer("/payToEnterTournament [", sent);
			sent = Game.ServerSaw("/listGuildMatches [");
			GuildData.RefreshGuildMatches();
			Game.AwaitServer("/listGuildMatches [", sent);
			UIClubScreen.Instance.Guild(true);
			TapOn(UIGuildPopUp2.Instance.tabBar.transform.Find("Tween_bt2/ButtonMatches").gameObject);
			Assert.Equal(name, UIGuildPopUp2.Instance.GetComponentInChildren<UIGuildMatchTab>().myGuildName.text);
		}
	}
}

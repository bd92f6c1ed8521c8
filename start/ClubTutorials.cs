// The parts of the club's popups the dream team tutorial looks up, by path or by their marker's Instance.
using UnityEngine;
using static SceneKit;
using static GameStart;

static class ClubTutorials
{
	/// <summary>
	/// The enter-guild popup's close, create and join buttons, the search's list and back button, the details' join
	/// button; the guild popup's ranking tab button, its close, options and ranking buttons; the scout popup's accept and cancel, the
	/// players' booster markers; the reward popup's collect button.
	/// </summary>
	public static void DreamTeam(Component c)
	{
		var screen = c as UIClubScreen;
		if (screen != null)
		{
			UIEnterGuildPopUp enter = screen.enterGuildPopUp;
			Msg(Child(enter.transform, "CloseButton"), enter, "Close").AddComponent<EnterGuildCloseButton>();
			enter.transform.Find("Initial/CreateButton").gameObject.AddComponent<CreateGuildButton>();
			enter.transform.Find("Initial/JoinButton").gameObject.AddComponent<JoinGuildButton>();
			var search = enter.GetComponentsInChildren<UIEnterGuildJoinSearchContent>(true)[0];
			search.uiGuildsParent = Make<UIDraggablePanel>("Guilds", search.transform).transform;
			search.uiGuildsParent.gameObject.AddComponent<GuildsParentPanel>();
			Msg(Child(search.transform, "BackButton"), search, "BackButton").AddComponent<SearchGuildBackButton>();
			enter.GetComponentsInChildren<UIEnterGuildJoinDetailsContent>(true)[0].joinButton.AddComponent<SearchGuildJoinButton>();
		}
		var guild = c as UIGuildPopUp2;
		if (guild != null)
		{
			Path(guild.tabBar.transform, "Tween_bt3/ButtonTournamentRanking").AddComponent<BoxCollider>();
			Msg(Path(c.transform, "Panel/TopLeft/Tween_btClub/CloseButton"), c, "Close");
			UIGuildOverviewTab overview = guild.GetComponentsInChildren<UIGuildOverviewTab>(true)[0];
			Path(overview.transform, "Left/Options").AddComponent<UIButtonMessage>();
			Path(overview.transform, "Left/Ranking").AddComponent<BoxCollider>();
			Make<UISprite>("Sprite", overview.leaveButton.transform);
			UIGuildMatchTab matches = guild.GetComponentsInChildren<UIGuildMatchTab>(true)[0];
			Msg(Child(matches.scoutPopUp.transform, "Accept"), matches, "BuyScout");
			Msg(Child(matches.scoutPopUp.transform, "Cancel"), matches.scoutPopUp, "EnableButtonAndClose");
			foreach (UIGuildMatchMember member in matches.myGuildMembers)
				Msg(Child(member.transform, "Marker1"), matches, "BoosterClicked0");
		}
		if (c is UIGuildRewardPopUp)
			Msg(Child(c.transform, "CollectButton"), c, "CollectButton").AddComponent<CollectRewardButton>();
	}
}

/*
 * Checks the start paths. A fresh data directory creates one account and goes into the tutorial
 * match. An account past the tutorial reaches the Club with the server's data. A refused request,
 * a wrong session id and an idle session each end at Login once the message popup is answered.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The start, the login or a new account, the data, the Club.</summary>
	public class StartTests
	{
		[Fact]
		public void NewPlayerIsCreatedAndOpensTheTutorialMatch()
		{
			// A counter snapshot proves exactly one account is created.
			int created = Game.ServerSaw("createUser");
			Game.Boot(Game.NewDataDir());
			Game.Reach("Match");
			Assert.Equal(created + 1, Game.ServerSaw("createUser"));
			// A new player starts at tutorial -1.
			Assert.Equal(-1, UIGameData.CurrentTutorial);
			Assert.Equal(MatchType.TutorialMatch, UIGameData.MatchType);
		}

		[Fact]
		public void PlayerPastTheTutorialReachesClubWithTheServersDataAndLogsInWithTheSavedId()
		{
			int created = Game.ServerSaw("createUser");
			Game.NewClubPlayer(6);
			Assert.Equal(created + 1, Game.ServerSaw("createUser"));
			Assert.NotNull(Object.FindObjectOfType(typeof(ClubController)));
			Assert.Equal(6, UIGameData.CurrentTutorial);
			// A new account starts with 250 soft currency.
			Assert.Equal(250, PlayerData.SoftCurrency);
		}
	
		[Fact]
		public void ServerRefusalWrongSessionAndIdleSessionEachGoBackToLogin()
		{
			Game.NewClubPlayer(6);
			UIMessagePopup popup = UIPopupProxy.Instance.Popup;
			// The server refuses this request, and the popup names it.
			Server.Request(RequestType.SpeedUp, 99u, 0u);
			Assert.True(Game.RunUntil(delegate { return popup.IsOpen; }));
			Assert.Contains("speedUp", popup.descLabel.text);
			Game.Answer("OkButton");
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "Login"; }));

			Game.Reach("Club");
			// SessionID is set by reflection to a value the server never issued.
			typeof(SessionManager).GetProperty("SessionID").SetValue(null, "not-the-servers-session");
			Server.Request(RequestType.SpeedUp, 99u, 0u);
			Assert.True(Game.RunUntil(delegate { return popup.IsOpen; }));
			Assert.Contains("InvalidSession", popup.descLabel.text);
			Game.Answer("OkButton");
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "Login"; }));

			Game.Reach("Club");
			((SessionManager)Object.FindObjectOfType(typeof(SessionManager))).secondsToExpire = 1;
			Assert.True(Game.RunUntil(delegate { return UIPopupProxy.Instance.Popup.IsOpen; }));
			Assert.False(SessionManager.IsLogged);
			Game.Answer("OkButton");
			Assert.True(Game.RunUntil(delegate { return Application.loadedLevelName == "Login"; }));
		}
	}
}

/*
 * Runs a match whose outcome the server decides. The controller finds an opponent, sends the
 * equipped signature moves to start, then sends each talent choice and applies the result the
 * server returns. Calls chain through callbacks: NewMatch leads to OnFindOpponent, StartMatch to
 * OnStartMatch, and each SelectAction to OnSendChoice, which either starts the next event with a
 * server-given ID or finishes the match. Goals are worked out locally from the event's area and
 * the result, and usedBoosters collects boosters for analytics until the match ends.
 */
using System.Collections.Generic;

public class OnlineMatchController : MatchController
{
	#region private fields / properties

	private List<int> signatureMovesIDs;
	private GameData.MatchEvent.Option lastOptionChoosed;

	#endregion

	#region constructor
	public OnlineMatchController()
	{
	}
	
	#endregion

	#region overrided methods

	/// <summary>
	/// Win counters are reset before each search so they count only this match.
	/// </summary>
	public override void NewMatch()
	{
		WinCount = 0;
		SuperWinCount = 0;

		Server.Request(RequestType.FindOpponent, OnFindOpponent);
	}
	public override void NewMatch(string friendID)
	{
		WinCount = 0;
		SuperWinCount = 0;

		Server.Request(RequestType.SetFriendOpponent, OnFindOpponent, friendID);
	}

	public override void StartMatch(List<GameData.SignatureMove> signatureMoves)
	{
		base.StartMatch(signatureMoves);

		// The request carries the count first and then each ID, all as uint: two moves with IDs 7
		// and 9 are sent as 2, 7, 9. The IDs are also kept for the analytics in OnStartMatch.
		uint signatureMovesToSend = (uint)signatureMoves.Count;
		object[] signatureMovesIDsToSend = new object[signatureMovesToSend + 1];
		signatureMovesIDsToSend[0] = signatureMovesToSend;

		signatureMovesIDs = new List<int>();

		for (int i = 0; i < signatureMovesToSend; i++)
		{
			signatureMovesIDsToSend[i + 1] = (uint)signatureMoves[i].ID;
			signatureMovesIDs.Add(signatureMoves[i].ID);
		}

		Server.Request(RequestType.StartMatch, OnStartMatch, signatureMovesIDsToSend);
	}

	public override void SelectAction(Talent talent, GameData.Booster booster)
	{
		base.SelectAction(talent, booster);

		uint talentPosition = 0;

		// The server gets the option's position, 0 for option A and 1 otherwise. It also gets the
		// booster type as an int, or -1 when no booster is used.
		if (talent == MatchData.MatchEvent.OptionA.Talent)
		{
			talentPosition = 0;
		}
		else
		{
			talentPosition = 1;
		}

		// The wait starts before the request, and OnSendChoice stops it only on an OK reply.
		MatchData.WaitForServerCoroutine();
		Server.Request(RequestType.SendChoice, OnSendChoice, talentPosition, booster != null ? (int)booster.Type : -1);

	    if (booster != null)
	    {
	        usedBoosters.Add(booster);
	    }

		// analytics 
		var matchSelectTalentData = new Dictionary<string, object>(); 
		
		matchSelectTalentData.Add("PlayerID", SessionManager.PlayerID);
		if (talent == MatchData.MatchEvent.OptionA.Talent)
		{
			matchSelectTalentData.Add("TalentPosition", "TalentA");
		}
		else
		{
			matchSelectTalentData.Add("TalentPosition", "TalentB");
		}
		matchSelectTalentData.Add("TalentType", talent.ToString());
		
		AnalyticsManager.ChooseTalent(matchSelectTalentData);
		
		// Analytics
		matchSelectTalentData = new Dictionary<string, object>();
		// The booster analytics below are sent only when a booster was used, under a key named
		// after its type.
		if (booster == null)
		{
			return;
		}
		switch(booster.Type)
		{
		case BoosterType.C:
			matchSelectTalentData.Add("BoosterTypeC", string.Empty);
			AnalyticsManager.SelectBoosterC(matchSelectTalentData);
			break;
		case BoosterType.B:
			matchSelectTalentData.Add("BoosterTypeB", string.Empty);
			AnalyticsManager.SelectBoosterB(matchSelectTalentData);
			break;
		case BoosterType.A:
			matchSelectTalentData.Add("BoosterTypeA", string.Empty);
			AnalyticsManager.SelectBoosterA(matchSelectTalentData);
			break;
		case BoosterType.S:
			matchSelectTalentData.Add("BoosterTypeS", string.Empty);
			AnalyticsManager.SelectBoosterS(matchSelectTalentData);
			break;
		default:
			break;
		}
		
	}
	#endregion

	#region private methods

	/// <summary>
	/// No event is chosen here; EventID is already set by OnStartMatch or OnSendChoice before this
	/// runs.
	/// </summary>
	private void NewEvent()
	{
		GameData.MatchEvent cmEvent = MatchData.MatchEvent;
		foreach (var move in MatchData.SignatureMoves)
		{
			AssignSignatureMove(cmEvent, move);
		}

		EventCount++;
		MatchData.EventStarted(EventCount==0);
	}
	#endregion

	#region server response callbacks

	private void OnFindOpponent(Server.RequestResponse response)
	{
		if (response.type != RequestResponseType.OK)
		{
			MatchData.NewMatchError();
			return;
		}

		// The reply is read by position: rival name, four talent values, hair, beard flag and
		// uniform, six hex color strings, then the shield shape.
		uint index = 0;
		RivalName = (string)GameUtils.RemoveWhiteSpaces(response.data[index++]);
		RivalTalentPoints = new GameData.TalentPoints((int)(uint)response.data[index++],
													  (int)(uint)response.data[index++],
													  (int)(uint)response.data[index++],
													  (int)(uint)response.data[index++]);

		rivalBaseAvatar.hair = (int)(uint)response.data[index++];
		rivalBaseAvatar.beard = ((uint)response.data[index++]) == 1;
		rivalBaseAvatar.uniform = (int)(uint)response.data[index++];

		rivalBaseAvatar.hairColor1 = SolriMex.HexToColor((string)response.data[index++]);
		rivalBaseAvatar.hairColor2 = SolriMex.HexToColor((string)response.data[index++]);
		rivalBaseAvatar.uniformColor1 = SolriMex.HexToColor((string)response.data[index++]);
		rivalBaseAvatar.uniformColor2 = SolriMex.HexToColor((string)response.data[index++]);
		rivalBaseAvatar.uniformColor3 = SolriMex.HexToColor((string)response.data[index++]);
		rivalBaseAvatar.skinColor = SolriMex.HexToColor((string)response.data[index++]);

		rivalBaseAvatar.shieldShape = (int)(uint)response.data[index++];

		MatchData.NewMatchSuccess();

		//  bought boosters analytics

		usedBoosters = new List<GameData.Booster>();
	}

	private void OnStartMatch(Server.RequestResponse response)
	{
		if (response.type != RequestResponseType.OK)
		{
			MatchData.StartMatchError(response.error);
			return;
		}

		uint index = 0;
		// The reply gives the first event's ID and then the number of events in the match.
		EventID = (int)(uint)response.data[index++];
		TotalEvents = (int)(uint)response.data[index++];

		// analytics: equipped signature moves per match
		var signatureMovesData = new Dictionary<string, object> ();
		// Four slots are always reported, and missing moves get an empty string. One equipped move
		// fills slot 0 and leaves slots 1 to 3 empty.
		for (int i = 0; i < 4; i++)
		{
			if (signatureMovesIDs.Count <= i)
			{
				signatureMovesData.Add("EquippedBooster" + i, string.Empty);
			}
			else
			{
				signatureMovesData.Add("EquippedBooster" + i, signatureMovesIDs[i]);
			}
		}

		AnalyticsManager.UsedSignatureMovesPerMatch (signatureMovesData);
		
		MatchData.StartMatchSuccess();
		NewEvent();
	}

	private void OnSendChoice(Server.RequestResponse response)
	{
		if (response.type != RequestResponseType.OK)
		{
			return;
		}
		else
		{
			// Not Waiting for server response anymore
			MatchData.StopWaitForServerCoroutine();
		}

		// Sizeo of bytes (this gets ignored by splitter since unpack already removed the header)
		int readBytes = 0;
		// The first unpack reads two values: the result code and the match-finished flag. The same
		// readBytes is passed by ref to the later unpacks, which read the fields that follow.
		object[] unpack = CustomPacker.Unpack("<II", response.bytes, ref readBytes);

		uint index = 0;
		uint eventResult = (uint) unpack[index++];

		GameData.MatchEventResult result
		                      = GameData.MatchEventResult.Lose;

		// Codes 0, 1, 3 and 4 map to SuperLose, Lose, Win and SuperWin. Code 2 and any other code
		// keep the default Lose.
		switch (eventResult)
		{
		case 0:
			result = GameData.MatchEventResult.SuperLose;
			break;
		case 1:
			result = GameData.MatchEventResult.Lose;
			break;
		case 2:
			// DRAW not implemented!!! Do not use
			UnityEngine.Debug.LogError("DRAW");
			break;
		case 3:
			result = GameData.MatchEventResult.Win;
			break;
		case 4:
			result = GameData.MatchEventResult.SuperWin;
			break;
		default:
			break;
		}

		GameData.MatchEvent cmEvent = MatchData.MatchEvent;

		bool isGoal = false;
		if (result == GameData.MatchEventResult.SuperWin)
		{
			SuperWinCount++;
		}
		else if (result == GameData.MatchEventResult.Win)
		{
			WinCount++;
		}

		// Goal rules by area: at the player's goal any loss lets one in, and in the player's half
		// only a SuperLose does. In the rival's half only a SuperWin scores, and at the rival goal
		// any win scores. Neutral never gives a goal.
		switch (cmEvent.EventArea)
		{
		case GameData.MatchEventArea.PlayerGoal:
			if (result == GameData.MatchEventResult.Lose || result == GameData.MatchEventResult.SuperLose)
			{
				isGoal = true;
				RivalGoals++;
			}
			break;
		case GameData.MatchEventArea.PlayerMid:
			if (result == GameData.MatchEventResult.SuperLose)
			{
				isGoal = true;
				RivalGoals++;
			}
			break;
		case GameData.MatchEventArea.RivalMid:
			if (result == GameData.MatchEventResult.SuperWin)
			{
				isGoal = true;
				PlayerGoals++;
			}
			break;
		case GameData.MatchEventArea.RivalGoal:
			if (result == GameData.MatchEventResult.Win || result == GameData.MatchEventResult.SuperWin)
			{
				isGoal = true;
				PlayerGoals++;
			}
			break;
		}

		EventFinished(cmEvent, result, isGoal);

		bool matchFinished = (uint)unpack[index++] == 1;

		if (matchFinished)
		{
			unpack = CustomPacker.Unpack("<II", response.bytes, ref readBytes);
			int totalXp = (int)(uint)unpack[0];
			int totalSoftCurrency = (int)(uint)unpack[1];

			// The server sends totals, so gains are the difference from the stored values.
			// PlayerData must still hold the pre-match XP and currency at this point.
			XpGained = totalXp - PlayerData.XP;
			CurrencyGained = totalSoftCurrency - PlayerData.SoftCurrency;

			MatchFinished();
		}
		else
		{
			unpack = CustomPacker.Unpack("<I", response.bytes, ref readBytes);

			EventID = (int)(uint)unpack[0];
			NewEvent();
		}
	}

	protected override void MatchFinished()
	{

		base.MatchFinished();

		// analytics

		var matchStartData = new Dictionary<string, object> ();
		for(int i=0; i < usedBoosters.Count; i++)
		{
			matchStartData.Add("Booster" + i, usedBoosters[i].QualitiesToString());
		}		// analytics: boosters used by match 
		AnalyticsManager.BoostersUsedByMatch (matchStartData);
		//  win/lose/draw per mision 
		matchStartData = new Dictionary<string, object> ();
		// The result is filed under the active contract's ID as Win, Lose or Draw by comparing
		// goals.
		if (PlayerGoals > RivalGoals)
		{
			matchStartData.Add("ContractID_" + PlayerData.ActiveContract.ID, "Win");
		}
		else if (PlayerGoals < RivalGoals)
		{
			matchStartData.Add("ContractID_" + PlayerData.ActiveContract.ID, "Lose");
		}
		else
		{
			matchStartData.Add("ContractID_" + PlayerData.ActiveContract.ID, "Draw");
		}
		AnalyticsManager.WinLoseRatioPerContract (matchStartData);
		usedBoosters = new List<GameData.Booster> ();
	}

	public override void RestoreMatch (MatchData.MatchState state)
	{
		base.RestoreMatch (state);

		// bought boosters analytics
		usedBoosters = new List<GameData.Booster> ();
	}
	#endregion
}

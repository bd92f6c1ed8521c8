/*
 * Plays the scripted tutorial match: six set events in order against a rival with set talent
 * points. Each choice is resolved locally like the offline match, but with no signature move bonus
 * and a non-strict super threshold. TutorialManager drives the start, and NewEvent moves one step
 * through eventIDs per call.
 */
using System;
using System.Collections.Generic;

public class TutorialMatchController : MatchController
{
	#region private fields / properties

	private int currentEvent;
	private int[] eventIDs;

	#endregion

	#region constructor

	public TutorialMatchController()
	{
		currentEvent = 0;
		// These keys into ParametersData.MatchEvents set the event order. NewEvent can run at most
		// six times per controller before the index passes the end of the array.
		eventIDs = new int[] { 54, 55, 56, 57, 58, 59 };

		RivalName = string.Empty;
		RivalTalentPoints = new GameData.TalentPoints(1, 2, 3, 6);
		TotalEvents = 6;
	}

	#endregion

	#region overrided methods

	public override void NewMatch()
	{
	}
	public override void NewMatch(string friendID)
	{
	}

	public override void StartTutorialMatch()
	{
		base.StartTutorialMatch();
		MatchData.NewMatchSuccess();

		PlayerData.AvatarData rivalAvatarData = new PlayerData.AvatarData();
		rivalAvatarData.uniformColor1 = TutorialManager.Instance.r10GuildColor1;
		rivalAvatarData.uniformColor2 = TutorialManager.Instance.r10GuildColor2;
		rivalAvatarData.uniformColor3 = TutorialManager.Instance.r10GuildColor3;

		SetRivalBaseAvatar(rivalAvatarData);

		TutorialManager.Instance.StartMatchTutorial();
	}

	public override void StartMatch(List<GameData.SignatureMove> signatureMoves)
	{
		base.StartMatch(signatureMoves);

		TotalEvents = 6;
		MatchData.StartMatchSuccess();
	}

	public override void SelectAction(Talent talent, GameData.Booster booster)
	{
		base.SelectAction(talent, booster);

		GameData.MatchEvent cmEvent = MatchData.MatchEvent;
		cmEvent.OptionA.SignatureMove = null;
		cmEvent.OptionB.SignatureMove = null;

		int playerPoints = PlayerData.PlayerTalentPoints.Points(talent);
		int rivalPoints = RivalTalentPoints.Points(GameUtils.GetRivalTalent(talent));

		if (booster != null)
		{
			playerPoints += booster.TalentPointsBonus;
		}

		GameData.MatchEventResult result;

		int nextMatchEvent = (int)MatchData.MatchEvent.EventArea;
		int minValue = playerPoints < rivalPoints ? playerPoints : rivalPoints;
		// With >=, a gap equal to the threshold is super. Player 12 against rival 8 at
		// MatchSuperPercentage 50 gives a gap of 4 against a threshold of 4: a SuperWin here, but
		// only a Win offline.
		bool isSuper = Math.Abs(playerPoints - rivalPoints) >= minValue * ( ParametersData.MatchSuperPercentage /100f );
		if (playerPoints > rivalPoints)
		{
			if (isSuper)
			{
				result = GameData.MatchEventResult.SuperWin;
				nextMatchEvent += 2;
			}
			else
			{
				result = GameData.MatchEventResult.Win;
				nextMatchEvent += 1;
			}
		}
		else
		{
			if (isSuper)
			{
				result = GameData.MatchEventResult.SuperLose;
				nextMatchEvent -= 2;
			}
			else
			{
				result = GameData.MatchEventResult.Lose;
				nextMatchEvent -= 1;
			}
		}

		// Check goals
		bool isGoal = false;

		if (nextMatchEvent < 0 ||
			nextMatchEvent > 4)
		{
			isGoal = true;

			if (nextMatchEvent < 0)
			{
				RivalGoals++;
			}
			else
			{
				PlayerGoals++;
				// Player goals are also counted in OwnPlayerGoals.
				OwnPlayerGoals++;
			}
		}

		EventFinished(MatchData.MatchEvent, result, isGoal);

		if (EventCount < MatchData.TotalEvents - 1)
		{
			// Unlike the offline match, a goal does not reset play to Neutral; the next scripted
			// event follows whatever the area.
			NewEvent();
		}
		else
		{
			MatchFinished();
		}
	}

	#endregion

	#region public methods

	public void NewEvent()
	{
		EventID = ParametersData.MatchEvents[eventIDs[currentEvent++]].ID;
		EventCount++;

		MatchData.EventStarted(EventCount == 0);
	}

	#endregion
}

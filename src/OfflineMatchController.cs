/*
 * Runs a match against an offline rival entirely on the client. It picks a random number of
 * events, draws each event at random from those in the current pitch area, and resolves each
 * choice by comparing the player's talent points with the rival's. Wins push play toward the rival
 * goal and losses toward the player's, and a move past either end scores. After the last event,
 * the earned XP and currency are reported to the server.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class OfflineMatchController : MatchController
{
    #region private fields / properties

    private GameData.TalentPoints rivalTalentPoints;

    #endregion

    #region constructor

    public OfflineMatchController()
    {

    }

    public OfflineMatchController(string rivalName, GameData.TalentPoints rivalTalentPoints)
    {
        RivalName = rivalName;
        RivalTalentPoints = rivalTalentPoints;
    }

    #endregion

    #region overrided methods

    public override void NewMatch()
    {
        MatchData.NewMatchSuccess();
    }
    public override void NewMatch(string friendID)
    {
    }

    public override void StartMatch(List<GameData.SignatureMove> signatureMoves)
    {
        base.StartMatch(signatureMoves);

        // The match lengths of the clock tables bound the event count; Random.Range with ints
        // excludes the max, hence the + 1 (lengths 6 and 8 give 6 to 8).
        int minEventRange = ParametersData.MatchTime.Keys.Min();
        int maxEventRange = ParametersData.MatchTime.Keys.Max() + 1;

        TotalEvents = Random.Range(minEventRange, maxEventRange);

        MatchData.StartMatchSuccess();
        NewEvent(GameData.MatchEventArea.Neutral);
    }

    /// <summary>
    /// The bonus adds the booster and the signature move on the option whose talent was picked.
    /// Both options' moves are then cleared, so a move applies to one choice only.
    /// </summary>
    public override void SelectAction(Talent talent, GameData.Booster booster)
    {
        base.SelectAction(talent, booster);

        int boosterBonus = booster != null ? booster.TalentPointsBonus : 0;
        GameData.MatchEvent cmEvent = MatchData.MatchEvent;

        if (talent == cmEvent.OptionA.Talent)
        {
            if (cmEvent.OptionA.SignatureMove != null)
            {
                boosterBonus += cmEvent.OptionA.SignatureMove.TalentPoints;
            }
        }

        if (talent == cmEvent.OptionB.Talent)
        {
            if (cmEvent.OptionB.SignatureMove != null)
            {
                boosterBonus += cmEvent.OptionB.SignatureMove.TalentPoints;
            }
        }

        cmEvent.OptionA.SignatureMove = null;
        cmEvent.OptionB.SignatureMove = null;

        int playerPoints = PlayerData.TotalTalentPoints.Points(talent) + boosterBonus;
        int rivalPoints = RivalTalentPoints.Points(GameUtils.GetRivalTalent(talent));

        GameData.MatchEventResult result;

        int nextMatchEvent = (int)MatchData.MatchEvent.EventArea;
        // Worked case with MatchSuperPercentage 50: player 13 against rival 8 gives a threshold of
        // 4 and a gap of 5, a SuperWin. Player 12 against 8 gives a gap of exactly 4, only a Win.
        // Equal points fall to the lose branch.
        int minValue = playerPoints < rivalPoints ? playerPoints : rivalPoints;
        // A strict > is used here, while the tutorial uses >=.
        bool isSuper = Mathf.Abs(playerPoints - rivalPoints) > minValue * ( ParametersData.MatchSuperPercentage/100f );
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

        // Area values 0 to 4 are treated as on the pitch. A value of 3 plus a SuperWin's 2 gives
        // 5, a player goal, and the next event then restarts from Neutral.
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
            }
        }

        EventFinished(MatchData.MatchEvent, result, isGoal);

        // EventCount was raised when this event started, so this check decides whether another
        // event follows or the match ends.
        if (EventCount < MatchData.TotalEvents - 1)
        {
            if(isGoal)
            {
                NewEvent(GameData.MatchEventArea.Neutral);
            }
            else
            {

                NewEvent((GameData.MatchEventArea)nextMatchEvent);
            }
        }
        else
        {
            MatchFinished();

            Server.Request(
                RequestType.OfflineProgress,
                (uint)XpGained, (uint)CurrencyGained);
        }
    }

    #endregion

    #region private methods

    protected void NewEvent(GameData.MatchEventArea eventArea)
    {
        List<GameData.MatchEvent> cmEvents = new List<GameData.MatchEvent>();
        foreach( var matchEvent in ParametersData.MatchEvents )
        {
            if(matchEvent.Value.EventArea == eventArea)
            {
                cmEvents.Add(matchEvent.Value);
            }
        }

        // Every area that play can reach needs at least one event in ParametersData.MatchEvents,
        // since an empty list makes this index fail.
        EventID = cmEvents[Random.Range(0, cmEvents.Count)].ID;

        GameData.MatchEvent cmEvent = MatchData.MatchEvent;
        foreach (var move in MatchData.SignatureMoves)
        {
            AssignSignatureMove(cmEvent, move);
        }

        // The count rises before EventStarted so that its first-event flag reflects the event just
        // begun.
        EventCount++;

        MatchData.EventStarted(EventCount == 0);
    }
    #endregion
}

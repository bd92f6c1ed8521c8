/*
 * Shows a schematic of each match event. When an event starts, it moves the player marker group to
 * that area's slot, tints the two option arrows by talent, and gives each option a texture for its
 * outcome. The outcome compares the player's talent points, plus any signature move, with the
 * rival's counterpart talent. It is graded as super when the gap is large relative to the player's
 * points. The object hides itself on Awake but stays subscribed, so the first event shows it
 * again.
 */
using System;
using UnityEngine;
using GameData;

/// <summary>
/// Field viewer.
/// </summary>
public class FieldViewer : MonoBehaviour
{
    #region Subtypes
    /// <summary>
    /// Three texture pools, one per outcome kind; integer Random.Range excludes its upper bound, so
    /// any index from 0 to Length-1 can be returned, and each pool needs at least one texture.
    /// </summary>
    [System.Serializable]
    public class GroupSet
    {
        public Texture[] superWin;
        public Texture[] superLose;
        public Texture[] winOrLose;
        
        public Texture GetSuperWin()
        {
            return superWin[UnityEngine.Random.Range(0, superWin.Length)];
        }
        
        public Texture GetSuperLose()
        {
            return superLose[UnityEngine.Random.Range(0, superLose.Length)];
        }
        
        public Texture GetWinOrLose()
        {
            return winOrLose[UnityEngine.Random.Range(0, winOrLose.Length)];
        }
    }
    #endregion end Subtypes

    #region Vars
    public Transform player;
    public Transform top;
    public Transform bottom;
    public Transform topArrow;
    public Transform bottomArrow;
    
    public Transform[] eventPositions;
    
    public GroupSet backGroup;
    public GroupSet midFrontGroup;
    
    public Color attackColor;
    public Color defenseColor;
    public Color techniqueColor;
    public Color speedColor;
    #endregion

    #region Private Vars
    Vector3 iconsOffset;
    MatchEventArea eventArea;
    #endregion end Private Vars

    #region Awake Methods
    void Awake()
    {
        MatchData.OnEventStarted += OnEventStarted;
        // Offset of the marker group from the slot at index 2 as laid out in the scene; adding it
        // to any slot keeps that same relative placement.
        iconsOffset = player.parent.position - eventPositions[2].position;
        // Deactivation does not trigger OnDestroy, so the subscription above stays live while
        // hidden.
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        MatchData.OnEventStarted -= OnEventStarted;
    }
    #endregion

    #region Event Methods
    void OnEventStarted (GameData.MatchEvent matchEvent, bool firstEvent) 
    {
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        MatchEventArea area = matchEvent.EventArea;
        // The area's integer value indexes eventPositions, so the array order must match the enum.
        player.parent.position = eventPositions[(int)area].position + iconsOffset;
        
        topArrow.renderer.material.color = GetTalentColor(matchEvent.OptionA.Talent);
        bottomArrow.renderer.material.color = GetTalentColor(matchEvent.OptionB.Talent);
        
        MatchEventResult comparisonTop = GetTalentComparison(matchEvent.OptionA);
        MatchEventResult comparisonBottom = GetTalentComparison(matchEvent.OptionB);

        // RivalMid and PlayerMid use backGroup, and every other area uses midFrontGroup.
        GroupSet grSet = (area == MatchEventArea.RivalMid || area == MatchEventArea.PlayerMid)?backGroup:midFrontGroup;

        SetGroup(top, grSet, comparisonTop);
        SetGroup(bottom, grSet, comparisonBottom);
    }

    void SetGroup (Transform tr, GroupSet groupSet, MatchEventResult comparison)
    {
        if(comparison == MatchEventResult.SuperWin)
        {
            tr.renderer.material.mainTexture = groupSet.GetSuperWin();
        }
        else if(comparison == MatchEventResult.SuperLose)
        {
            tr.renderer.material.mainTexture = groupSet.GetSuperLose();
        }
        else
        {
            tr.renderer.material.mainTexture = groupSet.GetWinOrLose();
        }
    }

    Color GetTalentColor (Talent talent)
    {
        switch(talent)
        {
            case Talent.Attack:
                return attackColor;
            case Talent.Defense:
                return defenseColor;
            case Talent.Technique:
                return techniqueColor;
            case Talent.Speed:
                return speedColor;
            default:
                // Any talent other than the four handled ones is tinted white.
                return Color.white;
        }
    }

    MatchEventResult GetTalentComparison (GameData.MatchEvent.Option option)
    {
        int player = PlayerData.TotalTalentPoints.Points(option.Talent); 
        int rival = MatchData.RivalTalentPoints.Points(GameUtils.GetRivalTalent(option.Talent));

        if(option.SignatureMove != null)
        {
            player += option.SignatureMove.TalentPoints;
        }

        Debug.LogWarning(string.Empty + option.Talent.ToString().ToUpper() + " vs " + GameUtils.GetRivalTalent(option.Talent).ToString().ToUpper());
        Debug.Log("PlayerPoints: " + player);
        Debug.Log("RivalPoints: " + rival);
        // Super means the gap reaches that percentage of the player's own points; e.g. at 20
        // percent with player 100 and rival 70, 30 ≥ 20 gives SuperWin, while rival 90 gives 10 <
        // 20 and a plain Win.
        bool isSuper = Mathf.Abs(player - rival) >= player * (ParametersData.MatchSuperPercentage/100f);

        // Ties take the losing branch: equal points give a gap of 0, so a positive player total
        // yields Lose.
        if(player > rival)
        {
            return isSuper ? MatchEventResult.SuperWin : MatchEventResult.Win;
        }
        else
        {
            return isSuper ? MatchEventResult.SuperLose : MatchEventResult.Lose;
        }
    }
    #endregion
}

/*
 * Shows a player's talent points: assigning TalentPoints writes each of the four talents to its
 * slider, labels and signature move row. For each talent, the moves of that talent are filtered
 * from ParametersData and sorted by required points. The row is then split at the first move the
 * points don't reach. Earlier slots get unlocked icons, that slot shows its requirement and arrow,
 * and later slots stay locked. Sprite names are a per-talent prefix plus a 1-based slot number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITalentPoints : MonoBehaviour
{
    [Serializable]
    public class UISignatureMoveInfo
    {
        public List<UISprite> icons;
        public List<UISprite> iconsBackground;
        public List<UISprite> arrows;
        public List<UILabel> levels;
        /// <summary>
        /// Background tints for reached and unreached move slots.
        /// </summary>
        public Color lockedColor = new Color(210 / 255f, 218 / 255f, 179 / 255f, 1f);
        public Color unlockedColor = new Color(241 / 255f, 180 / 255f, 127 / 255f, 1f);

        /// <summary>
        /// The slot loops run to this largest count and index the lists directly, so the lists are
        /// expected to have matching lengths; null entries are skipped.
        /// </summary>
        public int Count { get { return Mathf.Max(new int[] { icons.Count, iconsBackground.Count, arrows.Count, levels.Count }); } }
    }

    public UIStatsPopUp popup;

    public UISlider attackSlider;
    public UISlider defenseSlider;
    public UISlider speedSlider;
    public UISlider techniqueSlider;

    public UILabel[] attackLabel;
    public UILabel[] defenseLabel;
    public UILabel[] speedLabel;
    public UILabel[] techniqueLabel;

    public UISignatureMoveInfo attackMoves;
    public UISignatureMoveInfo defenseMoves;
    public UISignatureMoveInfo speedMoves;
    public UISignatureMoveInfo tehcniqueMoves;

    private GameData.TalentPoints talentPoints;
    /// <summary>
    /// Slider fill is points divided by this maximum; if it were 100, 30 points would give 0.3.
    /// </summary>
    private float maxTalentSize = GameData.TalentPoints.MaxTalentPoints;

    public GameData.TalentPoints TalentPoints
    {
        get
        {
            // Lazily creates an all-zero set, so the getter never returns null.
            if (talentPoints == null)
            {
                talentPoints = new GameData.TalentPoints(0, 0, 0, 0);
            }
            return talentPoints;
        }
        set
        {
            // A null value only shows "?" in the labels and returns, leaving the previous points,
            // sliders and move rows as they were.
            if (value == null)
            {
                foreach (UILabel label in attackLabel) label.text = "?";
                foreach (UILabel label in defenseLabel) label.text = "?";
                foreach (UILabel label in techniqueLabel) label.text = "?";
                foreach (UILabel label in speedLabel) label.text = "?";
                return;
            }

            talentPoints = value;

            // Sliders may be left unassigned; the label arrays must be assigned.
            if (attackSlider != null)
                attackSlider.sliderValue = ((float)talentPoints.Attack / maxTalentSize);
            if (defenseSlider != null)
                defenseSlider.sliderValue = ((float)talentPoints.Defense / maxTalentSize);
            if (speedSlider != null)
                speedSlider.sliderValue = ((float)talentPoints.Speed / maxTalentSize);
            if (techniqueSlider != null)
                techniqueSlider.sliderValue = ((float)talentPoints.Technique / maxTalentSize);

            foreach (UILabel label in attackLabel) label.text = talentPoints.Attack.ToString();
            foreach (UILabel label in defenseLabel) label.text = talentPoints.Defense.ToString();
            foreach (UILabel label in techniqueLabel) label.text = talentPoints.Technique.ToString();
            foreach (UILabel label in speedLabel) label.text = talentPoints.Speed.ToString();

            SetSignatureMoves(attackMoves, talentPoints.Attack, Talent.Attack);
            SetSignatureMoves(defenseMoves, talentPoints.Defense, Talent.Defense);
            SetSignatureMoves(speedMoves, talentPoints.Speed, Talent.Speed);
            SetSignatureMoves(tehcniqueMoves, talentPoints.Technique, Talent.Technique);
        }
    }

    /// <summary>
    /// Routes a points update through the TalentPoints setter so the whole display refreshes.
    /// </summary>
    private void OnTalentPointsUpdated(GameData.TalentPoints playerTp)
    {
        TalentPoints = playerTp;
    }

    private void SetSignatureMoves(List<UISprite> icons, int points)
    {

    }

    /// <summary>
    /// Example: sorted requirements 5, 10, 20 and 12 points give jumpLevelIndex 2. Slots 0 and 1
    /// get sig_icon_atk_1 and sig_icon_atk_2, and slot 2 gets signatureMove_Power3 with level label
    /// 20 and its arrow. Any later slots stay locked with no label or arrow.
    /// </summary>
    private void SetSignatureMoves(UISignatureMoveInfo moveInfo, int points, Talent talent)
    {
        string lockedSpriteName = string.Empty;
        string unlockedSpriteName = string.Empty;
        GetSpriteNames(talent, ref lockedSpriteName, ref unlockedSpriteName);

        List<GameData.SignatureMove> sigMoves = GetSignatureMovesOfType(talent);
        // Ascending order makes the first unmet requirement the split point; on-screen slot i maps
        // to move i in this order.
        SortSignatureMovesInList(ref sigMoves);

        // Searching the index where we jump in levels
        GameData.SignatureMove firstLockedMove = null;
        int jumpLevelIndex = -1;
        // The loop stops at the first move that needs more points; equal points count as reached.
        for (int i = 0; i < sigMoves.Count && firstLockedMove == null; ++i)
        {
            if (points < sigMoves[i].RequiredTalentPoints)
            {
                jumpLevelIndex = i;
                firstLockedMove = sigMoves[i];
            }
        }

        // Both values are set together, so this means some move is still out of reach.
        if (firstLockedMove != null && jumpLevelIndex != -1)
        {
            for (int i = 0; i < moveInfo.Count; ++i)
            {
                // Levels
                if (moveInfo.levels[i] != null)
                {
                    // Only the split slot shows a level label, set to that move's requirement.
                    if (i == jumpLevelIndex)
                    {
                        moveInfo.levels[i].enabled = true;
                        moveInfo.levels[i].text = firstLockedMove.RequiredTalentPoints.ToString();
                    }
                    else
                    {
                        moveInfo.levels[i].enabled = false;
                    }
                }

                // Icons
                if (moveInfo.icons[i] != null)
                {
                    // Slots before the split are unlocked; the split slot and later ones use the
                    // locked sprite and color.
                    if (i < jumpLevelIndex)
                    {
                        moveInfo.icons[i].spriteName = unlockedSpriteName + (i + 1).ToString();

                        if (moveInfo.iconsBackground[i] != null)
                        {
                            moveInfo.iconsBackground[i].color = moveInfo.unlockedColor;
                        }
                    }
                    else
                    {
                        moveInfo.icons[i].spriteName = lockedSpriteName + (i + 1).ToString();

                        if (moveInfo.iconsBackground[i] != null)
                        {
                            moveInfo.iconsBackground[i].color = moveInfo.lockedColor;
                        }
                    }
                }

                // Arrows
                if (moveInfo.arrows[i] != null)
                {
                    if (i == jumpLevelIndex)
                    {
                        moveInfo.arrows[i].enabled = true;
                    }
                    else
                    {
                        moveInfo.arrows[i].enabled = false;
                    }
                }
            }
        }
        else
        {
            // Every move is reached, or the talent has none: all slots show unlocked icons with no
            // level labels or arrows.
            for (int i = 0; i < moveInfo.Count; ++i)
            {
                if (moveInfo.levels[i] != null)
                {
                    moveInfo.levels[i].enabled = false;
                }

                if (moveInfo.icons[i] != null)
                {
                    // Same numbering as the locked branch, so the third slot becomes
                    // sig_icon_def_3 for defense.
                    moveInfo.icons[i].spriteName = unlockedSpriteName + (i + 1).ToString();
                    if (moveInfo.iconsBackground[i] != null)
                    {
                        moveInfo.iconsBackground[i].color = moveInfo.unlockedColor;
                    }
                }

                if (moveInfo.arrows[i] != null)
                {
                    moveInfo.arrows[i].enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns a new list, so sorting it doesn't reorder ParametersData.SignatureMoves.
    /// </summary>
    public List<GameData.SignatureMove> GetSignatureMovesOfType(Talent talent)
    {
        var sigMoves = new List<GameData.SignatureMove>(ParametersData.SignatureMoves);
        var returnSigMoves = new List<GameData.SignatureMove>();

        foreach (var move in sigMoves)
        {
            if (move.Talent == talent)
            {
                returnSigMoves.Add(move);
            }
        }

        return returnSigMoves;
    }

    public void SortSignatureMovesInList(ref List<GameData.SignatureMove> sigMoves)
    {
        SignatureMoveComparer sigMoveComp = new SignatureMoveComparer();
        // List.Sort is unstable, so moves with equal requirements may come out in either order.
        sigMoves.Sort(sigMoveComp);
    }

    /// <summary>
    /// Locked names are complete prefixes and unlocked ones end in an underscore; callers append
    /// the 1-based slot number to both. Unknown talents give empty strings.
    /// </summary>
    public void GetSpriteNames(Talent talent, ref string lockedSpriteName, ref string unlockedSpriteName)
    {
        switch (talent)
        {
            case Talent.Attack:
                lockedSpriteName = "signatureMove_Power";
                unlockedSpriteName = "sig_icon_atk_";
                break;
            case Talent.Defense:
                lockedSpriteName = "signatureMove_Endurance";
                unlockedSpriteName = "sig_icon_def_";
                break;
            case Talent.Speed:
                lockedSpriteName = "signatureMove_Speed";
                unlockedSpriteName = "sig_icon_spd_";
                break;
            case Talent.Technique:
                lockedSpriteName = "signatureMove_Technique";
                unlockedSpriteName = "sig_icon_tec_";
                break;
            default:
                lockedSpriteName = string.Empty;
                unlockedSpriteName = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Uses the same unlocked prefixes as GetSpriteNames, which must stay in step; unknown talents
    /// give an empty string.
    /// </summary>
    public string GetUnlockedSpriteName(Talent talent)
    {
        string unlockedSpriteName = string.Empty;
        switch (talent)
        {
            case Talent.Attack:
                unlockedSpriteName = "sig_icon_atk_";
                break;
            case Talent.Defense:
                unlockedSpriteName = "sig_icon_def_";
                break;
            case Talent.Speed:
                unlockedSpriteName = "sig_icon_spd_";
                break;
            case Talent.Technique:
                unlockedSpriteName = "sig_icon_tec_";
                break;
        }
        return unlockedSpriteName;
    }

    /// <summary>
    /// Orders null moves first, then sorts ascending by RequiredTalentPoints.
    /// </summary>
    private class SignatureMoveComparer : IComparer<GameData.SignatureMove>
    {
        public int Compare(GameData.SignatureMove x, GameData.SignatureMove y)
        {
            int returnValue = 0;

            if (x == null)
            {
                if (y == null)
                {
                    returnValue = 0;
                }
                else
                {
                    returnValue = -1;
                }
            }
            else
            {
                if (y == null)
                {
                    returnValue = 1;
                }
                else
                {
                    if (x.RequiredTalentPoints > y.RequiredTalentPoints)
                    {
                        returnValue = 1;
                    }
                    else if (x.RequiredTalentPoints < y.RequiredTalentPoints)
                    {
                        returnValue = -1;
                    }
                    else
                    {
                        returnValue = 0;
                    }
                }
            }

            return returnValue;
        }
    }
}

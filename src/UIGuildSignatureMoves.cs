/*
 * Drives a popup for choosing one signature move for a guild match. Open resets the labels and the
 * five field-area sprites, then UpdateAvailableSigMoves fills the buttons from the player's moves
 * that are flagged for guild matches and shows any earlier choice again. A button click goes to
 * SigMoveSelected, which records the move and shows its name, its description and the areas where
 * it triggers. CloseSigMovePopup clears the display and passes the kept selection to the match
 * tab. The selection is kept between openings until UnselectSignatureMove clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIGuildSignatureMoves : MonoBehaviour {

    #region Inspector

    /// <summary>
    /// Toggled once in Open and once in CloseSigMovePopup.
    /// </summary>
    public TweenScale signatureMovesPopup;

    /// <summary>
    /// Buttons are filled in the same order as the filtered move list, and buttons past its end are
    /// hidden.
    /// </summary>
    public List<UIButton> signatureMoves;
    public UISprite selectedSigMoveMark;

    public UILabel[] sigMoveNameLabel;
    public UILabel sigMoveDescLabel;

    public GameObject sigMoveInfo;

    public GameObject SigMoveFieldArea;

    /// <summary>
    /// fieldA and activeColorA are used for the goal and neutral areas, and fieldB and activeColorB
    /// for the two mid areas. The active color replaces the field color wherever the selected move
    /// triggers.
    /// </summary>
    public Color fieldA;
    public Color fieldB;

    public Color activeColorA;
    public Color activeColorB;

    [Header("Tutorial")]
    public UIGuildMatchTab matchTab;

    public UISprite PlayerGoalArea;
    public UISprite PlayerMidArea;
    public UISprite NeutralArea;
    public UISprite RivalMidArea;
    public UISprite RivalGoalArea;

    #endregion

    #region members

    bool showFieldArea;
    /// <summary>
    /// Position of the selection in the filtered list. It is -1 when nothing is selected or the
    /// move is no longer in that list, and it decides which icon is tinted gray.
    /// </summary>
    int selectedSigMoveIndex = -1;
    GameData.SignatureMove selectedSigMove;

    List<GameData.SignatureMove> availableSigMoves;

    #endregion

    #region Properties

    // selected signature move after backing from popup window
    public GameData.SignatureMove SelectedSigMove
    {
        get { return selectedSigMove; }
    }

    public bool IsOpen { get; private set; }

    #endregion

    #region Unity methods

    void Awake()
    {
        IsOpen = false;
    }
    #endregion

    #region private methods

    void SigMoveSelected(GameObject selected)
    {
        // Button names end in a 1-based number, so "SignatureMove03" parses to 3 and maps to list
        // index 2. This only lines up because UpdateAvailableSigMoves fills the buttons in list
        // order.
        int index = int.Parse(selected.name.Replace("SignatureMove", string.Empty)) - 1;
        selectedSigMove = availableSigMoves[index];
        selectedSigMoveMark.enabled = true;
        selectedSigMoveMark.transform.localPosition = selected.transform.localPosition;

        foreach (UILabel label in sigMoveNameLabel)
        {
            label.text = Localization.Localize(selectedSigMove.Name);
        }
       
        // Fills the description, replacing #value with the talent points and #dynamicColor with
        // the label's current color in hex.
        ReplaceDescriptionTags();
        // Each area keeps its palette: a triggering goal or neutral area turns activeColorA, and a
        // triggering mid area turns activeColorB.
        PlayerGoalArea.color = selectedSigMove.TriggerOnPlayerGoalArea ? activeColorA : fieldA;
        PlayerMidArea.color = selectedSigMove.TriggerOnPlayerMidArea ? activeColorB : fieldB;
        NeutralArea.color = selectedSigMove.TriggerOnNeutralArea ? activeColorA : fieldA;
        RivalMidArea.color = selectedSigMove.TriggerOnRivalMidArea ? activeColorB : fieldB;
        RivalGoalArea.color = selectedSigMove.TriggerOnRivalGoalArea ? activeColorA : fieldA;
    }

    public void Open()
    {
        IsOpen = true;

        foreach (UILabel label in sigMoveNameLabel)
        {
            label.text = string.Empty;
        }

        sigMoveDescLabel.text = string.Empty;
        PlayerGoalArea.color = fieldA;
        PlayerMidArea.color = fieldB;
        NeutralArea.color = fieldA;
        RivalMidArea.color = fieldB;
        RivalGoalArea.color = fieldA;
        selectedSigMoveMark.enabled = false;

        // Runs after the reset, so a selection kept from an earlier opening is shown again.
        UpdateAvailableSigMoves();

        signatureMovesPopup.Toggle();
        // Runs last because UpdateAvailableSigMoves replaces only #value. This call rewrites the
        // description with #dynamicColor filled in as well.
        ReplaceDescriptionTags();
    }

    public void CloseSigMovePopup()
    {
        IsOpen = false;
        signatureMovesPopup.Toggle();

        selectedSigMoveMark.enabled = false;

        foreach (UILabel label in sigMoveNameLabel)
        {
            label.text = string.Empty;
        }

        sigMoveDescLabel.text = string.Empty;
        PlayerGoalArea.color = fieldA;
        PlayerMidArea.color = fieldB;
        NeutralArea.color = fieldA;
        RivalMidArea.color = fieldB;
        RivalGoalArea.color = fieldA;

        // Only a made selection is reported, so closing without one leaves the match tab
        // unchanged.
        if (selectedSigMove != null)
        {
            matchTab.SelectSignatureMove(selectedSigMove);
        }
    }

    public void UpdateAvailableSigMoves()
    {
        availableSigMoves = PlayerData.SignatureMoves;

        // Keeps only moves allowed in guild matches. The indices used by the buttons and by
        // SigMoveSelected refer to this filtered list.
        availableSigMoves.RemoveAll(delegate(GameData.SignatureMove sm) { return !sm.AvailableAtGuildMatches; });

        if (selectedSigMove == null)
            selectedSigMoveIndex = -1;
        else
        {
            selectedSigMoveIndex = availableSigMoves.IndexOf(selectedSigMove);
        }

        // Available signature moves
        int i = 0;

        // Smaller of the two counts. With 7 moves and 5 buttons, all 5 buttons are filled; with 3
        // moves and 5 buttons, 3 are filled and 2 are hidden.
        int minIndex = availableSigMoves.Count > signatureMoves.Count ? signatureMoves.Count : availableSigMoves.Count;

        for (i = 0; i < minIndex; i++)
        {
            signatureMoves[i].gameObject.SetActive(true);
            signatureMoves[i].collider.enabled = true;

            UISprite sprite = signatureMoves[i].tweenTarget.GetComponent<UISprite>();

            sprite.spriteName = availableSigMoves[i].IconName;
            // The already selected move is tinted gray and the others white.
            sprite.color = (i == selectedSigMoveIndex ? Color.gray : Color.white);
        }
        // unavailable signature moves
        while (i < signatureMoves.Count)
        {
            // Leftover buttons are hidden; the loop above shows them again on a later call.
            signatureMoves[i++].gameObject.SetActive(false);
        }

        if (selectedSigMove != null)
        {
            // Button names are zero-padded to two digits: index 2 gives "SignatureMove03" and
            // index 9 gives "SignatureMove10". When the move is not in the filtered list, the
            // index is -1 and "SignatureMove00" is looked up.
            string btnName = selectedSigMoveIndex < 9 ? "SignatureMove0" : "SignatureMove";
            btnName += selectedSigMoveIndex + 1;

            // The mark moves only when a child with that name exists.
            if (transform.FindChild(btnName) != null)
            {
                selectedSigMoveMark.enabled = true;
                selectedSigMoveMark.transform.localPosition = transform.FindChild(btnName).transform.localPosition;
            }

            foreach (UILabel label in sigMoveNameLabel)
            {
                label.text = Localization.Localize(selectedSigMove.Name);
            }

            // Only #value is replaced here; Open follows up with ReplaceDescriptionTags.
            sigMoveDescLabel.text = Localization.Localize(selectedSigMove.Description).Replace("#value", selectedSigMove.TalentPoints.ToString());
            PlayerGoalArea.color = selectedSigMove.TriggerOnPlayerGoalArea ? activeColorA : fieldA;
            PlayerMidArea.color = selectedSigMove.TriggerOnPlayerMidArea ? activeColorB : fieldB;
            NeutralArea.color = selectedSigMove.TriggerOnNeutralArea ? activeColorA : fieldA;
            RivalMidArea.color = selectedSigMove.TriggerOnRivalMidArea ? activeColorB : fieldB;
            RivalGoalArea.color = selectedSigMove.TriggerOnRivalGoalArea ? activeColorA : fieldA;
        }
        else
        {
            selectedSigMoveMark.enabled = false;
            foreach (UILabel label in sigMoveNameLabel)
            {
                label.text = string.Empty;
            }

            sigMoveDescLabel.text = string.Empty;
            PlayerGoalArea.color = fieldA;
            PlayerMidArea.color = fieldB;
            NeutralArea.color = fieldA;
            RivalMidArea.color = fieldB;
            RivalGoalArea.color = fieldA;
        }
    }

    /// <summary>
    /// Clears only the field; the display is reset on the next UpdateAvailableSigMoves or Open.
    /// </summary>
    public void UnselectSignatureMove()
    {
        selectedSigMove = null;
    }

    void ToggleFieldArea()
    {
        showFieldArea = !showFieldArea;
    }

    void ReplaceDescriptionTags()
    {
        // With no selection there is nothing to describe, and the label keeps its current text.
        if (selectedSigMove == null)
            return;

        string hexColor = SolriMex.ToHex(sigMoveDescLabel.color);
        string content = Localization.Localize(selectedSigMove.Description);
        content = content.Replace("#value", selectedSigMove.TalentPoints.ToString());
        content = content.Replace("#dynamicColor", hexColor);
        sigMoveDescLabel.text = content;
    }

    #endregion
}

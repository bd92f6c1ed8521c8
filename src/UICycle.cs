/*
 * Drives one slot in a structure's training list. Each Set method shows one of three element
 * groups (an enabled training cycle, a disabled warning or a structure upgrade), fills its labels
 * and background sprite, and records the state and pending list that OnClick later hands to the
 * popup. A cost label turns pendingLabelColor when the pending list holds a matching shortage
 * type. costIcon is shared by the enabled and upgrade views, so the last Set call decides whether
 * it is shown.
 */
using System;
using System.Collections.Generic;
using GameData;
using UnityEngine;

public class UICycle : MonoBehaviour {
    public GameObject enabledElements;
    public GameObject disabledElements;
    public GameObject upgradeElements;

    /// <summary>
    /// Labels are arrays so the same text can be written to several UILabel copies at once; every
    /// loop below writes each element.
    /// </summary>
    public UILabel[] titleLabel;
    public UILabel[] costLabel;
    public UISprite costIcon;
    public Color pendingLabelColor = Color.red;
    public Color notPendingLabelColor = Color.black;
    public UILabel[] boosterRequiredLabel;
    public UIBoosterIcon boosterRequiredIcon;
    public UILabel[] timeLabel;
    public UISprite timeIcon;

    public UILabel[] rewardLabel;
    public UILabel[] rewardTitle;
    public UIBoosterIcon boosterRewardIcon;
    public UISprite bg;

    public UISprite lockedIcon;

    //energy
    public UILabel[] requiredEnergyLabel;
    public UISprite energyIcon;

    //disabled:
    public UILabel[] warningLabel;


    //upgrade:
    public UILabel[] upgradeTitleLabel;
    public UILabel[] upgradeCostLabel;
    public UILabel[] upgradeTimeLabel;

    public UIStructurePopUp popup;
    /// <summary>
    /// Kept from the last SetEnabled or SetUpgrade call so OnClick can pass them to the popup;
    /// SetDisabled does not touch cycle.
    /// </summary>
    private Structure.TrainingCycle cycle;
    private List<ActionPendency> pending;

    private State state;
    enum State { Enabled, Disabled, Upgrade }

    /// <summary>
    /// Shows the cycle view; cycle and pending are both dereferenced without checks, so neither may
    /// be null.
    /// </summary>
    public void SetEnabled(Structure.TrainingCycle cycle, List<ActionPendency> pending) {
        state = State.Enabled;
        this.cycle = cycle;
        this.pending = pending;

        enabledElements.SetActive(true);
        disabledElements.SetActive(false);
        upgradeElements.SetActive(false);

        foreach (var element in this.titleLabel) {
            element.text = Localization.Localize(cycle.Description);
        }

        foreach (var element in this.costLabel) {
            // A zero cost hides both the label and the shared icon rather than showing 0; every
            // label reads the same cost, so the icon's state agrees with all of them.
            if (cycle.SoftCurrencyCost > 0) {
                this.costIcon.gameObject.SetActive(true);
                element.gameObject.SetActive(true);
                element.text = cycle.SoftCurrencyCost.ToString();
            } else {
                this.costIcon.gameObject.SetActive(false);
                element.gameObject.SetActive(false);
            }
        }

        foreach (var element in this.requiredEnergyLabel) {
            if (cycle.EnergyCost > 0) {
                this.energyIcon.gameObject.SetActive(true);
                element.gameObject.SetActive(true);
                element.text = cycle.EnergyCost.ToString();
            } else {
                this.energyIcon.gameObject.SetActive(false);
                element.gameObject.SetActive(false);
            }
        }

        foreach (var element in this.timeLabel) {
            element.text = SolriMex.SecondsToString(cycle.WaitTime, true);
        }

        foreach (var element in this.rewardLabel) {
            // For example, an AmountBoosterGenerated of 3 shows "3x".
            element.text = cycle.AmountBoosterGenerated + "x";
        }

        // With no consumed booster, the required labels are switched off through enabled rather
        // than deactivated, and the icon is hidden.
        if (cycle.BoosterConsumed != null) {
            this.boosterRequiredIcon.gameObject.SetActive(true);
            foreach (var element in this.boosterRequiredLabel) {
                element.enabled = true;
                element.text = cycle.AmountBoosterConsumed + "x";
            }
        } else {
            foreach (var element in this.boosterRequiredLabel) {
                element.enabled = false;
            }
            this.boosterRequiredIcon.gameObject.SetActive(false);
        }
        // Runs after this.cycle is assigned above, because SetIcons reads the field, not the
        // parameter.
        SetIcons();
        bg.spriteName = "harvest_training_slot";

        lockedIcon.enabled = false;

        // A label turns pendingLabelColor when any pending entry has the matching shortage type,
        // so SoftCurrencyNotEnough colors the cost labels; an empty list leaves all three groups
        // in notPendingLabelColor.
        foreach (var element in this.costLabel)
            element.color = pending.Find( p => p.type == ActionPendency.Type.SoftCurrencyNotEnough) != null ? pendingLabelColor : notPendingLabelColor;

        foreach (var element in this.requiredEnergyLabel)
            element.color = pending.Find(p => p.type == ActionPendency.Type.EnergyNotEnough) != null ? pendingLabelColor : notPendingLabelColor;

        foreach (var element in this.boosterRequiredLabel)
            element.color = pending.Find(p => p.type == ActionPendency.Type.BoosterAmountNotEnough) != null ? pendingLabelColor : notPendingLabelColor;
    }

    /// <summary>
    /// Shows only the warning group; state Disabled makes OnClick do nothing.
    /// </summary>
    public void SetDisabled(string warningText) {
        state = State.Disabled;
        pending = pending;

        enabledElements.SetActive(false);
        disabledElements.SetActive(true);
        upgradeElements.SetActive(false);

        foreach (var element in this.warningLabel) {
            element.text = warningText;
        }

        bg.spriteName = "harvest_inactive_slot";
    }

    public void SetUpgrade(Structure.Level level, List<ActionPendency> pending) {
        this.state = State.Upgrade;
        this.pending = pending;

        enabledElements.SetActive(false);
        disabledElements.SetActive(false);
        upgradeElements.SetActive(true);

        foreach (var element in this.upgradeTitleLabel) {
            // LevelIndex is shown one higher, so a LevelIndex of 2 replaces #value with "3" in the
            // localized text.
            element.text = Localization.Localize("marketingUpgrade").Replace("#value", (level.LevelIndex + 1).ToString());
        }

        foreach (var element in this.upgradeCostLabel) {
            if (level.SoftCurrencyCost > 0) {
                this.costIcon.gameObject.SetActive(true);
                element.gameObject.SetActive(true);
                element.text = level.SoftCurrencyCost.ToString();
            } else {
                element.gameObject.SetActive(false);
                this.costIcon.gameObject.SetActive(false);
            }
        }

        foreach (var element in this.upgradeTimeLabel) {
            element.text = SolriMex.SecondsToString(level.WaitTime, true);
        }

        // Only the cost labels get a shortage color in this view; energy and booster pendencies
        // are not colored here.
        foreach (var element in this.upgradeCostLabel)
            element.color = pending.Find( u  => u.type == ActionPendency.Type.SoftCurrencyNotEnough) != null ? pendingLabelColor : notPendingLabelColor;

        bg.spriteName = "harvest_upgrade_slot";
    }

    /// <summary>
    /// The reward icon is always set; the required icon is set only when a consumed booster exists,
    /// which matches its visibility in SetEnabled.
    /// </summary>
    private void SetIcons() {
        boosterRewardIcon.Set(cycle.BoosterGenerated, false);
        if (cycle.BoosterConsumed != null) {
            boosterRequiredIcon.Set(cycle.BoosterConsumed, false);
        }
    }

    /// <summary>
    /// Routes a click by the state of the last Set call: Enabled passes the cycle and pendencies,
    /// Upgrade passes only the pendencies, and Disabled matches no case, so nothing happens.
    /// </summary>
    private void OnClick() {
        switch (state) {
            case State.Enabled:
                popup.TrainingCycleClicked(cycle, pending);
                break;

            case State.Upgrade:
                popup.UpgradeClicked(pending);
                break;

        }
    }

    private void UpgradeStructure() {
        UIClubScreen.Instance.UpgradeStructure();
    }
}

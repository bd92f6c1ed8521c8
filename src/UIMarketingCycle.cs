/*
 * One slot of the marketing center list, shown in one of three modes. SetEnabled, SetDisabled and
 * SetUpgrade each switch on the matching element group, fill its labels and background sprite, and
 * record the mode. OnClick then forwards the stored cycle and pending list to the popup, but only
 * for enabled or upgrade slots. Pending entries for missing currency or energy colour the matching
 * cost labels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UIMarketingCycle : MonoBehaviour {
	public GameObject enabledElements;
	public GameObject disabledElements;
	public GameObject upgradeElements;
	public UILabel[] titleLabel;
	public UILabel[] costLabel;
	public UISprite costIcon;
	public UILabel[] timeLabel;
    public UISprite timeIcon;
	public UILabel[] rewardLabel;
	public UILabel[] rewardTitle;
	public UISprite bg;
	public UISprite lockedIcon;
	public UISprite iconSprite;
	public UILabel[] requiredEnergyLabel;
	public UISprite energyIcon;
	public UISprite largeEnergyIcon;
	public UISprite largeMoneyIcon;

	public UILabel[] warningLabel;

	public UILabel[] upgradeTitleLabel;
	public UILabel[] upgradeCostLabel;
	public UILabel[] upgradeTimeLabel;


	public UIMarketingCenterPopUp popup;

	private enum State {
		Enabled,
		Disabled,
		Upgrade
	}

	/// <summary>
	/// Set only by SetEnabled, so upgrade mode keeps the previous cycle.
	/// </summary>
	private GameData.MarketingCenter.MarketingCycle cycle;
	/// <summary>
	/// Pending actions passed with the last enabled or upgrade setup; SetDisabled leaves it
	/// unchanged.
	/// </summary>
	private List<ActionPendency> pending;
	/// <summary>
	/// Mode chosen by the last Set call; OnClick reads it to decide what to forward.
	/// </summary>
	private State state;

	public Color pendingLabelColor = Color.red;
	public Color notPendingLabelColor = Color.black;

	public void SetEnabled(GameData.MarketingCenter.MarketingCycle cycle, List<ActionPendency> pending) {
		this.state = State.Enabled;
		this.pending = pending;
		this.cycle = cycle;
		enabledElements.SetActive(true);
		disabledElements.SetActive(false);
		upgradeElements.SetActive(false);
		foreach (UILabel label in titleLabel)
			label.text = Localization.Localize(cycle.Description);

		// costIcon is a single sprite shared with the upgrade cost labels, so whichever setup ran
		// last decides whether it is visible. A cost of zero or less hides both the icon and the
		// label.
		foreach (UILabel label in costLabel) {
			if (cycle.SoftCurrencyCost > 0) {
				costIcon.gameObject.SetActive(true);
				label.gameObject.SetActive(true);
                label.text = cycle.SoftCurrencyCost.ToString();
			} else {
				costIcon.gameObject.SetActive(false);
				label.gameObject.SetActive(false);
			}
		}

		foreach (UILabel label in requiredEnergyLabel) {
			if (cycle.EnergyCost > 0) {
				energyIcon.gameObject.SetActive(true);
				label.gameObject.SetActive(true);
				label.text = cycle.EnergyCost.ToString();
			} else {
				energyIcon.gameObject.SetActive(false);
				label.gameObject.SetActive(false);
			}
		}

		foreach (UILabel label in timeLabel)
			label.text = SolriMex.SecondsToString(cycle.WaitTime, true, false);

		// Soft currency wins when both rewards are positive, and an XP reward shows the energy
		// icon. With neither, both large icons hide and the reward labels keep their previous
		// text.
		if (cycle.SoftCurrencyReward > 0) {
			foreach (UILabel label in rewardLabel)
				label.text = cycle.SoftCurrencyReward.ToString();

			largeMoneyIcon.enabled = true;
			largeEnergyIcon.enabled = false;
		} else if (cycle.XPReward > 0) {
			foreach (UILabel label in rewardLabel)
				label.text = cycle.XPReward.ToString();
			largeMoneyIcon.enabled = false;
			largeEnergyIcon.enabled = true;
		} else {
			largeMoneyIcon.enabled = false;
			largeEnergyIcon.enabled = false;
		}

		bg.spriteName = "harvest_training_slot";
		lockedIcon.enabled = false;
		iconSprite.spriteName = cycle.SpriteName;
		iconSprite.enabled = true;

		// Colour is applied after the visibility pass. One matching pendency turns every label of
		// that kind the pending colour; otherwise they get the not-pending colour.
		foreach (UILabel label in costLabel)
			label.color = pending.Find(p => p.type == ActionPendency.Type.SoftCurrencyNotEnough) != null ? pendingLabelColor : notPendingLabelColor;
		foreach (UILabel label in requiredEnergyLabel)
        	label.color = pending.Find(p => p.type == ActionPendency.Type.EnergyNotEnough) != null ? pendingLabelColor : notPendingLabelColor;
    }

	public void SetDisabled(string warningText) {
		this.state = State.Disabled;
		enabledElements.SetActive(false);
		disabledElements.SetActive(true);
		upgradeElements.SetActive(false);

		foreach (UILabel label in warningLabel)
			label.text = warningText;

		bg.spriteName = "harvest_inactive_slot";
		// Hides the icon; SetEnabled shows it again.
		iconSprite.enabled = false;
	}

	public void SetUpgrade(GameData.MarketingCenter.LevelInfo level, List<ActionPendency> pending) {
		this.state = State.Upgrade;
		this.pending = pending;
		enabledElements.SetActive(false);
		disabledElements.SetActive(false);
		upgradeElements.SetActive(true);

		// The level is shown one higher than its index, so a LevelIndex of 2 replaces #value with
		// 3.
		foreach (UILabel label in upgradeTitleLabel)
			label.text = Localization.Localize("marketingUpgrade").Replace("#value", (level.LevelIndex + 1).ToString());

		foreach (UILabel label in upgradeCostLabel) {
			if (level.SoftCurrencyCost > 0) {
				costIcon.gameObject.SetActive(true);
				label.gameObject.SetActive(true);
				label.text = level.SoftCurrencyCost.ToString();
			} else {
				costIcon.gameObject.SetActive(false);
				label.gameObject.SetActive(false);
			}
			// Upgrade slots check only for missing soft currency, not for energy.
			label.color = pending.Find(u => u.type == ActionPendency.Type.SoftCurrencyNotEnough) != null ? pendingLabelColor : notPendingLabelColor;
		}
		foreach (UILabel label in upgradeTimeLabel)
			label.text = SolriMex.SecondsToString(level.WaitTime, true, false);

		bg.spriteName = "harvest_upgrade_slot";
		iconSprite.enabled = false;
	}

	/// <summary>
	/// Disabled slots ignore clicks.
	/// </summary>
	void OnClick() {
		if (this.state == State.Enabled) {
			popup.MarketingCycleClicked(this.cycle, pending);
		} else if (this.state == State.Upgrade) {
			popup.UpgradeClicked(pending);
		}
	}
}

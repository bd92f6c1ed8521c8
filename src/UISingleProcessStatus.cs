using UnityEngine;
using System;
using System.Collections.Generic;
using GameData;

/// <summary>
/// Status popup of one running process (the SingleProcessStatusPopUp prefab): a training cycle or
/// upgrade of a built structure, or a cycle or upgrade of the marketing centre. It shows the
/// progress and time left, and its speed-up (Finish Now) button pays to end the process at once.
/// It closes by itself when the process ends.
/// </summary>
public class UISingleProcessStatus : UIProcessStatus
{
	BuiltStructure structure;
	MarketingCenter marketingCenter;
	List<ActionPendency> pending = new List<ActionPendency>();

	protected override void Awake()
	{
		// No screen area closes this popup; its close button does.
		screenPositionsToClose = new Rect[0];
		base.Awake();
	}

	/// <summary>
	/// Shows the running process of a built structure.
	/// </summary>
	public void Show(BuiltStructure builtStructure)
	{
		structure = builtStructure;
		marketingCenter = null;
		Open();
		Refresh();
	}

	/// <summary>
	/// Shows the running process of the marketing centre.
	/// </summary>
	public void Show(MarketingCenter center)
	{
		structure = null;
		marketingCenter = center;
		Open();
		Refresh();
	}

	protected override void Update()
	{
		base.Update();

		if (IsOpen)
			Refresh();
	}

	/// <summary>
	/// Fills the widgets from the process and the speed-up price for the time left.
	/// </summary>
	void Refresh()
	{
		float progress;
		string title;
		Booster booster = null;
		int boosterAmount = 0;

		if (structure != null)
		{
			progress = structure.ProcessProgress;
			timeToFinish = structure.ProcessFinishTime;
			title = Localization.Localize(structure.Structure.Name);
			if (structure.State == StructureState.Cycle)
			{
				booster = structure.CurrTrainingCycle.BoosterGenerated;
				boosterAmount = structure.CurrTrainingCycle.AmountBoosterGenerated;
				structure.CycleSpeedUpPendingPerf(structure.CurrTrainingCycle, pending);
			}
			else
				structure.UpgradeSpeedUpPendingPerf(pending);
		}
		else
		{
			progress = marketingCenter.ProcessProgress;
			timeToFinish = marketingCenter.ProcessFinishTime;
			title = Localization.Localize("marketingCenterTitle");
			marketingCenter.UpgradeSpeedUpPendingPerf(pending);
		}

		// A finished process is collected by tapping the building.
		if (progress >= 1f || (structure != null ? structure.State : marketingCenter.State) == StructureState.Idle)
		{
			Close();
			return;
		}

		foreach (UILabel label in titleLabel)
			label.text = title;

		progressSlider.sliderValue = Mathf.Clamp01(progress);

		remainderTime = timeToFinish - GameTime.Date;
		progressStr.Length = 0;
		progressStr.Append(SolriMex.SecondsToString(Mathf.Max(0, (int)remainderTime.TotalSeconds), true, true));
		foreach (UILabel label in progressLabel)
			label.text = progressStr.ToString();

		boosterIcon.gameObject.SetActive(booster != null);
		if (booster != null)
			boosterIcon.Set(booster, false);
		foreach (UILabel label in boosterAmountLabel)
			label.text = booster != null ? boosterAmount.ToString() : string.Empty;
		foreach (UILabel label in boosterXLabel)
			label.enabled = booster != null;

		SpeedUp speedUp = ParametersData.GetSpeedUp(structure != null ? structure.TimeToFinishProcess : marketingCenter.TimeToFinishProcess);
		speedUpButton.SetActive(speedUp != null);
		if (speedUp == null)
			return;

		bool hard = speedUp.HardCurrencyCost > 0;
		bool lacking = pending.Exists(p => p.type == (hard ? ActionPendency.Type.HardCurrencyNotEnough : ActionPendency.Type.SoftCurrencyNotEnough));
		foreach (UILabel label in speedUpButtonLabel)
		{
			label.text = (hard ? speedUp.HardCurrencyCost : speedUp.SoftCurrencyCost).ToString();
			label.color = lacking ? pendingLabelColor : notPendingLabelColor;
		}
	}

	/// <summary>
	/// Speed-up button: ends the process at once when the player can pay, otherwise offers the
	/// missing currency.
	/// </summary>
	void SpeedUpButton()
	{
		if (pending.Exists(p => p.type == ActionPendency.Type.NotRegistered || p.type == ActionPendency.Type.StateNotSupported))
			return;

		if (pending.Count > 0)
		{
			Close();
			UIUpSellPopUp.Instance.ShowShortfall(pending, null);
			return;
		}

		if (structure != null)
			structure.SpeedUp();
		else
			marketingCenter.SpeedUp();

		Close();
	}
}

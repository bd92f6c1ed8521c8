using UnityEngine;
using System.Collections.Generic;
using GameData;

/// <summary>
/// Popup of the marketing centre (ClubData.MarketingCenter): one slot per marketing cycle and one
/// for the next level. A cycle or upgrade with nothing pending starts at once; otherwise the
/// shortfall is offered in the upsell popup.
/// </summary>
public class UIMarketingCenterPopUp : UIPopUp
{
	private static UIMarketingCenterPopUp instance;

	/// <summary>
	/// The popup of the scene.
	/// </summary>
	public static UIMarketingCenterPopUp Instance
	{
		get
		{
			// A destroyed popup reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIMarketingCenterPopUp)FindObjectOfType(typeof(UIMarketingCenterPopUp));
			return instance;
		}
	}

	/// <summary>
	/// Labels showing the centre's level, counted from 1.
	/// </summary>
	public UILabel[] levelLabel;

	/// <summary>
	/// List (MarketingCycles) the cycle slots are created in, from cyclePrefab.
	/// </summary>
	public UIList cyclesList;
	public GameObject cyclePrefab;

	/// <summary>
	/// Slot offering the next level; hidden at the top level.
	/// </summary>
	public UIMarketingCycle upgradeCycle;

	List<UIMarketingCycle> cycles = new List<UIMarketingCycle>();

	protected override void Awake()
	{
		instance = this;
		upgradeCycle.popup = this;
		base.Awake();
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Shows every marketing cycle with what it still lacks, and the next level.
	/// </summary>
	public override void Open()
	{
		base.Open();

		MarketingCenter center = ClubData.MarketingCenter;

		foreach (UILabel label in levelLabel)
			label.text = (center.Level + 1).ToString();

		for (int i = 0; i < center.MarketingCycles.Count; i++)
		{
			if (i == cycles.Count)
			{
				GameObject go = (GameObject)Instantiate(cyclePrefab);
				// The marketing tutorial finds the slots by these names (MarketingCycle2(Clone)).
				go.name = "MarketingCycle" + (i + 1) + "(Clone)";
				cyclesList.Init(go);
				cycles.Add(go.GetComponent<UIMarketingCycle>());
				cycles[i].popup = this;
			}

			MarketingCenter.MarketingCycle cycle = center.MarketingCycles[i];
			List<ActionPendency> pending = center.CyclePending(cycle);
			// Cycles of a higher centre level stay locked; other shortfalls only colour the labels.
			if (pending.Exists(p => p.type == ActionPendency.Type.LevelNotEnough))
				cycles[i].SetDisabled(Localization.Localize("structurePopupLevelRequired").Replace("#value", (cycle.CenterLevelRequired + 1).ToString()));
			else
				cycles[i].SetEnabled(cycle, pending);
		}

		// Levels[Level] holds the cost of leaving the current level; the last level is the top.
		bool canUpgrade = center.Level < center.Levels.Count - 1;
		upgradeCycle.gameObject.SetActive(canUpgrade);
		if (canUpgrade)
			upgradeCycle.SetUpgrade(center.Levels[center.Level], center.UpgradePending());
	}

	/// <summary>
	/// A cycle slot was clicked: starts the cycle when nothing is pending (moving the marketing
	/// tutorial on at its cycle step), else offers what is missing.
	/// </summary>
	public void MarketingCycleClicked(MarketingCenter.MarketingCycle cycle, List<ActionPendency> pending)
	{
		if (pending.Count > 0)
		{
			if (UIUpSellPopUp.Instance.ShowShortfall(pending, null))
				Close();
			return;
		}

		Close();
		ClubData.MarketingCenter.StartCycle(cycle);
		MarketingCenterBehaviour.Instance.StartProgress();

		if (!UIGameData.MarketingCenterTutorialCompleted() && TutorialManager.Instance.GetTutorial() != null)
		{
			MarketingTutorial tutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<MarketingTutorial>();
			if (tutorial != null && tutorial.GetCurrentTutorial() == 2)
				tutorial.NextStep();
		}
	}

	/// <summary>
	/// The upgrade slot was clicked: upgrades when nothing is pending, else offers what is missing.
	/// </summary>
	public void UpgradeClicked(List<ActionPendency> pending)
	{
		if (pending.Count == 0)
		{
			Close();
			ClubController.Instance.StartUpgrade(ClubData.MarketingCenter);
		}
		else if (UIUpSellPopUp.Instance.ShowShortfall(pending, null))
			Close();
	}
}

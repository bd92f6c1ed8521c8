using UnityEngine;
using System.Collections.Generic;
using GameData;

/// <summary>
/// Popup of an idle built structure (UIClubScreen.SelectedStructure): its training cycles, its next
/// upgrade, and moving or selling it. A cycle or upgrade with nothing pending starts through
/// ClubController; otherwise the shortfall is offered in the upsell popup.
/// </summary>
public class UIStructurePopUp : UIPopUp
{
	private static UIStructurePopUp instance;

	/// <summary>
	/// The popup of the scene.
	/// </summary>
	public static UIStructurePopUp Instance
	{
		get
		{
			// A destroyed popup reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIStructurePopUp)FindObjectOfType(typeof(UIStructurePopUp));
			return instance;
		}
	}

	public UILabel[] titleLabel;

	/// <summary>
	/// Labels showing the structure's level, counted from 1.
	/// </summary>
	public UILabel[] levelLabel;

	/// <summary>
	/// One slot per training cycle, in the structure's order (TrainingCycles/Cycle1...); slots
	/// beyond its cycles are hidden.
	/// </summary>
	public UICycle[] cycles;

	/// <summary>
	/// Slot offering the next level; hidden at the top level.
	/// </summary>
	public UICycle upgradeCycle;

	protected override void Awake()
	{
		instance = this;
		foreach (UICycle cycle in cycles)
			cycle.popup = this;
		upgradeCycle.popup = this;
		base.Awake();
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Shows the selected structure's cycles, each with what it still lacks, and its next level.
	/// </summary>
	public override void Open()
	{
		base.Open();

		BuiltStructure built = UIClubScreen.Instance.SelectedStructure;
		Structure structure = built.Structure;

		foreach (UILabel label in titleLabel)
			label.text = Localization.Localize(structure.Name);
		foreach (UILabel label in levelLabel)
			label.text = (built.Level + 1).ToString();

		for (int i = 0; i < cycles.Length; i++)
		{
			cycles[i].gameObject.SetActive(i < structure.TrainingCycles.Count);
			if (i >= structure.TrainingCycles.Count)
				continue;

			Structure.TrainingCycle cycle = structure.TrainingCycles[i];
			List<ActionPendency> pending = built.CyclePending(cycle);
			// A cycle of a higher structure level stays locked; other shortfalls only colour the
			// slot's labels.
			if (pending.Exists(p => p.type == ActionPendency.Type.LevelNotEnough))
				cycles[i].SetDisabled(Localization.Localize("structurePopupLevelRequired").Replace("#value", (cycle.StructureLevelRequired + 1).ToString()));
			else
				cycles[i].SetEnabled(cycle, pending);
		}

		bool canUpgrade = built.Level + 1 < structure.Levels.Count;
		upgradeCycle.gameObject.SetActive(canUpgrade);
		if (canUpgrade)
			upgradeCycle.SetUpgrade(structure.Levels[built.Level + 1], built.UpgradePending());
	}

	/// <summary>
	/// A cycle slot was clicked: starts the cycle when nothing is pending (moving the harvest
	/// tutorial on at its training step), else offers what is missing.
	/// </summary>
	public void TrainingCycleClicked(Structure.TrainingCycle cycle, List<ActionPendency> pending)
	{
		BuiltStructure built = UIClubScreen.Instance.SelectedStructure;

		if (pending.Count > 0)
		{
			if (UIUpSellPopUp.Instance.ShowShortfall(pending, cycle.BoosterConsumed))
				Close();
			return;
		}

		Close();
		ClubController.Instance.StartTrainingCycle(built, cycle);
		// The list was made when the popup opened; ClubController checks again and may refuse.
		if (built.State != StructureState.Cycle)
			return;

		foreach (BuiltStructureBehaviour behaviour in FindObjectsOfType(typeof(BuiltStructureBehaviour)))
		{
			if (behaviour.builtStructure == built)
				behaviour.StartProgress();
		}

		if (!UIGameData.HarvestTutorialCompleted())
		{
			HarvestTutorial tutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<HarvestTutorial>();
			if (tutorial.CanStartTraining())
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
			ClubController.Instance.StartUpgrade(UIClubScreen.Instance.SelectedStructure);
		}
		else if (UIUpSellPopUp.Instance.ShowShortfall(pending, null))
			Close();
	}

	/// <summary>
	/// Move button: the next tap on a free slot or another structure moves this one there.
	/// </summary>
	void MoveButton()
	{
		Close();
		ClubController.Instance.ChangeStructPosition = true;
	}

	/// <summary>
	/// Sell button: after a yes, removes the structure for its sell value.
	/// </summary>
	void SellButton()
	{
		BuiltStructure built = UIClubScreen.Instance.SelectedStructure;
		Close();
		UIPopupProxy.Instance.Popup.ShowQuestion("structurePopupSellQuestion", true, delegate(bool yes)
		{
			if (yes)
				ClubController.Instance.RemoveStructure(built);
		});
	}
}

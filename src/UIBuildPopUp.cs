using UnityEngine;
using System.Collections.Generic;
using GameData;

/// <summary>
/// Build menu of an empty slot: lists the structures of the slot's type (one button each on
/// Panel/Pages/Page1) with name and price, and builds the chosen one on the slot last tapped
/// through ClubController.Build. Structures above the player's fame are shown disabled.
/// </summary>
public class UIBuildPopUp : UIPopUp
{
	private static UIBuildPopUp instance;

	/// <summary>
	/// The popup of the scene.
	/// </summary>
	public static UIBuildPopUp Instance
	{
		get
		{
			// A destroyed popup reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIBuildPopUp)FindObjectOfType(typeof(UIBuildPopUp));
			return instance;
		}
	}

	/// <summary>
	/// One button per structure; each sends BuildingClicked. Buttons beyond the structures are
	/// hidden.
	/// </summary>
	public UIButton[] buildingButtons;

	/// <summary>
	/// Name and price label of each button, in the same order.
	/// </summary>
	public UILabel[] nameLabel;
	public UILabel[] priceLabel;

	List<Structure> structures = new List<Structure>();

	/// <summary>
	/// While the harvest tutorial runs, building is allowed only at its build step.
	/// </summary>
	bool tutorialBuildEnabled;

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Opens the menu with the structures that fit the slot.
	/// </summary>
	public void Show(StructureSlot slot)
	{
		Open();

		structures = ParametersData.AvailableStructuresByType(slot.SlotType);
		for (int i = 0; i < buildingButtons.Length; i++)
		{
			buildingButtons[i].gameObject.SetActive(i < structures.Count);
			if (i >= structures.Count)
				continue;

			nameLabel[i].text = Localization.Localize(structures[i].Name);
			priceLabel[i].text = structures[i].SoftCurrencyCost.ToString();
			buildingButtons[i].isEnabled = PlayerData.Fame >= structures[i].FameRequired;
		}
	}

	/// <summary>
	/// The harvest tutorial allows building only at its build step.
	/// </summary>
	public void EnableBuildingsInTutorial(bool enable)
	{
		tutorialBuildEnabled = enable;
	}

	/// <summary>
	/// A building button was clicked: builds its structure when nothing is pending (moving the
	/// harvest tutorial on), else offers what is missing.
	/// </summary>
	void BuildingClicked(GameObject button)
	{
		bool inTutorial = !UIGameData.HarvestTutorialCompleted();
		if (inTutorial && !tutorialBuildEnabled)
			return;

		int index = System.Array.FindIndex(buildingButtons, b => b.gameObject == button);
		if (index < 0 || index >= structures.Count)
			return;

		Structure structure = structures[index];
		List<ActionPendency> pending = ClubData.BuildStructurePending(structure, ClubController.Instance.ClickedSlotID);
		if (pending.Count > 0)
		{
			if (UIUpSellPopUp.Instance.ShowShortfall(pending, null))
				Close();
			return;
		}

		Close();
		ClubController.Build(structure);

		if (inTutorial)
			TutorialManager.Instance.GetTutorial().GetComponentInChildren<HarvestTutorial>().NextStep();
	}
}

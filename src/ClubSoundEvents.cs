using UnityEngine;

/// <summary>
/// Class that registers to all sound events and plays corresponding sounds.
/// </summary>
public class ClubSoundEvents : MonoBehaviour {

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Each subscription must have a matching removal in OnDestroy, or a destroyed instance
		// stays reachable from the static events.
		UIAchievementPopup.OnShow += OnAchievementPopupShow;

		// UIClubScreen.Instance has to exist by Start; there is no null check here, unlike in
		// OnDestroy.
		UIClubScreen.Instance.OnStructureSelected += OnStructureSelected;
		UIClubScreen.Instance.OnSlotSelected += OnSlotSelected;
		UIClubScreen.Instance.OnLevelUp += OnLevelUp;
		BuiltStructureBehaviour.OnProcessFinished += OnBuiltStructureProcessFinished;
		BuiltStructureBehaviour.OnBoosterCollected += OnBoosterCollected;
		BuiltStructureBehaviour.OnStarCollected += OnStarCollected;
		ClubController.OnSlotBought += OnSlotBought;
		Store.OnItemValidated += OnItemValidated;
		AIR10.OnR10Selected += OnR10Selected;

		MarketingCenterBehaviour.OnProcessFinished += OnMarketingCenterProcessFinished;
		MarketingCenterBehaviour.OnRewardCollected += OnMarketingCenterRewardCollected;
	}

	/// <summary>
	/// Handles the destroy event.
	/// </summary>
	void OnDestroy()
	{
		UIAchievementPopup.OnShow -= OnAchievementPopupShow;

		// The club screen may already be destroyed during teardown, so its events are only removed
		// while it still exists.
		if (UIClubScreen.Instance)
		{
			UIClubScreen.Instance.OnStructureSelected -= OnStructureSelected;
			UIClubScreen.Instance.OnSlotSelected -= OnSlotSelected;
			UIClubScreen.Instance.OnLevelUp -= OnLevelUp;
		}
		BuiltStructureBehaviour.OnProcessFinished -= OnBuiltStructureProcessFinished;
		BuiltStructureBehaviour.OnBoosterCollected -= OnBoosterCollected;
		BuiltStructureBehaviour.OnStarCollected -= OnStarCollected;
		ClubController.OnSlotBought -= OnSlotBought;
		Store.OnItemValidated -= OnItemValidated;
		AIR10.OnR10Selected -= OnR10Selected;

		MarketingCenterBehaviour.OnProcessFinished -= OnMarketingCenterProcessFinished;
		MarketingCenterBehaviour.OnRewardCollected -= OnMarketingCenterRewardCollected;
	}

	/// <summary>
	/// Handles the achievement popup show event.
	/// </summary>
	void OnAchievementPopupShow()
	{
		SoundFXManager.Play("SFX_Achievement_Unlock");
	}

	/// <summary>
	/// Handles the structure selected event.
	/// </summary>
	void OnStructureSelected()
	{
		SoundFXManager.Play("SFX_Structure_Selection1");
	}

	/// <summary>
	/// Handles the slot selected event.
	/// </summary>
	void OnSlotSelected()
	{
		SoundFXManager.Play("SFX_Structure_Selection1");
	}

	/// <summary>
	/// Handles the level up event.
	/// </summary>
	void OnLevelUp()
	{
		SoundFXManager.Play("SFX_Level_Up");
	}

	/// <summary>
	/// Handles the slot bought event.
	/// </summary>
	void OnSlotBought()
	{
		SoundFXManager.Play("SFX_Shop");
	}

	/// <summary>
	/// Handles the validate item event.
	/// </summary>
	void OnItemValidated(bool validated)
	{
		// Only validated purchases play the shop sound; a failed validation stays silent.
		if (validated)
		{
			SoundFXManager.Play("SFX_Shop");
		}
	}

	/// <summary>
	/// Handles the R10 selected event.
	/// </summary>
	void OnR10Selected(bool selected)
	{
		// Only selection plays a sound; deselection stays silent.
		if (selected)
		{
			SoundFXManager.Play("SFX_Match");
		}
	}

	/// <summary>
	/// Handles the built structure process finished event.
	/// </summary>
	void OnBuiltStructureProcessFinished(BuiltStructureBehaviour builtStructure)
	{
		SoundFXManager.Play("SFX_Click_TrainingCycle");
	}

	/// <summary>
	/// Handles the marketing center process finished event.
	/// </summary>
	void OnMarketingCenterProcessFinished()
	{
		SoundFXManager.Play("SFX_Click_TrainingCycle");
	}

	/// <summary>
	/// Handles the booster collected event.
	/// </summary>
	/// <param name="builtStructure">Built structure.</param>
	void OnBoosterCollected(BuiltStructureBehaviour builtStructure)
	{
		SoundFXManager.Play("SFX_XP");
	}

	/// <summary>
	/// Handles the star collected event.
	/// </summary>
	/// <param name="builtStructure">Built structure.</param>
	void OnStarCollected(BuiltStructureBehaviour builtStructure)
	{
		SoundFXManager.Play("SFX_XP");
	}

	/// <summary>
	/// Handles the marketing center reward collected event.
	/// </summary>
	void OnMarketingCenterRewardCollected()
	{
		SoundFXManager.Play("SFX_XP");
	}
}

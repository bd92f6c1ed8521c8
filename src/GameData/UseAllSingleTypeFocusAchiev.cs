/*
 * Counts the used entries for one BoosterType against a target that Achievement.Create fixes at 4.
 * It takes the count from each PlayerData update event and recounts on UpdateCount.
 */
using GameData;
using System.Collections.Generic;

namespace GameData {
public class UseAllSingleTypeFocusAchiev : Achievement {

	private BoosterType boosterType;

	public UseAllSingleTypeFocusAchiev(BoosterType boosterType, float target) : base(target) {
		this.boosterType = boosterType;

		PlayerData.OnBoostersAlreadyUsedUpdated += OnBoostersAlreadyUsedUpdated;
	}

	public override void RemoveEvents() {
		base.RemoveEvents();
		PlayerData.OnBoostersAlreadyUsedUpdated -= OnBoostersAlreadyUsedUpdated;
	}

	public override void UpdateCount() {
		base.UpdateCount();

		// Same count as the event handler, read from PlayerData's current dictionary instead of an
		// event argument.
		SetCount(PlayerData.BoostersAlreadyUsed[boosterType].Count, false);
	}

	private void OnBoostersAlreadyUsedUpdated(Dictionary<BoosterType, List<Talent>> boostersAlreadyUsed) {
		SetCount(boostersAlreadyUsed[boosterType].Count, true);
	}
}
}

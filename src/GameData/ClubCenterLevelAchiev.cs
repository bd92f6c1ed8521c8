/*
 * Tracks club level: subscribes to level-ups in the constructor, unsubscribes in RemoveEvents, and
 * uses the level itself as the count.
 */
using GameData;

namespace GameData {
public class ClubCenterLevelAchiev : Achievement {

	public ClubCenterLevelAchiev(float target) : base(target) {
		ClubData.OnLevelUp += OnLevelUp;
	}

	public override void RemoveEvents() {
		base.RemoveEvents();
		ClubData.OnLevelUp -= OnLevelUp;
	}

	public override void UpdateCount() {
		base.UpdateCount();

		SetCount(ClubData.Level, false);
	}

	public void OnLevelUp(int level) {
		SetCount(level, true);
	}
}
}

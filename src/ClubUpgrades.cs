/*
 * Swaps the club's visual model on each club level-up, spawning the prefab named in upgrades for
 * the new level.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClubUpgrades : MonoBehaviour
{
	public	List<string> upgrades;

	GameObject				currentUpgrade;

	void Awake()
	{
		ClubData.OnLevelUp += OnClubLevelUp;
	}

	void OnDestroy()
	{
		ClubData.OnLevelUp -= OnClubLevelUp;
	}

	/// <summary>
	/// upgrades needs an entry for every reachable level, since ClubData.Level indexes it directly.
	/// The guild center reference is cleared together with the old model.
	/// </summary>
	void OnClubLevelUp(int level)
	{
		Destroy(currentUpgrade);
		ClubController.Instance.guildCenterStructure = null;
		currentUpgrade = Spawner.Spawn(upgrades[ClubData.Level], transform.position, transform.rotation, false);
	}
}

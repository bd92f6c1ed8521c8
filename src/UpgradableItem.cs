/*
 * Store item with a level saved in PlayerPrefs (0 when unset): Buy refuses once the level reaches
 * MaxLevel, and Use raises it by one.
 */
using UnityEngine;

/// <summary>
/// Store item bought level by level, up to MaxLevel.
/// </summary>
public class UpgradableItem : Item
{
	public int maxLevel = 3;

	public int Level
	{
		get { return PlayerPrefs.GetInt(PrefsKey("Level"), 0); }
		private set { PlayerPrefs.SetInt(PrefsKey("Level"), value); }
	}

	public int MaxLevel
	{
		get { return maxLevel; }
	}

	public override Store.Status Buy()
	{
		if (Level >= MaxLevel)
			return Store.Status.UpgradeAtMaxLevel;
		return base.Buy();
	}

	public override void Use()
	{
		base.Use();
		// Min caps the level at MaxLevel; with the default of 3, level 3 stays 3.
		Level = Mathf.Min(Level + 1, MaxLevel);
		Inventory.Persist();
	}
}

using UnityEngine;

/// <summary>
/// Store item bought once and kept (saved by Inventory.Persist).
/// </summary>
public class PermanentItem : Item
{
	public bool Purchased
	{
		get { return PlayerPrefs.GetInt(PrefsKey("Purchased"), 0) == 1; }
		set { PlayerPrefs.SetInt(PrefsKey("Purchased"), value ? 1 : 0); }
	}

	public override void Use()
	{
		base.Use();
		Purchased = true;
		Inventory.Persist();
	}
}

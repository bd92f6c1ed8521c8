using UnityEngine;

/// <summary>
/// Store item bought once that can then be put in use; one equipped at a time.
/// </summary>
public class EquippableItem : Item
{
	public bool Purchased
	{
		get { return PlayerPrefs.GetInt(PrefsKey("Purchased"), 0) == 1; }
		set { PlayerPrefs.SetInt(PrefsKey("Purchased"), value ? 1 : 0); }
	}

	public bool Equipped
	{
		get { return PlayerPrefs.GetInt(PrefsKey("Equipped"), 0) == 1; }
		set { PlayerPrefs.SetInt(PrefsKey("Equipped"), value ? 1 : 0); }
	}

	/// <summary>
	/// Puts this item in use, taking every other equippable item out of use.
	/// </summary>
	public void Equip()
	{
		foreach (Item item in Inventory.Items)
		{
			EquippableItem other = item as EquippableItem;
			if (other != null && other != this)
				other.Equipped = false;
		}
		Equipped = true;
		Inventory.Persist();
	}

	public override void Use()
	{
		base.Use();
		Purchased = true;
		Inventory.Persist();
	}
}

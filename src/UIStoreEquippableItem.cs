/*
 * Store entry for an equippable item that switches between a buy state and an equip state. Setting
 * Item either moves to the unbuyable view with the equip button shown, or hides that button.
 * OnEnable redraws the button from the item's Equipped flag. Select asks the store screen to
 * unselect all entries before equipping this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStoreEquippableItem : UIStoreItem
{
	public UISprite equipButtonSprite;
	public List<UILabel> equipButtonLabel;
	public GameObject equipButton;

	private EquippableItem equippableItem = null;

	public override Item Item 
	{
		get
		{
			return base.Item;
		}
		set
		{
			base.Item = value;
			equippableItem = (EquippableItem)value;

			if (equippableItem.Purchased)
			{
                MakeUnbuyable();
			} 
			else
				equipButton.SetActive(false);

		}
	}

	public UIStoreScreen _Store {get {return _store;} set{_store = value;}}

	void OnEnable()
	{
		EquippableItem ei = (EquippableItem)Item;

		// Returns early while no item has been assigned, so OnEnable before the first Item
		// assignment does nothing.
		if (!ei)
		{
			return;
		}

		if (ei.Purchased)
		{
			equipButton.SetActive(true);
		}
		Equip( ei.Equipped );
	}

	public void Unselect()
	{
		equippableItem.Equipped = false;
		Equip( false );
	}

	public void Select()
	{
		_store.UnselectAll();
        equippableItem.Equip();
		Equip( true );
    }

    protected override void MakeUnbuyable()
    {
        base.MakeUnbuyable();

        equipButton.SetActive(true);
        Equip(equippableItem.Equipped);
    }

	/// <summary>
	/// Only changes the button's sprite and label text; the item's Equipped state is set by the
	/// callers.
	/// </summary>
	private void Equip( bool isEquipped )
	{
		equipButtonSprite.spriteName = isEquipped ? "but_mediumYellowSelected" : "but_mediumYellow";
		foreach( UILabel label in equipButtonLabel )
		{
			label.text = isEquipped ? "in use" : "equip";
		}
	}

}

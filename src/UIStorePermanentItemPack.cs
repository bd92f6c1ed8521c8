/*
 * Store entry for a pack whose purchase is passed on to every item listed in packIds. Awake
 * resolves those ids through Inventory, skipping any that return null, and subscribes to inventory
 * updates. Each update reruns the Item setter. If the pack is purchased, the update then hands
 * each resolved item to Store.SetPurchasedItem and persists the inventory.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStorePermanentItemPack : UIStoreItem
{
	public List<string> packIds;

	protected List<PermanentItem> permanentItems;

	private bool updatingItems;

	public override Item Item
	{
		get
		{
            return base.Item;
		}
		set
		{
			if (value == null)
			{
				return;
			}
			base.Item = value;

			PermanentItem pi = (PermanentItem)value;
			if (pi.Purchased)
			{
				MakeUnbuyable();
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		permanentItems = new List<PermanentItem>();
		updatingItems = false;
		foreach(string packId in packIds)
		{
			PermanentItem pi = (PermanentItem)Inventory.GetItem(packId);
			if (pi != null)
			{
				permanentItems.Add(pi);
			}
		}
		Inventory.OnItemsUpdated += OnItemsUpdated;
	}

	private void OnDestroy()
	{
		Inventory.OnItemsUpdated -= OnItemsUpdated;
	}

    protected override void OnEnable()
    {
        PermanentItem pItem = (PermanentItem)Item;
        if (!pItem.Purchased)
        {
            foreach (GameObject go in activeObjectsWhenUnbuyable)
                go.SetActive(false);
        }
        else
        {
            foreach (GameObject go in objectsToMakeUnbuyable)
                go.SetActive(false);
        }
    }

	private void OnItemsUpdated()
	{
		Item = Item;
		var pItem = (PermanentItem)Item;
		if (!pItem.Purchased || updatingItems)
		{
			return;
		}
		// The flag makes any nested OnItemsUpdated call during the loop return at the check above.
		updatingItems = true;
		foreach(PermanentItem item in permanentItems)
		{
			Store.SetPurchasedItem(item);
		}
		updatingItems = false;

		Inventory.Persist();
	}
}

/*
 * Store entry for a one-time purchase that rechecks its state on every inventory update. The Item
 * setter switches to the unbuyable view once the item is purchased. OnEnable hides either the
 * unbuyable-only objects or the buy objects, depending on that flag.
 */
using UnityEngine;

public class UIStorePermanentItem : UIStoreItem
{
	protected override void Awake()
	{
		base.Awake();
		Inventory.OnItemsUpdated += OnItemsUpdated;
	}

	private void OnDestroy()
	{
		Inventory.OnItemsUpdated -= OnItemsUpdated;
	}

    private bool purchased = false;

    protected override void OnEnable()
    {
        base.OnEnable();

        var pItem = (PermanentItem)Item;

        if( !pItem.Purchased )
        {
            foreach(GameObject go in activeObjectsWhenUnbuyable)
                go.SetActive(false);
        } else {
            foreach(GameObject go in objectsToMakeUnbuyable)
                go.SetActive(false);
        }
    }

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

			var pItem = (PermanentItem)value;
			if (pItem.Purchased)
			{
				MakeUnbuyable();
			}
		}
	}

	private void OnItemsUpdated()
	{
		// Reassigning the same item reruns the setter's purchased check.
		Item = Item;
	}
}

/*
 * Consumable store entry; a null item is ignored, and any other item enables its collider.
 */
using UnityEngine;

public class UIStoreConsumableItem : UIStoreItem
{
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
            collider.enabled = true;
		}
	}
}

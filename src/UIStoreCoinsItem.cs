/*
 * Coin store entry; its Item property only forwards to the base class.
 */
using UnityEngine;

public class UIStoreCoinsItem : UIStoreItem
{
	public override Item Item
	{
		get
		{
            return base.Item;
		}
		set
		{
            base.Item = value;
		}
	}
}

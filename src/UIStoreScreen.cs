using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The store screen: one tab per item category, each with a UIStoreList whose rows show the
/// Inventory's items of that category (the video list gets its single row). A row's buy button
/// comes back here to Buy.
/// </summary>
public class UIStoreScreen : UIScreen
{
	private static UIStoreScreen instance;

	/// <summary>
	/// The store of the scene.
	/// </summary>
	public static UIStoreScreen Instance
	{
		get
		{
			// A destroyed one reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIStoreScreen)FindObjectOfType(typeof(UIStoreScreen));
			return instance;
		}
	}

	public UITabBar tabBar;
	public UIStoreList[] lists;

	/// <summary>
	/// Name of the tab the next Open shows; the first tab when empty.
	/// </summary>
	public string TabToOpen { get; set; }

	List<UIStoreItem> rows = new List<UIStoreItem>();

	/// <summary>
	/// The Inventory list the rows were made from; a new one means the catalogue changed.
	/// </summary>
	List<Item> builtFrom;

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Shows the store on TabToOpen, with rows for the current catalogue and balances.
	/// </summary>
	public override void Open()
	{
		base.Open();

		if (builtFrom != Inventory.Items)
			BuildRows();
		else
		{
			foreach (UIStoreItem row in rows)
			{
				if (row.Item != null)
					row.UpdateItem();
			}
		}

		tabBar.OpenTab(string.IsNullOrEmpty(TabToOpen) ? tabBar.tabs[0].name : TabToOpen, 0f);
	}

	/// <summary>
	/// Buys an item: a game-money item the player cannot afford opens the upsell popup with the
	/// missing amount, otherwise the purchase is sent to the server; an in-app item goes to the
	/// platform store.
	/// </summary>
	public void Buy(Item item)
	{
		UIStoreItem.NotifyBuy(item);
	}

	/// <summary>
	/// Takes every equippable item out of use, before one is put in use.
	/// </summary>
	public void UnselectAll()
	{
		foreach (UIStoreItem row in rows)
		{
			UIStoreEquippableItem equippable = row as UIStoreEquippableItem;
			if (equippable != null)
				equippable.Unselect();
		}
	}

	/// <summary>
	/// Makes one row per shown catalogue item in its category's list, in catalogue order.
	/// </summary>
	void BuildRows()
	{
		foreach (UIStoreItem row in rows)
		{
			row.gameObject.SetActive(false);
			Destroy(row.gameObject);
		}
		rows.Clear();

		builtFrom = Inventory.Items;
		List<Item> items = new List<Item>(builtFrom);
		items.Sort(delegate(Item a, Item b) { return a.ShopItem.order - b.ShopItem.order; });

		foreach (UIStoreList list in lists)
		{
			if (list.Category == Item.Category.Video)
			{
				AddRow(list, null);
				continue;
			}

			// The first categories share ShopItemData.Type's numbers.
			foreach (Item item in items)
			{
				if (!item.ShopItem.hideFromStore && (int)item.ShopItem.type == (int)list.Category)
					AddRow(list, item);
			}
		}
	}

	void AddRow(UIStoreList list, Item item)
	{
		UIStoreItem row = list.CreateItem().GetComponent<UIStoreItem>();
		row.StoreScreen = this;
		row.Item = item;
		rows.Add(row);
	}
}

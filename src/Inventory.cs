using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The store items, built from ShopData's catalogue each time it is downloaded: one kept object
/// per entry with its Item and its payment handler (game money when the entry is not an in-app
/// purchase). OnItemsUpdated is raised when the items or their states change.
/// </summary>
public static class Inventory
{
	public static event Action OnItemsUpdated;

	static List<Item> items = new List<Item>();
	static List<ShopData.ShopItemData> builtFrom;

	static Inventory()
	{
		ShopData.OnShopItemsUpdated += Build;
	}

	public static List<Item> Items
	{
		get
		{
			if (ShopData.Items != null && (ShopData.Items != builtFrom || items.Exists(i => !i)))
				Build(ShopData.Items);
			return items;
		}
	}

	/// <summary>
	/// The item with this id, or null.
	/// </summary>
	public static Item GetItem(string id)
	{
		return Items.Find(i => i.ID == id);
	}

	/// <summary>
	/// The in-app purchase handlers of the items.
	/// </summary>
	public static List<InAppItem> GetInAppItems()
	{
		List<InAppItem> inAppItems = new List<InAppItem>();
		foreach (Item item in Items)
		{
			InAppItem inApp = item.handler as InAppItem;
			if (inApp != null)
				inAppItems.Add(inApp);
		}
		return inAppItems;
	}

	/// <summary>
	/// Writes the items' saved states (purchased, equipped, level) to disk.
	/// </summary>
	public static void Persist()
	{
		PlayerPrefs.Save();
	}

	public static void NotifyItemsUpdated()
	{
		if (OnItemsUpdated != null)
			OnItemsUpdated();
	}

	static void Build(List<ShopData.ShopItemData> catalogue)
	{
		foreach (Item old in items)
		{
			if (old)
				UnityEngine.Object.Destroy(old.gameObject);
		}
		items = new List<Item>();
		builtFrom = catalogue;

		foreach (ShopData.ShopItemData data in catalogue)
		{
			GameObject holder = new GameObject("Item " + data.itemID);
			UnityEngine.Object.DontDestroyOnLoad(holder);

			Item item = holder.AddComponent<Item>();
			item.ShopItem = data;

			if (data.isNotIAP)
			{
				GameMoneyItem money = holder.AddComponent<GameMoneyItem>();
				money.isSoftCurrency = data.scPrice > 0;
				money.isHardCurrency = !money.isSoftCurrency && data.hcPrice > 0;
				money.price = money.isSoftCurrency ? data.scPrice : data.hcPrice;
				item.handler = money;
			}
			else
			{
				InAppItem inApp = holder.AddComponent<InAppItem>();
				inApp.id = data.itemID;
				inApp.playPhoneId = data.playPhoneID;
				inApp.price = (data.basePriceCents / 100f).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
				inApp.parent = item;
				item.handler = inApp;
			}
			items.Add(item);
		}

		NotifyItemsUpdated();
	}
}

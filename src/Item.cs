using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A store item of the catalogue (ShopItem), paid for through its handler (game money or an in-app
/// purchase). Use gives the player its contents once the server has accepted the purchase.
/// </summary>
public class Item : MonoBehaviour
{
	/// <summary>
	/// Store tabs; the first five follow ShopData.ShopItemData.Type.
	/// </summary>
	public enum Category
	{
		Energy,
		SoftCurrency,
		HardCurrency,
		Booster,
		SpecialOffer,
		Video
	}

	/// <summary>
	/// How the item is paid for.
	/// </summary>
	public ItemPurchase handler;

	ShopData.ShopItemData shopItem = new ShopData.ShopItemData();

	/// <summary>
	/// The catalogue entry.
	/// </summary>
	public ShopData.ShopItemData ShopItem
	{
		get { return shopItem; }
		set { shopItem = value; }
	}

	public string ID
	{
		get { return shopItem.itemID; }
	}

	/// <summary>
	/// Localization key of the name.
	/// </summary>
	public string Title
	{
		get { return shopItem.itemName; }
	}

	/// <summary>
	/// Localization key of the description.
	/// </summary>
	public string Description
	{
		get { return shopItem.itemDescription; }
	}

	public string SpriteName
	{
		get { return shopItem.spriteName; }
	}

	public string Price
	{
		get { return handler != null ? handler.Price : string.Empty; }
	}

	/// <summary>
	/// Starts the purchase through the handler.
	/// </summary>
	public virtual Store.Status Buy()
	{
		if (handler == null)
			return Store.Status.Error;
		return handler.Buy();
	}

	/// <summary>
	/// Called once a purchase has gone through: the store views are told.
	/// </summary>
	public void Bought()
	{
		Inventory.NotifyItemsUpdated();
	}

	/// <summary>
	/// Gives the player the item's currency, energy and boosters.
	/// </summary>
	public virtual void Use()
	{
		if (shopItem.softCurrency > 0)
			PlayerData.SoftCurrency += shopItem.softCurrency;
		if (shopItem.hardCurrency > 0)
			PlayerData.HardCurrency += shopItem.hardCurrency;
		if (shopItem.energy > 0)
			PlayerData.IncreaseEnergy(shopItem.energy);

		foreach (GameData.Booster booster in shopItem.GetBoosters())
			ParametersData.GetBooster(booster.Talent, booster.Type).Increase(1, true);
	}

	/// <summary>
	/// Key under which a state of this item is saved.
	/// </summary>
	protected string PrefsKey(string state)
	{
		return "Item." + ID + "." + state;
	}
}

/*
 * Prices an item in game currency: Buy only checks the balance, and Pay subtracts the price from
 * soft currency when isSoftCurrency is set, otherwise from hard.
 */
using UnityEngine;

public class GameMoneyItem : ItemPurchase 
{
	public int price;

	public override string Price
	{
		get
		{
			return price.ToString();
		}
		set
		{
			// Null or empty text gives 0; int.Parse throws on any other non-numeric text.
			price = string.IsNullOrEmpty(value) ? 0 : int.Parse(value);
		}
	}

	public bool isSoftCurrency;
	public bool isHardCurrency;

	public override Store.Status Buy()
	{
		if(isSoftCurrency)
		{
			if(!PlayerData.HasEnoughSoftCurrency(price))
				return Store.Status.NotEnoughCoins;
		}
		else
		if(!PlayerData.HasEnoughHardCurrency(price))
			return Store.Status.NotEnoughCoins;
		
		
		return Store.Status.BuySuccesfull;
	}

	public override void Pay()
	{
		if(isSoftCurrency)
		{
			PlayerData.SoftCurrency -= price;
		}
		else
		{
			PlayerData.HardCurrency -= price;
		}
	}
}

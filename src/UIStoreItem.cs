/*
 * Binds a shop Item to an NGUI store tile and runs its purchase flow. Assigning Item fills the
 * labels, price texts, sprite and percentage badge. BuyItem logs an analytics event for the item
 * type. It then passes the item to the UIStoreScreen set in StoreScreen, or to the static
 * NotifyBuy when none is set. NotifyBuy checks balances and either opens an upsell popup or starts
 * a server purchase request.
 */
using UnityEngine;
using System.Collections.Generic;



public class UIStoreItem : MonoBehaviour {
	public string id;
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UISprite sprite;
	public UILabel[] priceLabel;
	public UILabel percentLabel;
	public UISprite percentSprite;
	public List<GameObject> objectsToMakeUnbuyable;
	public List<GameObject> activeObjectsWhenUnbuyable;
	
	protected UIStoreScreen _store;
	protected Item item;
	protected Vector2 startTouchPos;
	protected float deltaTime;
	
	public virtual Item Item {
		get {
			return item;
		}
		set {
			// A null assignment keeps the previous item and display, so UpdateItem on a tile with
			// no item does nothing.
			if (value == null) 
				return;
			
			item = value;
			
			// In the localized title, #value becomes the total amount; in the description it
			// becomes the base amount.
			titleLabel.text = GetLocalization(item.Title).Replace("#value", item.ShopItem.GetTotalAmount().ToString());
			descriptionLabel.text = GetLocalization(item.Description).Replace("#value", item.ShopItem.GetAmount().ToString());
			
			if(item.ShopItem.isNotIAP)
			{
				string currency = string.Empty;
				bool enough = true;
				
				// Non-IAP items must carry a GameMoneyItem handler, because the explicit cast
				// throws otherwise.
				GameMoneyItem gameMoney = (GameMoneyItem)item.handler;
				
				if(gameMoney.isSoftCurrency) 
				{
					currency = "¹";
					enough = (item.ShopItem.scPrice <= PlayerData.SoftCurrency);
				}
				else if(gameMoney.isHardCurrency)
				{
					currency = "²";
					enough = (item.ShopItem.hcPrice <= PlayerData.HardCurrency);
				}
				else
				{
					currency = "³"; // Rupee
				}
				
				// Only the first label gets color markup. When the balance is short, the price is
				// tinted [BB3D13] and the currency symbol is switched back to white. For example,
				// scPrice 500 with 300 soft currency counts as not enough.
				for (int i = 0; i < priceLabel.Length; i++) 
				{
					if(i == 0)
					{
						if(enough)
							priceLabel[i].text = "[FFFFFF]" + item.Price + currency;
						else
							priceLabel[i].text = "[BB3D13]" + item.Price + "[FFFFFF]" + currency;
					}
					else
						priceLabel[i].text = item.Price + currency;
				}
			}
			else
			{
				// For IAP items the price string is shown as is, with no currency symbol or
				// balance check.
				foreach (UILabel label in priceLabel)
				{
					label.text = item.Price;
				}
			}

            if (sprite)
            {
                sprite.spriteName = item.SpriteName;
                sprite.MakePixelPerfect();
            }

			// The badge is enabled only when itemID starts with "so".
			bool hasPercentages = this.Item.ShopItem.itemID.StartsWith("so");
			
			percentLabel.enabled = hasPercentages;
			percentSprite.enabled = hasPercentages;
		}
	}
	
	public UIStoreScreen StoreScreen {
		get {
			return _store;
		}
		set {
			_store = value;
		}
	}
	
	protected virtual void Awake()
	{
	}
	
	protected virtual void OnEnable() {
	}
	
	public virtual void BuyItem() {
		Buy();
	}
	
	/// <summary>
	/// Reassigns the current item to rerun the setter, which refreshes the texts and the
	/// affordability colors after balances change.
	/// </summary>
	public void UpdateItem() {
		Item = Item;
	}
	
	protected virtual void Buy() {
		if(item == null)
			return;

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("ItemID", item.ShopItem.itemID);
		
		switch(item.ShopItem.type)
		{
		case ShopData.ShopItemData.Type.Energy:
			AnalyticsManager.SelectedEnergyPack(parameters);
			break;
			
		case ShopData.ShopItemData.Type.SoftCurrency:
			AnalyticsManager.SelectedSoftCurrencyPack(parameters);
			break;

		case ShopData.ShopItemData.Type.HardCurrency:
			AnalyticsManager.SelectedHardCurrencyPack(parameters);
			break;

		case ShopData.ShopItemData.Type.Booster:
			AnalyticsManager.SelectedBoosterPack(parameters);
			break;

		case ShopData.ShopItemData.Type.SpecialOffer:
			AnalyticsManager.SelectedSpecialOffer(parameters);
			break;

		default:
			break;
		}

        if(_store != null)
            _store.Buy(item);
        else
            NotifyBuy(item);
	}
	
	/// <summary>
	/// Hides the buyable widgets every time, but enables their replacements only when this object
	/// itself is active.
	/// </summary>
	protected virtual void MakeUnbuyable() {
		foreach (GameObject go in objectsToMakeUnbuyable) {
			go.SetActive(false);
		}
		
		if (!gameObject.activeSelf)
			return;
		
		foreach (GameObject go in activeObjectsWhenUnbuyable) {
			go.SetActive(true);
		}
	}
	
	protected string GetLocalization(string key) {
    	return Localization.Localize(key);
	}

	/// <summary>
	/// Store.BuyItem runs first for every item, and the balance checks apply only to non-IAP items.
	/// Soft currency is checked before hard. SetAndOpen takes the hard shortfall first and the soft
	/// shortfall second, so scPrice 500 against 300 soft currency opens SetAndOpen(0, 200).
	/// </summary>
	public static void NotifyBuy(Item itemToBuy)
	{
		Store.BuyItem(itemToBuy);

		if(itemToBuy.ShopItem.isNotIAP)
		{
			if(itemToBuy.ShopItem.scPrice > PlayerData.SoftCurrency)
			{
				UIUpSellPopUp.Instance.SetAndOpen(0, itemToBuy.ShopItem.scPrice - PlayerData.SoftCurrency);
			}
			else if(itemToBuy.ShopItem.hcPrice > PlayerData.HardCurrency)
			{
				UIUpSellPopUp.Instance.SetAndOpen(itemToBuy.ShopItem.hcPrice - PlayerData.HardCurrency, 0);
			}
			else
			{
				// Blocks both UI cameras and shows the waiting popup before the purchase request
				// is sent.
				UIClubManager.BlockUICamera(true);
				UIMatchManager.BlockUICamera(true);
				WaitingServerPopupProxy.Instance.WaitingServerPopup.ShowLoading(Localization.Localize("waitingServerPopupWaiting"));

				Store.RequestItemPurchase(itemToBuy.ShopItem.itemID, itemToBuy, string.Empty, string.Empty);
			}
		}
	}
}

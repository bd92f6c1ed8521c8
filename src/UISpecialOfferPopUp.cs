/*
 * Shows a special offer popup. On Open it takes the current allowed offer, activates the layout
 * package whose slot count matches the offer's item categories, fills item titles and icons, then
 * writes the prices and discount text. Open subscribes to Store.OnItemValidated and Close
 * unsubscribes, so a purchase result that arrives while the popup is open records the offer as
 * shown and closes the popup. Buying blocks the UI cameras, shows a waiting popup and starts the
 * store purchase. Closing asks for confirmation first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISpecialOfferPopUp : UIPopUp
{
    [Serializable]
    public class ItemsPackage
    {
        [Serializable]
        public class Item
        {
            public UILabel titleLabel;
            public UISprite iconSprite;
        }

        public GameObject parent;
        public List<Item> items;
    }

    public List<ItemsPackage> packages;

    public GameObject totalPriceParent;
    public List<UILabel> totalPriceLabel;
    public List<UILabel> buyButtonLabel;
	public List<UILabel> discountLabel;

    public GameObject timerParent;
    public UILabel timerLabel;

    /// <summary>
    /// Taken once in Open; every Set method below reads it, so they must run after it is assigned.
    /// </summary>
    private GameData.SpecialOffer offer;
    private ItemsPackage itemsPackage;

    public override void Open()
    {
        base.Open();

        Store.OnItemValidated += OnItemValidated;

		offer = SpecialOfferData.AllowedToOffer;

        // Order matters: SetItems fills the package chosen by SetItemsPackage.
        SetItemsPackage();
        SetItems();
        SetPrices();

		SetDiscount ();
	}
		
    public override void Close()
    {
        base.Close();

        Store.OnItemValidated -= OnItemValidated;

        CameraControl.Stop();
    }

    /// <summary>
    /// Enables only the packages whose item count equals the offer's category count. If several
    /// match, the last one in the list is kept; SetItems relies on one matching.
    /// </summary>
    private void SetItemsPackage()
    {
        itemsPackage = null;

        foreach (var aPackage in packages)
        {
            if (aPackage.items.Count == offer.ItemsCategories.Count)
            {
                itemsPackage = aPackage;
                aPackage.parent.SetActive(true);
            }
            else
            {
                aPackage.parent.SetActive(false);
            }
        }
    }

    private void SetItems()
    {
        // Slot i shows category i, and #value in the localized title becomes the amount, so an
        // amount of 3 turns "x#value" into "x3".
        for (var i = 0; i < itemsPackage.items.Count; i++)
        {
            var finalTextLocalized = Localization.Localize(offer.ItemsCategories[i].Title);
            finalTextLocalized = finalTextLocalized.Replace("#value", offer.ItemsCategories[i].Amount.ToString());

            itemsPackage.items[i].titleLabel.text = finalTextLocalized;
            itemsPackage.items[i].iconSprite.spriteName = offer.ItemsCategories[i].SpriteName;
            itemsPackage.items[i].iconSprite.MakePixelPerfect();
        }
    }

    private void SetPrices()
    {
        timerParent.SetActive(false);
		Debug.Log ("[UISpecialOfferPopUp] Price: " + offer.Price);

		var newTotalPriceStr = offer.Price;

        totalPriceParent.SetActive(true);

		// Recovers the pre-discount price and shows its whole part with .99 appended: a price of
		// 4.99 at OffPercent 0.5 gives 9.98, shown as 9.99. The buy button keeps the offer's own
		// price string.
		var newTotalPrice = SolriMex.MoneyToDecimal(newTotalPriceStr);
        newTotalPrice /= (decimal)(1 - offer.OffPercent);
		var totalPriceToShow = ((int)newTotalPrice).ToString() + ".99";

		totalPriceLabel.ForEach(label => label.text = totalPriceToShow);
		buyButtonLabel.ForEach(label => label.text = newTotalPriceStr);
    }

	private void SetDiscount() {
		// OffPercent is a fraction, so 0.25 is shown as "25" in the discount text.
		var sPercent = (offer.OffPercent * 100).ToString();
		var finalTextLocalized = Localization.Localize("upsellOffsale").Replace("#value", sPercent);
		discountLabel.ForEach(label => label.text = finalTextLocalized);
	}

    private void RegisterAndClose()
    {
        SpecialOfferData.WasOffered();
        Close();
    }

    private void OnBuyButtonClicked()
    {
		UIClubManager.BlockUICamera(true);
		UIMatchManager.BlockUICamera(true);

		WaitingServerPopupProxy.Instance.WaitingServerPopup.ShowLoading(
			Localization.Localize("waitingServerPopupWaiting"));

		var dict = new Dictionary<string, object> {
        		{ "ItemID", offer.InventoryItem.ShopItem.itemID },
    	};
		AnalyticsManager.SelectedSpecialOffer(dict);
        Store.BuyItem(offer.InventoryItem);
    }

    private void OnCloseButtonClicked()
    {
        // Only a yes answer records the offer and closes; a no leaves the popup open.
        UIPopupProxy.Instance.Popup.ShowQuestion("offerCancel", true, yesAnswer =>
        {
            if (yesAnswer)
            {
                RegisterAndClose();
            }
        });
    }

    /// <summary>
    /// Records the offer and closes whether or not validation succeeded.
    /// </summary>
    private void OnItemValidated(bool success)
    {
        Debug.Log("OnItemValidated: " + success);
        RegisterAndClose();
    }
}

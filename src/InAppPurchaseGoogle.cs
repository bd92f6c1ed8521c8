using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Joins InAppPurchase to the Google Play billing library: prices, purchases and restores asked
/// through InAppPurchase go to the platform store, and its answers come back through
/// InAppPurchase's completion calls.
/// </summary>
public class InAppPurchaseGoogle : MonoBehaviour
{
	void Awake()
	{
		InAppPurchase.OnItemsDownloaded += OnItemsDownloaded;
		InAppPurchase.OnPurchase += OnPurchase;
		InAppPurchase.OnRestore += OnRestore;
	}

	void OnDestroy()
	{
		InAppPurchase.OnItemsDownloaded -= OnItemsDownloaded;
		InAppPurchase.OnPurchase -= OnPurchase;
		InAppPurchase.OnRestore -= OnRestore;
	}

	/// <summary>
	/// Asks the store for the local prices of the in-app items.
	/// </summary>
	void OnItemsDownloaded()
	{
		List<string> ids = new List<string>();
		foreach (InAppItem item in InAppPurchase.AllItems())
			ids.Add(item.id);

		GoogleBilling.QueryPrices(ids, InAppPurchase.UpdateItems);
	}

	void OnPurchase(InAppItem item)
	{
		if (item == null)
		{
			InAppPurchase.Error(InAppPurchase.Exception.ItemRequestFailed);
			return;
		}

		GoogleBilling.Purchase(item.id, InAppPurchase.GooglePurchaseCompleted, InAppPurchase.PurchaseCancelled);
	}

	void OnRestore()
	{
		GoogleBilling.RestorePurchases(InAppPurchase.RestoreCompleted);
	}
}

// Stand-in for the Google Play billing library: no platform store is connected, so it knows no prices, holds no purchases and every purchase ends unpaid (cancelled), unless a test has set the next one paid. Answers come later, on the main thread (Loom).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleBilling
{
	static string paidReceipt, paidSignature;

	/// <summary>Test hook (only a test calls it): the next purchase is paid with this receipt and signature.</summary>
	public static void SetNextPurchasePaid(string receipt, string signature)
	{
		paidReceipt = receipt;
		paidSignature = signature;
	}

	/// <summary>Local prices of the products: the stand-in store has none.</summary>
	public static void QueryPrices(List<string> productIds, Action<Dictionary<string, string>> done)
	{
		Loom.QueueOnMainThread(delegate { done(new Dictionary<string, string>()); });
	}

	/// <summary>Buys a product: paid(id, receipt, signature) only when a test set it paid, else cancelled(message).</summary>
	public static void Purchase(string productId, Action<string, string, string> paid, Action<string> cancelled)
	{
		string receipt = paidReceipt, signature = paidSignature;
		paidReceipt = paidSignature = null;
		Debug.Log("[billing] " + productId + (receipt == null ? ": not paid" : ": paid"));
		Loom.QueueOnMainThread(delegate
		{
			if (receipt == null)
				cancelled("The purchase was not paid.");
			else
				paid(productId, receipt, signature);
		});
	}

	/// <summary>Restores the owned products: the stand-in store holds none.</summary>
	public static void RestorePurchases(Action done)
	{
		Loom.QueueOnMainThread(done);
	}
}

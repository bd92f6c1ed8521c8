using UnityEngine;

/// <summary>
/// How a store item is paid for (game money or an in-app purchase).
/// </summary>
public abstract class ItemPurchase : MonoBehaviour
{
	/// <summary>
	/// The price as shown in the store.
	/// </summary>
	public abstract string Price { get; set; }

	/// <summary>
	/// Starts the purchase and tells whether it can go on.
	/// </summary>
	public abstract Store.Status Buy();

	/// <summary>
	/// Takes the payment once the server has accepted the purchase.
	/// </summary>
	public abstract void Pay();
}

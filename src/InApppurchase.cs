/******************************************************************************/
/*****************************   Dependencies   *******************************/
/******************************************************************************/

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/******************************************************************************/
/*****************************   Definitions   ********************************/
/******************************************************************************/

public class InAppPurchase : MonoBehaviour
{
	#region Enums
	
	/// <summary>
	/// Reasons passed to OnError through Error; nothing in this class raises one by itself.
	/// </summary>
	public enum Exception
	{
		PurchaseNotSupported,
		PurchaseCancelled,
		PurchaseFailed,
		ItemRequestNotFinished,
		ItemRequestFailed,
	}
	
	#endregion
	
	#region Events
	
	/// <summary>
	/// The completion events carry the product id, the matching item from GetItem and the receipt;
	/// the Google one also carries the signature.
	/// </summary>
	public static event Action<string, InAppItem, string> OnPurchaseCompleted;
	public static event Action<string, InAppItem, string, string> OnGooglePurchaseCompleted;
	public static event Action<string, InAppItem, string> OnAmazonPurchaseCompleted;
	public static event Action<string, InAppItem, string> OnPlayPhonePurchaseCompleted;
	
	// Called when the items have been obtained from the server and updated
	public static event Action<List<InAppItem>> OnItemsUpdated;
	public static event Action<string> OnPurchaseCancelled;
	public static event Action<string> OnPurchaseFailed;
	public static event Action<Exception> OnError;
	
	public static event Action OnItemsDownloaded;
	
	// Restore
	public static event Action<InAppItem> OnPurchase;
	/// <summary>
	/// Raised by Restore; RestoreCompleted or RestoreFailed must be called afterwards to clear the
	/// Restoring flag.
	/// </summary>
	public static event Action OnRestore;
	public static event Action OnRestoreCompleted;
	public static event Action OnRestoreFailed;
	
	#endregion
	#region Properties
	
	/// <summary>
	/// Setting the list rebuilds the id lookup used by GetItem and UpdateItems; ToDictionary throws
	/// on a null list or when two items share an id, so ids must be unique.
	/// </summary>
	public List<InAppItem> Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
			itemDictionary = items.ToDictionary(item => item.id);
		}
	}
	
	public static bool Restoring { get { return Instance != null ? Instance.restoring : false; } }
	
	/// <summary>
	/// True once UpdateItems has applied store info; reset to false when a session finishes.
	/// </summary>
	public static bool ItemsUpdated { get; private set; }
	
	#endregion
	#region Methods
	
	/// <summary>
	/// Registers this object as the instance and resets state; items stay null until Inventory
	/// raises OnItemsUpdated, so GetItem and UpdateItems need that event to have fired first.
	/// </summary>
	private void Awake()
	{
		_instance = this;
		restoring = false;
		
		Inventory.OnItemsUpdated += OnInventoryItemsUpdated;
		
		ItemsUpdated = false;
		SessionManager.OnSessionFinished += () =>
		{
			ItemsUpdated = false;
		};
	}
	
	private void OnDestroy()
	{
		_instance = null;
		Inventory.OnItemsUpdated -= OnInventoryItemsUpdated;
	}
	
	/// <summary>
	/// Copies the inventory's in-app items into Items, which rebuilds the id lookup, and then
	/// signals OnItemsDownloaded.
	/// </summary>
	private void OnInventoryItemsUpdated()
	{
		Items = Inventory.GetInAppItems();
		
		if(OnItemsDownloaded != null)
			OnItemsDownloaded();
	}
	
	public static void Purchase(int index)
	{
		Purchase(GetItem(index));
	}
	
	public static void Purchase(string itemID)
	{
		Purchase(GetItem(itemID));
	}
	
	/// <summary>
	/// Only raises OnPurchase; the store request itself is made by whatever handles that event. The
	/// overloads above resolve an index or id to the item first.
	/// </summary>
	public static void Purchase(InAppItem item)
	{
		if(Instance == null)
			return;
		
		if(OnPurchase != null)
			OnPurchase(item);
	}
	
	public static void Restore()
	{
		if(Instance == null)
			return;
		
		Instance.restoring = true;
		
		if(OnRestore != null)
			OnRestore();
	}
	
	public static void RestoreCompleted()
	{
		if(Instance == null)
			return;
		
		Instance.restoring = false;
		
		if(OnRestoreCompleted != null)
			OnRestoreCompleted();
	}
	
	public static void RestoreFailed()
	{
		if(Instance == null)
			return;
		
		Instance.restoring = false;
		
		if(OnRestoreFailed != null)
			OnRestoreFailed();
	}
	
	/// <summary>
	/// Returns a new empty list when there is no instance, otherwise the live list itself rather
	/// than a copy.
	/// </summary>
	public static List<InAppItem> AllItems()
	{
		if(Instance == null)
			return new List<InAppItem>();
		
		return Instance.items;
	}
	
	/// <summary>
	/// Updates the items with the info provided on the dictionary.
	/// The id a of the dictionary is matched with the item property "id".
	/// </summary>
	/// <param name="info">Info that is going to be used to update the items.</param>
	public static void UpdateItems(Dictionary<string, string> info)
	{
		if(Instance == null)
			return;
		
		// Each key is an item id and each value becomes that item's Price; keys with no matching
		// item are skipped. Example: with items a and b, {a:"1.99", c:"5"} sets a's price and
		// ignores c.
		foreach(KeyValuePair<string, string> item in info)
		{
			if(!Instance.itemDictionary.ContainsKey(item.Key))
				continue;
			
			Instance.itemDictionary[item.Key].Price = item.Value;
		}
		
		ItemsUpdated = true;
		
		if(OnItemsUpdated != null)
			OnItemsUpdated(Instance.items);
	}
	
	public static void PurchaseCompleted(string id, string receipt)
	{
		if(Instance == null)
			return;
		
		// Indexing the dictionary throws KeyNotFoundException for an id not in Items, so an
		// unknown id stops here before the event is raised.
		InAppItem item = GetItem(id);
		
		//	Notify that the purchase has been completed
		if(OnPurchaseCompleted != null)
			OnPurchaseCompleted(id, item, receipt);
	}
	
	public static void GooglePurchaseCompleted(string id, string receipt, string signature)
	{
		if(Instance == null)
			return;
		
		InAppItem item = GetItem(id);
		
		//	Notify that the purchase has been completed
		if(OnGooglePurchaseCompleted != null)
			OnGooglePurchaseCompleted(id, item, receipt, signature);
	}
	
	public static void AmazonPurchaseCompleted(string id, string receipt)
	{
		if(Instance == null)
			return;
		
		InAppItem item = GetItem(id);
		
		//	Notify that the purchase has been completed
		if(OnAmazonPurchaseCompleted != null)
			OnAmazonPurchaseCompleted(id, item, receipt);
	}
	
	public static void PlayPhonePurchaseCompleted(string id, string receipt)
	{
		if(Instance == null)
			return;
		
		InAppItem item = GetItem(id);
		
		//	Notify that the purchase has been completed
		if(OnPlayPhonePurchaseCompleted != null)
			OnPlayPhonePurchaseCompleted(id, item, receipt);
	}
	
	public static void PurchaseCancelled(string error)
	{
		if(Instance == null)
			return;
		
		if(OnPurchaseCancelled != null)
			OnPurchaseCancelled(error);
	}
	
	public static void PurchaseFailed(string error)
	{
		if(Instance == null)
			return;
		
		if(OnPurchaseFailed != null)
			OnPurchaseFailed(error);
	}
	
	public static void PurchaseFailed()
	{
		PurchaseFailed("Unknown error.");
	}
	
	public static void Error(InAppPurchase.Exception exception)
	{
		if(Instance == null)
			return;
		
		if(OnError != null)
			OnError(exception);
	}
	
	/// <summary>
	/// Checks the specified id contains in In App Items provided.
	/// </summary>
	/// <returns><c>true</c>, if the id is contained, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public static bool Contains(string id)
	{
		if(Instance == null)
			return false;
		
		// Linear scan with ordinal == comparison; for unique ids it gives the same answer as the
		// dictionary.
		foreach(InAppItem item in Instance.items)
		{
			if(item.id == id)
				return true;
		}
		
		return false;
	}
	
	public static InAppItem GetItem(string id)
	{
		if(Instance == null)
			return null;
		
		// Throws KeyNotFoundException when the id is absent; Contains gives a non-throwing check.
		return Instance.itemDictionary[id];
	}
	
	static InAppItem GetItem(int index)
	{
		if(Instance == null)
			return null;
		
		// The index follows the order of the list from Inventory.GetInAppItems; an out-of-range
		// index throws ArgumentOutOfRangeException.
		return Instance.items[index];
	}
	
	#endregion
	#region Attributes
	
	List<InAppItem> items;
	Dictionary<string, InAppItem> itemDictionary;
	bool restoring;
	
	#endregion
	#region Instance
	
	/// <summary>
	/// Caches the object set in Awake and falls back to a FindObjectOfType scene search when the
	/// cache is null, as before Awake or after OnDestroy. Each static method returns early or a
	/// default when no instance exists.
	/// </summary>
	static InAppPurchase Instance
	{
		get
		{
			if(_instance == null)
				_instance = FindObjectOfType(typeof(InAppPurchase)) as InAppPurchase;
			
			return _instance;
		}
	}
	
	static InAppPurchase _instance;
	
	#endregion
}

/*
 * Chooses at most one special offer to show at a time. Inventory updates build a list of
 * not-yet-shown special offers sorted by required fame, and the lowest becomes NextOffer. A
 * NextOfferPending then tracks three blocking conditions: fame below the requirement, too little
 * time since the last fame-up, and too little time since the last offer. CheckIfCanOffer promotes
 * the next offer to AllowedToOffer and raises OnAllowedToOffer once in-app items are updated and
 * nothing blocks. A five-second coroutine and fame-up events re-check it. WasOffered records the
 * shown offer, and that record is saved with game data and reloaded at login.
 */
using GameData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpecialOfferData : MonoBehaviour
{
    #region Static

	public static event System.Action<SpecialOffer> OnAllowedToOffer;

	private static SpecialOfferData instance;
	private static SpecialOfferData Instance
	{
		get
		{
			if (!instance)
			{
				instance = ( SpecialOfferData ) FindObjectOfType( typeof( SpecialOfferData ) );
			}
			return instance;
		}
	}

	private static List<SpecialOffer> specialOffers;
	/// <summary>
	/// Set to null when a session finishes, and replaced by the cache load or an empty list at the
	/// next login.
	/// </summary>
	private static List<string> offeredIDs = new List<string>();
	private static DateTime lastOfferTime;
	private static SpecialOffer nextOffer;
	private static NextOfferPending nextOfferPending;

	public static SpecialOffer AllowedToOffer { get; private set; }
	private static SpecialOffer NextOffer 
	{
		get { return nextOffer; }
		set
		{
			// Reassigning the same offer keeps its pending state instead of starting the checks
			// again.
			if ( nextOffer == value )
			{
				return;
			}

			// nextOffer must be assigned before NextOfferPending is built, because its constructor
			// evaluates the new offer.
			nextOffer = value;
			nextOfferPending = new NextOfferPending();
			CheckIfCanOffer();
		}
	}

    public class Data : PersistentData
    {
		private static string fileName = "SpecialOffer.xml";

        public List<string> offeredIDs;
        public DateTime lastOfferTime;
        public Data() : base(fileName) { }

        public static Data Load()
        {
            return ( Data ) new Data().ReadXML();
        }
    }

	public static void WasOffered()
	{
		if ( AllowedToOffer == null )
		{
			return;
		}

		// Starts the minimum gap between offers from now.
		lastOfferTime = GameTime.Date;

		offeredIDs.Add( AllowedToOffer.ID );

		// Clearing this lets CheckIfCanOffer allow the next offer; until then no other offer is
		// promoted.
		AllowedToOffer = null;

		UpdateNextOffer();
	}

	private static void UpdateNextOffer()
	{
		// specialOffers is sorted by RequiredFame, so this takes the lowest-fame offer not yet
		// shown. It is null when every offer has been shown, and waits for the store items.
		if ( specialOffers == null ) return;
		NextOffer = specialOffers.Find( offer => !AlreadyOffered( offer.ID ) );
	}

	private static void CheckIfCanOffer()
	{
		if ( !InAppPurchase.ItemsUpdated )
		{
			return;
		}

		if ( nextOffer == null )
		{
			return;
		}

		// An allowed offer stays in place until WasOffered clears it, so the event fires once per
		// offer.
		bool offerAlreadyAllowed = ( AllowedToOffer != null );
		if ( offerAlreadyAllowed )
		{
			return;
		}

		bool waitingForSomething = nextOfferPending.HasPending;
		if ( waitingForSomething )
		{
			return;
		}

		AllowedToOffer = nextOffer;

		if ( OnAllowedToOffer != null )
		{
			OnAllowedToOffer( AllowedToOffer );
		}
	}
	private static bool AlreadyOffered( string offerID )
	{
		return offeredIDs.Exists( id => id == offerID );
	}
	#endregion

	#region Player pref settings
	/// <summary>
	/// Set in the inspector and read through Instance by NextOfferPending for the minimum gap
	/// between offers.
	/// </summary>
	[SerializeField]
	private int minSecondsBetweenOffers;
	#endregion

  	#region Behaviour

	private void Awake()
	{
		instance = this;

		SessionManager.OnLogged += ( SessionManager.LoginData loginData ) =>
		{
			LoadFromCache();
		};
		DataManager.OnSaveData += SaveInCache;

		Inventory.OnItemsUpdated += OnInventoryItemsUpdated;
		
		InAppPurchase.OnItemsUpdated += OnInAppItemsUpdated;
        DataManager.OnAllDataLoaded += OnAllDataLoaded;

		PlayerData.OnFameUp += OnFameUp;

		// Clears all offer state and stops the tick coroutine; OnAllDataLoaded starts it again.
		SessionManager.OnSessionFinished += ( ) =>
		{
			AllowedToOffer = null;
			specialOffers = null;
			offeredIDs = null;
			lastOfferTime = DateTime.MinValue;
			nextOffer = null;
			nextOfferPending = null;

			StopAllCoroutines();
		};
	}

	private void OnDestroy()
	{
		instance = null;
	}

	private void OnInventoryItemsUpdated()
	{
		specialOffers = new List<SpecialOffer>();
		foreach ( Item item in Inventory.Items )
		{
			bool isNotSpecialOffer = ( item.ShopItem.type != ShopData.ShopItemData.Type.SpecialOffer );
			if ( isNotSpecialOffer )
			{
				continue;
			}

			// Offers already shown are left out, so UpdateNextOffer only has to skip IDs shown
			// after this list was built.
			if ( AlreadyOffered( item.ID ) )
			{
				continue;
			}

			specialOffers.Add( new SpecialOffer(item) );
		}

		// OrderBy is stable, so offers with equal fame keep their inventory order.
		specialOffers = specialOffers.OrderBy( p => p.RequiredFame ).ToList();
		UpdateNextOffer();
	}

	private void OnAllDataLoaded()
	{
        UpdateNextOffer();

		StartCoroutine( "UpdateTimePending" );
	}

	private IEnumerator UpdateTimePending()
	{
		const float TickTime = 5.0f;

		while ( true )
		{
			yield return new WaitForSeconds( TickTime );

			if ( nextOffer == null )
			{
				continue;
			}

			// The tick only refreshes the two time conditions; the fame condition is refreshed by
			// OnFameUp.
			nextOfferPending.UpdateElapsedFameUpTime();
			nextOfferPending.UpdateElapsedLastOfferTime();

			CheckIfCanOffer();
		}
	}

	private void OnInAppItemsUpdated( List<InAppItem> items )
	{
		Debug.Log( "[SpecialOfferData] OnInAppItemsUpdated" );
		CheckIfCanOffer();
	}

	private void OnFameUp( int newFame )
	{
		if ( nextOffer == null )
		{
			return;
		}

		nextOfferPending.UpdateFame();

		CheckIfCanOffer();
	}

	private void SaveInCache()
	{
		new Data()
		{
			// Saves the current list reference and the last offer time as they are.
			offeredIDs = offeredIDs,
			lastOfferTime = lastOfferTime
		}.Save();
	}

	private void LoadFromCache()
	{
		Data data = Data.Load();
		if ( data != null )
		{
			DataLoaded( data );
		}
		else
		{
			// Defaults to an empty list and DateTime.MinValue, the same time value that session
			// end sets.
			DataNotLoaded();
		}
	}
	private void DataLoaded( Data data )
	{
		offeredIDs = data.offeredIDs;
		lastOfferTime = data.lastOfferTime;
	}
	private void DataNotLoaded()
	{
		offeredIDs = new List<string>();
		lastOfferTime = DateTime.MinValue;
	}

	private class NextOfferPending
	{
		public NextOfferPending()
		{
			// Every condition starts as blocking, so any check that returns early because
			// nextOffer is null leaves its condition blocking.
			bool initial = true;
			Fame = initial;
			LastFameUpTime = initial;
			LastOfferTime = initial;
			
			UpdateAll();
		}

		public bool Fame { get; set; }
		public bool LastFameUpTime { get; set; }
		public bool LastOfferTime { get; set; }

		public bool HasPending
		{
			get
			{
				return Fame || LastFameUpTime || LastOfferTime;				
			}
		}

		public void UpdateAll()
		{
			UpdateFame();
			UpdateElapsedFameUpTime();
			UpdateElapsedLastOfferTime();
		}

		public void UpdateFame()
		{
			if ( nextOffer == null )
			{
				return;
			}

			// Example: fame 40 against RequiredFame 50 gives true, which blocks the offer until
			// fame reaches 50.
			Fame = ( PlayerData.Fame < nextOffer.RequiredFame );
		}
		public void UpdateElapsedFameUpTime()
		{
			if ( nextOffer == null )
			{
				return;
			}

			float elapsedFameUpTimeInSeconds = GameUtils.GetElapsedTimeInSeconds( PlayerData.LastFameUpTime.Value );
			// Example: with RequiredSeconds 120, 90 seconds since the last fame-up blocks the
			// offer and 120 seconds clears the block.
			LastFameUpTime = ( elapsedFameUpTimeInSeconds < nextOffer.RequiredSeconds );
		}
		public void UpdateElapsedLastOfferTime()
		{
			if ( nextOffer == null )
			{
				return;
			}

			float elapsedLastOfferTimeInSeconds = GameUtils.GetElapsedTimeInSeconds( lastOfferTime );
			LastOfferTime = ( elapsedLastOfferTimeInSeconds < SpecialOfferData.Instance.minSecondsBetweenOffers );
		}
	}

	#endregion
}

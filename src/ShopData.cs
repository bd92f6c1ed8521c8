/*
 * Downloads the store catalogue after login and keeps it as a static list for the rest of the
 * game. Awake registers this component as the instance and subscribes to SessionManager.OnLogged.
 * Each login sends a ListStoreItems request. Its response is unpacked into ShopItemData objects,
 * which replace Items as a whole before OnShopItemsUpdated is raised with the new list.
 * ShopItemData is a flat record of one store entry: identifiers and texts, a type, prices, and
 * booster counts per talent and tier. Its helpers expand those counts into Booster objects or
 * reduce them to display amounts.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameData;

public class ShopData : MonoBehaviour
{
	private static ShopData instance;

	public static event System.Action<List<ShopItemData>> OnShopItemsUpdated;

	/// <summary>
	/// Falls back to a scene search when Awake has not run yet. If no ShopData exists, it logs a
	/// message and returns null.
	/// </summary>
	private static ShopData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (ShopData)FindObjectOfType(typeof(ShopData));
			}
			
			if (instance == null)
			{
				Debug.Log("ShopData not loaded");
			}
			
			return instance;
		} 
	}

	/// <summary>
	/// Stays null until the first catalogue response arrives, so readers must handle null before
	/// login completes.
	/// </summary>
	public static List<ShopItemData> Items
	{
		get;
		private set;
	}

	void Awake()
	{
		instance = this;

		// SessionManager.OnLogged is static, so it keeps a delegate to this component alive;
		// OnDestroy must remove it, or a destroyed object would still receive logins.
		SessionManager.OnLogged += OnLogged;
	}

	void OnDestroy()
	{
		instance = null;

		SessionManager.OnLogged -= OnLogged;
	}

	void OnSelectContract(Server.RequestResponse response)
	{
		MonoBehaviour.print("SelectContract: " + response.type);
	}
	
		
	void OnLogged(SessionManager.LoginData loginData)
	{
		// Every login sends a new request, so logging in again refreshes the whole list.
		Server.Request(RequestType.ListStoreItems, OnShopItemsDownloaded);		
	}

	void OnShopItemsDownloaded(Server.RequestResponse response)
	{
		int offset 	= 0;
		// The response bytes are unpacked with this fixed layout. The result starts with an item
		// count, followed by one object[] per item that ShopItemData reads field by field.
		object[] data = CustomPacker.Unpack("<A 256s 256s 256s 256s 256s 2I i 24I", response.bytes, ref offset );

		uint index		= 0;
		// A fresh list is built rather than appended to, so a second download never duplicates
		// items. A reference taken earlier keeps the old contents.
		Items 			= new List<ShopItemData>();
		uint count = (uint)data[index++];
		// The count comes from the packet itself. A count of 0 leaves Items empty but non-null,
		// and the event still fires.
		for (int i = 0; i < count; i++)
		{
			object[] itemData = (object[])data[index++];

			Items.Add( new ShopItemData(itemData) );
		}

		// Subscribers receive the same list object that Items now points to.
		if (OnShopItemsUpdated != null)
		{
			OnShopItemsUpdated(Items);
		}
	}

	public class ShopItemData
	{
		public string	itemID;
		public string	playPhoneID;
		public string	itemName;
		public string	itemDescription;
		public string	spriteName;
		public int		quantity;
		public Type		type;
		public int		order;

		// Contents (just one of these should have a value)
		public int		softCurrency;
		public int		hardCurrency;
		public int		attackBoosters0;
		public int		attackBoosters1;
		public int		attackBoosters2;
		public int		attackBoosters3;
		public int		defenseBoosters0;
		public int		defenseBoosters1;
		public int		defenseBoosters2;
		public int		defenseBoosters3;
		public int		techniqueBoosters0;
		public int		techniqueBoosters1;
		public int		techniqueBoosters2;
		public int		techniqueBoosters3;
		public int		speedBoosters0;
		public int		speedBoosters1;
		public int		speedBoosters2;
		public int		speedBoosters3;
		public int		energy;

		public bool		isNotIAP;
		public int		scPrice;
		public int		hcPrice;
		public bool		hideFromStore;
		public int		basePriceCents;

		/// <summary>
		/// Leaves type as Energy and all counts and prices at zero, so GetBoosters returns an empty
		/// list and every amount helper returns 0 or an empty list.
		/// </summary>
		public ShopItemData()
		{
			this.itemID = String.Empty;
			this.playPhoneID = String.Empty;
			this.itemName = String.Empty;
			this.itemDescription = String.Empty;
			this.spriteName = String.Empty;
			this.quantity = 0;
			this.type = Type.Energy;
			this.order = 0;
			this.softCurrency = 0;
			this.hardCurrency = 0;
			this.attackBoosters0 = 0;
			this.attackBoosters1 = 0;
			this.attackBoosters2 = 0;
			this.attackBoosters3 = 0;
			this.defenseBoosters0 = 0;
			this.defenseBoosters1 = 0;
			this.defenseBoosters2 = 0;
			this.defenseBoosters3 = 0;
			this.techniqueBoosters0 = 0;
			this.techniqueBoosters1 = 0;
			this.techniqueBoosters2 = 0;
			this.techniqueBoosters3 = 0;
			this.speedBoosters0 = 0;
			this.speedBoosters1 = 0;
			this.speedBoosters2 = 0;
			this.speedBoosters3 = 0;
			this.basePriceCents = 0;
		}

		/// <summary>
		/// Reads the fields in exactly this order, so it must be changed together with the unpack
		/// layout and the server row. Values go through (int)(uint), and in the default unchecked
		/// context a uint above int.MaxValue wraps to a negative number.
		/// </summary>
		public ShopItemData( object[] data )
		{
			uint index = 0;
			this.itemID				= (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			this.playPhoneID		= (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			this.itemName			= (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			this.itemDescription 	= (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			this.spriteName			= (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			this.quantity			= (int)(uint)data[index++];
			// Casting to an enum never fails, so a server value outside 0 to 4 is kept as an
			// unnamed Type.
			this.type				= (Type)(int)(uint)data[index++];
			// This element is unboxed straight to int, unlike its neighbours, so it must arrive as
			// a boxed int; a boxed uint here would throw InvalidCastException.
			this.order				= (int)data[index++];
			this.softCurrency		= (int)(uint)data[index++];
			this.hardCurrency		= (int)(uint)data[index++];
			this.attackBoosters0	= (int)(uint)data[index++];
			this.attackBoosters1	= (int)(uint)data[index++];
			this.attackBoosters2	= (int)(uint)data[index++];
			this.attackBoosters3	= (int)(uint)data[index++];
			this.defenseBoosters0	= (int)(uint)data[index++];
			this.defenseBoosters1	= (int)(uint)data[index++];
			this.defenseBoosters2	= (int)(uint)data[index++];
			this.defenseBoosters3	= (int)(uint)data[index++];
			this.techniqueBoosters0	= (int)(uint)data[index++];
			this.techniqueBoosters1	= (int)(uint)data[index++];
			this.techniqueBoosters2	= (int)(uint)data[index++];
			this.techniqueBoosters3	= (int)(uint)data[index++];
			this.speedBoosters0		= (int)(uint)data[index++];
			this.speedBoosters1		= (int)(uint)data[index++];
			this.speedBoosters2		= (int)(uint)data[index++];
			this.speedBoosters3		= (int)(uint)data[index++];
			this.energy				= (int)(uint)data[index++];
			// Any positive value means true here, unlike the exact equals-1 test used for flags
			// elsewhere.
			this.isNotIAP			= (int)(uint)data[index++] > 0;
			this.scPrice			= (int)(uint)data[index++];
			this.hcPrice			= (int)(uint)data[index++];
			this.hideFromStore		= (int)(uint)data[index++] > 0;
			this.basePriceCents		= (int)(uint)data[index++];
		}

		/// <summary>
		/// Expands every booster count into one Booster object per unit. The fields are walked
		/// talent by talent, and within each talent by tier suffix 0, 1, 2, 3, which map to
		/// BoosterType C, B, A, S. For example, attackBoosters0 = 2 and speedBoosters3 = 1 yield
		/// Attack C, Attack C, Speed S. Zero or negative counts add nothing.
		/// </summary>
		public List<Booster> GetBoosters()
		{
			var boosters = new List<Booster>();

			int count = this.attackBoosters0;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Attack, BoosterType.C);
				boosters.Add( booster );
			}

			count = this.attackBoosters1;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Attack, BoosterType.B);
				boosters.Add( booster );
			}

			count = this.attackBoosters2;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Attack, BoosterType.A);
				boosters.Add( booster );
			}

			count = this.attackBoosters3;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Attack, BoosterType.S);
				boosters.Add( booster );
			}

			count = this.defenseBoosters0;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Defense, BoosterType.C);
				boosters.Add( booster );
			}

			count = this.defenseBoosters1;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Defense, BoosterType.B);
				boosters.Add( booster );
			}

			count = this.defenseBoosters2;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Defense, BoosterType.A);
				boosters.Add( booster );
			}

			count = this.defenseBoosters3;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Defense, BoosterType.S);
				boosters.Add( booster );
			}

			count = this.techniqueBoosters0;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Technique, BoosterType.C);
				boosters.Add( booster );
			}

			count = this.techniqueBoosters1;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Technique, BoosterType.B);
				boosters.Add( booster );
			}

			count = this.techniqueBoosters2;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Technique, BoosterType.A);
				boosters.Add( booster );
			}

			count = this.techniqueBoosters3;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Technique, BoosterType.S);
				boosters.Add( booster );
			}

			count = this.speedBoosters0;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Speed, BoosterType.C);
				boosters.Add( booster );
			}

			count = this.speedBoosters1;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Speed, BoosterType.B);
				boosters.Add( booster );
			}

			count = this.speedBoosters2;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Speed, BoosterType.A);
				boosters.Add( booster );
			}

			count = this.speedBoosters3;
			for (; count>0; --count)
			{
				Booster booster = new Booster(Talent.Speed, BoosterType.S);
				boosters.Add( booster );
			}

			return boosters;
		}

		/// <summary>
		/// Returns the first positive value in this order: soft, hard, energy, then attack tiers 0
		/// to 3, defense, technique, speed. It returns 0 if none is positive. For example,
		/// hardCurrency 50 with energy 10 returns 50.
		/// </summary>
		public int GetAmount()
		{
			if (this.softCurrency > 0)
				return this.softCurrency;

			if (this.hardCurrency > 0)
				return this.hardCurrency;

			if (this.energy > 0)
				return this.energy;

			if (this.attackBoosters0 > 0)
				return this.attackBoosters0;

			if (this.attackBoosters1 > 0)
				return this.attackBoosters1;

			if (this.attackBoosters2 > 0)
				return this.attackBoosters2;

			if (this.attackBoosters3 > 0)
				return this.attackBoosters3;

			if (this.defenseBoosters0 > 0)
				return this.defenseBoosters0;

			if (this.defenseBoosters1 > 0)
				return this.defenseBoosters1;

			if (this.defenseBoosters2 > 0)
				return this.defenseBoosters2;

			if (this.defenseBoosters3 > 0)
				return this.defenseBoosters3;

			if (this.techniqueBoosters0 > 0)
				return this.techniqueBoosters0;

			if (this.techniqueBoosters1 > 0)
				return this.techniqueBoosters1;

			if (this.techniqueBoosters2 > 0)
				return this.techniqueBoosters2;

			if (this.techniqueBoosters3 > 0)
				return this.techniqueBoosters3;

			if (this.speedBoosters0 > 0)
				return this.speedBoosters0;

			if (this.speedBoosters1 > 0)
				return this.speedBoosters1;

			if (this.speedBoosters2 > 0)
				return this.speedBoosters2;

			if (this.speedBoosters3 > 0)
				return this.speedBoosters3;

			return 0;
		}

		/// <summary>
		/// Starts from the currency or energy amount and adds every positive booster count on top.
		/// For example, attackBoosters0 = 2 plus speedBoosters2 = 3 gives 5, and energy 10 alone
		/// gives 10.
		/// </summary>
		public int GetTotalAmount()
		{
			int amount = 0;
			if (this.softCurrency > 0)
				amount = this.softCurrency;

			if (this.hardCurrency > 0)
				amount = this.hardCurrency;

			if (this.energy > 0)
				amount = this.energy;

			if (this.attackBoosters0 > 0)
				amount += this.attackBoosters0;

			if (this.attackBoosters1 > 0)
				amount += this.attackBoosters1;

			if (this.attackBoosters2 > 0)
				amount += this.attackBoosters2;

			if (this.attackBoosters3 > 0)
				amount += this.attackBoosters3;

			if (this.defenseBoosters0 > 0)
				amount += this.defenseBoosters0;

			if (this.defenseBoosters1 > 0)
				amount += this.defenseBoosters1;

			if (this.defenseBoosters2 > 0)
				amount += this.defenseBoosters2;

			if (this.defenseBoosters3 > 0)
				amount += this.defenseBoosters3;

			if (this.techniqueBoosters0 > 0)
				amount += this.techniqueBoosters0;

			if (this.techniqueBoosters1 > 0)
				amount += this.techniqueBoosters1;

			if (this.techniqueBoosters2 > 0)
				amount += this.techniqueBoosters2;

			if (this.techniqueBoosters3 > 0)
				amount += this.techniqueBoosters3;

			if (this.speedBoosters0 > 0)
				amount += this.speedBoosters0;

			if (this.speedBoosters1 > 0)
				amount += this.speedBoosters1;

			if (this.speedBoosters2 > 0)
				amount += this.speedBoosters2;

			if (this.speedBoosters3 > 0)
				amount += this.speedBoosters3;

			return amount;
		}

		/// <summary>
		/// Builds one entry per category in this order: hard currency, soft currency, booster tiers
		/// 0 to 3, energy. A tier entry is added when that tier's attack count is positive. It then
		/// sums all four talents at that tier; for example, attackBoosters1 = 2 and speedBoosters1
		/// = 3 give 5.
		/// </summary>
		public List<int> GetTotalAmountPerCategory()
		{
			List<int> amountPerCategory = new List<int>();

			if (this.hardCurrency > 0) amountPerCategory.Add(this.hardCurrency);
			if (this.softCurrency > 0) amountPerCategory.Add(this.softCurrency);

			if (this.attackBoosters0 > 0)
				amountPerCategory.Add(this.attackBoosters0 + this.defenseBoosters0 + this.speedBoosters0 + this.techniqueBoosters0);

			if (this.attackBoosters1 > 0)
				amountPerCategory.Add(this.attackBoosters1 + this.defenseBoosters1 + this.speedBoosters1 + this.techniqueBoosters1);

			if (this.attackBoosters2 > 0)
				amountPerCategory.Add(this.attackBoosters2 + this.defenseBoosters2 + this.speedBoosters2 + this.techniqueBoosters2);

			if (this.attackBoosters3 > 0)
				amountPerCategory.Add(this.attackBoosters3 + this.defenseBoosters3 + this.speedBoosters3 + this.techniqueBoosters3);

			if (this.energy > 0) amountPerCategory.Add(this.energy);

			return amountPerCategory;
		}

		/// <summary>
		/// These numbers are what the server sends in the type field, so they must not be
		/// renumbered.
		/// </summary>
		public enum Type
		{
			Energy = 0,
			SoftCurrency = 1,
			HardCurrency = 2,
			Booster = 3,
			SpecialOffer = 4
		}
	}
}

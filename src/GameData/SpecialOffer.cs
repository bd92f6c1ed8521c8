/*
 * Builds an offer from an inventory item whose shop description is "fame/seconds/percent". For
 * example, "30/120/25" gives fame 30, 120 seconds and 0.25 off. Item names and sprite names split
 * on '/' are paired by index with per-category amounts.
 */
using System.Collections.Generic;

namespace GameData
{
    public class SpecialOffer
	{
		public class ItemCategory
		{
			public string Title { get; set; }
			public string SpriteName { get; set; }
			public int Amount { get; set; }
		}

		public SpecialOffer( Item inventoryItem )
		{
			InventoryItem = inventoryItem;

			string[] itemNames = inventoryItem.ShopItem.itemName.Split( '/' );
			string[] itemDescriptions = inventoryItem.ShopItem.itemDescription.Split( '/' );
			string[] itemSprites = inventoryItem.ShopItem.spriteName.Split( '/' );

			RequiredFame = int.Parse( itemDescriptions[0] );
			RequiredSeconds = int.Parse( itemDescriptions[1] );
			OffPercent = float.Parse( itemDescriptions[2] ) / 100.0f;

			List<int> quantities = inventoryItem.ShopItem.GetTotalAmountPerCategory();

			ItemsCategories = new List<ItemCategory>();

			// The number of names sets the count, so the sprite list and the quantity list each
			// need at least that many entries.
			for( int i = 0; i < itemNames.Length; i++ )
			{
				ItemsCategories.Add( new ItemCategory
				{
					Title = itemNames[i],
					SpriteName = itemSprites[i],
					Amount = quantities[i]
				} );
			}
		}

		public string ID
		{
			get
			{
				return InventoryItem.ID;
			}
		}
		public string Price
		{
			get
			{
				return InventoryItem.Price;
			}
		}

		public Item InventoryItem { get; private set; }

        public List<ItemCategory> ItemsCategories { get; private set; }

        public int RequiredFame { get; private set; }
        public int RequiredSeconds { get; private set; }
        public float OffPercent { get; private set; }
	}
}

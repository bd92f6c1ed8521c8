/*
 * Popup that shows one Item's title, description, price and sprite, filled in when Item is
 * assigned.
 */
using UnityEngine;

public class UIStorePopUp : UIPopUp {
	public UIStoreScreen manager;
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UILabel price;
	public UISprite sprite;
	
	private Item item;
	
	public Item Item {
		get {
			return item;
		}
		
		set {
			item = value;
			
			// Title and Description are shown as stored, without the localization lookup that
			// UIStoreItem applies.
			titleLabel.text = item.Title;
			descriptionLabel.text = item.Description;
			price.text = item.Price;
			
			if (sprite)
				sprite.spriteName = item.SpriteName;
		}
	}
}

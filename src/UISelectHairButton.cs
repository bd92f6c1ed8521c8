/*
 * Option button used by UISelectHairPopup. It shows its sprite name, adds a suffix while selected,
 * and reports clicks to its popup.
 */
using UnityEngine;

public class UISelectHairButton : MonoBehaviour {

	public UISprite sprite;
	public string selectBaseName = "_select";

	/// <summary>
	/// Must be set before a click arrives; the popup assigns it when it creates the button.
	/// </summary>
	public UISelectHairPopup Popup { get; set; }
	
	private string spriteName;
	public string Sprite
	{
		get
		{
			return spriteName;
		}
		
		set
		{
			spriteName = value;
			// Setting the sprite always shows the unselected name, so Selected should be set after
			// it.
			sprite.spriteName = spriteName;
		}
	}
	
	private bool selected;
	public bool Selected
	{
		get
		{
			return selected;
		}
		set
		{
			selected = value;
			// For example, "ico_uniform_3" becomes "ico_uniform_3_select" while selected.
			if (selected)
				sprite.spriteName = spriteName + selectBaseName;
			else
				sprite.spriteName = spriteName;
		}
	}

	void OnClick()
	{
		this.Popup.SpriteButton(this);
	}
}

/*
 * Popup with a scrollable grid of options. The buttons are created on the first Open, one for each
 * number from startOffset to maxSpriteIndex. Clicking a button moves the highlight and sets
 * IndexSelected, the button's zero-based position, which renames the main sprite and raises
 * OnChanged. Confirming closes the popup and raises OnConfirm with the index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISelectHairPopup : MonoBehaviour {

	public event Action<int> OnConfirm;
	public event Action<int> OnChanged;

	public GameObject popupParent;
	public GameObject spritesParent;
	public UIDraggablePanel draggablePanel;

	public UISelectHairButton buttonPrefab;
	public UISprite mainSprite;

	public string mainBaseName = "custom_uniform_";
	public string optionBaseName = "ico_uniform_";

	public int startOffset = 1;
	public int maxSpriteIndex;

	private string spriteSelected;
	private List<UISelectHairButton> buttons;

	private int indexSelected;
	/// <summary>
	/// The index is zero-based, and the main sprite name adds startOffset: index 0 with offset 1
	/// gives "custom_uniform_1".
	/// </summary>
	public int IndexSelected
	{
		get
		{
			return indexSelected;
		}

		set
		{
			indexSelected = value;
			mainSprite.spriteName = mainBaseName + (indexSelected + startOffset);
			if (OnChanged != null)
				OnChanged.Invoke(indexSelected);
		}
	}

	public void Open()
	{
		popupParent.gameObject.SetActive(true);
		
		// Buttons are created only once; later opens reuse them, so later changes to the range or
		// names are not applied. The highlight is set only here and on clicks, not by
		// IndexSelected or RandomIndex.
		if( buttons == null )
		{
			buttons = new List<UISelectHairButton>();
			for (int i = startOffset; i <= maxSpriteIndex; i++)
			{
				UISelectHairButton b = SolriMex.InstantiateAsChild(spritesParent.transform,buttonPrefab.gameObject).GetComponent<UISelectHairButton>();
				b.Popup = this;
				b.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;

				b.Sprite = optionBaseName + i;
				// Highlights the button that matches the current index when the grid is first
				// built.
				if (i == IndexSelected + startOffset)
				{
					spriteSelected = b.Sprite;
					b.Selected = true;
				}
				buttons.Add(b);
			}
			// Lays the grid out again after all buttons are added.
			spritesParent.GetComponent<UIGrid>().Reposition();
		}
		
	}
	public void Close()
	{
		popupParent.gameObject.SetActive(false);
	}

	public void RandomIndex()
	{
		// The integer Range excludes its maximum; with offset 1 and max 10 it returns 0 to 9,
		// matching the ten buttons.
		IndexSelected = UnityEngine.Random.Range(0, maxSpriteIndex - startOffset + 1);
	}

	public void ConfirmButton()
	{
		Close();
		if (OnConfirm != null)
			OnConfirm.Invoke(indexSelected);		
	}

	public void SpriteButton(UISelectHairButton button)
	{
		// Removes the highlight from the previously selected button before moving it.
		if (!string.IsNullOrEmpty(spriteSelected))
		{
			buttons.Find(b => b.Sprite == spriteSelected).Selected = false;
		}
		
		spriteSelected = button.Sprite;
		button.Selected = true;
		// The button's list position equals i - startOffset because buttons are added in order.
		IndexSelected = GetIndex(spriteSelected);		
	}

	private int GetIndex(string spriteSelected)
	{
		// Returns -1 when no button has that sprite name.
		return buttons.FindIndex( b => b.Sprite == spriteSelected );
	}
}

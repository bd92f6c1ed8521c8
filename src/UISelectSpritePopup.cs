/*
 * Popup with a scrollable grid of options. The buttons are created on the first Open, one for each
 * number from startOffset to maxSpriteIndex. Clicking a button moves the highlight and sets
 * IndexSelected, its zero-based position, which renames and resizes the main sprite and raises
 * OnChanged. Closing hides the popup and unloads unused assets, and confirming then raises
 * OnConfirm.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISelectSpritePopup : MonoBehaviour {

	public event Action<int> OnConfirm;
	public event Action<int> OnChanged;

	public GameObject popupParent;
	public GameObject spritesParent;
	public UIDraggablePanel draggablePanel;

	public UISelectSpriteButton buttonPrefab;
	public UISprite mainSprite;

	public string mainBaseName = "custom_uniform_";
	public string optionBaseName = "ico_uniform_";

	public int startOffset = 1;
	public int maxSpriteIndex;

	private string spriteSelected;
	private List<UISelectSpriteButton> buttons;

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
			// Resizes the main sprite to the native size of the newly chosen sprite.
			mainSprite.MakePixelPerfect();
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
			buttons = new List<UISelectSpriteButton>();
			for (int i = startOffset; i <= maxSpriteIndex; i++)
			{
				UISelectSpriteButton b = SolriMex.InstantiateAsChild(spritesParent.transform,buttonPrefab.gameObject).GetComponent<UISelectSpriteButton>();
				b.Popup = this;
				b.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;

				b.Sprite = optionBaseName + i;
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
		// Frees assets that nothing references any more, such as the option textures once the grid
		// is hidden.
		Resources.UnloadUnusedAssets();
	}

	public void RandomIndex()
	{
		// The integer Range excludes its maximum; with offset 1 and max 10 it returns 0 to 9,
		// matching the ten buttons.
		IndexSelected = UnityEngine.Random.Range(0, maxSpriteIndex - startOffset + 1);
	}

	public void ConfirmButton()
	{
		// Close runs, including the asset unload, before OnConfirm listeners are called.
		Close();
		if (OnConfirm != null)
			OnConfirm.Invoke(indexSelected);		
	}

	public void SpriteButton(UISelectSpriteButton button)
	{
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

using UnityEngine;
using System;

/// <summary>
/// Colour swatch button: a tap opens the colour picker on its colour, and every colour the picker
/// produces is shown on the swatch and reported through OnColorChanged.
/// </summary>
public class UIColorPickerButton : MonoBehaviour
{
	/// <summary>
	/// Raised with this button and its new colour when the player picks a colour.
	/// </summary>
	public event Action<UIColorPickerButton, Color> OnColorChanged;

	/// <summary>
	/// Sprite tinted with the colour.
	/// </summary>
	public UISprite colorSprite;

	/// <summary>
	/// The picker this button opens.
	/// </summary>
	public UIColorPickerPopup picker;

	/// <summary>
	/// Localization key of the picker's title.
	/// </summary>
	public string title;

	Color color;

	/// <summary>
	/// Sets the colour shown, without raising OnColorChanged.
	/// </summary>
	public void Config(Color newColor)
	{
		color = newColor;
		colorSprite.color = newColor;
	}

	/// <summary>
	/// Opens the picker on the current colour; it reports to this button until it closes.
	/// </summary>
	void OnClick()
	{
		picker.OnChanged += PickerChanged;
		picker.OnClosed += PickerClosed;
		picker.Open(Localization.Localize(title), color);
	}

	void PickerChanged(Color newColor)
	{
		Config(newColor);

		if (OnColorChanged != null)
			OnColorChanged(this, newColor);
	}

	void PickerClosed(Color finalColor)
	{
		picker.OnChanged -= PickerChanged;
		picker.OnClosed -= PickerClosed;
	}
}

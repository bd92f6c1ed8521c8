/*
 * Avatar customization tab that links pickers, popups and checkboxes to a CharacterBuilder preview
 * and the shield crest. Start wires each picker's change event straight into characterBuilder or
 * crestCustomizer and marks the starting hair and skin checkboxes. It also subscribes
 * AvatarUpdated so the controls reload from the saved PlayerData.Avatar, while
 * AvatarRandomlyUpdated reloads them from the builder's current values. Skin tone is stored in the
 * builder as a grey whose red channel selects the tone, and the skin button shows a matching
 * colored swatch. Name edits go through SessionManager.ChangeName, and a warning is shown when the
 * server rejects the name.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIVisualTab : UITab
{
    public GameObject randomizeButton;
    public GameObject saveButton;
    public UICheckbox beardCheckbox;
    public UISprite hairColorButton;
    public UISprite skinColorButton;
    public GameObject bandanaButton;

    public ShieldBuilder crestCustomizer;

    public UISelectSpritePopup uniformPopup;
    public UISelectHairPopup hairPopup;
    public UISelectSpritePopup crestPopup;

    public UIColorPickerPopup bandanaColorPopup;
    public UIColorPickerPopup teamColorPopup;
    public GameObject hairColorPopup;
    public GameObject skinColorPopup;

    public List<UIColorPickerButton> teamColors;
    public UIColorPickerButton bandanaColor;

    public CharacterBuilder characterBuilder;
    public RotateOnDrag characterRotate;

    public UIStatsPopUp popup;

    public UICheckbox[] hairColorsCheckbox;
    public UICheckbox[] skinColorsCheckbox;

	public GameObject nameInput;
	public GameObject nameLabel;
    public UILabel[] playerNameLabel;

    public UIInput input;

	private int typeSelected;
	private int fameSelected;

	void Awake()
	{
        // A name equal to the player ID gets the localized prompt as both default and current text
        // instead of showing the ID.
        if (SessionManager.PlayerName == SessionManager.PlayerID)
        {
            input.defaultText = Localization.Localize("clubCenterPlayerNameInput");
            input.text = input.defaultText;
        }
        else
        {
            input.text = SessionManager.PlayerName;
        }
	}

    void Start()
	{
        if (SessionManager.PlayerName == SessionManager.PlayerID)
		{
            input.defaultText = Localization.Localize("clubCenterPlayerNameInput");
            input.text = input.defaultText;
		}
		else
		{
            input.text = SessionManager.PlayerName;
		}

        // Removed again in OnDestroy, so saved-avatar changes refresh the controls only while this
        // component exists.
        PlayerData.OnAvatarUpdated += AvatarUpdated;

        hairPopup.OnChanged += (int index) =>
		{
            this.characterBuilder.Hair = index;
            // Hair styles 1 and 8 take a bandana, so the bandana button is shown only for those
            // and only while this tab's object is active.
            this.bandanaButton.SetActive((index == 1 || index == 8) && this.gameObject.activeSelf);
		};

        uniformPopup.OnChanged += (int index) =>
        {
            this.characterBuilder.UniformPattern = index;
        };

        crestPopup.OnChanged += (int index) =>
        {
            this.crestCustomizer.CrestPattern = index;
        };

        foreach (UIColorPickerButton button in teamColors)
        {
            button.OnColorChanged += (UIColorPickerButton colorButton, Color newColor) =>
            {
                // The fired button is found by reference in teamColors. Index 0 drives colour 1,
                // index 1 drives colour 2, and any later index drives colour 3, on both the
                // uniform and the crest.
                int colorIndex = teamColors.FindIndex((UIColorPickerButton c) => { return c == colorButton; });

                if (colorIndex == 0)
                {
                    characterBuilder.UniformColor1 = newColor;
                    crestCustomizer.CrestColor1 = newColor;
                }
                else if (colorIndex == 1)
                {
                    characterBuilder.UniformColor2 = newColor;
                    crestCustomizer.CrestColor2 = newColor;
                }
                else
                {
                    characterBuilder.UniformColor3 = newColor;
                    crestCustomizer.CrestColor3 = newColor;
                }
            };
        }

        bandanaColor.OnColorChanged += (UIColorPickerButton colorButton, Color newColor) =>
        {
            characterBuilder.BandanaColor = newColor;
        };

		foreach (UICheckbox col in hairColorsCheckbox)
		{
			// Pre-checks the first swatch whose Fill sprite color equals the builder's hair color.
			// If none matches, no checkbox starts checked.
			if (characterBuilder.HairColor == col.transform.Find("Fill").GetComponent<UISprite>().color)
			{
				col.startsChecked = true;
				break;
			}
		}

        // Maps the saved skin grey to a checkbox index, lighter tones to lower indices. Example: r
        // 0.6 gives ceil(2) = 2, so index 1. The result is then clamped into the array's range.
        int skinIndex = 3 - Mathf.CeilToInt(PlayerData.Avatar.skinColor.r / 0.3f);
        if (skinIndex >= skinColorsCheckbox.Length)
        {
            skinIndex = skinColorsCheckbox.Length - 1;
        }
        if (skinIndex < 0)
        {
            skinIndex = 0;
        }
        skinColorsCheckbox[skinIndex].startsChecked = true;

        // Called once here so the controls show the saved avatar before any update event arrives.
        AvatarUpdated();
    }

    void OnDestroy()
    {
        PlayerData.OnAvatarUpdated -= AvatarUpdated;
    }

	public override void Open()
	{
        base.Open();

        // Every picker popup starts closed each time the tab opens, whatever state it was left in.
        hairPopup.Close();
        uniformPopup.Close();
        teamColorPopup.Close();
        crestPopup.Close();
        bandanaColorPopup.Close();
		hairColorPopup.SetActive(false);
        skinColorPopup.SetActive(false);
        bandanaButton.SetActive(characterBuilder.Hair == 1 || characterBuilder.Hair == 8);
		nameInput.SetActive(true);
		nameLabel.SetActive(false);

        foreach (UILabel name in playerNameLabel)
        {
            name.text = SessionManager.PlayerName;
        }
	}

	public override void Close()
	{
        base.Close();
    }

    private void OnNameSubmit(string newName)
    {
        SessionManager.ChangeName(newName, OnNameChanged);
    }

    private void OnNameChanged(Server.RequestResponse response)
    {
        // Any response other than OK is reported as a name already in use, and the name labels are
        // blanked; on OK nothing changes here.
        if (response.type != RequestResponseType.OK)
		{
			UIPopupProxy.Instance.Popup.ShowMessage("warningPopupNameUsed", true, null);

		    foreach (UILabel name in playerNameLabel)
		    {
		    	name.text = string.Empty;
		    }
        }
    }

    private void OpenHairColorPopup()
	{
		hairColorPopup.SetActive(true);
	}

    private void OpenSkinColorPopup()
    {
        skinColorPopup.SetActive(true);
    }

    private void ChangeHairColor(GameObject clickedBtn)
	{
        // The chosen hair color is read from the clicked swatch's Fill child sprite.
        Color colorSelected = clickedBtn.transform.FindChild("Fill").GetComponent<UISprite>().color;
        characterBuilder.HairColor = colorSelected;
	}

	private void ChangeSkinColor(GameObject clickedBtn)
	{
		// Buttons named Color1, Color2 and Color3 set greys with red 0.9, 0.6 and 0.3; any other
		// name leaves black.
		Color colorSelected = new Color(0f, 0f, 0f);

		switch (clickedBtn.name)
		{
			case "Color3":
				colorSelected = new Color(0.3f, 0.3f, 0.3f);
				break;
			case "Color2":
                colorSelected = new Color(0.6f, 0.6f, 0.6f);
				break;
			case "Color1":
                colorSelected = new Color(0.9f, 0.9f, 0.9f);
				break;
			default:
				break;
		}

		characterBuilder.SkinColor = colorSelected;

        // The builder receives the grey code, while the button shows the swatch's own Fill color,
        // so the two values differ.
        colorSelected = clickedBtn.transform.FindChild("Fill").GetComponent<UISprite>().color;

		skinColorButton.color = colorSelected;
	}

	private void ConfirmHairColor()
	{
		hairColorPopup.SetActive(false);
        // The hair button is recolored only on confirm, not on each ChangeHairColor click.
        hairColorButton.color = characterBuilder.HairColor;
	}

	private void ConfirmSkinColor()
    {
        skinColorPopup.SetActive(false);
    }

	public void EnableBeard(bool enable)
    {
        characterBuilder.Beard = enable;
    }

    /// <summary>
    /// Same refresh as AvatarUpdated, but read from the builder's live values; the beard checkbox
    /// is left as it is.
    /// </summary>
    public void AvatarRandomlyUpdated()
    {
        for (int i = 0; i < teamColors.Count; i++)
        {
            if (i == 0)
            {
                teamColors[i].Config(characterBuilder.UniformColor1);
            }
            else if (i == 1)
            {
                teamColors[i].Config(characterBuilder.UniformColor2);
            }
            else
            {
                teamColors[i].Config(characterBuilder.UniformColor3);
            }
        }

        uniformPopup.IndexSelected = characterBuilder.UniformPattern;

        bandanaColor.Config(characterBuilder.BandanaColor);

		hairPopup.IndexSelected = characterBuilder.Hair;
        hairColorButton.color = characterBuilder.HairColor;

		Color newSkinColor = new Color(0f, 0f, 0f);
        // Example: red 0.3 gives 1 (darkest swatch), 0.6 gives 2 (middle), and every other result,
        // including 0.9 and 0, falls to the lightest swatch.
        int newSkinIndex = Mathf.CeilToInt(characterBuilder.SkinColor.r / 0.3f);
		switch (newSkinIndex)
		{
			case 1:
                newSkinColor = new Color(0.576f, 0.396f, 0.243f);
				break;
			case 2:
                newSkinColor = new Color(0.749f, 0.576f, 0.388f);
				break;
			case 3:
				newSkinColor = new Color(0.965f, 0.843f, 0.663f);
				break;
			default:
                newSkinColor = new Color(0.965f, 0.843f, 0.663f);
				break;
		}
		skinColorButton.color = newSkinColor;

        crestPopup.IndexSelected = characterBuilder.ShieldPattern;
    }

    private void AvatarUpdated()
    {
        for (int i = 0; i < teamColors.Count; i++)
        {
            if (i == 0)
            {
                teamColors[i].Config(PlayerData.Avatar.uniformColor1);
            }
            else if (i == 1)
            {
                teamColors[i].Config(PlayerData.Avatar.uniformColor2);
            }
            else
            {
                teamColors[i].Config(PlayerData.Avatar.uniformColor3);
            }
        }

        uniformPopup.IndexSelected = PlayerData.Avatar.uniform;

        crestPopup.IndexSelected = PlayerData.Avatar.shieldShape;

        // The bandana picker is loaded from the avatar's second hair color.
        bandanaColor.Config(PlayerData.Avatar.hairColor2);

		hairPopup.IndexSelected = PlayerData.Avatar.hair;
        hairColorButton.color = PlayerData.Avatar.hairColor1;

        beardCheckbox.isChecked = PlayerData.Avatar.beard;

        Color newSkinColor = new Color(0f, 0f, 0f);
		int newSkinIndex = Mathf.CeilToInt(PlayerData.Avatar.skinColor.r / 0.3f);
		switch (newSkinIndex)
		{
			case 1:
				newSkinColor = new Color(0.576f, 0.396f, 0.243f);
				break;
			case 2:
				newSkinColor = new Color(0.749f, 0.576f, 0.388f);
				break;
			case 3:
				newSkinColor = new Color(0.965f, 0.843f, 0.663f);
				break;
			default:
                newSkinColor = new Color(0.965f, 0.843f, 0.663f);
				break;
		}
        skinColorButton.color = newSkinColor;
    }
}

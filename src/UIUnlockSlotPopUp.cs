using UnityEngine;

/// <summary>
/// Popup offering a locked, available slot for its price; buying goes through ClubController.BuySlot,
/// which closes this popup and checks the player's currency.
/// </summary>
public class UIUnlockSlotPopUp : UIPopUp
{
	private static UIUnlockSlotPopUp instance;

	/// <summary>
	/// The popup of the scene.
	/// </summary>
	public static UIUnlockSlotPopUp Instance
	{
		get
		{
			// A destroyed popup reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIUnlockSlotPopUp)FindObjectOfType(typeof(UIUnlockSlotPopUp));
			return instance;
		}
	}

	/// <summary>
	/// Labels showing the slot's price.
	/// </summary>
	public UILabel[] priceLabel;

	/// <summary>
	/// Currency icons; the one of the slot's price is shown.
	/// </summary>
	public GameObject softCurrencyIcon;
	public GameObject hardCurrencyIcon;

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Opens the popup with the slot's price: soft currency when it has one, else hard currency.
	/// </summary>
	public void Show(StructureSlot slot)
	{
		Open();

		bool soft = slot.softCurrencyPrice > 0;
		softCurrencyIcon.SetActive(soft);
		hardCurrencyIcon.SetActive(!soft);

		foreach (UILabel label in priceLabel)
			label.text = (soft ? slot.softCurrencyPrice : slot.hardCurrencyPrice).ToString();
	}

	/// <summary>
	/// Buy button: buys the slot last tapped.
	/// </summary>
	void BuyButton()
	{
		ClubController.Instance.BuySlot();
	}
}

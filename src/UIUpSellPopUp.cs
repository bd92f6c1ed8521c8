using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// "Not enough" popup: shows what the player is short of (hard or soft currency, boosters,
/// energy) and offers the store on the matching tab.
/// </summary>
public class UIUpSellPopUp : UIPopUp
{
	private static UIUpSellPopUp instance;

	/// <summary>
	/// The popup of the scene.
	/// </summary>
	public static UIUpSellPopUp Instance
	{
		get
		{
			// A destroyed popup reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIUpSellPopUp)FindObjectOfType(typeof(UIUpSellPopUp));
			return instance;
		}
	}

	/// <summary>
	/// One group per kind of shortfall; only the groups with a shortfall are shown.
	/// </summary>
	public GameObject hardCurrencyObject;
	public GameObject softCurrencyObject;
	public GameObject boosterObject;
	public GameObject energyObject;

	public UILabel[] hardCurrencyLabel;
	public UILabel[] softCurrencyLabel;
	public UILabel[] boosterLabel;
	public UILabel[] energyLabel;
	public UIBoosterIcon boosterIcon;

	/// <summary>
	/// The store the buy button opens; when unset, the scene's store is looked up.
	/// </summary>
	public UIStoreScreen store;

	/// <summary>
	/// The shortfall shown by the next Open.
	/// </summary>
	int hardCurrency, softCurrency, boosters, energy;
	GameData.Booster booster;

	/// <summary>
	/// Store tab of the first shortfall, in hard currency, soft currency, energy, booster order.
	/// </summary>
	string storeTab;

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
	/// Sets the shortfall of each kind (zero hides it) and opens the popup, after delay seconds
	/// when delay is positive. booster is the GameData.Booster that is short.
	/// </summary>
	public void SetAndOpen(int hardCurrency, int softCurrency, int boosters = 0, object booster = null, int energy = 0, float delay = 0f)
	{
		this.hardCurrency = hardCurrency;
		this.softCurrency = softCurrency;
		this.boosters = booster != null ? boosters : 0;
		this.booster = (GameData.Booster)booster;
		this.energy = energy;

		if (hardCurrency > 0)
			storeTab = "HardCurrency";
		else if (softCurrency > 0)
			storeTab = "SoftCurrency";
		else if (energy > 0)
			storeTab = "Energy";
		else
			storeTab = "Booster";

		if (delay > 0f)
			Invoke("Open", delay);
		else
			Open();
	}

	/// <summary>
	/// Shows the popup with the shortfall last set.
	/// </summary>
	public override void Open()
	{
		base.Open();

		hardCurrencyObject.SetActive(hardCurrency > 0);
		softCurrencyObject.SetActive(softCurrency > 0);
		boosterObject.SetActive(boosters > 0);
		energyObject.SetActive(energy > 0);

		foreach (UILabel label in hardCurrencyLabel)
			label.text = hardCurrency.ToString();
		foreach (UILabel label in softCurrencyLabel)
			label.text = softCurrency.ToString();
		foreach (UILabel label in boosterLabel)
			label.text = boosters + "x";
		foreach (UILabel label in energyLabel)
			label.text = energy.ToString();

		if (boosters > 0)
			boosterIcon.Set(booster, true);
	}

	/// <summary>
	/// Offers what an action's pendencies say is missing (currency, energy, or boosters of the given
	/// booster). A fame or level requirement cannot be bought, so it is only told, before anything
	/// else. Returns whether something was shown.
	/// </summary>
	public bool ShowShortfall(List<ActionPendency> pending, GameData.Booster booster)
	{
		if (pending.Exists(p => p.type == ActionPendency.Type.FameNotEnough || p.type == ActionPendency.Type.LevelNotEnough))
		{
			UIPopupProxy.Instance.Popup.ShowMessage("warningPopupNotEnoughFame", true, null);
			return true;
		}

		int hard = 0, soft = 0, energy = 0, boosters = 0;
		foreach (ActionPendency p in pending)
		{
			// val holds the amount the action needs.
			switch (p.type)
			{
				case ActionPendency.Type.HardCurrencyNotEnough:
					hard = (int)p.val - PlayerData.HardCurrency;
					break;
				case ActionPendency.Type.SoftCurrencyNotEnough:
					soft = (int)p.val - PlayerData.SoftCurrency;
					break;
				case ActionPendency.Type.EnergyNotEnough:
					energy = (int)p.val - PlayerData.Energy;
					break;
				case ActionPendency.Type.BoosterAmountNotEnough:
					boosters = (int)p.val - booster.Amount;
					break;
			}
		}

		if (hard <= 0 && soft <= 0 && energy <= 0 && boosters <= 0)
			return false;

		SetAndOpen(Mathf.Max(hard, 0), Mathf.Max(soft, 0), Mathf.Max(boosters, 0), booster, Mathf.Max(energy, 0));
		return true;
	}

	/// <summary>
	/// Buy button: closes the popup and opens the store on the tab of the shortfall.
	/// </summary>
	void BuyButton()
	{
		Close();

		if (store == null)
			store = UIStoreScreen.Instance;

		if (store == null)
		{
			Debug.LogWarning("UIUpSellPopUp: no store in the scene");
			return;
		}

		store.TabToOpen = storeTab;
		store.Open();
	}
}

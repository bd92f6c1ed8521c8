using UnityEngine;
using System;
using System.Collections.Generic;
using GameData;

/// <summary>
/// The club HUD: currencies, energy, fame level and XP, and the entry to the club's popups. The
/// ClubController reports taps on slots, structures, the marketing centre, the club centre and the
/// guild centre here, and this screen opens the popup that fits. It also shows a pending fame
/// level-up once the club is laid out.
/// </summary>
public class UIClubScreen : UIScreen
{
	private static UIClubScreen instance;

	/// <summary>
	/// The club screen of the scene.
	/// </summary>
	public static UIClubScreen Instance
	{
		get
		{
			// A destroyed screen reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIClubScreen)FindObjectOfType(typeof(UIClubScreen));
			return instance;
		}
	}

	/// <summary>
	/// Raised when the level-up popup is shown.
	/// </summary>
	public event Action OnLevelUp;

	/// <summary>
	/// Raised when a structure or the marketing centre is selected.
	/// </summary>
	public event Action OnStructureSelected;

	/// <summary>
	/// Raised when an empty or locked slot is selected.
	/// </summary>
	public event Action OnSlotSelected;

	/// <summary>
	/// Raised each time the screen opens.
	/// </summary>
	public event Action<UIScreen> OnScreenOpened;

	/// <summary>
	/// Raised when a popup closes and no other popup is open.
	/// </summary>
	public static event Action OnNoOpenPopUp;

	/// <summary>
	/// The HUD camera; taps that hit the HUD do not reach the club behind it.
	/// </summary>
	public Camera uiCam;

	public UILabel[] softCurrencyLabel;
	public UILabel[] hardCurrencyLabel;
	public UILabel[] energyLabel;
	public UILabel[] levelLabel;
	public UILabel[] xpLabel;
	public UISlider xpSlider;
	public GameObject facebookButton;

	/// <summary>
	/// Popups without a scene singleton of their own.
	/// </summary>
	public UISingleProcessStatus processStatusPopUp;
	public UIStatsPopUp statsPopUp;
	public UILevelUpPopUp levelUpPopUp;
	public UIEnterGuildPopUp enterGuildPopUp;

	bool facebookButtonActive = true;

	/// <summary>
	/// Set while a collected reward is on its way to the HUD; currency changes then wait for
	/// UpdateHud.
	/// </summary>
	bool hudBlocked;

	/// <summary>
	/// Whether the Facebook button is shown (tutorials hide it).
	/// </summary>
	public bool FacebookButtonActive
	{
		get { return facebookButtonActive; }
		set
		{
			facebookButtonActive = value;
			facebookButton.SetActive(value);
		}
	}

	/// <summary>
	/// The structure the structure popup and the upgrade act on.
	/// </summary>
	public BuiltStructure SelectedStructure { get; set; }

	/// <summary>
	/// How many popups are open.
	/// </summary>
	public int CurrentPopupsOpened
	{
		get
		{
			int count = 0;
			foreach (UIPopUp popup in FindObjectsOfType(typeof(UIPopUp)))
			{
				if (popup.IsOpen)
					count++;
			}
			return count;
		}
	}

	/// <summary>
	/// The HUD shows from the start, so the base does not hide it.
	/// </summary>
	protected override void Awake()
	{
		instance = this;

		PlayerData.OnSoftCurrencyUpdated += OnValueUpdated;
		PlayerData.OnHardCurrencyUpdated += OnValueUpdated;
		PlayerData.OnEnergyUpdated += OnValueUpdated;
		PlayerData.OnXPUpdated += OnValueUpdated;
		PlayerData.OnFameUp += OnFameUp;
		UIPopUp.OnPopUpClosed += OnPopUpClosed;
		ClubController.OnClubInitialized += OnClubInitialized;

		Open();
	}

	void OnDestroy()
	{
		instance = null;

		PlayerData.OnSoftCurrencyUpdated -= OnValueUpdated;
		PlayerData.OnHardCurrencyUpdated -= OnValueUpdated;
		PlayerData.OnEnergyUpdated -= OnValueUpdated;
		PlayerData.OnXPUpdated -= OnValueUpdated;
		PlayerData.OnFameUp -= OnFameUp;
		UIPopUp.OnPopUpClosed -= OnPopUpClosed;
		ClubController.OnClubInitialized -= OnClubInitialized;
	}

	public override void Open()
	{
		base.Open();
		facebookButton.SetActive(facebookButtonActive);
		UpdateHud();

		if (OnScreenOpened != null)
			OnScreenOpened(this);
	}

	/// <summary>
	/// Hides the HUD (during the club level-up sequence).
	/// </summary>
	public void Hide()
	{
		Close();
	}

	/// <summary>
	/// Holds the currency labels until the next UpdateHud.
	/// </summary>
	public void BlockHUDUpdates()
	{
		hudBlocked = true;
	}

	/// <summary>
	/// Shows the player's currencies, energy, fame and XP progress, and lifts BlockHUDUpdates.
	/// </summary>
	public void UpdateHud()
	{
		hudBlocked = false;

		foreach (UILabel label in softCurrencyLabel)
			label.text = PlayerData.SoftCurrency.ToString();
		foreach (UILabel label in hardCurrencyLabel)
			label.text = PlayerData.HardCurrency.ToString();
		foreach (UILabel label in energyLabel)
			label.text = PlayerData.Energy + "/" + PlayerData.MaxEnergy;
		foreach (UILabel label in levelLabel)
			label.text = PlayerData.Fame.ToString();

		// FameUps[Fame].RequiredXP is the XP that leaves the current level; the bar runs from the
		// previous level's threshold to it and stays full at the top level.
		List<FameUp> fameUps = ParametersData.FameUps;
		int fame = PlayerData.Fame;
		int from = fame > 0 && fame <= fameUps.Count ? fameUps[fame - 1].RequiredXP : 0;
		int to = fame < fameUps.Count - 1 ? fameUps[fame].RequiredXP : from;
		xpSlider.sliderValue = to > from ? Mathf.Clamp01((float)(PlayerData.XP - from) / (to - from)) : 1f;
		foreach (UILabel label in xpLabel)
			label.text = PlayerData.XP + "/" + to;
	}

	/// <summary>
	/// Options button: opens the options popup.
	/// </summary>
	void OptionsButton()
	{
		UIOptionsPopUp.Instance.Open();
	}

	/// <summary>
	/// Facebook button: logs in to Facebook; the controller then links the account to the player,
	/// which pays the Facebook reward the first time.
	/// </summary>
	void FacebookButton()
	{
		FacebookController.Instance.Login();
	}

	/// <summary>
	/// Opens the player stats popup (club centre tap).
	/// </summary>
	public void ShowStats()
	{
		statsPopUp.Open();
	}

	/// <summary>
	/// Opens (or closes) the guild: the guild popup for a member, else the enter-guild popup.
	/// </summary>
	public void Guild(bool open)
	{
		if (!open)
		{
			UIGuildPopUp2.Instance.Close();
			enterGuildPopUp.Close();
		}
		else if (GuildData.BelongsToAGuild)
			UIGuildPopUp2.Instance.Open();
		else
			enterGuildPopUp.Open();
	}

	/// <summary>
	/// Opens the structure popup of a structure.
	/// </summary>
	public void SelectStructure(BuiltStructureBehaviour structure)
	{
		SelectedStructure = structure.builtStructure;
		UIStructurePopUp.Instance.Open();

		if (OnStructureSelected != null)
			OnStructureSelected();
	}

	/// <summary>
	/// An idle structure opens its structure popup; a busy one shows (or hides) its process status.
	/// </summary>
	public void SingleBuiltProcessStatus(BuiltStructureBehaviour structure, bool show)
	{
		if (structure.builtStructure.State == StructureState.Idle)
		{
			SelectStructure(structure);
			return;
		}

		SelectedStructure = structure.builtStructure;
		if (!show)
		{
			processStatusPopUp.Close();
			return;
		}

		processStatusPopUp.Show(structure.builtStructure);

		if (OnStructureSelected != null)
			OnStructureSelected();
	}

	/// <summary>
	/// Opens the build menu of an empty slot.
	/// </summary>
	public void SelectSlot(StructureSlot slot)
	{
		UIBuildPopUp.Instance.Show(slot);

		if (OnSlotSelected != null)
			OnSlotSelected();
	}

	/// <summary>
	/// Offers a locked, available slot for its price.
	/// </summary>
	public void UnlockSlot(StructureSlot slot)
	{
		UIUnlockSlotPopUp.Instance.Show(slot);

		if (OnSlotSelected != null)
			OnSlotSelected();
	}

	/// <summary>
	/// Opens the marketing centre popup.
	/// </summary>
	public void SelectMarketCenter(MarketingCenterBehaviour marketingCenter)
	{
		UIMarketingCenterPopUp.Instance.Open();

		if (OnStructureSelected != null)
			OnStructureSelected();
	}

	/// <summary>
	/// An idle marketing centre opens its popup; a busy one shows its process status.
	/// </summary>
	public void MarketingCenterProcessStatus(MarketingCenterBehaviour marketingCenter)
	{
		if (marketingCenter.marketingCenter.State == StructureState.Idle)
		{
			SelectMarketCenter(marketingCenter);
			return;
		}

		processStatusPopUp.Show(marketingCenter.marketingCenter);

		if (OnStructureSelected != null)
			OnStructureSelected();
	}

	/// <summary>
	/// Upgrades the selected structure (upgrade button of the structure popup).
	/// </summary>
	public void UpgradeStructure()
	{
		UIStructurePopUp.Instance.Close();
		ClubController.Instance.StartUpgrade(SelectedStructure);
	}

	void OnValueUpdated(int value)
	{
		if (!hudBlocked)
			UpdateHud();
	}

	/// <summary>
	/// A level-up earned in the club shows at once.
	/// </summary>
	void OnFameUp(int fame)
	{
		ShowLevelUp();
	}

	/// <summary>
	/// A level-up earned elsewhere (a match) shows once the club is laid out; the level-up popup's
	/// closing makes the club rebuild itself, which needs the layout.
	/// </summary>
	void OnClubInitialized()
	{
		if (UIGameData.LevelUp && !levelUpPopUp.IsOpen)
			ShowLevelUp();
	}

	void ShowLevelUp()
	{
		levelUpPopUp.Open();
		UpdateHud();

		if (OnLevelUp != null)
			OnLevelUp();
	}

	void OnPopUpClosed(UIPopUp popup)
	{
		if (CurrentPopupsOpened == 0 && OnNoOpenPopUp != null)
			OnNoOpenPopUp();
	}
}

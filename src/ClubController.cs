/*
 * Runs the club base scene. It turns taps on the 3D view into selections of slots, built
 * structures, the marketing center and guild buildings, and keeps the scene's slot and structure
 * objects in step with ClubData. Start-up begins with Spawner.OnSpawnerInitialized: it waits a
 * frame, loads the slot layout for the current level, spawns the saved structures and prices the
 * unowned slots. A level-up is spread over ClubData.OnLevelUp, the closing of the level-up popup,
 * the next talent-points update and Update, which together play a camera intro and then fly the
 * camera back along a path. Purchases, builds and upgrades check a pendency list first and open an
 * upsell or warning popup when something is short.
 */
using System;
using System.Collections.Generic;
using GameData;
using UnityEngine;

public class ClubController : MonoBehaviour
{
    /// <summary>
    /// Master switch for world taps. Update only routes a short tap to CheckInteraction while this
    /// is true; when it is false, releases go to the active tutorial instead.
    /// </summary>
    [SerializeField]
    private bool canInteract;
    /// <summary>
    /// Local copy of ClubData.OwnedSlotsIds, made in GetOwnedSlots. BuySlotSucess appends to both
    /// lists so they stay equal.
    /// </summary>
    private List<int> ownedSlotsIds;
    public Camera mainCam;
    /// <summary>
    /// Captured by PlayerPointsUpgraded just before the level-up intro moves the camera.
    /// ReturnToOriginalCamPosition restores it.
    /// </summary>
    private float initialFOV;
    private Vector3 initialCamPosition;
    /// <summary>
    /// Captured together with initialFOV when the intro starts. The return tween rotates to a fixed
    /// literal angle rather than to this value.
    /// </summary>
    private Vector3 initialCamRotation;
    /// <summary>
    /// Found on the parent of mainCam in Awake. It is disabled while the intro camera sequence runs
    /// and re-enabled in ClubUpgradeDone.
    /// </summary>
    private CameraControl camControl;
    private PinchRecognizer camPinch;
    /// <summary>
    /// Set when the level-up popup closes after a club level-up. The next PlayerPointsUpgraded call
    /// sees it and plays the intro; Update then clears it.
    /// </summary>
    private bool clubUpgraded;
    /// <summary>
    /// One-frame flag. PlayerPointsUpgraded sets it, and the next Update schedules
    /// ReturnToOriginalCamPosition once and clears it, so the delay is not re-armed every frame.
    /// </summary>
    private bool playingIntro;
    /// <summary>
    /// Built structure behaviours keyed by slot id. It is created only when GetOwnedSlots loads a
    /// new slot layout, and it is re-keyed whenever a structure moves.
    /// </summary>
    private Dictionary<int, BuiltStructureBehaviour> builtStructuresDictionary;
    /// <summary>
    /// Slot components of the loaded layout, keyed by StructureSlot.Id. Most slot lookups in this
    /// class index it directly, so an id missing from the layout throws.
    /// </summary>
    public Dictionary<int, StructureSlot> slots;
    public GameObject currentUpgrade;
    public GuildCenterStructure guildCenterStructure;
    public GameObject signLvlPrefab;
    private BuiltStructureBehaviour clickedStructure;
    /// <summary>
    /// Every spawned structure object, kept so that a club level-up can destroy them all before the
    /// next layout is loaded.
    /// </summary>
    private List<GameObject> builtStructuresObjs;
    private bool changeStructPosition;
    /// <summary>
    /// Last slot id the player tapped. Build, BuySlot and BuySlotSucess all act on this slot, so it
    /// must not change between a purchase request and its response.
    /// </summary>
    private int clickedSlotID;
    /// <summary>
    /// The single selection marker in the scene. InstantiateStructHighlight replaces it, and
    /// closing any popup except the booster popup destroys it.
    /// </summary>
    private GameObject selecStructHighlight;
    /// <summary>
    /// Screen position at press time. It is compared with the release position to tell a tap from a
    /// camera drag.
    /// </summary>
    private Vector2 touchBeganPos;
    public Transform clubIntroCameraPosition;
    public float clubIntroFOV;
    public GameObject clubIntroAnimation;
    public GameObject clubIntroUI;
    public iTweenPath camPath;
    private int acquiredSlot;
    public float camPathTime;
    /// <summary>
    /// Set by ClubData.OnLevelUp and consumed when the level-up popup closes, which then rebuilds
    /// the scene for the new level.
    /// </summary>
    private bool clubLeveledUp;
    public GameObject structureSpeedUpSelectorPrefab;
    public GameObject structureSpeedUpSelectorPrefabField;
    /// <summary>
    /// Speed-up markers created while R10 is selected, one per structure still training.
    /// </summary>
    private List<GameObject> r10Highlights = new List<GameObject>();
    /// <summary>
    /// Number of structures marked for an R10 speed-up. While it is zero, any press deselects R10.
    /// </summary>
    private int availableR10SpeedUpStructures;
    public GameObject structureSelectionMarkerPrefab;
    /// <summary>
    /// Seconds the intro stays on screen before the camera flies back, passed to Invoke from
    /// Update.
    /// </summary>
    public float holdingTime = 5f;
    /// <summary>
    /// True when a press closed the booster popup. It makes the matching release do nothing, so
    /// that tap does not also select something in the world.
    /// </summary>
    private bool boosterPopupWasClosed;
    /// <summary>
    /// Maximum press-to-release distance in screen pixels for a release to count as a tap.
    /// </summary>
    private float minSlideDistance = 15f;
    /// <summary>
    /// Raised at the end of InitializeEmptySlots, which runs both at scene start and whenever the
    /// level-up popup closes without a club level change.
    /// </summary>
    public static event Action OnClubInitialized;

    public static event Action OnClubUpgradeDone;

    public static event Action<bool> OnCanInteractUpdated;

    public static event Action OnSlotBought;

    public int ClickedSlotID
    {
        get
        {
            return this.clickedSlotID;
        }
        private set
        {
            this.clickedSlotID = value;
        }
    }

    public bool ChangeStructPosition
    {
        get
        {
            return this.changeStructPosition;
        }
        set
        {
            this.changeStructPosition = value;
        }
    }

    public bool CanInteract
    {
        get
        {
            return this.canInteract;
        }
        set
        {
            // Handlers run only on a real change, so setting the same value twice raises
            // OnCanInteractUpdated once. BuySlot and BuySlotSucess write the field directly and
            // raise no event.
            if (this.canInteract != value)
            {
                this.canInteract = value;
                if (ClubController.OnCanInteractUpdated != null)
                {
                    ClubController.OnCanInteractUpdated(this.canInteract);
                }
            }
        }
    }

    /// <summary>
    /// Scans every built structure and returns true on the first one in Cycle state whose progress
    /// is below 1. It returns false when none qualifies or none exist.
    /// </summary>
    public static bool IsTraining
    {
        get
        {
            bool result = false;
            foreach (BuiltStructureBehaviour current in ClubController.Instance.builtStructuresDictionary.Values)
            {
                BuiltStructure builtStructure = current.builtStructure;
                if (builtStructure != null && builtStructure.State == StructureState.Cycle && builtStructure.ProcessProgress < 1f)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// The default of -1 means no slot; slot 0 is a real slot.
    /// </summary>
    public static bool IsPlayerAvatarUsed
    {
        get
        {
            return ClubController.Instance.playerAvatarUsedInSlot >= 0;
        }
    }

    public static int PlayerAvatarUsedInSlot
    {
        get
        {
            return ClubController.Instance.playerAvatarUsedInSlot;
        }
        set
        {
            ClubController.Instance.playerAvatarUsedInSlot = value;
        }
    }

    /// <summary>
    /// Lazy singleton: Awake assigns it, and a call before that falls back to a scene search.
    /// OnDestroy clears it. The setter ignores its value.
    /// </summary>
    public static ClubController Instance
    {
        get
        {
            if (ClubController.instance == null)
            {
                ClubController.instance = (ClubController)UnityEngine.Object.FindObjectOfType(typeof(ClubController));
            }
            return ClubController.instance;
        }
        private set
        {
        }
    }


    /// <summary>
    /// Slot index of the player avatar, or -1 for none, read through the static properties above.
    /// </summary>
    private int playerAvatarUsedInSlot = -1;
    public static ClubController instance;

    /// <summary>
    /// Assigns the singleton before anything can call Instance, subscribes to game events and picks
    /// one tutorial to start. The harvest tutorial starts when CurrentTutorial lies at or above
    /// HarvestTutorialStart and below MarketingTutorialStart. The marketing and guild tutorials
    /// need an exact step match, enough fame, and no pending level-up from a match.
    /// </summary>
    private void Awake()
    {
        ClubController.instance = this;
        Spawner.OnSpawnerInitialized += new Action(this.InitializeClubScenario);
        ClubData.OnLevelUp += new Action<int>(this.OnClubLevelUp);
        PlayerData.OnTalentPointsUpdated += new Action<TalentPoints, TalentPoints>(this.PlayerPointsUpgraded);
        UIPopUp.OnPopUpClosed += new Action<UIPopUp>(this.OnPopUpClosed);
        AIR10.OnR10Selected += new Action<bool>(this.OnR10Selected);
        this.CanInteract = true;
        // Camera control and pinch sit on the parent of the camera, so mainCam must be assigned in
        // the inspector with such a parent.
        this.camControl = this.mainCam.transform.parent.GetComponent<CameraControl>();
        this.camPinch = this.mainCam.transform.parent.GetComponent<PinchRecognizer>();
        this.builtStructuresObjs = new List<GameObject>();
        if (UIGameData.CurrentTutorial < UIGameData.MarketingTutorialStart && UIGameData.CurrentTutorial >= UIGameData.HarvestTutorialStart)
        {
            TutorialManager.Instance.StartHarvestTutorial();
        }
        else if (UIGameData.CurrentTutorial == UIGameData.MarketingTutorialStart && PlayerData.Fame >= ParametersData.LevelToMarketingCenter)
        {
            if (!UIGameData.LevelUpOnMatch)
            {
                TutorialManager.Instance.StartMarketingTutorial();
            }
        }
        else if (UIGameData.CurrentTutorial == UIGameData.GuildTutorialStart && PlayerData.Fame >= ParametersData.LevelToGuildCenter && !UIGameData.LevelUpOnMatch)
        {
            TutorialManager.Instance.StartGuildTutorial();
        }
    }

    /// <summary>
    /// Unsubscribing with new delegate objects works because delegates compare equal by target and
    /// method, so the handlers added in Awake are removed.
    /// </summary>
    private void OnDestroy()
    {
        ClubController.instance = null;
        Spawner.OnSpawnerInitialized -= new Action(this.InitializeClubScenario);
        ClubData.OnLevelUp -= new Action<int>(this.OnClubLevelUp);
        PlayerData.OnTalentPointsUpdated -= new Action<TalentPoints, TalentPoints>(this.PlayerPointsUpgraded);
        UIPopUp.OnPopUpClosed -= new Action<UIPopUp>(this.OnPopUpClosed);
        AIR10.OnR10Selected -= new Action<bool>(this.OnR10Selected);
    }

    private void Update()
    {
        // A press records its start position and closes an open booster popup. A release decides
        // whether the gesture was a tap and where it goes.
        if (Input.GetMouseButtonDown(0))
        {
            if (this.canInteract && !UIPopupProxy.Instance.Popup.IsOpen)
            {
                this.touchBeganPos = Input.mousePosition;
                if (UIBoosterPopUp.Instance.Opened)
                {
                    UIBoosterPopUp.Instance.Close();
                    this.boosterPopupWasClosed = true;
                }
            }
            // Runs on every press, even while interaction is blocked. With no structures marked
            // for speed-up, R10 selection does not survive the next press.
            if (this.availableR10SpeedUpStructures == 0)
            {
                AIR10.Unselect();
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // This release belongs to the press that closed the booster popup, so it is swallowed
            // once.
            if (this.boosterPopupWasClosed)
            {
                this.boosterPopupWasClosed = false;
            }
            else if (this.canInteract && !UIPopupProxy.Instance.Popup.IsOpen)
            {
                // Example: a press at (100,100) and a release at (110,108) are about 12.8 pixels
                // apart, which is under 15, so this is a tap. A release at (120,100) is 20 pixels
                // away, counts as a drag and is ignored.
                if (Vector2.Distance(this.touchBeganPos, Input.mousePosition) < this.minSlideDistance)
                {
                    // While a tutorial is unfinished, its TouchUp gets the release first. A true
                    // result means the tutorial used the tap, and CheckInteraction is skipped.
                    if (!UIGameData.HarvestTutorialCompleted())
                    {
                        HarvestTutorial harvestTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<HarvestTutorial>();
                        if (!harvestTutorial.TouchUp())
                        {
                            this.CheckInteraction();
                        }
                    }
                    else if (!UIGameData.MarketingCenterTutorialCompleted() && TutorialManager.Instance.GetTutorial() != null)
                    {
                        MarketingTutorial marketingTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<MarketingTutorial>();
                        if (marketingTutorial != null && !marketingTutorial.TouchUp())
                        {
                            this.CheckInteraction();
                        }
                    }
                    else if (!UIGameData.DreamTeamTutorialCompleted() && TutorialManager.Instance.GetTutorial() != null)
                    {
                        DreamTeamTutorial dreamTeamTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
                        if (dreamTeamTutorial != null && !dreamTeamTutorial.TouchUp())
                        {
                            this.CheckInteraction();
                        }
                    }
                    else
                    {
                        this.CheckInteraction();
                    }
                }
            }
            else if (!this.canInteract)
            {
                // Interaction is blocked, but the tutorial still receives the release so it can
                // advance.
                if (!UIGameData.HarvestTutorialCompleted())
                {
                    HarvestTutorial harvestTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<HarvestTutorial>();
                    // Unless the harvest tutorial allows building or is at one of the listed step
                    // numbers, input axes are reset so the blocked tap leaves no input state
                    // behind.
                    if (!harvestTutorial.CanBuildStruct() && harvestTutorial.GetCurrentTutorial() != 9 && harvestTutorial.GetCurrentTutorial() != 13 && harvestTutorial.GetCurrentTutorial() != 15)
                    {
                        Input.ResetInputAxes();
                    }
                    harvestTutorial.TouchUp();
                }
                else if (!UIGameData.MarketingCenterTutorialCompleted() && TutorialManager.Instance.GetTutorial() != null)
                {
                    MarketingTutorial marketingTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<MarketingTutorial>();
                    if (marketingTutorial != null)
                    {
                        marketingTutorial.TouchUp();
                    }
                }
                else if (!UIGameData.DreamTeamTutorialCompleted() && TutorialManager.Instance.GetTutorial() != null)
                {
                    DreamTeamTutorial dreamTeamTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
                    if (dreamTeamTutorial != null)
                    {
                        dreamTeamTutorial.TouchUp();
                    }
                }
            }
        }
        // PlayerPointsUpgraded sets playingIntro, and the following frame schedules the return
        // after holdingTime seconds (5 by default).
        if (this.playingIntro)
        {
            base.Invoke("ReturnToOriginalCamPosition", this.holdingTime);
            this.clubUpgraded = false;
            this.playingIntro = false;
        }
    }

    private void OnClubLevelUp(int level)
    {
        this.clubLeveledUp = true;
    }

    /// <summary>
    /// Called by name through Invoke. It restores the field of view, then moves the camera along
    /// camPath, whose last node PlayerPointsUpgraded set to the pre-intro camera position. iTween
    /// calls ClubUpgradeDone by name on this object when the move finishes.
    /// </summary>
    private void ReturnToOriginalCamPosition()
    {
        UIClubScreen.Instance.Open();
        this.clubIntroUI.SetActive(false);
        this.mainCam.fieldOfView = this.initialFOV;
        iTween.MoveTo(this.mainCam.gameObject, iTween.Hash(new object[]
        {
                "time",
                this.camPathTime,
                "path",
                this.camPath.nodes.ToArray(),
                "easetype",
                "linear",
                "oncompletetarget",
                base.gameObject,
                "oncomplete",
                "ClubUpgradeDone"
        }));
        // Runs alongside the move for the same time, towards a fixed literal Euler rotation.
        iTween.RotateTo(this.mainCam.gameObject, iTween.Hash(new object[]
        {
                "time",
                this.camPathTime,
                "rotation",
                new Vector3(43.26341f, 44.55f, 0f)
        }));
    }

    /// <summary>
    /// End of the level-up camera sequence. It gives control back, raises OnClubUpgradeDone, may
    /// start the marketing or guild tutorial, then eases the camera's local pose back to zero over
    /// one second.
    /// </summary>
    private void ClubUpgradeDone()
    {
        this.camControl.enabled = true;
        this.camPinch.enabled = true;
        this.clubIntroAnimation.SetActive(false);
        this.CanInteract = true;
        if (ClubController.OnClubUpgradeDone != null)
        {
            ClubController.OnClubUpgradeDone();
        }
        if (UIGameData.CurrentTutorial == UIGameData.MarketingTutorialStart && PlayerData.Fame >= ParametersData.LevelToMarketingCenter)
        {
            TutorialManager.Instance.StartMarketingTutorial();
        }
        else if (UIGameData.CurrentTutorial == UIGameData.GuildTutorialStart && PlayerData.Fame >= ParametersData.LevelToGuildCenter)
        {
            TutorialManager.Instance.StartGuildTutorial();
        }
        base.StartCoroutine(this.ResetCameraLocalPos(1f));
    }

    /// <summary>
    /// Both point arguments are ignored. When a club upgrade is pending, this runs the intro;
    /// otherwise it may start a tutorial. The camera's field of view, position and rotation are
    /// saved before it is moved to the intro pose, because the return path depends on them.
    /// </summary>
    private void PlayerPointsUpgraded(TalentPoints a, TalentPoints b)
    {
        if (this.clubUpgraded)
        {
            this.initialFOV = this.mainCam.fieldOfView;
            // Replacing the last path node makes the return flight end exactly where the camera
            // was before the intro.
            this.camPath.nodes[this.camPath.nodes.Count - 1] = this.mainCam.transform.position;
            this.initialCamRotation = this.mainCam.transform.eulerAngles;
            this.camControl.enabled = false;
            this.camPinch.enabled = false;
            UnityEngine.Object.Destroy(this.currentUpgrade);
            // The previous upgrade object is destroyed and the one for the new ClubData.Level is
            // loaded through AssetLoader.
            this.currentUpgrade = (GameObject)UnityEngine.Object.Instantiate(AssetLoader.Load(ClubData.ClubLevelUpInfos[ClubData.Level].upgradeId));
            UIClubScreen.Instance.Hide();
            ClubLevelUpObject.Instance.ConfigureScene();
            this.mainCam.transform.position = this.clubIntroCameraPosition.position;
            this.mainCam.transform.rotation = this.clubIntroCameraPosition.rotation;
            this.mainCam.fieldOfView = this.clubIntroFOV;
            this.clubIntroAnimation.SetActive(true);
            ClubLevelUpObject.Instance.PlayIntroAnimation();
            this.clubIntroUI.SetActive(true);
            this.clubIntroAnimation.GetComponentInChildren<CharacterBuilder>().StartConfig(PlayerData.Avatar, false);
            // Blocks taps until ClubUpgradeDone. Because Update sends blocked releases to
            // tutorials, this also keeps players from selecting structures during the intro.
            this.CanInteract = false;
            this.playingIntro = true;
        }
        else if (UIGameData.CurrentTutorial == UIGameData.MarketingTutorialStart && PlayerData.Fame >= ParametersData.LevelToMarketingCenter)
        {
            TutorialManager.Instance.StartMarketingTutorial();
        }
        else if (UIGameData.CurrentTutorial == UIGameData.GuildTutorialStart && PlayerData.Fame >= ParametersData.LevelToGuildCenter)
        {
            TutorialManager.Instance.StartGuildTutorial();
        }
    }

    /// <summary>
    /// Closing any popup except the booster popup removes the selection marker. Everything after
    /// that runs only for the level-up popup.
    /// </summary>
    private void OnPopUpClosed(UIPopUp popup)
    {
        if (this.selecStructHighlight != null && popup.GetType() != typeof(UIBoosterPopUp))
        {
            UnityEngine.Object.Destroy(this.selecStructHighlight);
        }
        if (popup.GetType() != typeof(UILevelUpPopUp))
        {
            return;
        }
        // On a club level-up, every built structure and the old layout are destroyed and the next
        // layout is loaded. Slot objects are named one above Level: with Level 3, "Slots_3" is
        // destroyed and GetOwnedSlots loads "Slots_4". Setting clubUpgraded arms the intro for the
        // next talent-points update.
        if (this.clubLeveledUp)
        {
            for (int i = 0; i < this.builtStructuresObjs.Count; i++)
            {
                UnityEngine.Object.Destroy(this.builtStructuresObjs[i]);
            }
            this.builtStructuresObjs.Clear();
            this.builtStructuresDictionary.Clear();
            UnityEngine.Object.Destroy(GameObject.Find("Slots_" + ClubData.Level));
            this.GetOwnedSlots();
            this.clubUpgraded = true;
            this.clubLeveledUp = false;
        }
        else
        {
            // Without a club level change, only the unowned slots are re-evaluated, since new fame
            // may make some of them available.
            this.InitializeEmptySlots();
        }
        // "(Clone)" is the suffix Unity gives instantiated copies, so this finds a sign made
        // earlier from signLvlPrefab. Below the required fame, the sign shows the level needed and
        // the center's collider is off so it cannot be tapped.
        Transform sign = MarketingCenterBehaviour.Instance.transform.FindChild("sign_lvl(Clone)");
        if (PlayerData.Fame >= ParametersData.LevelToMarketingCenter)
        {
            MarketingCenterBehaviour.Instance.UpdateMCVisual();
            MarketingCenterBehaviour.Instance.collider.enabled = true;
            if (sign != null)
            {
                UnityEngine.Object.Destroy(sign.gameObject);
            }
        }
        else
        {
            if (sign == null)
            {
                sign = SolriMex.InstantiateAsChild(MarketingCenterBehaviour.Instance.transform, this.signLvlPrefab, new Vector3(-4f, 0f, -4f), Quaternion.Euler(0f, 180f, 0f), Vector3.one).transform;
            }
            sign.GetComponentInChildren<UILabel>().text = ParametersData.LevelToMarketingCenter.ToString();
            MarketingCenterBehaviour.Instance.collider.enabled = false;
        }
    }

    /// <summary>
    /// On selection, each structure that is still in a training cycle gets a speed-up marker: the
    /// outside prefab for Outside slots and the field prefab for others. Each one adds to the
    /// counter. On deselection, all markers are destroyed and the counter goes back to zero.
    /// </summary>
    private void OnR10Selected(bool isSelected)
    {
        if (isSelected)
        {
            foreach (BuiltStructureBehaviour current in this.builtStructuresDictionary.Values)
            {
                if (current.builtStructure.State == StructureState.Cycle && current.builtStructure.ProcessProgress < 1f)
                {
                    if (current.builtStructure.Structure.SlotType == StructureSlotType.Outside)
                    {
                        GameObject highlight = SolriMex.InstantiateAsChild(current.transform, this.structureSpeedUpSelectorPrefab, Vector3.zero, Quaternion.identity, Vector3.one);
                        this.r10Highlights.Add(highlight);
                        highlight.GetComponentInChildren<Animation>().Play("UI_speedUpSelector");
                        this.availableR10SpeedUpStructures++;
                    }
                    else
                    {
                        GameObject fieldHighlight = SolriMex.InstantiateAsChild(current.transform, this.structureSpeedUpSelectorPrefabField, Vector3.zero, Quaternion.identity, Vector3.one);
                        this.r10Highlights.Add(fieldHighlight);
                        fieldHighlight.GetComponentInChildren<Animation>().Play("UI_speedUpSelector");
                        this.availableR10SpeedUpStructures++;
                    }
                }
            }
        }
        else
        {
            foreach (GameObject highlight in this.r10Highlights)
            {
                UnityEngine.Object.Destroy(highlight);
            }
            this.availableR10SpeedUpStructures = 0;
        }
    }

    /// <summary>
    /// Waits one frame after the spawner reports ready, then builds the scene. Every
    /// marketing-center step is guarded against a missing instance. FinishLoading is called last,
    /// after the slots and structures exist.
    /// </summary>
    private System.Collections.IEnumerator WaitAndInitializeClubScenario()
    {
        yield return null;
        this.currentUpgrade = (GameObject)UnityEngine.Object.Instantiate(AssetLoader.Load(ClubData.ClubLevelUpInfos[ClubData.Level].upgradeId));
        Transform sign = null;
        if (MarketingCenterBehaviour.Instance != null)
        {
            sign = MarketingCenterBehaviour.Instance.transform.FindChild("sign_lvl(Clone)");
        }
        if (PlayerData.Fame >= ParametersData.LevelToMarketingCenter && MarketingCenterBehaviour.Instance != null)
        {
            MarketingCenterBehaviour.Instance.UpdateMCVisual();
            MarketingCenterBehaviour.Instance.collider.enabled = true;
            if (sign != null)
            {
                UnityEngine.Object.Destroy(sign.gameObject);
            }
        }
        else if (sign == null && MarketingCenterBehaviour.Instance != null)
        {
            sign = SolriMex.InstantiateAsChild(MarketingCenterBehaviour.Instance.transform, this.signLvlPrefab, new Vector3(-4f, 0f, -4f), Quaternion.Euler(0f, 180f, 0f), Vector3.one).transform;
            sign.GetComponentInChildren<UILabel>().text = ParametersData.LevelToMarketingCenter.ToString();
            MarketingCenterBehaviour.Instance.collider.enabled = false;
        }
        this.GetOwnedSlots();
        UILoadingPopup.FinishLoading();
        yield break;
    }

    private void InitializeClubScenario()
    {
        base.StartCoroutine(this.WaitAndInitializeClubScenario());
    }

    /// <summary>
    /// Copies the owned ids, then loads and indexes "Slots_" + (Level + 1) only if that object is
    /// not already in the scene. The structure and slot maps are recreated only in that case. A
    /// duplicate slot id in the layout makes Dictionary.Add throw.
    /// </summary>
    private void GetOwnedSlots()
    {
        this.ownedSlotsIds = new List<int>(ClubData.OwnedSlotsIds);
        string text = "Slots_" + (ClubData.Level + 1);
        if (GameObject.Find(text) == null)
        {
            UnityEngine.Object original = AssetLoader.Load(text);
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(original);
            gameObject.name = text;
            this.builtStructuresDictionary = new Dictionary<int, BuiltStructureBehaviour>();
            this.slots = new Dictionary<int, StructureSlot>();
            StructureSlot[] componentsInChildren = gameObject.GetComponentsInChildren<StructureSlot>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                this.slots.Add(componentsInChildren[i].Id, componentsInChildren[i]);
            }
        }
        this.InitializeStructures();
    }

    /// <summary>
    /// Order matters: owned slots are unlocked first, then each saved structure is spawned on its
    /// slot, and only then are the remaining slots priced. Owned ids that the current layout lacks
    /// are skipped.
    /// </summary>
    private void InitializeStructures()
    {
        for (int i = 0; i < this.ownedSlotsIds.Count; i++)
        {
            if (this.slots.ContainsKey(this.ownedSlotsIds[i]))
            {
                this.slots[this.ownedSlotsIds[i]].Unlock();
            }
        }
        for (int j = 0; j < ClubData.BuiltStructures.Count; j++)
        {
            ClubController.CreateStructure(ClubData.BuiltStructures[j]);
        }
        this.InitializeEmptySlots();
    }

    /// <summary>
    /// Copies price, fame and type from ClubData to each unowned slot. Example: requiredFame 5 with
    /// Fame 5 makes the slot available; with Fame 4, its labels show "5". It then links the
    /// marketing center and raises OnClubInitialized.
    /// </summary>
    private void InitializeEmptySlots()
    {
        for (int i = 0; i < ClubData.SlotsInfo.Count; i++)
        {
            if (!this.ownedSlotsIds.Contains(ClubData.SlotsInfo[i].id))
            {
                this.slots[ClubData.SlotsInfo[i].id].requiredFame = ClubData.SlotsInfo[i].requiredFame;
                this.slots[ClubData.SlotsInfo[i].id].softCurrencyPrice = ClubData.SlotsInfo[i].softCurrencyPrice;
                this.slots[ClubData.SlotsInfo[i].id].hardCurrencyPrice = ClubData.SlotsInfo[i].hardCurrencyPrice;
                this.slots[ClubData.SlotsInfo[i].id].SlotType = ClubData.SlotsInfo[i].type;
                if (this.slots[ClubData.SlotsInfo[i].id].requiredFame <= PlayerData.Fame)
                {
                    this.slots[ClubData.SlotsInfo[i].id].MakeAvailable();
                }
                else
                {
                    foreach (UILabel current in this.slots[ClubData.SlotsInfo[i].id].fameRequiredLabel)
                    {
                        current.text = ClubData.SlotsInfo[i].requiredFame.ToString();
                    }
                }
            }
        }
        ClubController.LinkMarketingCenter(MarketingCenterBehaviour.Instance, ClubData.MarketingCenter);
        if (ClubController.OnClubInitialized != null)
        {
            ClubController.OnClubInitialized();
        }
    }

    /// <summary>
    /// Eases the camera's local position and angles towards zero for the given time. With duration
    /// 1 at 60 frames per second, each frame closes about 1/60 of the remaining gap, so roughly 36%
    /// of the offset is still left when the loop ends.
    /// </summary>
    private System.Collections.IEnumerator ResetCameraLocalPos(float duration)
    {
        float time = 0f;
        while (time < duration)
        {
            this.mainCam.transform.localPosition = Vector3.Lerp(this.mainCam.transform.localPosition, Vector3.zero, duration * Time.deltaTime);
            this.mainCam.transform.localEulerAngles = Vector3.Lerp(this.mainCam.transform.localEulerAngles, Vector3.zero, duration * Time.deltaTime);
            time += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Returns null without changing anything if ClubData reports any pendency. Otherwise it spawns
    /// the asset at the clicked slot, stores the new BuiltStructure from ClubData, hides the slot
    /// marker, registers the structure and sends an analytics event chosen by slot type. Add throws
    /// if the slot already has an entry.
    /// </summary>
    public static BuiltStructureBehaviour Build(Structure structure)
    {
        BuiltStructureBehaviour result = null;
        List<ActionPendency> list = ClubData.BuildStructurePending(structure, ClubController.Instance.ClickedSlotID);
        if (list.Count == 0)
        {
            result = Spawner.Spawn(structure.AssetID, ClubController.Instance.slots[ClubController.Instance.ClickedSlotID].transform.position, ClubController.Instance.slots[ClubController.Instance.ClickedSlotID].transform.rotation, false).GetComponent<BuiltStructureBehaviour>();
            result.builtStructure = ClubData.BuildStructure(structure, ClubController.Instance.ClickedSlotID);
            result.enabled = true;
            ClubController.Instance.slots[ClubController.Instance.ClickedSlotID].gameObject.SetActive(false);
            ClubController.Instance.builtStructuresDictionary.Add(ClubController.Instance.ClickedSlotID, result);
            ClubController.Instance.builtStructuresObjs.Add(result.gameObject);
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("StructureID", structure.ID);
            if (structure.SlotType == StructureSlotType.Outside)
            {
                AnalyticsManager.BuiltFieldStructure(dictionary);
            }
            else
            {
                AnalyticsManager.BuiltGymnStructure(dictionary);
            }
        }
        return result;
    }

    /// <summary>
    /// Spawns a saved structure on its recorded slot. An existing entry for that slot is destroyed
    /// and replaced, so calling this twice for one slot leaves one structure in the map.
    /// </summary>
    public static void CreateStructure(BuiltStructure structure)
    {
        BuiltStructureBehaviour component = Spawner.Spawn(structure.Structure.AssetID, ClubController.Instance.slots[structure.SlotPosition].transform.position, ClubController.Instance.slots[structure.SlotPosition].transform.rotation, false).GetComponent<BuiltStructureBehaviour>();
        component.builtStructure = structure;
        component.enabled = true;
        ClubController.Instance.slots[structure.SlotPosition].gameObject.SetActive(false);
        if (ClubController.Instance.builtStructuresDictionary.ContainsKey(structure.SlotPosition))
        {
            GameObject gameObject = ClubController.Instance.builtStructuresDictionary[structure.SlotPosition].gameObject;
            ClubController.Instance.builtStructuresDictionary.Remove(structure.SlotPosition);
            UnityEngine.Object.Destroy(gameObject);
        }
        ClubController.Instance.builtStructuresDictionary.Add(structure.SlotPosition, component);
        ClubController.Instance.builtStructuresObjs.Add(component.gameObject);
    }

    /// <summary>
    /// Does nothing if either argument is null. Otherwise it attaches the data and enables the
    /// behaviour so it starts running.
    /// </summary>
    public static void LinkMarketingCenter(MarketingCenterBehaviour marketBehaviour, MarketingCenter market)
    {
        if (marketBehaviour == null || market == null)
        {
            return;
        }
        marketBehaviour.marketingCenter = market;
        marketBehaviour.enabled = true;
    }

    /// <summary>
    /// Exact match: passing 4 returns only slots whose requiredFame is 4, not the ones unlocked
    /// earlier.
    /// </summary>
    public static List<StructureSlot> UnlockedSlots(int level)
    {
        List<StructureSlot> list = new List<StructureSlot>();
        foreach (StructureSlot current in ClubController.Instance.slots.Values)
        {
            if (current.requiredFame == level)
            {
                list.Add(current);
            }
        }
        return list;
    }

    /// <summary>
    /// A ray from the UI camera that hits anything blocks the world, so taps on the HUD never reach
    /// buildings. Otherwise the collider hit by the world ray is handled by its tag.
    /// </summary>
    private void CheckInteraction()
    {
        Ray ray = this.mainCam.ScreenPointToRay(Input.mousePosition);
        Ray ray2 = UIClubScreen.Instance.uiCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit raycastHit;
        MarketingCenterBehaviour marketingCenterBehaviour = MarketingCenterBehaviour.Instance;
        if (!Physics.Raycast(ray2) && Physics.Raycast(ray, out raycastHit))
        {
            if (UIBoosterPopUp.Instance.Opened)
            {
                UIBoosterPopUp.Instance.Close();
            }
            // The guild center needs the harvest and marketing tutorials done, and during the
            // dream-team tutorial it needs the tutorial's consent. That tutorial then moves
            // forward one step.
            if (raycastHit.collider.gameObject.tag == "GuildCenterStruct")
            {
                if (!UIGameData.HarvestTutorialCompleted() || !UIGameData.MarketingCenterTutorialCompleted())
                {
                    return;
                }
                if (!UIGameData.DreamTeamTutorialCompleted())
                {
                    DreamTeamTutorial dreamTeamTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
                    if (!dreamTeamTutorial.CanSelectGuildCenter())
                    {
                        return;
                    }
                }
                UIClubScreen.Instance.Guild(true);
                if (!UIGameData.DreamTeamTutorialCompleted())
                {
                    DreamTeamTutorial dreamTeamTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
                    if (dreamTeamTutorial.CanSelectGuildCenter())
                    {
                        dreamTeamTutorial.NextStep();
                    }
                }
            }
            else if (raycastHit.collider.gameObject.tag == "GuildTrainingStruct")
            {
                // Guild training buildings respond only after every tutorial is complete. A marker
                // is shown only in the READY or TRAINING state.
                if (!UIGameData.TutorialCompleted)
                {
                    return;
                }
                GuildTrainingStructure trainingStructure = raycastHit.collider.gameObject.GetComponent<GuildTrainingStructure>();
                trainingStructure.HandleClick();
                if (trainingStructure.CurrentState == GuildTrainingStructure.TrainingState.READY || trainingStructure.CurrentState == GuildTrainingStructure.TrainingState.TRAINING)
                {
                    this.InstantiateStructHighlight(trainingStructure.transform, Vector3.zero, Vector3.one);
                }
            }
            else if (raycastHit.collider.gameObject.tag == "HarvestStruct")
            {
                Debug.Log("HarvestStruct");
                if (!UIGameData.HarvestTutorialCompleted())
                {
                    HarvestTutorial harvestTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<HarvestTutorial>();
                    if (!harvestTutorial.CanSelectStructure())
                    {
                        return;
                    }
                }
                else if (!UIGameData.TutorialCompleted)
                {
                    return;
                }
                // In move mode, tapping a different structure swaps the two structures' places
                // instead of selecting one.
                if (this.changeStructPosition && raycastHit.collider.gameObject != this.clickedStructure.gameObject)
                {
                    this.MoveStructure(this.clickedStructure.gameObject, raycastHit.collider.gameObject);
                }
                else
                {
                    // Cases are checked in priority order: finished harvest, finished upgrade,
                    // locked, still in progress. A structure that is complete and idle matches
                    // none of them, and the tap does nothing.
                    this.changeStructPosition = false;
                    this.clickedStructure = raycastHit.collider.gameObject.GetComponent<BuiltStructureBehaviour>();
                    if (this.clickedStructure.builtStructure.HarvestIsDone)
                    {
                        this.clickedStructure.Collect(false);
                        this.clickedStructure.builtStructure.CycleDone();
                        if (!UIGameData.HarvestTutorialCompleted())
                        {
                            // Returning here skips the NextStep call below, so collecting a
                            // harvest moves the tutorial forward only one step.
                            HarvestTutorial harvestTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<HarvestTutorial>();
                            harvestTutorial.NextStep();
                            return;
                        }
                    }
                    else if (this.clickedStructure.builtStructure.UpgradeIsDone)
                    {
                        this.clickedStructure.Collect(true);
                        this.clickedStructure.builtStructure.UpgradeDone();
                    }
                    else if (this.clickedStructure.builtStructure.State == StructureState.Locked)
                    {
                        if (!this.clickedStructure.DroppedReward)
                        {
                            UIClubScreen.Instance.SelectStructure(this.clickedStructure);
                            this.InstantiateStructHighlight(this.clickedStructure.transform, Vector3.zero, Vector3.one);
                        }
                    }
                    else if (this.clickedStructure.builtStructure.ProcessProgress < 1f)
                    {
                        // With R10 selected, a tap on a structure that is training speeds it up.
                        // An in-progress upgrade is neither sped up nor selected.
                        if (AIR10.IsSelected)
                        {
                            if (this.clickedStructure.builtStructure.State == StructureState.Cycle)
                            {
                                AIR10.SpeedUp(this.clickedStructure);
                            }
                        }
                        else
                        {
                            UIClubScreen.Instance.SelectedStructure = this.clickedStructure.builtStructure;
                            UIClubScreen.Instance.SingleBuiltProcessStatus(this.clickedStructure, true);
                            this.InstantiateStructHighlight(this.clickedStructure.transform, Vector3.zero, Vector3.one);
                        }
                    }
                }
                if (!UIGameData.HarvestTutorialCompleted())
                {
                    HarvestTutorial harvestTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<HarvestTutorial>();
                    harvestTutorial.NextStep();
                }
            }
            else if (raycastHit.collider.gameObject.tag == "StructSlot")
            {
                StructureSlot slot = raycastHit.collider.gameObject.GetComponent<StructureSlot>();
                // Recorded before the tutorial check, so the id changes even when the tap is then
                // rejected. While the harvest tutorial runs, only slot 0 is accepted.
                this.clickedSlotID = slot.Id;
                if (!UIGameData.HarvestTutorialCompleted())
                {
                    HarvestTutorial harvestTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<HarvestTutorial>();
                    if (!harvestTutorial.CanSelectSlot() || this.clickedSlotID != 0)
                    {
                        return;
                    }
                }
                // In move mode, an unlocked slot receives the structure and a locked one cancels
                // the mode. Outside move mode, a locked slot opens the unlock dialog only if it is
                // available, and an unlocked empty slot opens the build choice.
                if (this.changeStructPosition)
                {
                    if (slot.Unlocked)
                    {
                        this.MoveStructure(this.clickedStructure, raycastHit.collider.GetComponent<StructureSlot>().Id);
                    }
                    else
                    {
                        this.changeStructPosition = false;
                    }
                }
                else if (!slot.Unlocked)
                {
                    if (slot.Available)
                    {
                        UIClubScreen.Instance.UnlockSlot(slot);
                        this.InstantiateStructHighlight(slot.transform, Vector3.zero, Vector3.one);
                    }
                }
                else
                {
                    UIClubScreen.Instance.SelectSlot(slot);
                    this.InstantiateStructHighlight(slot.transform, Vector3.zero, Vector3.one);
                }
                if (!UIGameData.HarvestTutorialCompleted())
                {
                    HarvestTutorial harvestTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<HarvestTutorial>();
                    harvestTutorial.NextStep();
                }
            }
            else if (raycastHit.collider.gameObject.tag == "MarketingCenter")
            {
                // The marketing center uses the same priority order as harvest structures. Its
                // marker is offset and scaled to match the building's larger footprint.
                if (!UIGameData.HarvestTutorialCompleted())
                {
                    return;
                }
                marketingCenterBehaviour = raycastHit.collider.gameObject.GetComponent<MarketingCenterBehaviour>();
                if (marketingCenterBehaviour.marketingCenter.CycleIsDone)
                {
                    marketingCenterBehaviour.Collect(false);
                    UIClubScreen.Instance.BlockHUDUpdates();
                    marketingCenterBehaviour.marketingCenter.CycleDone();
                }
                else if (marketingCenterBehaviour.marketingCenter.UpgradeIsDone)
                {
                    marketingCenterBehaviour.Collect(true);
                    marketingCenterBehaviour.marketingCenter.UpgradeDone();
                }
                else if (marketingCenterBehaviour.marketingCenter.State == StructureState.Locked)
                {
                    if (!marketingCenterBehaviour.DroppedReward)
                    {
                        UIClubScreen.Instance.SelectMarketCenter(marketingCenterBehaviour);
                        this.InstantiateStructHighlight(marketingCenterBehaviour.transform, new Vector3(-0.8f, 0f, 0f), new Vector3(1.3f, 1.3f, 1.3f));
                    }
                }
                else
                {
                    UIClubScreen.Instance.MarketingCenterProcessStatus(marketingCenterBehaviour);
                    this.InstantiateStructHighlight(marketingCenterBehaviour.transform, new Vector3(-0.8f, 0f, 0f), new Vector3(1.3f, 1.3f, 1.3f));
                }
                if (!UIGameData.MarketingCenterTutorialCompleted())
                {
                    MarketingTutorial marketingTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<MarketingTutorial>();
                    marketingTutorial.NextStep();
                }
            }
            else if (raycastHit.collider.gameObject.tag == "ClubCenter")
            {
                // Club statistics are shown only after every tutorial is done and while no
                // level-up is pending.
                if (!UIGameData.TutorialCompleted || UIGameData.LevelUp)
                {
                    return;
                }
                UIClubScreen.Instance.ShowStats();
            }
        }
    }

    /// <summary>
    /// Keeps at most one selection marker by destroying the previous one before a new one is made
    /// under the given parent, and starts its default animation.
    /// </summary>
    private void InstantiateStructHighlight(Transform parent, Vector3 localPosition, Vector3 localScale)
    {
        if (selecStructHighlight)
        {
            Destroy(this.selecStructHighlight);
        }
        selecStructHighlight = SolriMex.InstantiateAsChild(parent, structureSelectionMarkerPrefab, localPosition, Quaternion.identity, localScale);
        selecStructHighlight.GetComponentInChildren<Animation>().Play();
    }

    public void BuySlot()
    {
        UIUnlockSlotPopUp.Instance.Close();
        // Hard currency is checked before soft. Example: a hard price of 50 with 30 owned opens
        // the upsell for the 20 missing. Only when both balances cover the price does the server
        // request go out.
        if (this.slots[this.clickedSlotID].hardCurrencyPrice > PlayerData.HardCurrency)
        {
            UIUpSellPopUp.Instance.SetAndOpen((int)(this.slots[this.clickedSlotID].hardCurrencyPrice - (uint)PlayerData.HardCurrency), 0, 0, null, 0, 0f);
        }
        else if (this.slots[this.clickedSlotID].softCurrencyPrice > PlayerData.SoftCurrency)
        {
            UIUpSellPopUp.Instance.SetAndOpen(0, (int)(this.slots[this.clickedSlotID].softCurrencyPrice - (uint)PlayerData.SoftCurrency), 0, null, 0, 0f);
        }
        else
        {
            WaitingServerPopupProxy.Instance.WaitingServerPopup.ShowLoading(Localization.Localize("waitingServerPopupWaiting"));
            UIClubManager.BlockUICamera(true);
            // Input stays blocked until BuySlotSucess runs, which always turns it back on,
            // whatever the response.
            this.canInteract = false;
            // The server receives the slot id and the hash code of the slot type, both as uint.
            Server.Request(RequestType.BuySlot, new Action<Server.RequestResponse>(this.BuySlotSucess), new object[]
            {
                (uint)this.slots[this.clickedSlotID].Id,
                (uint)this.slots[this.clickedSlotID].SlotType.GetHashCode()
            });
        }
    }

    /// <summary>
    /// Handles every response. Only OK unlocks the slot, records it in both owned lists and
    /// subtracts both prices locally. The loading popup, the UI camera block and input are released
    /// in every case.
    /// </summary>
    private void BuySlotSucess(Server.RequestResponse response)
    {
        if (response.type != RequestResponseType.OK)
        {
            Debug.LogError("UNABLE TO BUY SLOT!");
        }
        else
        {
            this.slots[this.clickedSlotID].Unlock();
            this.slots[this.clickedSlotID].PlayUnlockAnimation();
            ClubData.OwnedSlotsIds.Add(this.clickedSlotID);
            this.ownedSlotsIds.Add(this.clickedSlotID);
            PlayerData.SoftCurrency -= this.slots[this.clickedSlotID].softCurrencyPrice;
            PlayerData.HardCurrency -= this.slots[this.clickedSlotID].hardCurrencyPrice;
            if (ClubController.OnSlotBought != null)
            {
                ClubController.OnSlotBought();
            }
        }
        WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
        UIClubManager.BlockUICamera(false);
        this.canInteract = true;
    }

    public void StartTrainingCycle(BuiltStructure builtStructure, Structure.TrainingCycle cycle)
    {
        // Starts the cycle when there is no pendency. Otherwise only the first pendency is acted
        // on. Example: a cycle costing 100 soft currency with 60 owned opens the upsell for 40.
        List<ActionPendency> list = builtStructure.CyclePending(cycle);
        if (list.Count == 0)
        {
            builtStructure.StartCycle(cycle);
            return;
        }
        ActionPendency actionPendency = list[0];
        switch (actionPendency.type)
        {
            case ActionPendency.Type.SoftCurrencyNotEnough:
                UIUpSellPopUp.Instance.SetAndOpen(0, cycle.SoftCurrencyCost - PlayerData.SoftCurrency, 0, null, 0, 0f);
                return;
            case ActionPendency.Type.EnergyNotEnough:
                UIUpSellPopUp.Instance.SetAndOpen(0, 0, 0, null, cycle.EnergyCost - PlayerData.Energy, 0f);
                return;
            case ActionPendency.Type.LevelNotEnough:
                UIPopupProxy.Instance.Popup.ShowMessage("warningPopupNotEnoughFame", true, null);
                return;
            default:
                return;
        }
    }

    public void StartUpgrade(BuiltStructure structure)
    {
        // The soft-currency shortfall uses the cost of the next level, Levels[Level + 1]. Every
        // other pendency type shows the fame warning. On success, the scene object starts its
        // progress display and the upgrade local notification is refreshed.
        List<ActionPendency> list = structure.UpgradePending();
        if (list.Count == 0)
        {
            structure.StartUpgrade();
            this.builtStructuresDictionary[structure.SlotPosition].StartProgress();
            Debug.Log("TRYING TO CALL LOCAL NOTIFICATION UPGRADE CYCLE");
            GameNotification.Instance.RefreshUpgradeCycleLocalNotification();
        }
        else if (list[0].type == ActionPendency.Type.SoftCurrencyNotEnough)
        {
            UIStructurePopUp.Instance.Close();
            UIUpSellPopUp.Instance.SetAndOpen(0, structure.Structure.Levels[structure.Level + 1].SoftCurrencyCost - PlayerData.SoftCurrency, 0, null, 0, 0f);
        }
        else
        {
            UIPopupProxy.Instance.Popup.ShowMessage("warningPopupNotEnoughFame", true, null);
        }
    }

    public void StartUpgrade(MarketingCenter market)
    {
        // Same flow as the structure upgrade, applied to the marketing center. The structure popup
        // is closed before the upsell opens.
        List<ActionPendency> list = market.UpgradePending();
        if (list.Count == 0)
        {
            market.StartUpgrade();
            MarketingCenterBehaviour.Instance.StartProgress();
            return;
        }
        if (list[0].type == ActionPendency.Type.SoftCurrencyNotEnough)
        {
            UIMarketingCenterPopUp.Instance.Close();
            UIUpSellPopUp.Instance.SetAndOpen(0, market.Levels[market.Level + 1].SoftCurrencyCost - PlayerData.SoftCurrency, 0, null, 0, 0f);
            return;
        }
        UIPopupProxy.Instance.Popup.ShowMessage("warningPopupNotEnoughFame", true, null);
    }

    /// <summary>
    /// A move only happens between slots of the same type. The old slot marker is shown again and
    /// the new one hidden. Only the position changes, not the rotation. The map is re-keyed from
    /// the SlotPosition value read before Move is called.
    /// </summary>
    private void MoveStructure(BuiltStructureBehaviour selectedStructure, int structureSlot)
    {
        if (selectedStructure.builtStructure.Structure.SlotType != ClubController.Instance.slots[structureSlot].SlotType)
        {
            return;
        }
        this.changeStructPosition = false;
        BuiltStructure builtStructure = selectedStructure.builtStructure;
        selectedStructure.transform.position = this.slots[structureSlot].transform.position;
        this.slots[selectedStructure.builtStructure.SlotPosition].gameObject.SetActive(true);
        this.slots[structureSlot].gameObject.SetActive(false);
        this.builtStructuresDictionary.Remove(builtStructure.SlotPosition);
        this.builtStructuresDictionary.Add(structureSlot, selectedStructure);
        builtStructure.Move(structureSlot, true);
    }

    /// <summary>
    /// Swaps two structures of the same slot type. The original slot is saved in a local before the
    /// first Move call, and the second Move receives it with false instead of true.
    /// </summary>
    private void MoveStructure(GameObject original, GameObject target)
    {
        BuiltStructureBehaviour originalStructure = original.GetComponent<BuiltStructureBehaviour>();
        BuiltStructureBehaviour targetStructure = target.GetComponent<BuiltStructureBehaviour>();
        if (originalStructure.builtStructure.Structure.SlotType != targetStructure.builtStructure.Structure.SlotType)
        {
            return;
        }
        this.changeStructPosition = false;
        Vector3 position = originalStructure.transform.position;
        originalStructure.transform.position = targetStructure.transform.position;
        targetStructure.transform.position = position;
        // The two entries are swapped in place, so the map keeps the same keys, each now pointing
        // at the other behaviour.
        this.builtStructuresDictionary[originalStructure.builtStructure.SlotPosition] = targetStructure;
        this.builtStructuresDictionary[targetStructure.builtStructure.SlotPosition] = originalStructure;
        int slotPosition = originalStructure.builtStructure.SlotPosition;
        originalStructure.builtStructure.Move(targetStructure.builtStructure.SlotPosition, true);
        targetStructure.builtStructure.Move(slotPosition, false);
    }

    public void RemoveStructure(BuiltStructure structure)
    {
        // The slot marker is shown again, and the scene object is removed through Spawner before
        // the structure leaves both the map and ClubData and is sold.
        this.slots[structure.SlotPosition].gameObject.SetActive(true);
        Spawner.Destroy(this.builtStructuresDictionary[structure.SlotPosition].gameObject);
        this.builtStructuresDictionary.Remove(structure.SlotPosition);
        ClubData.BuiltStructures.Remove(structure);
        structure.Sell();
    }

    /// <summary>
    /// Pans the camera so the given transform lands where the view ray currently meets the ground
    /// plane y = 0. Example: pan at (0,10,0) looking 45° down along +z hits the ground about 14.14
    /// units out at (0,0,10). A target at (5,0,12) gives an offset of (5,0,2), so the pan moves to
    /// (5,10,2) before clamping.
    /// </summary>
    public void AlignCameraWithTransform(Transform transform)
    {
        CameraControl cameraControl = (CameraControl)UnityEngine.Object.FindObjectOfType(typeof(CameraControl));
        Transform panTransform = cameraControl.panTransform;
        Vector3 vector = panTransform.forward;
        Plane plane = new Plane(new Vector3(0f, 1f, 0f), 0f);
        float groundDistance = 0f;
        // groundDistance receives the distance along the forward ray to the ground, which scales
        // the forward vector to reach the ground point.
        plane.Raycast(new Ray(panTransform.position, vector), out groundDistance);
        // Scaling the unit forward vector by the hit distance turns it into the vector from the
        // pan position to the ground point.
        vector.Scale(new Vector3(groundDistance, groundDistance, groundDistance));
        Vector3 viewGroundPoint = panTransform.position + vector;
        Vector3 offset = transform.position - viewGroundPoint;
        // The height offset is dropped so the camera only slides horizontally and keeps its
        // height.
        offset.y = 0f;
        Vector3 position = panTransform.position + offset;
        // Pan limits are per-level arrays indexed by ClubData.Level, so they need at least Level +
        // 1 entries. The result is tweened there over half a second.
        position.z = Mathf.Clamp(position.z, cameraControl.limitZMin[ClubData.Level], cameraControl.limitZMax[ClubData.Level]);
        position.x = Mathf.Clamp(position.x, cameraControl.limitXMin[ClubData.Level], cameraControl.limitXMax[ClubData.Level]);
        iTween.MoveTo(panTransform.gameObject, position, 0.5f);
    }
}

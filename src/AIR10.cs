/*
 * Controls a wandering character that the player can tap once per in-game calendar day to speed up
 * a building. Tapping it stops the character and raises OnR10Selected(true). SpeedUp then sends
 * the structure's slot position and type to the server, unselects the character and blocks the UI.
 * OnSpeedUpResponse applies the speed-up, records today's date, hides the character and
 * reschedules notifications. Static instance and IsSelected are shared by the static entry points.
 * Awake registers the walking and idle clips and decides from AllowedToUse whether the character
 * appears at all.
 */
using UnityEngine;
using System;

[RequireComponent (typeof(AIMotor))]
public class AIR10 : AIMovement
{
    public Animation animationComponent;

    public Range walkingTime;
    public Range idleTime;

    public AnimationConfig walkingClip;
    public AnimationConfig idleClip;

    public float walkingAnimationSpeedFactor = 1f;

    private AnimationState walkingState;

    public static event Action<bool> OnR10Selected;

    public int daysCooldown, hoursCooldown, minutesCooldown, secondsCooldown;

    public GameObject r10MarkerPrefab;

    int slotPosition, slotType;

    bool isActive;
    /// <summary>
    /// Compares only the date parts, so time of day is ignored: last used on the 5th at 23:59, it
    /// is allowed again from 00:00 on the 6th.
    /// </summary>
    private bool AllowedToUse
    {
        get
        {
            return GameTime.Date.Day != SessionManager.loginData.lastUsedR10.Day ||
                GameTime.Date.Month != SessionManager.loginData.lastUsedR10.Month ||
                GameTime.Date.Year != SessionManager.loginData.lastUsedR10.Year;
        }
    }

    private bool IsActive
    {
        get { return isActive; }
        // Toggles the GameObject, motor and collider together, so an inactive character is neither
        // visible, moving nor clickable.
        set
        {
            this.isActive = value;
            gameObject.SetActive(isActive);
            motor.enabled = isActive;
            collider.enabled = isActive;
        }
    }

    public static bool IsSelected { get; private set; }

    BuiltStructureBehaviour clickedStructure;

    GameObject highlight;

    public static AIR10 instance;

    /// <summary>
    /// Falls back to a scene search whenever the static field is null, for example after OnDestroy
    /// cleared it; the setter does nothing.
    /// </summary>
    public static AIR10 Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (AIR10)GameObject.FindObjectOfType(typeof(AIR10));
            }

            return instance;
        }
        private set
        {

        }
    }

    protected override void Awake() 
    {
        instance = this;
        IsSelected = false;

        base.Awake();

        // Clips are registered under their own names because CrossFade and Play below address them
        // by name.
        this.animationComponent.AddClip(this.walkingClip.clip, this.walkingClip.clip.name);
        this.animationComponent.AddClip(this.idleClip.clip, this.idleClip.clip.name);

        // Cached so FixedUpdate can scale the walking playback speed without a name lookup each
        // step.
        this.walkingState = animationComponent[this.walkingClip.clip.name];

        // Hides the character at start if it was already used on the current game day.
        IsActive = AllowedToUse;
    }

    void OnDestroy() 
    {
        instance = null;
    }

    void OnEnable()
    {
        // The marker is created once as a 0.6-scale child and kept hidden until OnClick selects
        // the character.
        if (highlight == null)
        {
            highlight = SolriMex.InstantiateAsChild(transform, this.r10MarkerPrefab, Vector3.zero, Quaternion.identity, new Vector3(0.6f, 0.6f, 0.6f));
        }

        highlight.SetActive(false);
    }

    protected override void FixedUpdate() 
    {
        // While selected or inactive the base movement is skipped entirely, so the character stays
        // frozen in place.
        if (IsSelected || !IsActive) 
        {
            return;
        }

        base.FixedUpdate();

        if (state == State.Walking) 
        {
            // Animation speed follows movement speed, e.g. motor speed 2 with factor 1.5 plays the
            // walk at 3x.
            walkingState.speed = this.motor.Speed * this.walkingAnimationSpeedFactor;
        }
    }

    void OnClick() 
    {
        if (!UIGameData.TutorialCompleted) 
        {
            return;
        }

        // A second tap while selected, or any tap after today's use, is ignored.
        if (IsSelected || !AllowedToUse) 
        {
            return;
        }

        IsSelected = true;
        // Switches to the idle animation before stopping the motor, so the character stands still
        // in its idle pose while selected.
        Idle();
        this.motor.Stop();

        if (OnR10Selected != null) 
        {
            OnR10Selected(true);
        }

        highlight.SetActive(true);
    }

    public static void SpeedUp(BuiltStructureBehaviour clickedStructure)
    {
        // Slot data and the structure are stored on the instance because the server callback needs
        // clickedStructure later.
        Instance.slotPosition = clickedStructure.builtStructure.SlotPosition;
        Instance.slotType = (int) clickedStructure.builtStructure.Structure.SlotType;
        Instance.clickedStructure = clickedStructure;

        Server.Request(RequestType.UseR10, Instance.OnSpeedUpResponse, (uint)Instance.slotPosition, (uint)Instance.slotType); 

        Unselect();

        // The UI stays blocked and interaction disabled until OnSpeedUpResponse undoes both, on
        // success or failure.
        WaitingServerPopupProxy.Instance.WaitingServerPopup.ShowLoading(Localization.Localize("waitingServerPopupWaiting"));
        UIClubManager.BlockUICamera(true);
        ClubController.Instance.CanInteract = false;
    }

    public static void Unselect() 
    {
        // Returns early unless the character is both selected and active, so a second call changes
        // nothing.
        if (!IsSelected || !Instance.isActive) 
        {
            return;
        }

        if (OnR10Selected != null) 
        {
            OnR10Selected(false);
        }

        IsSelected = false;
        Instance.Walking();
        Instance.motor.Continue();
        Instance.highlight.SetActive(false);
    }

    void OnSpeedUpResponse(Server.RequestResponse response) 
    {
        if (response.type == RequestResponseType.OK) 
        {
            clickedStructure.builtStructure.R10SpeedUp();

            // Only the date is kept, so AllowedToUse stays false for the rest of this game day; at
            // 18:00 game time the notification delay below comes to 21600 seconds.
            SessionManager.loginData.lastUsedR10 = new DateTime(GameTime.Date.Year, GameTime.Date.Month, GameTime.Date.Day);
            IsActive = false;

            // The star can be used again at the start of the next calendar day (AllowedToUse).
            GameNotification.Instance.RefreshR10ArrivedLocalNotification((int)(SessionManager.loginData.lastUsedR10.AddDays(1) - GameTime.Date).TotalSeconds);
            GameNotification.Instance.RefreshTrainingCycleLocalNotification();
        }
        else 
        {
            Debug.Log(response.type);
        }

        // Runs for every response type, releasing the blocking set up in SpeedUp.
        WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
        UIClubManager.BlockUICamera(false);
        ClubController.Instance.CanInteract = true;
    }

    protected override void Walking()
    {
	    base.Walking();
        
        this.animationComponent.CrossFade(this.walkingClip.clip.name);
        // Each walking phase lasts a fresh random duration from walkingTime.
        this.timeLimit = this.walkingTime.GetRandom();

        this.animationComponent.Play(this.walkingClip.clip.name);
    }

    protected override void Idle()
    {
	    base.Idle();
        
        this.animationComponent.CrossFade(this.idleClip.clip.name);
        // Each idle phase lasts a fresh random duration from idleTime.
        this.timeLimit = this.idleTime.GetRandom();

        this.animationComponent.Play(this.idleClip.clip.name);
    }
}

/*
 * Drives the on-screen life of a built structure. Each frame it polls the structure's process
 * progress, and it swaps meshes, construction sites, character animations and scrolling materials
 * to match the current state. When a cycle or upgrade finishes, it runs the reward hand-off. A
 * collect starts with StartCollectAnimation, which spins or fades the reward icon; ShowFameStar
 * then drops a star and, for cycles, a booster. Each piece is picked up through CollectStarReward
 * or CollectBoosterReward, and CollectRewardAfterWait calls these itself after four seconds for
 * any piece still waiting. Picking up arms a manual tween in Update that flies the piece toward
 * its UI target; once the star's particles die, CollectedReward restores the HUD and collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BuiltStructureBehaviour : IBehaviour
{

    public GameData.BuiltStructure builtStructure;
    public GameObject character;

    private TweenScale glowScaleTween;
    private TweenAlpha glowAlphaTween;

    private GameObject fameStar;
    private GameObject booster;
    private GameObject starDropped;
    private GameObject boosterDropped;
    private UISprite starDroppedAlpha;
    private UISprite boosterDroppedAlpha;

    private ParticleSystem starParticles;
    private ParticleSystem boosterParticles;

    private Shader scrollShader;

    private TweenRotation collectBoosterTween;
    private TweenAlpha collectUpgradeTween;

    private bool firstSpin = false;
    private Transform cachedRewardIcon;

    private Vector3 startStarPos;
    private Vector3 finalStarPos;

    private Vector3 startBoosterPos;
    private Vector3 finalBoosterPos;

    private bool isUpgrade;

    /// <summary>
    /// The particle flags start true so Update ignores idle particle systems. A collect sets them
    /// false, and Update sets them back once every particle has died and the tween has run past its
    /// end.
    /// </summary>
    private bool starParticlesDestroyed = true;
    private bool boosterParticlesDestroyed = true;
    private bool tweeningStar = false;
    private bool tweeningBooster = false;

    /// <summary>
    /// Tween parameters: 1 means idle, 0 (set by ShowFameStar) means a dropped piece is waiting,
    /// and values in between mean the piece is flying. Each frame adds deltaTime / tweenTime, so
    /// with 0.5 seconds at 60 fps that is about 0.033 per frame, roughly 15 frames per flight.
    /// </summary>
    private float tStar = 1;
    private float tBooster = 1;
    private float tweenTime = 0.5f;

    /// <summary>
    /// OnProcessFinished is raised from Update once per completed process; the other two are raised
    /// when the matching reward starts flying.
    /// </summary>
    public static event System.Action<BuiltStructureBehaviour> OnProcessFinished;
    public static event System.Action<BuiltStructureBehaviour> OnBoosterCollected;
    public static event System.Action<BuiltStructureBehaviour> OnStarCollected;

    /// <summary>
    /// Maps each Animation under the character to its clip state names in enumeration order.
    /// UpdateVisual plays the entry whose index equals the structure level.
    /// </summary>
    private Dictionary<Animation, List<string>> animationStates;

    //============================================================================================================================
    //  INITIALIZATION
    //============================================================================================================================

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Kept as a reference so UpdateVisual can find the renderers whose scroll speed follows
        // the training state.
        scrollShader = Shader.Find("Custom/UnlitYScroll");

        glowScaleTween = feedback.glowScaleTween;
        glowAlphaTween = feedback.glowAlphaTween;

        fameStar = feedback.fameStar;
        booster = feedback.booster;
        starDropped = feedback.starDropped;
        boosterDropped = feedback.boosterDropped;

        starParticles = feedback.starParticles;
        boosterParticles = feedback.boosterParticles;

        cachedRewardIcon = rewardIcon.transform;

        rewardReadyTween = rewardIcon.GetComponent<TweenPosition>();
        collectUpgradeTween = rewardIcon.GetComponent<TweenAlpha>();
        trainingCompletedTween = rewardIcon.GetComponent<TweenScale>();
        collectBoosterTween = rewardIcon.GetComponent<TweenRotation>();

        starDroppedAlpha = starDropped.GetComponent<UISprite>();
        boosterDroppedAlpha = boosterDropped.GetComponent<UISprite>();

        UIButtonMessage button = starDroppedAlpha.GetComponent<UIButtonMessage>();
        UIButtonMessage button2 = boosterDroppedAlpha.GetComponent<UIButtonMessage>();

        // Routing the tweens' and buttons' NGUI messages to this GameObject lets their finish and
        // click callbacks reach methods on this component.
        glowScaleTween.eventReceiver = gameObject;

        collectBoosterTween.eventReceiver = gameObject;

        trainingCompletedTween.eventReceiver = gameObject;
        rewardReadyTween.eventReceiver = gameObject;
        collectUpgradeTween.eventReceiver = gameObject;

        rewardIconMessage.target = gameObject;
        button.target = gameObject;
        button2.target = gameObject;

        /*ANIMATIONS*/
        if (character != null)
        {
            // Built only when a character exists; UpdateVisual reads it under the same null check.
            animationStates = new Dictionary<Animation, List<string>>();

            var animations = character.GetComponentsInChildren<Animation>();

            foreach (Animation anim in animations)
            {
                List<string> animPerStat = new List<string>();
                animationStates.Add(anim, animPerStat);

                foreach (AnimationState animState in anim)
                {
                    animPerStat.Add(animState.name);
                }
            }
        }
    }

    protected override void OnEnable()
    {
        // A structure enabled while cycling or upgrading resumes polling in Update. The particles
        // are stopped so a collect cut short by disabling leaves nothing behind.
        waitingProcess = (builtStructure.State == StructureState.Cycle || builtStructure.State == StructureState.Upgrading);

        starParticles.Stop();
        boosterParticles.Stop();

        base.OnEnable();
    }

    //============================================================================================================================
    //  PUBLIC METHODS
    //============================================================================================================================

    /// <summary>
    /// Advances the reward tweens and checks whether the current process has finished.
    /// </summary>
    private void Update()
    {
        // The star counts as delivered only after its tween has passed 1 and every particle has
        // died. Then the icon is hidden and CollectedReward refreshes the HUD and re-enables the
        // collider.
        if (starParticles.particleCount == 0 && !starParticlesDestroyed)
        {
            if (tStar > 1)
            {
                starParticlesDestroyed = true;
                HideIcon();
                trainingCompletedTween.Reset();
                CollectedReward();
            }
        }

        // Booster completion only hides the dropped booster; only the star branch above restores
        // the collider.
        if (boosterParticles.particleCount == 0 && !boosterParticlesDestroyed)
        {
            if (tBooster > 1)
            {
                boosterParticlesDestroyed = true;
                boosterDropped.SetActive(false);
            }
        }

        // Manual ease-in: position follows tStar squared and alpha follows tStar cubed, so the
        // piece speeds up and fades late. At tStar 0.5 it has covered a quarter of the distance
        // and its alpha is 0.875.
        if (tweeningStar)
        {
            if (tStar < 1)
            {
                tStar += Time.deltaTime / tweenTime;
                starDropped.transform.position = Vector3.Lerp(startStarPos, finalStarPos, tStar * tStar);
                starDroppedAlpha.alpha = Mathf.Lerp(1, 0, tStar * tStar * tStar);
            }
            else
            {
                tweeningStar = false;
                // Stop halts emission but lets live particles finish, so the completion check
                // above waits for particleCount to reach 0.
                starParticles.Stop();
            }
        }
        if (tweeningBooster)
        {
            if (tBooster < 1)
            {
                tBooster += Time.deltaTime / tweenTime;
                boosterDropped.transform.position = Vector3.Lerp(startBoosterPos, finalBoosterPos, tBooster * tBooster);
                boosterDroppedAlpha.alpha = Mathf.Lerp(1, 0, tBooster * tBooster * tBooster);
            }
            else
            {
                tweeningBooster = false;
                boosterParticles.Stop();

            }
        }

        // While the collect spin runs, the sprite is swapped once the icon's local Y angle, which
        // Unity reports in 0–360, lands in (0, 270]. Clearing firstSpin limits the swap to one per
        // collect.
        if (firstSpin)
        {
            if (rewardIcon.transform.localEulerAngles.y <= 270)
            {
                if (rewardIcon.transform.localEulerAngles.y > 0)
                {
                    firstSpin = false;
                    ChangeBoosterIcon();
                }
            }
        }

        // The tween and spin work above still runs for an inactive structure, so a reward already
        // in flight finishes.
        if (builtStructure.State == StructureState.Inactive)
            return;

        if (waitingProcess)
        {
            float progress = builtStructure.ProcessProgress;

            // Clearing waitingProcess before raising the event makes OnProcessFinished fire once
            // per process, right after the visuals switch to the finished state.
            if (progress >= 1)
            {
                waitingProcess = false;
                UpdateVisual();

                if (OnProcessFinished != null)
                    OnProcessFinished(this);
            }
        }
    }

    public override void StartProgress()
    {
        base.StartProgress();

        // The upgrade cost is read from the next level, Level + 1, so a structure at level -1
        // shows the cost of Levels[0] and one at level 2 shows Levels[3]. Energy cost is shown
        // only for cycles.
        if (builtStructure.State == StructureState.Cycle)
            feedback.PlayCostFeedback(builtStructure.CurrTrainingCycle.SoftCurrencyCost, builtStructure.CurrTrainingCycle.EnergyCost);
        else // Upgrading
            feedback.PlayCostFeedback(builtStructure.Structure.Levels[builtStructure.Level + 1].SoftCurrencyCost, 0);
    }
    //============================================================================================================================
    //  PRIVATE / PROTECTED METHODS
    //============================================================================================================================

    /// <summary>
    /// Updates the state of the visual.
    /// </summary>
    protected override void UpdateVisual()
    {
        // Every reward visual is hidden first, so the branches below only switch on what the
        // current state needs.
        glowScaleTween.gameObject.SetActive(false);
        fameStar.SetActive(false);
        starDropped.SetActive(false);
        booster.SetActive(false);
        boosterDropped.SetActive(false);

        openingSiteFireworks.SetActive(false);

        float processProgress = builtStructure.ProcessProgress;

        int currentLevel = builtStructure.Level;

        // inCycle turns false once a cycle reaches progress 1, so a finished cycle shows its icon
        // but stops the training animation, character and scrolling.
        bool inCycle = builtStructure.State == StructureState.Cycle && processProgress < 1;

        if (builtStructure.State == StructureState.Inactive)
        {
            rewardIcon.gameObject.SetActive(false);
        }
        else
        {
            if (processProgress < 1)
            {         
                rewardIcon.gameObject.SetActive(false);
            }
            else
            {
                rewardIcon.gameObject.SetActive(true);
                // The collect tweens are rewound and disabled here so the next collect plays them
                // from their first frame.
                trainingCompletedTween.Play(true);
                collectUpgradeTween.Reset();
                collectBoosterTween.Reset();
                collectBoosterTween.enabled = false;
                collectUpgradeTween.enabled = false;

                if (builtStructure.State == StructureState.Cycle)
                    rewardIcon.spriteName = "harvest_icon_booster_ready_2";
                else if (builtStructure.State == StructureState.Upgrading)
                    rewardIcon.spriteName = "harvest_scissors_idle";

                TrainingCompletedFinished();
            }
        }

        if (builtStructure.State == StructureState.Upgrading)
        {
            if (processProgress >= 1)
            {
                // A finished upgrade shows the next level. For a level 0 structure, currentLevel
                // becomes 1, and below upgradeMeshes[1] is activated together with the opening
                // site.
                currentLevel++;
                constructionSiteMeshes.ForEach((c) => c.SetActive(false));
                openingSiteMesh.SetActive(true);
            }
            else
            {
                // While the upgrade is in progress, only the construction site at index Level + 1
                // is shown; level -1 uses index 0.
                for (int i = 0; i < constructionSiteMeshes.Count; i++)
                {
                    constructionSiteMeshes[i].SetActive(i == (currentLevel + 1));

                    // For a site that already has progress, the Construction clip is set to its
                    // 10-second mark and the ground smoke child is switched off, instead of both
                    // starting from the beginning.
                    if (i == (currentLevel + 1) && processProgress > 0)
                    {
                        var constructionFeedback = constructionSiteMeshes[i].transform.FindChild("Feedback_Construction");
                        if (constructionFeedback != null)
                            constructionFeedback.animation["Construction"].time = 10;                        

                        constructionSiteMeshes[i].transform.FindChild("CFXM_GroundSmokeExplosionAlt").gameObject.SetActive(false);

                    }
                    openingSiteMesh.SetActive(false);
                }
            }
        }
        else
        {
            constructionSiteMeshes.ForEach((c) => c.SetActive(false));
            openingSiteMesh.SetActive(false);
        }

        // Only the mesh at currentLevel stays active; a level outside the list's range shows none.
        for (int i = 0; i < upgradeMeshes.Count; i++)
        {
            var shouldActive = i == currentLevel;
            upgradeMeshes[i].gameObject.SetActive(shouldActive);

            if (shouldActive)
            {
                if (upgradeMeshes[i].animation != null &&  upgradeMeshes[i].animation.GetClipCount() > 0 )
                {
                    if (inCycle)
                    {
                        upgradeMeshes[i].animation.Play();
                        enableOnlyInTraining.ForEach((e) => e.SetActive(true));
                    }
                    else
                    {
                        // Rewinding to time 0 and sampling applies the first frame's pose before
                        // Stop; Stop alone would leave the mesh frozen wherever the clip was.
                        upgradeMeshes[i].animation[upgradeMeshes[i].animation.clip.name].time = 0;
                        upgradeMeshes[i].animation.Sample();
                        upgradeMeshes[i].animation.Stop();
                        enableOnlyInTraining.ForEach((e) => e.SetActive(false));
                    }
                }

                // Renderers using the scroll shader scroll at speed 10 only while training, and at
                // 0 otherwise.
                var bridgeScroller = upgradeMeshes[i].GetComponentsInChildren<Renderer>().ToList().FindAll( r => r.material.shader == scrollShader);
                bridgeScroller.ForEach(r=> r.material.SetFloat("_ScrollSpeed", inCycle ? 10f : 0f) );    
            }
        }

        if (character != null)
        {
            if (inCycle)
            {
                character.SetActive(true);

                // In the Club scene, the player avatar goes to the first training structure that
                // finds it unused. The slot is recorded and ClubAnimator hides the avatar; every
                // other builder gets a generated team player.
                if (Application.loadedLevelName == "Club")
                {
                    foreach (var parent in character.GetComponentsInChildren<CharacterBuilder>())
                    {
                        if (!ClubController.IsPlayerAvatarUsed)
                        {
                            ClubController.PlayerAvatarUsedInSlot = builtStructure.SlotPosition;
                            parent.StartConfig(PlayerData.Avatar, true);
                            ClubAnimator.HidePlayerAvatar();
                        }
                        else
                            parent.StartConfig(PlayerData.GenerateTeamPlayer(), true);
                    }
                }

                // On every Animation, this plays the state whose index equals currentLevel; if the
                // level exceeds the state count, nothing plays.
                foreach (var anim in animationStates)
                {
                    for (int i = 0; i < anim.Value.Count; i++)
                    {
                        if (i == currentLevel)
                            anim.Key.Play(anim.Value[i]);
                    }
                }
            }
            else
            {
                character.SetActive(false);
                // Hands the avatar back when this slot held it and its harvest is done, marking
                // the slot free with -1.
                if (builtStructure.HarvestIsDone && builtStructure.SlotPosition == ClubController.PlayerAvatarUsedInSlot)
                {
                    ClubController.PlayerAvatarUsedInSlot = -1;
                    ClubAnimator.ShowPlayerAvatar();
                }
            }
        }           
    }
	
    /// <summary>
    /// Starts the collect animation.
    /// </summary>
    /// <param name="isUpgrade">If set to <c>true</c> is upgrade.</param>
    protected override void StartCollectAnimation(bool isUpgrade)
    {
        base.StartCollectAnimation(isUpgrade);

        // Stored for ShowFameStar and CollectStarReward, which use it to decide whether a booster
        // drops and where the XP comes from. firstSpin arms the sprite swap in Update.
        this.isUpgrade = isUpgrade;
        firstSpin = true;

        if (isUpgrade)
        {
            rewardIcon.spriteName = "harvest_scissors_click";
            collectUpgradeTween.Play(true);

            openingSiteMesh.SetActive(false);
            openingSiteFireworks.SetActive(true);
            SoundFXManager.Play("SFX_Congratulations_1", 0f);

            foreach (var fx in fireworks)
                fx.Play();
        }
        else
        {
            collectBoosterTween.Play(true);
        }

        // The collider stays off until CollectedReward, so taps are blocked while the reward is
        // handed out.
        collider.enabled = false;
    }

    private void ChangeBoosterIcon()
    {
        // Maps the booster type to its icon sprite; any type other than B, A or S, including C,
        // uses brass.
        switch (builtStructure.CurrTrainingCycle.BoosterGenerated.Type)
        {
            case BoosterType.B:
                rewardIcon.spriteName = "harvest_icon_silver_booster"; 
                break;
            case BoosterType.A:
                rewardIcon.spriteName = "harvest_icon_gold_booster"; 
                break;
            case BoosterType.S:
                rewardIcon.spriteName = "harvest_icon_diamond_booster"; 
                break;
            default:
                rewardIcon.spriteName = "harvest_icon_brass_booster"; 
                break;
        }
    }

    /// <summary>
    /// Shows the glow effect.
    /// </summary>
    private void ShowGlowEffect()
    {
        glowScaleTween.gameObject.SetActive(true);
        glowScaleTween.Play(true);
        glowAlphaTween.Play(true);
    }

    private void ShowFameStar()
    {
        // Ends the glow and puts the dropped star back at the icon's local origin at full alpha,
        // so a repeated collect starts from the same spot.
        glowScaleTween.Reset();
        glowAlphaTween.Reset();
        glowScaleTween.gameObject.SetActive(false);

        starDropped.transform.localPosition = Vector3.zero;
        starDroppedAlpha.alpha = 1;
      
        fameStar.SetActive(true);
        starDropped.SetActive(true);

        fameStar.animation.Play();
        
        if (!isUpgrade)
        {
            boosterDropped.transform.localPosition = Vector3.zero;
            boosterDroppedAlpha.alpha = 1;

            booster.SetActive(true);
            boosterDropped.SetActive(true);

            booster.animation.Play();
            // tBooster 0 marks the dropped booster as waiting; CollectBoosterReward and the
            // coroutine both test for this value.
            tBooster = 0;

            // Update Sprite
            string newSprite = "harvest_droppedBooster";
            // The sprite name is the base name plus the type letter; for example, type A gives
            // harvest_droppedBoosterA.
            switch (builtStructure.CurrTrainingCycle.BoosterGenerated.Type)
            {
                case BoosterType.C:
                    newSprite += "C";
                    break;
                case BoosterType.B:
                    newSprite += "B";
                    break;
                case BoosterType.A:
                    newSprite += "A";
                    break;
                case BoosterType.S:
                    newSprite += "S";
                    break;
            }

            boosterDroppedAlpha.spriteName = newSprite;
        }

        // droppedReward gates both collect methods until both pieces have been taken.
        droppedReward = true;
        tStar = 0;

        HideIcon();
        trainingCompletedTween.Reset();
        // Started by name so the collect methods can cancel it with StopCoroutine and the same
        // string.
        StartCoroutine("CollectRewardAfterWait");
    }

    private void HideIcon()
    {
        rewardIcon.gameObject.SetActive(false);
        rewardIcon.transform.localEulerAngles = Vector3.zero;
    }

    void CollectStarReward()
    {
        // Runs only for a dropped star that is still waiting at tStar 0; any call during or after
        // its flight returns at once.
        if (!droppedReward || tweeningStar || tStar >= 1)
            return;

        // If the booster is already flying or was never armed (tBooster still 1, as in an
        // upgrade), the star is the last piece. The four-second fallback is then cancelled and
        // droppedReward cleared.
        if (tweeningBooster || tBooster >= 1)
        {
            StopCoroutine("CollectRewardAfterWait");
            droppedReward = false;
        }

        starParticles.Play();

        // The UI target is projected to screen through the UI camera, given the star's own screen
        // depth, and unprojected through the main camera. This yields a world point at the star's
        // depth that sits over the UI element.
        Vector3 screenPos = mainCamera.WorldToScreenPoint(starDropped.transform.position);
        Vector3 uiTargetPos = uiCamera.WorldToScreenPoint(starTarget.position);
        uiTargetPos.z = Mathf.Abs(screenPos.z);
        uiTargetPos = mainCamera.ScreenToWorldPoint(uiTargetPos);

        startStarPos = starDropped.transform.position;
        finalStarPos = uiTargetPos;

        tweeningStar = true;
        starParticlesDestroyed = false;

        if (isUpgrade)
        {
            // Level -1 has no entry of its own, so its XP comes from Levels[0].
            if (builtStructure.Level == -1)
                feedback.PlayRewardFeedback(builtStructure.Structure.Levels[0].XPReward, "harvest_bar_fameIcon");
            else
                feedback.PlayRewardFeedback(builtStructure.Structure.Levels[builtStructure.Level].XPReward, "harvest_bar_fameIcon");
        }
        else
        {
            feedback.PlayRewardFeedback(builtStructure.CurrTrainingCycle.RewardXP, "harvest_bar_fameIcon");
        }

        if (OnStarCollected != null)
            OnStarCollected(this);
    }

    void CollectBoosterReward()
    {
        // Mirrors CollectStarReward: it acts only on a waiting booster and ends the fallback when
        // the star is already taken or never armed.
        if (!droppedReward || tweeningBooster || tBooster >= 1)
            return;

        if (tweeningStar || tStar >= 1)
        {
            StopCoroutine("CollectRewardAfterWait");
            droppedReward = false;
        }

        boosterParticles.Play();

        Vector3 screenPos = mainCamera.WorldToScreenPoint(boosterDropped.transform.position);

        Vector3 uiTargetPos;
        // Without an assigned boosterTarget, the target is looked up by its scene path on every
        // collect.
        if (boosterTarget == null)
        {
            uiTargetPos = uiCamera.WorldToScreenPoint(GameObject.Find("GUI Club/UI Root/UI Camera/Interface/Activated/Club(Clone)/Panel/Right").transform.position);
        }
        else
        {
            uiTargetPos = uiCamera.WorldToScreenPoint(boosterTarget.position);
        }
        uiTargetPos.z = Mathf.Abs(screenPos.z);
        uiTargetPos = mainCamera.ScreenToWorldPoint(uiTargetPos);

        startBoosterPos = boosterDropped.transform.position;
        finalBoosterPos = uiTargetPos;

        tweeningBooster = true;
        boosterParticlesDestroyed = false;

        // Same type-to-sprite mapping as ChangeBoosterIcon, except that type C is named
        // explicitly.
        string spriteName = "harvest_icon_";
        switch (builtStructure.CurrTrainingCycle.BoosterGenerated.Type)
        {
            case BoosterType.C:
                spriteName += "brass_booster";
                break;
            case BoosterType.B:
                spriteName += "silver_booster";
                break;
            case BoosterType.A:
                spriteName += "gold_booster";
                break;
            case BoosterType.S:
                spriteName += "diamond_booster";
                break;
        }

        feedback.PlayBoosterRewardFeedback(builtStructure.CurrTrainingCycle.AmountBoosterGenerated, spriteName);

        if (OnBoosterCollected != null)
            OnBoosterCollected(this);
    }

    /// <summary>
    /// Called from Update after the star's particles end; it alone re-enables the collider that
    /// StartCollectAnimation disabled.
    /// </summary>
    void CollectedReward()
    {        
        UIClubScreen.Instance.UpdateHud();
        starDropped.SetActive(false);
        collider.enabled = true;
    }

    protected virtual void IconClicked()
    {
        // Collect runs before UpgradeDone or CycleDone change the structure. Any other state, or
        // an unfinished process, makes a click do nothing.
        if (builtStructure.State == StructureState.Upgrading && builtStructure.UpgradeIsDone)
        {
            Collect(isUpgrade: true);
            builtStructure.UpgradeDone();
        }
        else if (builtStructure.State == StructureState.Cycle && builtStructure.HarvestIsDone)
        {
            Collect(isUpgrade: false);
            builtStructure.CycleDone();

            // While the harvest tutorial is incomplete, each harvest collected here advances it by
            // one step.
            if (!UIGameData.HarvestTutorialCompleted())
            {
                HarvestTutorial harvestTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<HarvestTutorial>();
                harvestTutorial.NextStep();
            }
        }
    }

    IEnumerator CollectRewardAfterWait()
    {
        // After four seconds, any piece still waiting at t == 0 is collected automatically; a
        // piece the player already took is skipped.
        yield return new WaitForSeconds(4f);

        if (!tweeningStar && tStar == 0)
            CollectStarReward();

        if (!tweeningBooster && tBooster == 0)
            CollectBoosterReward();
    }
}

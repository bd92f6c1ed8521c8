/*
 * Drives the in-game 3D field view of a match, one match event at a time. MatchData events feed
 * it: OnEventStarted queues the next event, OnEventFinished records the chosen option and result,
 * and OnMatchFinished marks the match as over. StartEvent builds each event's scene from the
 * tables in matchConfig. NextAction then walks the base class states, picking animations by side
 * and result, and looks up the same config entries again at each step. Update calls NextAction
 * each time animationLimitTime runs out, except in None and PreAction. FinishEvent closes each
 * event with a goal celebration, the post-match scene or the next event.
 */
using UnityEngine;
using GameData;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FieldViewer3DInGame : FieldViewer3D
{
    #region EVENTS
    /// <summary>
    /// Raised at the end of StartEvent with the left and right talent comparison results, unless
    /// StartEvent was called with useCallback false.
    /// </summary>
    public static event System.Action<MatchEventResult, MatchEventResult> OnSceneCreated;
    public static event System.Action OnGoalAnimation;
    public static event System.Action OnFinishEvent;
    public static event System.Action<MatchEventResult> OnReaction;
    /// <summary>
    /// Carries the last animation's finish time, capped at animationLimitTime, and whether the
    /// match has already finished.
    /// </summary>
    public static event System.Action<float, bool> OnSceneLastEventStarted;
    /// <summary>
    /// Raised once, when the final event of a finished match closes without a pending goal
    /// celebration.
    /// </summary>
    public static event System.Action OnLastMatchEventFinished;
    #endregion

    #region VARIABLES CONFIGURAVEIS
    /// <summary>
    /// Shared asset holding every lookup table this viewer reads while building scenes and choosing
    /// animations.
    /// </summary>
    [Header("Configuracoes")]
    public MatchConfig matchConfig;

    [Header("GameObjects")]
    public GameObject cinematicCam;
    /// <summary>
    /// Instantiated under playersParent after each successful new-match request.
    /// </summary>
    public GameObject preMatch;
    /// <summary>
    /// Instantiated one frame after the last event of a finished match closes.
    /// </summary>
    public GameObject posMatch;
    /// <summary>
    /// Put on the first "stadium_ads" child of the chosen stadium, only when the PlayerPrefs key
    /// checked in Awake exists.
    /// </summary>
    public Texture seltanixAds;

    /// <summary>
    /// Each entry is a fame threshold and its stadium object; Awake keeps one and destroys the
    /// rest.
    /// </summary>
    [Header("Estadios")]
    public List<StadiumConfig> stadiums;
    #endregion

    #region VARIAVEIS INTERNAS
    /// <summary>
    /// Countdown in seconds. NextAction resets it to animationLimitTime, so each animation step
    /// gets at most that long before Update forces the next step.
    /// </summary>
    private float timeForNextAction;

    private Transform currentStadium;

    /// <summary>
    /// Event whose scene is on screen, copied from nextMatchEvent only when StartEvent runs.
    /// </summary>
    private GameData.MatchEvent currentMatchEvent;
    private GameData.MatchEvent nextMatchEvent;

    /// <summary>
    /// Comparison results for option A (left) and option B (right), computed in StartEvent. They
    /// choose the pre-action groups, and OnSceneCreated and the static properties expose them.
    /// </summary>
    private MatchEventResult completeResultA;
    private MatchEventResult completeResultB;
    /// <summary>
    /// Result of the option the player chose. Set in OnEventFinished and used as the key for every
    /// reaction lookup.
    /// </summary>
    private MatchEventResult finalResult;

    /// <summary>
    /// Set by OnMatchFinished and cleared when a first event starts. FinishEvent reads it to decide
    /// between the post-match scene and another event.
    /// </summary>
    private bool matchFinished;
    /// <summary>
    /// Left when the chosen option is the event's OptionA, otherwise Right. It selects the left or
    /// right config lists.
    /// </summary>
    private Side sideSelected;

    private GameData.Booster boosterUsed;

    /// <summary>
    /// True for Win and SuperWin. It picks win or lose signature animations and player or rival
    /// goal celebrations.
    /// </summary>
    private bool win;
    private bool goal;

    /// <summary>
    /// Null when the event ignores signature moves, so NextAction falls back to the plain offensive
    /// or defensive animations.
    /// </summary>
    private GameData.SignatureMove signatureMove;

    /// <summary>
    /// True when DefensiveMove found its DefenseGroups entry only with results A and B swapped.
    /// </summary>
    private bool defensiveResultInverted;
    private Defense defense;
    private DefenseGroups defenseGroups;
    private OffenseRootSpots.SpotConfig offenseSpotConfig;
    private MatchEventResult soundResult;
    #endregion

    #region VARIAVEIS PUBLICAS STATIC
    /// <summary>
    /// Casts the base class Instance, so it only works while that instance is this subclass.
    /// </summary>
    public static MatchEventResult TalentAResult
    {
        get { return ((FieldViewer3DInGame)Instance).completeResultA; }
    }

    public static MatchEventResult TalentBResult
    {
        get { return ((FieldViewer3DInGame)Instance).completeResultB; }
    }
    #endregion

    #region METODOS
    protected override void Awake()
    {
        base.Awake();

        // Match music starts only after the match tutorial is done. If another track is playing it
        // crossfades to BGM_Match, and if nothing plays it fades BGM_Match in.
        if (UIGameData.MatchTutorialCompleted())
        {
            bool isPlayingSomeMusic = SoundMusicManager.IsPlaying();

            if (isPlayingSomeMusic)
            {
                if (SoundMusicManager.ActiveMusic != "BGM_Match")
                {
                    SoundMusicManager.FadeOutIn("BGM_Match");
                }
            }
            else
            {
                SoundMusicManager.FadeIn("BGM_Match");
            }
        }

        // Sorts ascending by minFame so the reverse scan below stops at the highest threshold the
        // player's fame reaches. Example: thresholds 0, 100 and 500 with fame 250 select the 100
        // stadium.
        stadiums.Sort((x, y) => x.minFame - y.minFame);

        for (int i = stadiums.Count - 1; i >= 0; i--)
        {
            if (PlayerData.Fame >= stadiums[i].minFame)
            {
                currentStadium = stadiums[i].obj.transform;
                break;
            }
        }

        // Activates the chosen stadium and destroys every other one. If no threshold was reached,
        // currentStadium stays null and all stadiums are destroyed.
        for(int j = 0; j < stadiums.Count; j++)
        {
            if (stadiums[j].obj.transform == currentStadium)
            {
                stadiums[j].obj.SetActive(true);
                // Adicionando publicidade no campo caso seja a versao Evritra
                if (PlayerPrefs.HasKey("EvritraVersion"))
                {
                    Transform[] adsTransform = SolriMex.FindAllChilds(stadiums[j].obj.transform, "stadium_ads").ToArray();
                    adsTransform[0].renderer.material.mainTexture = seltanixAds;
                }
            }
            else
            {
                Destroy(stadiums[j].obj);
            }
        }


        // Subscriptions to static events, removed in OnDestroy so a destroyed viewer is not called
        // back.
        MatchData.OnNewMatchSuccess += OnNewMatchSuccess;
        MatchData.OnEventStarted += OnEventStarted;
        MatchData.OnEventFinished += OnEventFinished;
        MatchData.OnMatchFinished += OnMatchFinished;
    }

    void Start()
    {
        // Takes the goal animation from the stadium that Awake kept.
        teamGoalAnimation = currentStadium.FindChild("gol_animated").gameObject.GetComponent<Animation>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        MatchData.OnNewMatchSuccess -= OnNewMatchSuccess;
        MatchData.OnEventStarted -= OnEventStarted;
        MatchData.OnEventFinished -= OnEventFinished;
        MatchData.OnMatchFinished -= OnMatchFinished;
    }

    void Update()
    {
        // PreAction waits for the player's choice: OnEventFinished calls NextAction directly, so
        // the timer must not advance it here.
        if (CurrentState == FieldViewer3D.State.None || CurrentState == FieldViewer3D.State.PreAction)
        {
            return;
        }

        timeForNextAction -= Time.deltaTime;
        if (timeForNextAction <= 0)
        {
            timeForNextAction = matchConfig.animationLimitTime;
            NextAction();
        }
    }

    /// <summary>
    /// Runs the step for the current state after the base call, playing the next animation or
    /// closing the event. LastEventStarted is called only on the branch that plays an event's final
    /// animation and only when no goal follows. With a goal, the celebration in FinishEvent becomes
    /// the last animation and reports its own time.
    /// </summary>
    protected override void NextAction()
    {
        base.NextAction();

        // Restarts the countdown so a step started by OnEventFinished also gets the full time
        // limit.
        timeForNextAction = matchConfig.animationLimitTime;
        switch (CurrentState)
        {
            #region PRE ACTION
            case FieldViewer3D.State.PreAction:

                // The camera under the pre-action spot is turned off before the action animation
                // plays.
                Camera preActionCam = lastSpot.GetComponentInChildren<Camera>();
                if (preActionCam)
                {
                    preActionCam.gameObject.SetActive(false);
                }

                // A signature move takes this path only if matchConfig holds an animation with the
                // same name. Otherwise the plain animations below are used.
                if (signatureMove != null && matchConfig.signatureMoveAnimations.Exists(s => s.name.Equals(signatureMove.Name)))
                {
                    SignatureMoveAnimation signatureMoveAnimation1 = matchConfig.signatureMoveAnimations.Find(s => s.name.Equals(signatureMove.Name));
                    SignatureMoveAnimation.Reactions goalReaction = sideSelected == Side.Left ? signatureMoveAnimation1.leftTalentReactions.Find(r => r.result == finalResult) : signatureMoveAnimation1.rightTalentReactions.Find(r => r.result == finalResult);
                    GameObject prefab = win ? signatureMoveAnimation1.winAnimation : signatureMoveAnimation1.loseAnimation;

                    NewSignatureMoveAnimation(prefab, boosterUsed);

                    // With no reaction entry for this result and no goal, the win or lose
                    // animation is the event's final one.
                    if (!goal && goalReaction == null)
                    {
                        LastEventStarted(prefab);
                    }
                }
                else
                {
                    if (fieldPosition == FieldPosition.Defense)
                    {
                        NewDefensiveActionAnimation(sideSelected == Side.Left ? defense.talentLeftAnimation : defense.talentRightAnimation);
                    }
                    else if (sideSelected == Side.Left)
                    {
                        NewOffensiveActionAnimation(offenseSpotConfig.leftTalentAnimation, boosterUsed);
                    }
                    else
                    {
                        NewOffensiveActionAnimation(offenseSpotConfig.rightTalentAnimation, boosterUsed);
                    }
                }

                break;
            #endregion

            #region ACTION
            case FieldViewer3D.State.Action:
                // The reaction comes from the per-result config entry of the chosen side, for
                // defense and offense alike.
                if (fieldPosition == FieldPosition.Defense)
                {
                    List<Defense.ResultConfig> talentConfigs = sideSelected == Side.Left ? defense.talentLeftConfigs : defense.talentRightConfig;
                    Defense.ResultConfig talentConfig = talentConfigs.Find(r => r.result == finalResult);

                    NewDefensiveReactionAnimation(talentConfig.animation, sideSelected, talentConfig.animationHideKeeper);

                    // A secondary animation will follow in the Reaction state, so this one is
                    // final only if none is set and no goal is pending.
                    if (!goal && !talentConfig.secAnimation)
                    {
                        LastEventStarted(talentConfig.animation);
                    }
                }
                else
                {
                    OffenseRootSpots.OffenseGroups offenseGroup;

                    if (sideSelected == Side.Left)
                    {
                        offenseGroup = offenseSpotConfig.leftTalentGroups.Find(g => g.result == finalResult);
                    }
                    else
                    {
                        offenseGroup = offenseSpotConfig.rightTalentGroups.Find(g => g.result == finalResult);
                    }

                    NewOffensiveReactionAnimation(offenseGroup.animation, sideSelected, offenseGroup.animationHideKeeper, boosterUsed);

                    if (!goal && !offenseGroup.secAnimation)
                    {
                        LastEventStarted(offenseGroup.animation);
                    }
                }

                // For signature moves this is raised in SignatureMoveReaction instead.
                if (OnReaction != null)
                {
                    OnReaction(finalResult);
                }

                break;
            #endregion

            #region REACTION
            case FieldViewer3D.State.Reaction:
                if (fieldPosition == FieldPosition.Defense)
                {
                    List<Defense.ResultConfig> talentConfigs = sideSelected == Side.Left ? defense.talentLeftConfigs : defense.talentRightConfig;
                    Defense.ResultConfig talentConfig = talentConfigs.Find(r => r.result == finalResult);

                    // Plays the optional secondary animation. Without one, the event closes now.
                    if (talentConfig.secAnimation)
                    {
                        NewDefensiveSecReactionAnimation(talentConfig.secAnimation, sideSelected, talentConfig.secAnimationHideKeeper);

                        if (!goal)
                        {
                            LastEventStarted(talentConfig.secAnimation);
                        }
                    }
                    else
                    {
                        FinishEvent(true);
                    }
                }
                else
                {
                    OffenseRootSpots.OffenseGroups offenseGroup;

                    if (sideSelected == Side.Left)
                    {
                        offenseGroup = offenseSpotConfig.leftTalentGroups.Find(g => g.result == finalResult);
                    }
                    else
                    {
                        offenseGroup = offenseSpotConfig.rightTalentGroups.Find(g => g.result == finalResult);
                    }

                    if (offenseGroup.secAnimation)
                    {
                        NewOffensiveSecReactionAnimation(offenseGroup.secAnimation, sideSelected, offenseGroup.secAnimationHideKeeper, boosterUsed);

                        if (!goal)
                        {
                            LastEventStarted(offenseGroup.secAnimation);
                        }
                    }
                    else
                    {
                        FinishEvent(true);
                    }
                }

                break;
            #endregion

            #region SEC REACTION
            // The secondary animation is always the last step before closing.
            case FieldViewer3D.State.SecReaction:
                FinishEvent(true);
                break;
            #endregion

            #region SIGNATURE MOVE
            case FieldViewer3D.State.SignatureMove:

                SignatureMoveAnimation signatureMoveAnimation = matchConfig.signatureMoveAnimations.Find(s => s.name.Equals(signatureMove.Name));
                SignatureMoveAnimation.Reactions resultPrefab = sideSelected == Side.Left ? signatureMoveAnimation.leftTalentReactions.Find(r => r.result == finalResult) : signatureMoveAnimation.rightTalentReactions.Find(r => r.result == finalResult);
                // With no reaction entry for this result, the event closes. When an entry exists,
                // its reaction prefab is preferred over goalReaction.
                if (resultPrefab != null)
                {
                    if (resultPrefab.reaction != null)
                    {
                        NewSignatureMoveReaction(resultPrefab.reaction, sideSelected, boosterUsed);

                        if (!goal)
                        {
                            LastEventStarted(resultPrefab.reaction);
                        }
                    }
                    else
                    {
                        NewSignatureMoveGoalReaction(resultPrefab.goalReaction, resultPrefab.hideEventKeeper, boosterUsed);

                        if (!goal)
                        {
                            LastEventStarted(resultPrefab.goalReaction);
                        }
                    }
                }
                else
                {
                    FinishEvent(true);
                }

                break;
            #endregion

            #region SIGNATURE MOVE REACTION
            case FieldViewer3D.State.SignatureMoveReaction:
                // After a signature reaction, a goal adds the goal reaction if one is set; with no
                // goal the event closes.
                if (goal)
                {
                    SignatureMoveAnimation signatureMoveAnimation2 = matchConfig.signatureMoveAnimations.Find(s => s.name.Equals(signatureMove.Name));
                    SignatureMoveAnimation.Reactions resultPrefab2 = sideSelected == Side.Left ? signatureMoveAnimation2.leftTalentReactions.Find(r => r.result == finalResult) : signatureMoveAnimation2.rightTalentReactions.Find(r => r.result == finalResult);

                    if (resultPrefab2.goalReaction)
                    {
                        NewSignatureMoveGoalReaction(resultPrefab2.goalReaction, resultPrefab2.hideEventKeeper, boosterUsed);
                    }
                }
                else
                {
                    FinishEvent(true);
                }

                if (OnReaction != null)
                {
                    OnReaction(finalResult);
                }

                break;
            #endregion

            #region SIGNATURE MOVE GOAL REACTION
            case FieldViewer3D.State.SignatureMoveGoalReaction:
                FinishEvent(true);
                break;
            #endregion

            // Passes false so closing a celebration does not start another one.
            case FieldViewer3D.State.Commemoration:
                FinishEvent(false);
                break;
        }
    }

    void OnNewMatchSuccess()
    {
        ClearScene();
        SolriMex.InstantiateAsChild(playersParent, preMatch);
    }

    /// <summary>
    /// Every event is stored as the next one, but only the first event of a match starts its scene
    /// here. Later events start from FinishEvent once the current one closes.
    /// </summary>
    public void OnEventStarted(GameData.MatchEvent matchEvent, bool firstEvent)
    {
        nextMatchEvent = matchEvent;
        if (firstEvent)
        {
            matchFinished = false;
            cinematicCam.SetActive(false);
            StartEvent();
        }
    }

    /// <summary>
    /// Records the chosen option and result, then advances out of PreAction, the only state Update
    /// never advances.
    /// </summary>
    void OnEventFinished(GameData.MatchEvent matchEvent, GameData.MatchEvent.Option option, MatchEventResult result, bool goal)
    {
        boosterUsed = option.Booster;
        win = result == MatchEventResult.Win || result == MatchEventResult.SuperWin;
        finalResult = result;
        this.goal = goal;

        // IgnoreSignatureMove stops a signature move on the option from being used.
        signatureMove = matchEvent.IgnoreSignatureMove ? null : option.SignatureMove;

        // Compares by reference against OptionA to decide the side.
        if (matchEvent.OptionA == option)
        {
            sideSelected = Side.Left;
        }
        else
        {
            sideSelected = Side.Right;
        }

        soundResult = result;

        NextAction();
    }

    /// <summary>
    /// Only sets the flag; the scene keeps playing until FinishEvent sees it.
    /// </summary>
    void OnMatchFinished(GameData.MatchEvent matchEvent, MatchResult result, int playerGoals, int rivalGoals)
    {
        matchFinished = true;
    }

    /// <summary>
    /// Clears the field and builds the scene for nextMatchEvent. useCallback false builds the scene
    /// without raising OnSceneCreated.
    /// </summary>
    public void StartEvent(bool useCallback = true)
    {
        ClearScene();

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        currentMatchEvent = nextMatchEvent;

        RaltazoLog.Log(RaltazoLog.Category.MatchInfo, "NEW EVENT - Count: " + MatchData.EventCount + " - ID: " + currentMatchEvent.ID + " - OptionA: " + currentMatchEvent.OptionA.Talent + " - OptionB: " + currentMatchEvent.OptionB.Talent + " - Area: " + currentMatchEvent.EventArea + " - PlayerGoalTalentA: " + currentMatchEvent.PlayerGoalTalentA + " - PlayerGoalTalentB: " + currentMatchEvent.PlayerGoalTalentB + " - IgnoreSignatureMove: " + currentMatchEvent.IgnoreSignatureMove);

        // Offensive events use the attack layout and the offenseRootSpots tables; others use the
        // defense tables.
        fieldPosition = currentMatchEvent.Offensive ? FieldPosition.Attack : FieldPosition.Defense;
        completeResultA = MatchEventResult.SuperWin;
        completeResultB = MatchEventResult.SuperWin;

        completeResultA = GameUtils.GetTalentComparison(currentMatchEvent.OptionA, null);
        completeResultB = GameUtils.GetTalentComparison(currentMatchEvent.OptionB, null);

        RaltazoLog.Log(RaltazoLog.Category.MatchInfo, "Left Result: " + completeResultA + " - Right Result: " + completeResultB);
        
        if (!currentMatchEvent.Offensive)
        {
            DefensiveMove(currentMatchEvent.OptionA.Talent, currentMatchEvent.OptionB.Talent);
        }
        else
        {
            OffensiveMove(currentMatchEvent.OptionA.Talent, currentMatchEvent.OptionB.Talent);
        }

        // Refreshes the player meshes on every spawner under the new root spot.
        MatchPlayerSpawner[] spawners = lastSpot.GetComponentsInChildren<MatchPlayerSpawner>();

        foreach (MatchPlayerSpawner spawner in spawners)
        {
            spawner.UpdateMeshes();
        }

        if (useCallback && OnSceneCreated != null)
        {
            OnSceneCreated(completeResultA, completeResultB);
        }
    }

    /// <summary>
    /// Closes the current event. A goal with celebrate true plays a random celebration, from the
    /// player list on a win or the rival list otherwise. The Commemoration state later calls this
    /// again with celebrate false. Without that, a finished match shows the post-match scene, and
    /// an ongoing one starts the next event.
    /// </summary>
    void FinishEvent(bool celebrate)
    {
        if (OnFinishEvent != null)
        {
            OnFinishEvent();
        }

        if (goal && celebrate)
        {
            // Random.Range with ints excludes the upper bound, so the index runs from 0 to Count -
            // 1.
            GameObject go = win ? matchConfig.playerGoalCommemorations[Random.Range(0, matchConfig.playerGoalCommemorations.Count)] : matchConfig.rivalGoalCommemorations[Random.Range(0, matchConfig.rivalGoalCommemorations.Count)];
            if (OnGoalAnimation != null)
            {
                OnGoalAnimation();
            }
            NewCommemoration(go);
            LastEventStarted(go);
        }
        else if (matchFinished)
        {
            ClearScene();
            cinematicCam.SetActive(true);
            StartCoroutine(InstantiatePosMatch());

            if (OnLastMatchEventFinished != null)
            {
                OnLastMatchEventFinished();
            }
        }
        else
        {
            StartEvent();
        }
    }

    /// <summary>
    /// Reads finishTime from the prefab's CustomEventTimeController and caps it at the time limit
    /// before reporting it. Example: finishTime 5 with a limit of 3 reports 3, which matches when
    /// Update will force the next step.
    /// </summary>
    void LastEventStarted(GameObject prefab)
    {
        float prefabTime = prefab.GetComponent<CustomEventTimeController>().finishTime;
        if (prefabTime > matchConfig.animationLimitTime)
        {
            prefabTime = matchConfig.animationLimitTime;
        }

        if (OnSceneLastEventStarted != null)
        {
            OnSceneLastEventStarted(prefabTime, matchFinished);
        }
    }

    /// <summary>
    /// Builds the defensive pre-action from the Defense entry whose eventID matches the current
    /// event. If none matches, the method returns and no root spot or groups are placed.
    /// </summary>
    void DefensiveMove(Talent leftTalent, Talent rightTalent)
    {
        defense = matchConfig.defenses.Find(d => d.eventID == currentMatchEvent.ID);

        if (defense == null)
        {
            return;
        }

        NewRootSpot(defense.rootSpot);

        defensiveResultInverted = false;

        // Looks for an entry keyed by the exact pair of results (A, B) and, failing that, by (B,
        // A). Example: A Lose and B Win with only a (Win, Lose) entry sets the inverted flag, so
        // side A draws from resultBPrefabs.
        IEnumerable<DefenseGroups> enumerable = from g in matchConfig.defenseGroups where g.resultA == completeResultA && g.resultB == completeResultB select g;

        if (enumerable.Count() == 0)
        {
            defensiveResultInverted = true;
            enumerable = from g in matchConfig.defenseGroups where g.resultA == completeResultB && g.resultB == completeResultA select g;
        }

        defenseGroups = enumerable.ToList()[0];

        List<GameObject> groupA = !defensiveResultInverted ? defenseGroups.resultAPrefabs : defenseGroups.resultBPrefabs;
        List<GameObject> groupB = !defensiveResultInverted ? defenseGroups.resultBPrefabs : defenseGroups.resultAPrefabs;

        // One prefab is picked at random from each side's list; the first goes with OptionA's
        // talent, the second with OptionB's.
        GameObject offensePrefab = groupA[Random.Range(0, groupA.Count)];
        GameObject defensePrefab = groupB[Random.Range(0, groupB.Count)];

        NewGroupsPreAction(currentMatchEvent.OptionA.Talent, offensePrefab, currentMatchEvent.OptionB.Talent, defensePrefab, defenseGroups.showPlayerHelper);
    }

    /// <summary>
    /// Picks a random spot among those configured for the event's ID. Then, for each side, it picks
    /// a random group prefab from the entry matching that side's comparison result.
    /// </summary>
    void OffensiveMove(Talent leftTalent, Talent rightTalent)
    {
        List<OffenseRootSpots.SpotConfig> configs = matchConfig.offenseRootSpots.Find(s => s.eventID == currentMatchEvent.ID).spots;
        offenseSpotConfig = configs[Random.Range(0, configs.Count)];
        NewRootSpot(offenseSpotConfig.spot);

        List<GameObject> offenseLeftTalentGroup = offenseSpotConfig.leftTalentGroups.Find(s => s.result == completeResultA).groups;
        List<GameObject> offenseRightTalentGroup = offenseSpotConfig.rightTalentGroups.Find(s => s.result == completeResultB).groups;
        GameObject leftTalentGroupPrefab = offenseLeftTalentGroup[Random.Range(0, offenseLeftTalentGroup.Count)];
        GameObject rightTalentGroupPrefab = offenseRightTalentGroup[Random.Range(0, offenseRightTalentGroup.Count)];

        NewGroupsPreAction(leftTalent, leftTalentGroupPrefab, rightTalent, rightTalentGroupPrefab, false);
    }

    /// <summary>
    /// Waits one frame before instantiating, so the post-match object appears in the frame after
    /// ClearScene ran.
    /// </summary>
    IEnumerator InstantiatePosMatch()
    {
        yield return null;
        SolriMex.InstantiateAsChild(playersParent, posMatch);
    }
    #endregion

    #region SERIALIZABLE CLASSES
    [System.Serializable]
    public class StadiumConfig
    {
        /// <summary>
        /// Fame needed to use this stadium; Awake picks the highest threshold reached.
        /// </summary>
        public int minFame;
        public GameObject obj;
    }

    /// <summary>
    /// Defensive setup for one event ID. The side animations play in PreAction, and the per-result
    /// configs drive Action and Reaction.
    /// </summary>
    [System.Serializable]
    public class Defense
    {
        public string name;
        public int eventID;
        public GameObject rootSpot;
        public GameObject talentLeftAnimation;
        public List<ResultConfig> talentLeftConfigs;
        public GameObject talentRightAnimation;
        public List<ResultConfig> talentRightConfig;

        [System.Serializable]
        public class ResultConfig
        {
            [HideInInspector]
            public string name;
            public MatchEventResult result;
            public GameObject animation;
            public bool animationHideKeeper;
            /// <summary>
            /// Optional. When set, Reaction plays it; when empty, the event closes after the first
            /// animation.
            /// </summary>
            public GameObject secAnimation;
            public bool secAnimationHideKeeper;
        }
    }

    /// <summary>
    /// Pre-action prefab lists for a pair of comparison results. DefensiveMove matches a pair in
    /// either order.
    /// </summary>
    [System.Serializable]
    public class DefenseGroups
    {
        public MatchEventResult resultA;
        public List<GameObject> resultAPrefabs;
        public MatchEventResult resultB;
        public List<GameObject> resultBPrefabs;
        public bool showPlayerHelper;
    }

    /// <summary>
    /// Offensive setups for one event ID; OffensiveMove picks one of the spots at random.
    /// </summary>
    [System.Serializable]
    public class OffenseRootSpots
    {
        public string name;
        public int eventID;
        public List<SpotConfig> spots;

        [System.Serializable]
        public class SpotConfig
        {
            public string name;
            public GameObject spot;
            public GameObject leftTalentAnimation;
            public List<OffenseGroups> leftTalentGroups;
            public GameObject rightTalentAnimation;
            public List<OffenseGroups> rightTalentGroups;
        }

        [System.Serializable]
        public class OffenseGroups
        {
            [HideInInspector]
            public string name;
            public MatchEventResult result;
            public GameObject animation;
            public bool animationHideKeeper;
            public GameObject secAnimation;
            public bool secAnimationHideKeeper;
            /// <summary>
            /// Prefabs placed at scene build for this result; animation and secAnimation play
            /// later.
            /// </summary>
            public List<GameObject> groups;
        }
    }

    /// <summary>
    /// Matched by name against the chosen option's signature move.
    /// </summary>
    [System.Serializable]
    public class SignatureMoveAnimation
    {
        public string name;
        public GameObject winAnimation;
        public GameObject loseAnimation;
        public List<Reactions> leftTalentReactions;
        public List<Reactions> rightTalentReactions;

        [System.Serializable]
        public class Reactions
        {
            [HideInInspector]
            public string name;
            public MatchEventResult result;
            /// <summary>
            /// Preferred when set; otherwise goalReaction is played.
            /// </summary>
            public GameObject reaction;
            public GameObject goalReaction;
            public bool hideEventKeeper;
        }
    }

    /// <summary>
    /// Not used.
    /// </summary>
    public enum ComparisonResult
    {
        SuperWin, SuperLose, WinLose
    }
    #endregion
}

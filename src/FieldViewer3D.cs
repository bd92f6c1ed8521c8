/*
 * Runs a 3D match scene as a singleton MonoBehaviour. NewRootSpot instantiates a root spot prefab
 * under playersParent and moves its player, talent and rival-with-ball spawners up to sit directly
 * under playersParent. Each later New... builder then swaps animation prefabs under one or more of
 * those spots, sets CurrentState, and finally calls ResetChildren so that every animation and path
 * under playersParent restarts together. Subclasses call these protected builders in sequence
 * (ClearScene, NewRootSpot, NewGroupsPreAction, then the action, reaction and commemoration steps)
 * and override NextAction, which GoToNextAction reaches. Static properties expose materials,
 * spots, markers and the current ball through Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public abstract class FieldViewer3D : MonoBehaviour
{
    /// <summary>
    /// Cached singleton: Awake sets it and OnDestroy clears it, so the scene search below runs only
    /// when Instance is read before Awake or after destruction.
    /// </summary>
    private static FieldViewer3D instance;
    /// <summary>
    /// If nothing is cached, FindObjectOfType is used to find a viewer in the scene. When several
    /// viewers exist, the last one to run Awake holds the field, because Awake overwrites it.
    /// </summary>
    public static FieldViewer3D Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (FieldViewer3D)FindObjectOfType(typeof(FieldViewer3D));
            }
            return instance;
        }
    }

    public Animation teamGoalAnimation;
    public Transform playersParent;
    public GameObject characterPrefab;

    [Header("Booster FX")]
    public GameObject fxBoosterC;
    public GameObject fxBoosterB;
    public GameObject fxBoosterA;
    public GameObject fxBoosterS;

    [Header("Markers")]
    public GameObject playerMarker;
    public GameObject attackMarker;
    public GameObject defenseMarker;
    public GameObject techniqueMarker;
    public GameObject speedMarker;
    public GameObject neutralMarker;

    [Header("Materials")]
    public Material ball;
    public Material skin;
    public Material hair;
    public Material playerUniform;
    public Material playerGoalKeeperUniform;
    public Material playerGoalKeeperSkin;
    public Material[] rivalUniforms;
    public Material[] rivalGoalKeeperUniforms;
    public Material[] rivalGoalKeeperSkins;

    /// <summary>
    /// Only the builders and ClearScene write this. The debug subclass and its coroutines read it
    /// to decide which step comes next.
    /// </summary>
    private State currentState = State.None;
    public State CurrentState
    {
        get { return currentState; }
        private set { currentState = value; }
    }
    /// <summary>
    /// Each New... builder sets one of these phases, and ClearScene sets the value back to None.
    /// </summary>
    public enum State
    {
        None,
        PreAction,
        Action,
        Reaction,
        SecReaction,
        SignatureMove,
        SignatureMoveReaction,
        SignatureMoveGoalReaction,
        Commemoration
    }

    public enum FieldPosition
    {
        Defense,
        Attack
    }
    protected FieldPosition fieldPosition;

    /// <summary>
    /// Root spot instance made by the latest NewRootSpot. The PlayerHelper and Ball lookups and
    /// HideEventKeepers search only inside it.
    /// </summary>
    protected GameObject lastSpot;
    /// <summary>
    /// Spots taken from the root spot. NewRootSpot reparents them so they become siblings of the
    /// root under playersParent.
    /// </summary>
    private Transform leftGroup, rightGroup;
    private Transform playerSpot, rivalAgentSpot;
    private Transform talentLeftSpot, talentRightSpot;
    /// <summary>
    /// Every MatchPlayerSpawner found in the latest root spot, gathered before any of them is
    /// reparented.
    /// </summary>
    private List<MatchPlayerSpawner> players;

    /// <summary>
    /// Picked at random once per Awake, so the rival's look stays fixed for the viewer's lifetime.
    /// </summary>
    private Material rivalUniform;
    private Material rivalGoalKeeperUniform;
    private Material rivalGoalKeeperSkin;

    /// <summary>
    /// Set by every builder that receives a booster.
    /// </summary>
    private GameData.Booster lastUsedBooster;

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so with 3 uniforms the index is 0,
    /// 1 or 2. Each of the three rival arrays must be non-empty, or the indexing throws. The static
    /// event subscription made here is undone in OnDestroy.
    /// </summary>
    protected virtual void Awake()
    {
        instance = this;

        rivalUniform = rivalUniforms[Random.Range(0, rivalUniforms.Length)];
        rivalGoalKeeperUniform = rivalGoalKeeperUniforms[Random.Range(0, rivalGoalKeeperUniforms.Length)];
        rivalGoalKeeperSkin = rivalGoalKeeperSkins[Random.Range(0, rivalGoalKeeperSkins.Length)];
        MatchPlayerSpawner.OnBallSpawned += OnBallSpawned;
    }

    /// <summary>
    /// Unsubscribing matters because the event is static: without it, a destroyed viewer would
    /// still be called back and kept reachable.
    /// </summary>
    protected virtual void OnDestroy()
    {
        instance = null;
        MatchPlayerSpawner.OnBallSpawned -= OnBallSpawned;
    }

    /// <summary>
    /// Empty in the base class. GoToNextAction calls it, and subclasses override it to advance
    /// their own sequence.
    /// </summary>
    protected virtual void NextAction()
    {
    }

    /// <summary>
    /// CurrentBall always follows the most recently spawned ball.
    /// </summary>
    void OnBallSpawned(Transform ball)
    {
        CurrentBall = ball;

        InstantiateBoosterFX();
    }

    /// <summary>
    /// Needs a viewer in the scene; if Instance is null, the call throws.
    /// </summary>
    public static void GoToNextAction()
    {
        Instance.NextAction();
    }

    /// <summary>
    /// Unity's implicit bool on objects is false for unassigned or destroyed references, so the
    /// clip plays only when a component is present.
    /// </summary>
    public static void PlayTeamGoalAnimation(string animationName)
    {
        if (Instance.teamGoalAnimation)
        {
            Instance.teamGoalAnimation.Play(animationName);
        }
    }
    #region Materials

    /// <summary>
    /// These static accessors read fields of Instance. The rival ones return the pick made in
    /// Awake, not the arrays.
    /// </summary>
    public static Material BallMaterial
    {
        get { return Instance.ball;  }
    }

    public static Material SkinMaterial
    {
        get { return Instance.skin; }
    }

    public static Material HairMaterial
    {
        get { return Instance.hair; }
    }

    public static Material PlayerUniformMaterial
    {
        get { return Instance.playerUniform;}
    }

    public static Material PlayerGoalKeeperUniformMaterial
    {
        get { return Instance.playerGoalKeeperUniform; }
    }

    public static Material PlayerGoalKeeperSkinMaterial
    {
        get { return Instance.playerGoalKeeperSkin; }
    }

    public static Material RivalUniformMaterial
    {
        get { return Instance.rivalUniform; }
    }

    public static Material RivalGoalKeeperUniformMaterial
    {
        get { return Instance.rivalGoalKeeperUniform; }
    }

    public static Material RivalGoalKeeperSkinMaterial
    {
        get { return Instance.rivalGoalKeeperSkin; }
    }

    #endregion

    #region Spots

    /// <summary>
    /// These are meaningful only after NewRootSpot has filled the fields.
    /// </summary>
    public static Transform PlayerSpot
    {
        get { return Instance.playerSpot; }
    }

    public static Transform TalentLeftSpot
    {
        get { return Instance.talentLeftSpot; }
    }

    public static Transform TalentRightSpot
    {
        get { return Instance.talentRightSpot; }
    }

    #endregion

    #region Markers

    public static GameObject PlayerMarker
    {
        get { return Instance.playerMarker; }
    }

    public static GameObject AttackMarker
    {
        get { return Instance.attackMarker; }
    }

    public static GameObject DefenseMarker
    {
        get { return Instance.defenseMarker; }
    }

    public static GameObject TechniqueMarker
    {
        get { return Instance.techniqueMarker; }
    }

    public static GameObject SpeedMarker
    {
        get { return Instance.speedMarker; }
    }

    public static GameObject NeutralMarker
    {
        get { return Instance.neutralMarker; }
    }

    #endregion

    #region Ball

    /// <summary>
    /// Static, so the value outlives any one viewer. It is written only from OnBallSpawned.
    /// </summary>
    public static Transform CurrentBall
    {
        get; private set;        
    }

    #endregion


    #region Intregity

    /// <summary>
    /// playersParent holds the root spot and the reparented spots, so all of them are handed to
    /// SolriMex.DestroyAllChildren. The spot fields are not cleared; the next NewRootSpot is what
    /// refreshes them.
    /// </summary>
    protected void ClearScene()
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "Clear Scene");
        SolriMex.DestroyAllChildren(playersParent, false);
        CurrentState = State.None;
    }

    /// <summary>
    /// DestroyImmediate is used rather than Destroy so that the placeholders are gone before
    /// ResetChildren scans the hierarchy later in the same frame.
    /// </summary>
    protected void RemovePlaceHolders()
    {
        SolriMex.FindAllChilds(talentLeftSpot, "character_male").ToList().ForEach((c) => { DestroyImmediate(c.gameObject); });
        SolriMex.FindAllChilds(talentRightSpot, "character_male").ToList().ForEach((c) => { DestroyImmediate(c.gameObject); });
    }

    #endregion

    #region Create Scene

    /// <summary>
    /// The root is instantiated without a parent and then attached to playersParent. The Player
    /// spawner and the children TalentLeft and TalentRight are taken as spots. The root must
    /// contain all three, or the Find or the reparenting line throws.
    /// </summary>
    protected void NewRootSpot(GameObject rootSpootPrefab)
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "NewRootSpot: " + rootSpootPrefab);
        lastSpot = InstantiatePrefab(rootSpootPrefab);
        lastSpot.transform.parent = playersParent;

        players = lastSpot.GetComponentsInChildren<MatchPlayerSpawner>().ToList();

        playerSpot = players.Find((p) => { return p.type == MatchPlayerSpawner.Type.Player; }).transform;

        talentLeftSpot = lastSpot.transform.FindChild("TalentLeft");
        talentRightSpot = lastSpot.transform.FindChild("TalentRight");

        // The first spawner with withBall becomes the rival agent spot. If there is none,
        // rivalAgentSpot keeps whatever value the previous root gave it.
        MatchPlayerSpawner rivalAgent = players.Find((p) => { return p.withBall; });
        if (rivalAgent)
        {
            rivalAgentSpot = rivalAgent.transform;
            rivalAgent.transform.parent = playersParent;
        }

        // A chained assignment runs right to left, so all three spots end up directly under
        // playersParent.
        playerSpot.parent = talentLeftSpot.parent = talentRightSpot.parent = playersParent;

        RemovePlaceHolders();

        ResetChildren();
    }

    /// <summary>
    /// Places each group prefab at the local origin of its talent spot and lets the match
    /// controller index both groups' avatars. It hides PlayerHelper only when asked but always
    /// hides Ball, then turns marker placeholders into talent markers before entering PreAction.
    /// </summary>
    protected void NewGroupsPreAction(Talent leftTalent, GameObject leftGroupPrefab, Talent rightTalent, GameObject rightGroupPrefab, bool showPlayerHelper)
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "NewGroupsPreAction: " + leftGroupPrefab + " | " + rightGroupPrefab);
        leftGroup = InstantiatePrefab(talentLeftSpot,leftGroupPrefab).transform;
        rightGroup = InstantiatePrefab(talentRightSpot, rightGroupPrefab).transform;

        // Skipped when GetController returns null.
        if (MatchData.GetController() != null) {
            MatchData.GetController().buildAvatarsDictionaries(leftGroup.gameObject, rightGroup.gameObject);
        }

        if (showPlayerHelper == false)
        {
            Transform playerHelper = lastSpot.transform.FindChild("PlayerHelper");
            if (playerHelper)
            {
                playerHelper.gameObject.SetActive(false);
            }
        }

        ConfigureMarkers(leftGroup, leftTalent);
        ConfigureMarkers(rightGroup, rightTalent);

        Transform ball = lastSpot.transform.FindChild("Ball");
        if (ball)
        {
            ball.gameObject.SetActive(false);
        }
                        
        // Restarts animations and paths across the whole scene, not only the new groups, so
        // everything starts in sync.
        ResetChildren();

        CurrentState = State.PreAction;
    }

    /// <summary>
    /// Empties the player spot, the rival agent spot (if one is set) and both talent spots, then
    /// plays the prefab under the rival agent spot and enters Action.
    /// </summary>
    protected void NewDefensiveActionAnimation(GameObject prefab)
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "NewDefensiveActionAnimation: " + prefab);
        SolriMex.DestroyAllChildren(playerSpot, false);
        
        if (rivalAgentSpot)
        {
            SolriMex.DestroyAllChildren(rivalAgentSpot, false);
        }
        
        SolriMex.DestroyAllChildren(talentLeftSpot, false);
        SolriMex.DestroyAllChildren(talentRightSpot, false);


        GameObject animation = InstantiatePrefab(rivalAgentSpot, prefab);

        ResetChildren();

        CurrentState = State.Action;
    }

    /// <summary>
    /// Offensive actions play at the player spot. AnimationInPlayerSpot sets the state, and
    /// ResetChildren then restarts the new prefab.
    /// </summary>
    protected void NewOffensiveActionAnimation(GameObject prefab,GameData.Booster booster)
    {
        lastUsedBooster = booster;

        AnimationInPlayerSpot(prefab, State.Action);
        ResetChildren();
    }

    /// <summary>
    /// Same flow as the offensive action, but the state becomes SignatureMove.
    /// </summary>
    protected void NewSignatureMoveAnimation(GameObject prefab, GameData.Booster booster)
    {
        lastUsedBooster = booster;

        AnimationInPlayerSpot(prefab, State.SignatureMove);
        ResetChildren();
    }

    /// <summary>
    /// Only the rival agent spot is emptied, so the prefab is added next to whatever the chosen
    /// talent spot already holds. Keepers are removed on request.
    /// </summary>
    protected void NewDefensiveReactionAnimation(GameObject prefab, Side side, bool hideEventKeeper)
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "NewDefensiveReactionAnimation: " + prefab);

        SolriMex.DestroyAllChildren(rivalAgentSpot, false);

        GameObject animation = InstantiatePrefab(side == Side.Left ? talentLeftSpot : talentRightSpot, prefab);

        if(hideEventKeeper)
        {
            HideEventKeepers();
        }

        ResetChildren();

        CurrentState = State.Reaction;
    }

    /// <summary>
    /// Unlike the first reaction, this empties the chosen talent spot first, so the earlier
    /// reaction on that side is replaced rather than joined.
    /// </summary>
    protected void NewDefensiveSecReactionAnimation(GameObject prefab, Side side, bool hideEventKeeper)
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "NewDefensiveSecReactionAnimation: " + prefab);

        if (side == Side.Left)
        {
            SolriMex.DestroyAllChildren(talentLeftSpot, false);
        }
        else
        {
            SolriMex.DestroyAllChildren(talentRightSpot, false);
        }

        GameObject animation = InstantiatePrefab(side == Side.Left ? talentLeftSpot : talentRightSpot, prefab);

        if (hideEventKeeper)
        {
            HideEventKeepers();
        }

        ResetChildren();

        CurrentState = State.SecReaction;
    }

    /// <summary>
    /// Empties the player spot and adds the prefab under the chosen talent spot, keeping that
    /// spot's existing children.
    /// </summary>
    protected void NewOffensiveReactionAnimation(GameObject prefab, Side side, bool hideEventKeeper, GameData.Booster booster)
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "NewOffensiveReactionAnimation: " + prefab);

        lastUsedBooster = booster;

        SolriMex.DestroyAllChildren(playerSpot, false);
        GameObject animation = null;

        if (side == Side.Left)
        {
            animation = InstantiatePrefab(talentLeftSpot, prefab);
        }
        else
        {
            animation = InstantiatePrefab(talentRightSpot, prefab);
        }

        if (hideEventKeeper)
        {
            HideEventKeepers();
        }

        ResetChildren();

        CurrentState = State.Reaction;
    }

    /// <summary>
    /// Same placement as the offensive reaction, but keepers are never hidden and the state becomes
    /// SignatureMoveReaction.
    /// </summary>
    protected void NewSignatureMoveReaction(GameObject prefab, Side side, GameData.Booster booster)
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "NewSignatureMoveReaction: " + prefab);

        lastUsedBooster = booster;
        SolriMex.DestroyAllChildren(playerSpot, false);

        GameObject animation = null;

        if (side == Side.Left)
        {
            animation = InstantiatePrefab(talentLeftSpot, prefab);
        }
        else
        {
            animation = InstantiatePrefab(talentRightSpot, prefab);
        }

        ResetChildren();

        CurrentState = State.SignatureMoveReaction;
    }

    /// <summary>
    /// Replaces the player spot's content, so the goal reaction plays where the signature move
    /// played.
    /// </summary>
    protected void NewSignatureMoveGoalReaction(GameObject prefab, bool hideEventKeeper, GameData.Booster booster)
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "NewSignatureMoveGoalReaction: " + prefab);

        lastUsedBooster = booster;

        SolriMex.DestroyAllChildren(playerSpot, false);

        GameObject animation = InstantiatePrefab(playerSpot, prefab);

        if (hideEventKeeper)
        {
            HideEventKeepers();
        }

        ResetChildren();

        CurrentState = State.SignatureMoveGoalReaction;
    }

    /// <summary>
    /// Replaces only the chosen side's talent spot content. The other side and the player spot are
    /// left as they are.
    /// </summary>
    protected void NewOffensiveSecReactionAnimation(GameObject prefab, Side side, bool hideEventKeeper, GameData.Booster booster)
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "NewOffensiveSecReactionAnimation: " + prefab);

        lastUsedBooster = booster;
        GameObject animation = null;
        if (side == Side.Left)
        {
            SolriMex.DestroyAllChildren(talentLeftSpot, false);
            animation = InstantiatePrefab(talentLeftSpot, prefab);
        }
        else
        {
            SolriMex.DestroyAllChildren(talentRightSpot, false);

            animation = InstantiatePrefab(talentRightSpot, prefab);
        }

        if (hideEventKeeper)
        {
            HideEventKeepers();
        }

        ResetChildren();

        CurrentState = State.SecReaction;
    }

    /// <summary>
    /// Hands every child of playersParent to SolriMex.DestroyAllChildren, including the root and
    /// the reparented spots, then puts the prefab directly under playersParent. Spot-based builders
    /// therefore need a new NewRootSpot afterwards.
    /// </summary>
    protected void NewCommemoration(GameObject prefab)
    {
        RaltazoLog.Log(RaltazoLog.Category.Match3D, "NewCommemoration: " + prefab);

        SolriMex.DestroyAllChildren(playersParent, false);

        InstantiatePrefab(playersParent, prefab);

        ResetChildren();

        CurrentState = State.Commemoration;
    }

    #endregion

    #region Helpers
    /// <summary>
    /// Shared by the offensive action and the signature move. The caller runs ResetChildren after
    /// this returns.
    /// </summary>
    protected void AnimationInPlayerSpot(GameObject prefab, State newState)
    {
        SolriMex.DestroyAllChildren(playerSpot, false);
        SolriMex.DestroyAllChildren(talentLeftSpot, false);
        SolriMex.DestroyAllChildren(talentRightSpot, false);


        GameObject animation = InstantiatePrefab(playerSpot, prefab);

        CurrentState = newState;
    }

    /// <summary>
    /// Searches the group for children named Marker. If none exist, each spawner receives the
    /// talent through MarkerTalent. Otherwise, spawners set to show a talent marker are switched to
    /// None, and only the first placeholder found is replaced by the talent's marker prefab.
    /// </summary>
    protected void ConfigureMarkers(Transform parent, Talent talent)
    {
        // A local list that shadows the players field; it covers only this group.
        List<MatchPlayerSpawner> players = parent.GetComponentsInChildren<MatchPlayerSpawner>().ToList();

        Transform markerObject = null;

        List<Transform> searchedMarkerObjects = SolriMex.FindAllChilds(parent, "Marker");
        if (searchedMarkerObjects.Count > 0)
        {
            markerObject = searchedMarkerObjects[0];
        }

        if (markerObject == null)
        {
            players.ForEach((s) => { s.MarkerTalent = talent; });
            return;
        }
       
        foreach (MatchPlayerSpawner s in players)
        {
            if (s.markerType == MatchPlayerSpawner.MarkerType.Talent)
            {
                s.markerType = MatchPlayerSpawner.MarkerType.None;
            }
        }

        // The placeholder's local transform is copied so the real marker takes its place. For a
        // talent with no marker of its own, GetMarker returns the neutral marker.
        InstantiatePrefab(markerObject.parent, GetMarker(talent), markerObject.localPosition, markerObject.localRotation, markerObject.localScale);

        // Destroy is deferred until the end of the frame, so the placeholder still exists until
        // then.
        Destroy(markerObject.gameObject);
    }

    /// <summary>
    /// Maps each talent that has its own marker to the matching prefab field.
    /// </summary>
    protected GameObject GetMarker(Talent talent)
    {
        switch (talent)
        {
            case Talent.Attack:
                return attackMarker;
            case Talent.Defense:
                return defenseMarker;
            case Talent.Technique:
                return techniqueMarker;
            case Talent.Speed:
                return speedMarker;
        }

        // Talents with no case of their own get the neutral marker.
        return neutralMarker;
    }

    /// <summary>
    /// GetComponentsInChildren is called without includeInactive, so components on inactive
    /// objects, such as the Ball hidden in pre-action, are not reset.
    /// </summary>
    private void ResetChildren()
    {
        playersParent.GetComponentsInChildren<MatchPlayerAnimation>().ToList().ForEach((p) => { p.Reset(); });
        playersParent.GetComponentsInChildren<PathController>().ToList().ForEach((p) => { p.Reset(); });
    }

    /// <summary>
    /// Searches only under lastSpot. Spawners already reparented to playersParent are outside that
    /// search.
    /// </summary>
    private void HideEventKeepers()
    {
        MatchPlayerSpawner[] spawners = lastSpot.GetComponentsInChildren<MatchPlayerSpawner>();
        for (int i = 0; i < spawners.Length; ++i)
        {
            if (spawners[i].type == MatchPlayerSpawner.Type.RivalKeeper || spawners[i].type == MatchPlayerSpawner.Type.TeamKeeper)
            {
                Destroy(spawners[i].gameObject);
            }
        }
    }

    /// <summary>
    /// A null parent leaves the copy at the scene root; NewRootSpot attaches it to playersParent
    /// afterwards.
    /// </summary>
    private GameObject InstantiatePrefab(GameObject prefab)
    {
        return InstantiatePrefab(null, prefab);
    }

    /// <summary>
    /// Default placement is the local origin with no rotation and unit scale.
    /// </summary>
    private GameObject InstantiatePrefab(Transform parent, GameObject prefab)
    {
        return InstantiatePrefab(parent, prefab, Vector3.zero, Quaternion.identity, Vector3.one);
    }

    /// <summary>
    /// Every instantiation in the viewer goes through here: SolriMex.InstantiateAsChild creates the
    /// copy, then SolriMex.SetGlobalObjects runs on it with the source prefab.
    /// </summary>
    private GameObject InstantiatePrefab(Transform parent, GameObject prefab, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
    {
        GameObject prefabInst = SolriMex.InstantiateAsChild(parent, prefab, localPosition, localRotation, localScale);
        SolriMex.SetGlobalObjects(prefabInst.transform, prefab);
        return prefabInst;
    }
    #endregion

    /// <summary>
    /// Called each time a ball spawns, right after CurrentBall is updated.
    /// </summary>
    private void InstantiateBoosterFX()
    {
    }
}

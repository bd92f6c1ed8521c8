/*
 * Fills the club scene with ambient characters. After a short delay it gathers air and ground
 * nodes and builds a pool of birds that a coroutine flies between random air-node pairs. It then
 * places a coach, players, the R10 character and runners, each on its own free ground node. A
 * level-up sets a flag; closing the level-up popup then destroys all children and rebuilds after
 * 0.75 s. The static startedObjects flag gates ShowPlayerAvatar and HidePlayerAvatar, which
 * restyle the first spawned player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ClubAnimator : MonoBehaviour 
{
    public GameObject birdPrefab, coachPrefab, playerPrefab, r10Prefab, playerMarkerPrefab, playerRunnerPrefab;

    public Range birdSpawnerTime;
    public int birdAmount;
    public int amountOfPlayers = 5;
    public int amountOfRunners = 2;

    private List<AirNode> airNodes;
    private List<DefaultGroundNode> groundNodes;
    private List<RunnersGroundNode> runnersGroundNodes;
    private List<AISimpleMotor> birdInstances;
    private int lastSpawned;
    private bool clubLeveledUp;
    
    private CharacterBuilder playerCustomization;
    private CharacterBuilder runnerCustomization;

    private GameObject playerMarker;

    private static bool startedObjects;

    private static ClubAnimator instance = null;
    private static ClubAnimator Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (ClubAnimator)GameObject.FindObjectOfType(typeof(ClubAnimator));
            }

            return instance;
        }
    }

    void Awake() 
    {
        // Set here so the static helpers reach this object without a scene search.
        instance = this;

        ClubData.OnLevelUp += OnLevelUp;
        UIPopUp.OnPopUpClosed += OnLevelUpPopUpClosed;

        StartCoroutine(StartObjects(0.1f));
    }

    void OnDestroy() 
    {
        instance = null;
        // The static flag outlives the instance, so it is reset here to stop avatar calls on a
        // destroyed scene.
        startedObjects = false;

        // Unsubscribing keeps the static events from calling into a destroyed instance.
        ClubData.OnLevelUp -= OnLevelUp;
        UIPopUp.OnPopUpClosed -= OnLevelUpPopUpClosed;
    }

    void Start() 
    {
    }

    IEnumerator StartObjects(float time) 
    {
        // Scene objects are built only after this delay: 0.1 s from Awake, 0.75 s after a level-up
        // rebuild.
        yield return new WaitForSeconds(time);

        StartDefaultObjects();
        StartRunners();
    }

    IEnumerator SpawnBird() 
    {
        // Runs for the lifetime of this component, launching one bird flight per random interval
        // from birdSpawnerTime.
        while (true) 
        {
            // The index wraps modulo birdAmount to stay inside the pool; birdAmount must be above
            // zero.
            this.lastSpawned = ++this.lastSpawned % this.birdAmount;

            AISimpleMotor bird = this.birdInstances[this.lastSpawned++];
            AirNode from = GetRandomAirNode();

            // With no bird or no air nodes, this round is skipped and retried after the usual
            // wait.
            if (bird == null || from == null) 
            {
                yield return new WaitForSeconds(this.birdSpawnerTime.GetRandom());
                continue;
            }

            AirNode to = from.GetRandomNeighbor();

            // Both ends get a random horizontal offset of up to 5 units, so repeated flights along
            // one edge do not overlap exactly.
            bird.MoveFromTo(from.Position + Vector3.right * Random.Range(-5f, 5f), to.Position + Vector3.right * Random.Range(-5f, 5f));

            yield return new WaitForSeconds(this.birdSpawnerTime.GetRandom());
        }
    }

    AirNode GetRandomAirNode() 
    {
        if (this.airNodes.Count == 0) 
        {
            return null;
        }

        return this.airNodes[Random.Range(0, this.airNodes.Count)];
    }

    DefaultGroundNode GetRandomDefaultGroundNode(List<DefaultGroundNode> groundNodes, bool isCoach = false) 
    {
        List<DefaultGroundNode> list = null;
        if (isCoach) 
        {
            // The coach only starts on nodes marked availableForCoach.
            list = groundNodes.Where(n => n.availableForCoach == true).ToList();
        }
        else 
        {
            list = groundNodes;
        }

        if (list.Count == 0) 
        {
            return null;
        }

        DefaultGroundNode node = list[Random.Range(0, list.Count)];
        // The chosen node is removed from the caller's list, so successive calls give each
        // character a different start node; null means none are left.
        groundNodes.Remove(node);

        return node;
    }

    RunnersGroundNode GetRandomRunnersGroundNode(List<RunnersGroundNode> runnersGroundNodes) 
    {
        // Has no empty check: callers limit the number of calls to the list's size.
        RunnersGroundNode node = runnersGroundNodes[Random.Range(0, runnersGroundNodes.Count)];
        runnersGroundNodes.Remove(node);

        return node;
    }

    void StartDefaultObjects() 
    {
        this.airNodes = ((AirNode[])GameObject.FindObjectsOfType(typeof(AirNode))).ToList();
        this.groundNodes = ((DefaultGroundNode[])GameObject.FindObjectsOfType(typeof(DefaultGroundNode))).ToList();

        this.birdInstances = new List<AISimpleMotor>();

        for (int i = 0; i < this.birdAmount; ++i) 
        {
            // Birds are parked at height 10000 until their first MoveFromTo.
            GameObject goBird = SolriMex.InstantiateAsChild(this.transform, this.birdPrefab, new Vector3(0f, 10000f, 0f), Quaternion.identity, this.birdPrefab.transform.localScale);
            this.birdInstances.Add(goBird.GetComponent<AISimpleMotor>());
        }

        StartCoroutine(SpawnBird());

        // A separate list of unobstructed nodes is consumed by spawning, while groundNodes stays
        // whole for GetRandomGroundNode.
        List<DefaultGroundNode> auxNodes = this.groundNodes.FindAll(n => n.obstructed == false);

        //coach
        AIMovement coach = SolriMex.InstantiateAsChild(this.transform, this.coachPrefab).GetComponent<AIMovement>();
        coach.StartAI(GetRandomDefaultGroundNode(auxNodes, true));

        // Counted after the coach took a node: with 5 players and 10 free nodes, 9 remain, so 5
        // players spawn.
        int players = Mathf.Min(this.amountOfPlayers, auxNodes.Count);

        //player
        AIMovement go = SolriMex.InstantiateAsChild(this.transform, this.playerPrefab).GetComponent<AIMovement>();
        go.StartAI(GetRandomDefaultGroundNode(auxNodes));
        playerCustomization = go.GetComponentInChildren<CharacterBuilder>();

        // Set before the avatar calls because both return early while it is false.
        startedObjects = true;

        if (ClubController.IsPlayerAvatarUsed) 
        {
            HidePlayerAvatar();
        }
        else
        {
            ShowPlayerAvatar();
        }

        // Starts at 1 because the first player was spawned above; with 3 team players, i = 4 uses
        // entry 4 % 3 = 1.
        for (int i = 1; i < players; ++i) 
        {
            go = SolriMex.InstantiateAsChild(this.transform, this.playerPrefab).GetComponent<AIMovement>();
            go.StartAI(GetRandomDefaultGroundNode(auxNodes));

            CharacterBuilder customization = go.GetComponentInChildren<CharacterBuilder>();
            customization.StartConfig(PlayerData.TeamPlayers[i % Mathf.Max(1, PlayerData.TeamPlayers.Count)], false);
        }

        //r10!
        AIMovement r10 = SolriMex.InstantiateAsChild(this.transform, this.r10Prefab).GetComponent<AIMovement>();
        // The R10 character takes one of the nodes still unclaimed after the coach and players.
        r10.StartAI(GetRandomDefaultGroundNode(auxNodes));
    }

    void StartRunners() 
    {
        this.runnersGroundNodes = ((RunnersGroundNode[])GameObject.FindObjectsOfType(typeof(RunnersGroundNode))).ToList();
        List<RunnersGroundNode> auxNodes = this.runnersGroundNodes.FindAll(n => n.obstructed == false);

        // Runners start on distinct unobstructed runner nodes, capped by how many exist.
        int runners = Mathf.Min(this.amountOfRunners, auxNodes.Count);

        for (int i = 0; i < runners; ++i) 
        {
            AIMovement runner = SolriMex.InstantiateAsChild(this.transform, this.playerRunnerPrefab).GetComponent<AIMovement>();
            runner.StartAI(GetRandomRunnersGroundNode(auxNodes));
            CharacterBuilder customization = runner.GetComponentInChildren<CharacterBuilder>();
            customization.StartConfig(PlayerData.TeamPlayers[i % Mathf.Max(1, PlayerData.TeamPlayers.Count)], false);
        }
    }

    void OnLevelUp(int level) 
    {
        // Only records the level-up; the rebuild waits until the level-up popup closes.
        this.clubLeveledUp = true;
    }

    void OnLevelUpPopUpClosed(UIPopUp popup) 
    {   
        if (popup.GetType() == typeof(UILevelUpPopUp)) 
        {
            if (this.clubLeveledUp) 
            {
                // Removes birds, characters and the player marker; the destroyed marker then
                // compares equal to null, so ShowPlayerAvatar will recreate it.
                SolriMex.DestroyAllChildren(this.transform, false);
                StartCoroutine(StartObjects(0.75f));

                this.clubLeveledUp = false;
            }
        }
    }

    public static GroundNode GetRandomGroundNode(AIMovement.PlayerType playerType) 
    {
        if (Instance != null) 
        {
            if (playerType != AIMovement.PlayerType.Runner) 
            {
                if (Instance.groundNodes.Count == 0) 
                {
                    return null;
                }

                // Non-runners may get any default node, obstructed or occupied ones included.
                return Instance.groundNodes[Random.Range(0, Instance.groundNodes.Count)];
            }
            else 
            {
                // Runner nodes are picked without an empty check.
                return Instance.runnersGroundNodes[Random.Range(0, Instance.runnersGroundNodes.Count)];
            }
        }

        return null;
    }

    public static void ShowPlayerAvatar() 
    {
        if (!startedObjects) 
        {
            return;
        }

        // Restyles the first spawned player as the user's avatar and adds the marker only once.
        Instance.playerCustomization.StartConfig(PlayerData.Avatar, false);

        if (Instance.playerMarker == null) 
        {
            Instance.playerMarker = SolriMex.InstantiateAsChild(Instance.playerCustomization.transform, Instance.playerMarkerPrefab, Vector3.zero, Quaternion.identity, Vector3.one);
        }
    }

    public static void HidePlayerAvatar() 
    {
        if (!startedObjects) 
        {
            return;
        }

        // Restyles that player as the last team player instead.
        Instance.playerCustomization.StartConfig(PlayerData.TeamPlayers[PlayerData.TeamPlayers.Count - 1], false);

        if (Instance.playerMarker != null) 
        {
            Destroy(Instance.playerMarker);
        }
    }
}

/*
 * Drives the base viewer through a play for testing, using a MatchDebugConfig that is either a
 * defensive or an offensive config. When testMatch is set, Awake builds the pre-action. Coroutines
 * then advance after fixed delays, and each checks CurrentState first so that a step already
 * advanced through NextAction is not repeated. OnGUI lists the real time spent in each step.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class FieldViewer3DDebug : FieldViewer3D
{
    public bool testMatch = true;
    public MatchDebugConfig config;

    [HideInInspector]
    public float lastTime = 0;

    /// <summary>
    /// One entry per step. OnGUI keeps rewriting the last entry with the seconds elapsed since
    /// lastTime, and each new step appends 0 and resets lastTime. For example, a step started at
    /// 12.0 s shows 3.5 when real time reaches 15.5 s.
    /// </summary>
    List<float> times = new List<float>();

    private MatchDebugDefensiveConfig defensive;
    private MatchDebugOffensiveConfig offensive;

    private Side sideSelected;

    protected override void Awake()
    {
        base.Awake();

        // OnGUI indexes the last element, so the list must never be empty.
        times.Add(0);

        if (testMatch)
        {
            PreAction();
        }
    }

    void OnGUI()
    {
        times[times.Count - 1] = Time.realtimeSinceStartup - lastTime;
        
        StringBuilder sb= new StringBuilder();

        foreach (var i in times)
        {
            sb.AppendLine(i.ToString());
        }

        GUI.Label(new Rect(10, Screen.height - 100, 200, 200), sb.ToString());
    }

    protected override void NextAction()
    {
        base.NextAction();

        lastTime = Time.realtimeSinceStartup;
        times.Add(0);

        // A Reaction moves on to SecReaction only if whichever config the as-casts in PreAction
        // matched has a reaction nextPrefab; otherwise it goes straight to Commemoration.
        switch (CurrentState)
        {
            case State.Action:
                Reaction();
                break;
            case State.Reaction:
                if ((offensive && offensive.reaction.nextPrefab) || (defensive && defensive.reaction.nextPrefab))
                {
                    SecReaction();
                }
                else
                {
                    Commemoration();
                }
                break;
            case State.SecReaction:
            case State.SignatureMove:
                Commemoration();
                break;
            case State.Commemoration:
                ClearScene();
                break;
        }
    }

    #region Spawners

    /// <summary>
    /// Stops pending coroutines so that a previous run's delayed steps cannot fire into the new
    /// scene. A null config leaves the scene unchanged. Any config that is not defensive is read as
    /// offensive, and the offensive path never shows the player helper.
    /// </summary>
    public void PreAction()
    {
        Debug.Log("PreAction");

        lastTime = Time.realtimeSinceStartup;
        times.Clear();
        times.Add(0);

        StopAllCoroutines();

        if (config == null)
        {
            return;
        }

        defensive = config as MatchDebugDefensiveConfig;
        offensive = config as MatchDebugOffensiveConfig;

        ClearScene();

        if (defensive != null)
        {
            NewRootSpot(defensive.preAction.rootSpot);

            NewGroupsPreAction(defensive.preAction.leftTalent, defensive.preAction.leftPrefab, defensive.preAction.rightTalent, defensive.preAction.rightPrefab, defensive.preAction.showPlayerHelper);
        }
        else
        {
            NewRootSpot(offensive.preAction.rootSpot);

            NewGroupsPreAction(offensive.preAction.leftTalent, offensive.preAction.leftPrefab, offensive.preAction.rightTalent, offensive.preAction.rightPrefab, false);
        }

        // Random.value above 0.5 picks Left; values up to 0.5 pick Right.
        sideSelected = Random.value > 0.5f ? Side.Left : Side.Right;

        StartCoroutine(WaitForAction());
    }

    /// <summary>
    /// Records the side and schedules Reaction after 3 seconds. It runs only if the state is Action
    /// at that moment.
    /// </summary>
    public void Action(Side side)
    {
        Debug.Log("Action");

        lastTime = Time.realtimeSinceStartup;
        times.Add(0);

        sideSelected = side;
        StartCoroutine(WaitForReaction());
    }

    public void Reaction()
    {
        Debug.Log("Reaction");
    }

    public void SecReaction()
    {
    }

    /// <summary>
    /// Builds the commemoration from the config and clears the scene 3 seconds later, if nothing
    /// has moved the state on by then.
    /// </summary>
    public void Commemoration()
    {
        NewCommemoration(config.commemoration);

        StartCoroutine(WaitForFinish());
    }

    #endregion   

    IEnumerator WaitForAction()
    {
        yield return new WaitForSeconds(10);
        if (CurrentState == State.PreAction)
        {
            Action(sideSelected);
        }
    }

    IEnumerator WaitForReaction()
    {
        yield return new WaitForSeconds(3);
        if (CurrentState == State.Action)
        {
            Reaction();
        }
    }

    IEnumerator WaitForSecReaction()
    {
        yield return new WaitForSeconds(3);
        if (CurrentState == State.Reaction)
        {
            SecReaction();
        }
    }

    IEnumerator WaitForCommemoration()
    {
        yield return new WaitForSeconds(3);
        if (CurrentState == State.Reaction|| CurrentState == State.SecReaction)
        {
            Commemoration();
        }
    }

    IEnumerator WaitForFinish()
    {
        yield return new WaitForSeconds(3);
        if (CurrentState == State.Commemoration)
        {
            ClearScene();
        }
    }
}

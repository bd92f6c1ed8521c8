/*
 * A base state machine that moves a character over a graph of GroundNodes through an AIMotor.
 * StartAI places the character on a start node and sends it to a neighbour, walking for Default
 * types and running for the others. Each physics step adds time to the current state: idle turns
 * to walking and resumes the motor once timeLimit passes; walking picks a new neighbour when near
 * the goal and stops to idle after timeLimit; running keeps taking runner neighbours. Subclasses
 * override Walking, Idle and Run to play animations and set timeLimit.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AIMotor))]
public class AIMovement : MonoBehaviour
{
    [Serializable]
    public class AnimationConfig
    {
        public AnimationClip clip;
        public float crossFadeLength = 1;
    }

    public enum PlayerType
    {
        Default,
        Runner,
        COACH
    }

    public enum State
    {
        Walking, Idle, Running
    }

    public event Action<State> OnStateChanged;

    /// <summary>
    /// Compared with the motor's squared distance, so a value of 2 means within about 1.41 units.
    /// </summary>
    public float distForNextGoal = 2;
    public PlayerType playerType = PlayerType.Default;

    protected Transform cachedTransform;
    protected AIMotor motor;
    public State state;
    /// <summary>
    /// Only the subclass state hooks assign this; in the base class it stays 0.
    /// </summary>
    protected float timeLimit;

    public GroundNode goal;
    protected GroundNode lastGoal;

    protected float timeInState;
    protected bool isCoach = false;

    protected virtual void Awake()
    {
        cachedTransform = transform;
        motor = GetComponent<AIMotor>();
    }

    protected virtual void FixedUpdate()
    {
        if (goal == null || goal.obstructed || lastGoal.obstructed)
        {
            // Runners are not restarted from a random node; they just skip the update.
            if (playerType != PlayerType.Runner)
            {
                StartAI(ClubAnimator.GetRandomGroundNode(playerType));
            }
            return;
        }

        timeInState += Time.deltaTime;
        switch (state)
        {
            case State.Idle:
                if (timeInState >= timeLimit)
                {
                    Walking();
                    // Continue resumes toward the goal already set instead of choosing a new one.
                    motor.Continue();
                }
                break;
            case State.Walking:
                if (motor.GoalSqrDistance < distForNextGoal)
                {
                    // The node just left and the coach flag are passed in, and the goal chain then
                    // moves forward one node.
                    GroundNode nextGoal = goal.GetRandomNeighbor(lastGoal, isCoach);
                    lastGoal = goal;
                    goal = nextGoal;
                    motor.MoveTo(goal.Position);
                }
                // This check runs after the goal switch, so on the step the limit expires a fresh
                // target may be set just before the motor stops.
                if (timeInState >= timeLimit)
                {
                    Idle();
                    motor.Stop();
                }
                break;
            case State.Running:
                if (motor.GoalSqrDistance < distForNextGoal)
                {
                    GroundNode nextGoal = goal.GetRunnerNeighbor();
                    lastGoal = goal;
                    goal = nextGoal;
                    motor.MoveTo(goal.Position);
                }
                break;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        if (goal)
        {
            Gizmos.DrawSphere(goal.Position, 1.1f);
        }
    }

    public virtual void StartAI(GroundNode startNode)
    {
        // The motor's player type is synced even when startNode is null and nothing else changes.
        GetComponent<AIMotor>().PlayerType = playerType;

        if (startNode == null)
        {
            return;
        }
        
        cachedTransform.position = startNode.Position;

        timeInState = 0;
        lastGoal = startNode;
        if (playerType == PlayerType.Default)
        {
            goal = startNode.GetRandomNeighbor(null, isCoach);
            Walking();
        }
        else
        {
            // Non-default types start toward the start node's first neighbour.
            goal = startNode.neighbors[0];
            Run();
        }

        motor.MoveTo(goal.Position);
    }

    protected virtual void ChangeState(State newState)
    {
        // Re-entering the same state neither resets timeInState nor raises OnStateChanged, but
        // subclass hooks still run after this returns.
        if (newState == state)
            return;

        state = newState;
        timeInState = 0;

        if (OnStateChanged != null)
            OnStateChanged(state);
    }

    protected virtual void Walking()
    {
        ChangeState(State.Walking);
    }

    protected virtual void Idle()
    {
        ChangeState(State.Idle);
    }

    protected virtual void Run()
    {
        ChangeState(State.Running);
    }
}

/*
 * An animated player built on the base wandering logic. It hides the first child found under the
 * name ball1, registers walking, idle and running clips, and scales the walking clip's speed with
 * the motor speed on each physics step. On entering walking or idle, it crossfades to the matching
 * clip and draws a random duration from that state's range. Running sets no duration.
 */
using UnityEngine;

[RequireComponent(typeof(AIMotor))]
public class AIPlayer : AIMovement
{
    public Animation animationComponent;
    public Range walkingTime;
    public Range idleTime;
    public AnimationConfig walkingClip;
    public AnimationConfig idleClip;
    public AnimationConfig runningClip;
    public float walkingAnimationSpeedFactor = 1;

    private AnimationState walkingState;

    protected override void Awake()
    {
        base.Awake();

        Transform[] ball = SolriMex.FindAllChilds(cachedTransform, "ball1").ToArray();
        // Indexing the first match requires at least one child named ball1 in the hierarchy.
        ball[0].gameObject.SetActive(false);

        animationComponent.AddClip(walkingClip.clip, walkingClip.clip.name);
        animationComponent.AddClip(idleClip.clip, idleClip.clip.name);
        animationComponent.AddClip(runningClip.clip, runningClip.clip.name);
        walkingState = animationComponent[walkingClip.clip.name];
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (state == State.Walking)
        {
            // For example, a motor speed of 3 with a factor of 0.5 plays the walk at 1.5x.
            walkingState.speed = motor.Speed * walkingAnimationSpeedFactor;
        }
    }

    protected override void Walking()
    {
        base.Walking();
        animationComponent.CrossFade(walkingClip.clip.name);
        timeLimit = walkingTime.GetRandom();
        animationComponent.Play(walkingClip.clip.name);
    }

    protected override void Idle()
    {
        base.Idle();
        animationComponent.CrossFade(idleClip.clip.name);
        // The base FixedUpdate switches back to walking once timeInState reaches this value.
        timeLimit = idleTime.GetRandom();
        animationComponent.Play(idleClip.clip.name);
    }

    protected override void Run()
    {
        base.Run();
        animationComponent.CrossFade(runningClip.clip.name);
        animationComponent.Play(runningClip.clip.name);
    }
}

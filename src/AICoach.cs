/*
 * A coach character built on the shared wandering state machine. It flags itself as a coach,
 * registers walking, happy and sad clips on the Animation component, and scales the walking clip's
 * playback speed with the motor speed on each physics step. When the base class enters walking, it
 * picks a random walk duration. When it enters idle, the coach plays two happy clips in sequence
 * if any built structure is cycling or upgrading, or a sad clip otherwise, and the idle duration
 * matches the length of what plays.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AIMotor))]
public class AICoach : AIMovement
{
    public Animation animationComponent;
    public Range walkingTime;
    public AnimationConfig walkingClip;
    public AnimationConfig happyClip1;
    public AnimationConfig happyClip2;
    public AnimationConfig sadClip;
    public float walkingAnimationSpeedFactor = 1;

    private AnimationState walkingState;

    protected override void Awake()
    {
        // The base class passes this flag to GetRandomNeighbor whenever it picks the coach's next
        // node.
        isCoach = true;
        base.Awake();

        animationComponent.AddClip(walkingClip.clip, walkingClip.clip.name);
        animationComponent.AddClip(happyClip1.clip, happyClip1.clip.name);
        animationComponent.AddClip(happyClip2.clip, happyClip2.clip.name);
        animationComponent.AddClip(sadClip.clip, sadClip.clip.name);
        // Cached so FixedUpdate can change the walking speed without looking up the clip by name
        // on each step.
        walkingState = animationComponent[walkingClip.clip.name];
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (state == State.Walking)
        {
            // For example, a motor speed of 2.5 with a factor of 1 plays the walk at 2.5x, and a
            // speed of 0 freezes the clip.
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

        bool builtCyclingGymExists = false;

        if (ClubData.BuiltStructures != null)
        {
            // Find yields null when no structure matches, which sends the coach to the sad clip.
            GameData.BuiltStructure builtStrcuture = ClubData.BuiltStructures.Find(b => b.State == StructureState.Cycle || b.State == StructureState.Upgrading);
            builtCyclingGymExists = builtStrcuture != null;
        }

        if (builtCyclingGymExists)
        {
            animationComponent.CrossFade(happyClip1.clip.name, happyClip1.crossFadeLength);
            animationComponent.CrossFadeQueued(happyClip2.clip.name, happyClip2.crossFadeLength);
            // The queued clip overlaps the first by its crossfade length, so clips of 3 s and 2 s
            // with a 0.5 s fade give 4.5 s of idle.
            timeLimit = happyClip1.clip.length + happyClip2.clip.length - happyClip2.crossFadeLength;
        }
        else
        {
            animationComponent.CrossFade(sadClip.clip.name, sadClip.crossFadeLength);
            timeLimit = sadClip.clip.length;
        }
    }
}

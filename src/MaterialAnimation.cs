/*
 * Cycles a renderer's shared material through a list at materialsPerSec. It starts from a random
 * material and a random phase. Its playback speed follows MatchEventTimeController's time-scale
 * event, and the animation all but freezes when that scale drops below 0.9. The subscription made
 * on wake is removed on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class MaterialAnimation : MonoBehaviour 
{
	public float materialsPerSec;
	public List<Material> animatedMaterials; 

	private float animationSpeed;

	private float runTime;
	private float nextStepTime;

	private Renderer myMesh;
	private int currentAnimation;
	private float materialTime;

	private void Awake()
	{
		// A random starting phase between 0 and 1 second keeps several instances from switching on
		// the same frame.
		runTime = UnityEngine.Random.Range(0.0f, 1.0f);
		animationSpeed = 1.0f;
		nextStepTime = runTime + materialTime;
		// For example, materialsPerSec 8 gives a step of 0.125 s; with an empty list the step is
		// 0.125 and Update never swaps materials.
		materialTime = animatedMaterials.Count > 0 ? (1.0f / materialsPerSec) : 0.125f;
		myMesh = renderer;
		currentAnimation = UnityEngine.Random.Range(0, animatedMaterials.Count);

		// The handler is on a static event, so it must be removed in OnDestroy; otherwise the
		// event keeps calling a destroyed component.
		MatchEventTimeController.OnTimeScaleUpdated += OnTimeScaleUpdated;
    }

    private void OnDestroy()
    {
        MatchEventTimeController.OnTimeScaleUpdated -= OnTimeScaleUpdated;
    }

	private void Update () 
	{		
		runTime += (Time.deltaTime * animationSpeed);

		if (runTime < nextStepTime)
		{
			return;
		}
		// Only one step is advanced per frame, so after a long frame the missed steps play out
		// over the following frames rather than being skipped.
		nextStepTime += materialTime;

		if (animatedMaterials.Count > 0)
		{
			// Steps to the next material in the list and wraps back to the first.
			currentAnimation = (currentAnimation + 1) % animatedMaterials.Count;
			// Assigning sharedMaterial changes the material slot without creating a per-renderer
			// material copy.
			myMesh.sharedMaterial = animatedMaterials[currentAnimation];
		}
	}


    private void OnTimeScaleUpdated(float timeScale)
    {
        // For example, a scale of 0.5 sets the speed to 0.0001, which effectively pauses the
        // animation, while a scale of 2 doubles the speed.
        if (timeScale < 0.9f)
        {
            animationSpeed = 0.0001f;
        }
        else
        {
            animationSpeed = timeScale;
        }
    }
}

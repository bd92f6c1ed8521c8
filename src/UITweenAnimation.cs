/*
 * Animation step that resets every tween, then plays them all forward, waits one frame and marks
 * itself done without waiting for the tweens to finish. Skip only marks it done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UITweenAnimation : IUIAnimation
{
	public UITweener[] tweenTarget;

	public UITweenAnimation()
	{}

	public IUIAnimation Update()
	{
		this.done = false;
		return this;
	}

	public override IEnumerator Animate() 
	{
		// All tweens are reset before any of them plays, so they start together from their initial
		// state.
		foreach(var target in tweenTarget)
		{
			target.Reset();
		}
		
		foreach(var target in tweenTarget)
		{
			target.Play(true);
		}

		yield return null;

		this.done = true;
	}

	public override void Skip()
	{
		this.done = true;
	}
}

/*
 * Counts a label upward from an old value to a new one in steps of delta seconds, aiming to take
 * about updateSeconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UILabelAnimation : IUIAnimation
{
	public UILabel label;
	private int oldValue;
	private int newValue;

	public UILabelAnimation()
	{

	}

	/// <summary>
	/// Shows the old value at once, clears done and returns itself so the animation can be handed
	/// straight to a runner.
	/// </summary>
	public IUIAnimation Update(int oldValue, int newValue)
	{
		this.oldValue = oldValue;
		this.newValue = newValue;
		this.label.text = this.oldValue.ToString();
		this.done = false;
		return this;
	}

	public override IEnumerator Animate()
	{
		int currentValue = oldValue;
		// The division is an integer division before multiplying by delta. For 0 to 1000 over 2 s,
		// the step is 500 * 0.02 = 10, giving 100 steps, with a minimum step of 1.
		int increment = Mathf.Max((int)((newValue - oldValue) / updateSeconds * delta), 1);

		// Only upward changes animate; if newValue is at or below oldValue, the loop is skipped
		// and the final value is shown at once.
		while (currentValue < newValue)
		{
			currentValue += increment;
			this.label.text = currentValue.ToString();
			yield return new WaitForSeconds(delta);
		}

		// The last step can overshoot, so the final text is set to newValue exactly.
		if (currentValue >= newValue)
		{
			this.label.text = newValue.ToString();
		}

		this.done = true;
	}

	/// <summary>
	/// Skip sets the final text but does not stop an Animate coroutine that is already running.
	/// </summary>
	public override void Skip()
	{
		this.label.text = newValue.ToString();
		this.done = true;
	}
}

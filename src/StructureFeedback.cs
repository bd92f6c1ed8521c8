/*
 * Shows floating cost and reward amounts over a structure. Each Play method enables an icon and
 * its labels, writes a signed amount into every label, sends a "Play" message with true to them
 * and starts a legacy Animation clip. The matching On...Finished methods undo that work: they hide
 * the icons and labels, clear the text and send "Reset", so the next Play starts from a blank
 * state. Awake hides the coin cost and reward parts up front, while the slot-machine path ends by
 * destroying the whole object instead of resetting it.
 */
using UnityEngine;

/// <summary>
/// Component that handles a GUI feedback on structure actions, like tapping and collecting.
/// </summary>
public class StructureFeedback : MonoBehaviour
{

	public UISprite rewardIcon;

	public TweenScale glowScaleTween;

	public TweenAlpha glowAlphaTween;

	// Stars.
	public GameObject fameStar;

	// Boosters.
	public GameObject booster;

	// Particles.
	public GameObject starDropped;

	public GameObject boosterDropped;

	public ParticleSystem starParticles;

	public ParticleSystem boosterParticles;

	// Animations.
	public Animation costFeedbackAnimation;

	public Animation rewardFeedbackAnimation;

	public Animation rewardBoosterFeedbackAnimation;

	// Labels and sprites.
	public UISprite scCostFeedbackIcon;

	public UISprite energyCostFeedbackIcon;

	public UISprite rewardFeedbackIcon;

	public UISprite rewardBoosterFeedbackIcon;

	/// <summary>
	/// Every label in each of these arrays gets the same text and is turned on and off together by
	/// the Play and Finished methods.
	/// </summary>
	public UILabel[] scCostFeedbackLabel;

	public UILabel[] energyCostFeedbackLabel;

	public UILabel[] rewardFeedbackLabel;

	public UILabel[] rewardBoosterFeedbackLabel;

	/// <summary>
	/// Only the coin cost and reward parts start hidden here; the energy and booster parts keep
	/// their scene state until first use.
	/// </summary>
	private void Awake()
	{
		foreach (var label in scCostFeedbackLabel)
		{
			label.enabled = false;
		}

		// Reward.
		foreach (var label in rewardFeedbackLabel)
		{
			label.enabled = false;
		}

		if (scCostFeedbackIcon)
		{
			scCostFeedbackIcon.enabled = false;
		}

		if (rewardFeedbackIcon)
		{
			rewardFeedbackIcon.enabled = false;
		}
	}

	/// <summary>
	/// Plays the cost feedback.
	/// </summary>
	/// <param name="cost">Cost.</param>
	public void PlayCostFeedback(int cost, int energy)
	{
		// SC.
		if (cost > 0)
		{
			// Each part is shown only for a positive amount. For example, cost 25 and energy 0
			// write "- 25" into every coin label and leave the energy part as it was, yet the cost
			// animation below still plays.
			scCostFeedbackIcon.enabled = true;
			foreach (var label in scCostFeedbackLabel)
			{
				label.enabled = true;
				label.text = "- " + cost.ToString();
				// DontRequireReceiver lets a label with no Play handler pass without an error
				// being logged.
				label.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
			}

			scCostFeedbackIcon.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
		}

		// Energy.
		if (energy > 0)
		{
			energyCostFeedbackIcon.enabled = true;
			foreach (var label in energyCostFeedbackLabel)
			{
				label.enabled = true;
				label.text = "- " + energy.ToString();
				label.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
			}

			energyCostFeedbackIcon.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
		}

		costFeedbackAnimation.Play();
	}

	/// <summary>
	/// Plays the slotmachine cost feedback.
	/// </summary>
	/// <param name="cost">Cost.</param>
	/// <param name="icon">Icon.</param> 
	public void PlayCostFeedback(int cost, string icon)
	{
		if (cost > 0)
		{
			scCostFeedbackIcon.enabled = true;
			foreach (var label in scCostFeedbackLabel)
			{
				label.enabled = true;
				label.text = "- " + cost.ToString();
				label.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
			}

			// Unlike the energy overload, this one swaps the coin icon's sprite to the given name
			// and never touches the energy part.
			scCostFeedbackIcon.spriteName = icon;
			scCostFeedbackIcon.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
		}

		costFeedbackAnimation.Play();
	}

	/// <summary>
	/// Plays the reward feedback.
	/// </summary>
	/// <param name="reward">Reward.</param>
	/// <param name="icon">Icon.</param>
	public void PlayRewardFeedback(int reward, string icon)
	{
		// There is no amount check here, so a reward of 0 still shows "+ 0". The animation starts
		// before the icon receives Play.
		rewardFeedbackIcon.enabled = true;
		foreach (var label in rewardFeedbackLabel)
		{
			label.enabled = true;
			label.text = "+ " + reward.ToString();
			label.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
		}

		rewardFeedbackIcon.spriteName = icon;
		rewardFeedbackAnimation.Play();
		rewardFeedbackIcon.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Plays the booster reward feedback.
	/// </summary>
	/// <param name="reward">Reward.</param>
	/// <param name="icon">Icon.</param>
	public void PlayBoosterRewardFeedback(int reward, string icon)
	{
		rewardBoosterFeedbackIcon.enabled = true;
		foreach (var label in rewardBoosterFeedbackLabel)
		{
			label.enabled = true;
			label.text = "+ " + reward.ToString();
			label.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
		}

		rewardBoosterFeedbackIcon.spriteName = icon;
		rewardBoosterFeedbackAnimation.Play();
		rewardBoosterFeedbackIcon.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Resets the coin and energy parts together, whichever was shown, clearing their text and
	/// sending Reset so the next PlayCostFeedback starts hidden and empty.
	/// </summary>
	private void OnCostFeedbackFinished()
	{
		scCostFeedbackIcon.enabled = false;
		foreach (var label in scCostFeedbackLabel)
		{
			label.enabled = false;
			label.text = string.Empty;
			label.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		}

		energyCostFeedbackIcon.enabled = false;
		foreach (var label in energyCostFeedbackLabel)
		{
			label.enabled = false;
			label.text = string.Empty;
			label.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		}

		scCostFeedbackIcon.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		energyCostFeedbackIcon.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
	}

	private void OnSlotCostFeedbackFinished()
	{
		// Removes the whole GameObject rather than resetting it, so this component cannot play
		// again afterwards.
		Destroy(gameObject);
	}

	/// <summary>
	/// Reverses PlayRewardFeedback: hides the icon and labels, clears their text, then sends Reset.
	/// </summary>
	private void OnRewardFeedbackFinished()
	{
		rewardFeedbackIcon.enabled = false;
		foreach (var label in rewardFeedbackLabel)
		{
			label.enabled = false;
			label.text = string.Empty;
			label.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		}

		rewardFeedbackIcon.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Same reset as the plain reward, applied to the booster icon and its labels.
	/// </summary>
	private void OnRewardBoosterFeedbackFinished()
	{
		rewardBoosterFeedbackIcon.enabled = false;
		foreach (var label in rewardBoosterFeedbackLabel)
		{
			label.enabled = false;
			label.text = string.Empty;
			label.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		}

		rewardBoosterFeedbackIcon.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
	}
}

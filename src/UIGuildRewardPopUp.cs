using UnityEngine;

/// <summary>
/// Reward popup shown when the tutorial guild match ends; collecting it moves the dream team
/// tutorial on.
/// </summary>
public class UIGuildRewardPopUp : UIPopUp
{
	private static UIGuildRewardPopUp instance;

	public static UIGuildRewardPopUp Instance
	{
		get
		{
			// A destroyed popup reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIGuildRewardPopUp)FindObjectOfType(typeof(UIGuildRewardPopUp));
			return instance;
		}
	}

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Opens when the tutorial guild match ends, which moves the dream team tutorial on to its collect step.
	/// </summary>
	public override void Open()
	{
		base.Open();
		TutorialManager.Instance.DreamTeamStepDone(9);
	}

	/// <summary>
	/// Collect button (CollectRewardButton): closes the popup and, during the dream team tutorial,
	/// moves it on a step.
	/// </summary>
	void CollectButton()
	{
		Close();
		TutorialManager.Instance.DreamTeamStepDone(-1);
	}
}

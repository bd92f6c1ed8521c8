using UnityEngine;
using System;

/// <summary>
/// Popup announcing a finished achievement (AchievementsData.OnNewFinished, or the first one still
/// unclaimed when opened); its claim button collects the reward.
/// </summary>
public class UIAchievementPopup : UIPopUp
{
	private static UIAchievementPopup instance;

	/// <summary>
	/// The achievement popup of the scene.
	/// </summary>
	public static UIAchievementPopup Instance
	{
		get
		{
			// A destroyed one reads as false, so the scene is searched again.
			if (!instance)
				instance = (UIAchievementPopup)FindObjectOfType(typeof(UIAchievementPopup));
			return instance;
		}
	}

	/// <summary>
	/// Raised each time the popup shows an achievement.
	/// </summary>
	public static event Action OnShow;

	/// <summary>
	/// Labels showing the achievement's name.
	/// </summary>
	public UILabel[] titleLabel;

	/// <summary>
	/// Labels showing the achievement's description.
	/// </summary>
	public UILabel[] descriptionLabel;

	GameData.Achievement shown;

	/// <summary>
	/// Subscribed for the popup's lifetime, so it hears achievements while hidden.
	/// </summary>
	protected override void Awake()
	{
		instance = this;
		AchievementsData.OnNewFinished += Show;
		base.Awake();
	}

	void OnDestroy()
	{
		instance = null;
		AchievementsData.OnNewFinished -= Show;
	}

	/// <summary>
	/// Shows the first finished achievement not yet claimed, if any.
	/// </summary>
	public override void Open()
	{
		if (AchievementsData.Finished != null && AchievementsData.Finished.Count > 0)
			Show(AchievementsData.Finished[0]);
		else
			base.Open();
	}

	void Show(GameData.Achievement achievement)
	{
		shown = achievement;
		base.Open();

		// Name and Description are already localized by the achievement.
		foreach (UILabel label in titleLabel)
			label.text = achievement.Name;

		foreach (UILabel label in descriptionLabel)
			label.text = achievement.Description;

		if (OnShow != null)
			OnShow();
	}

	/// <summary>
	/// Claim button: gives the shown achievement's reward, then shows the next unclaimed one or closes.
	/// </summary>
	void ClaimButton()
	{
		if (shown == null || !AchievementsData.Finished.Contains(shown))
			return;

		AchievementsData.ClaimReward(shown);
		shown = null;
		if (AchievementsData.Finished.Count > 0)
			Show(AchievementsData.Finished[0]);
		else
			Close();
	}
}

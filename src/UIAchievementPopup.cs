using UnityEngine;
using System;

/// <summary>
/// Popup announcing each newly finished achievement (AchievementsData.OnNewFinished).
/// </summary>
public class UIAchievementPopup : UIPopUp
{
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

	/// <summary>
	/// Subscribed for the popup's lifetime, so it hears achievements while hidden.
	/// </summary>
	protected override void Awake()
	{
		AchievementsData.OnNewFinished += OnNewFinished;
		base.Awake();
	}

	void OnDestroy()
	{
		AchievementsData.OnNewFinished -= OnNewFinished;
	}

	void OnNewFinished(GameData.Achievement achievement)
	{
		Open();

		// Name and Description are already localized by the achievement.
		foreach (UILabel label in titleLabel)
			label.text = achievement.Name;

		foreach (UILabel label in descriptionLabel)
			label.text = achievement.Description;

		if (OnShow != null)
			OnShow();
	}
}

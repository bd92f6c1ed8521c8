/*
 * Switches a club-center button between a plain icon and a badge showing how many achievements are
 * finished, updating on achievement events.
 */
using System;
using UnityEngine;

public class ClubCenterController : MonoBehaviour {
	public GameObject normalIcon;
	public GameObject achievementIcon;
	public UILabel achievementAmount;
	
	void Awake() {		
		// Both events are static, and OnDestroy removes these handlers.
		AchievementsData.OnNewFinished += OnNewFinished;
		AchievementsData.OnClaimReward += OnClaimReward;
		
		UpdateIcons();
	}
	
	void OnDestroy() {
		AchievementsData.OnNewFinished -= OnNewFinished;
		AchievementsData.OnClaimReward -= OnClaimReward;
	}
	
	void OnNewFinished(GameData.Achievement achievement) {
		SetAchievementIcon(AchievementsData.Finished.Count);
	}
	
	// A tap on the badge opens the achievement popup on the first unclaimed achievement.
	void AchievementIconClicked() {
		UIAchievementPopup.Instance.Open();
	}
	
	void OnClaimReward(GameData.Achievement achievement) {
		// Recounting here lets the plain icon come back once Finished is empty after a claim.
		UpdateIcons();
	}
	
	void UpdateIcons() {
		// Zero finished shows the plain icon; three finished shows the badge with "3".
		if (AchievementsData.Finished.Count == 0) {
			SetNormalIcon();
		} else {
			SetAchievementIcon(AchievementsData.Finished.Count);
		}
	}
	
	void SetNormalIcon() {
		normalIcon.SetActive(true);
		achievementIcon.SetActive(false);
	}
	
	void SetAchievementIcon(int amount) {
		normalIcon.SetActive(false);
		achievementIcon.SetActive(true);
		achievementAmount.text = amount.ToString();
	}
}

/*
 * Keeps a static achievement registry for the session, filled from DataManager, SocialPlatform and
 * SessionManager events. When the available list arrives, each chain is linked through Next and
 * given levels. Completed ids mark levels done, and once all data is loaded every achievement
 * recounts. Achievements report through NewFinished, which either lists them as awaiting a reward
 * or parks them until the level before them is claimed. ClaimReward pays out, notifies the server
 * and releases a parked next level. Ending a session unhooks and clears everything.
 */
using UnityEngine;
using System.Collections.Generic;
using GameData;
using System;

public class AchievementsData : MonoBehaviour {
	public static event Action<Achievement> OnNewFinished;
	public static event Action<Achievement> OnClaimReward;

	public static List<Achievement> Achievements;
	public static List<Achievement> Finished;

	private static AchievementsData instance = null;
	/// <summary>
	/// Found in the scene when Awake has not set it yet; ClaimReward uses it only to pass the
	/// instance method OnRewardClaimed as the server callback.
	/// </summary>
	private static AchievementsData Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(AchievementsData)) as AchievementsData;
			}

			return instance;
		}
	}

	private static List<Achievement> FirstsAchievements;
	private static List<Achievement> FinishedButNotCurrent;
	private static List<int> finishedIds;
	private static bool socialPlatformSynchronized;

	/// <summary>
	/// Walks each chain from its first level past completed levels and returns the first level that
	/// is not completed, or the last level if all are. For example, Bronze completed and Silver not
	/// gives Silver. Needs FirstsAchievements from the download handler.
	/// </summary>
	public static List<Achievement> CurrentAchievements {
		get {
			List<Achievement> currentAchievements = new List<Achievement>();
			
			foreach (var firstAchievement in FirstsAchievements) {
				var currentAchievement = firstAchievement;
				
				while (currentAchievement.IsCompleted && currentAchievement.Next != null) {
					currentAchievement = currentAchievement.Next;
				}

				currentAchievements.Add(currentAchievement);
			}

			return currentAchievements;
		}
	}

	private void Awake() {
		instance = this;

		AchievementsData.Finished = new List<Achievement>();
		FinishedButNotCurrent = new List<Achievement>();

		DataManager.OnAvailableAchievementsDownloaded += (achievementsDownloaded) => {
		    Achievements = achievementsDownloaded;
			FirstsAchievements = achievementsDownloaded.FindAll(a => a.PreviousId == -1);

			foreach (var first in FirstsAchievements) {
				int currentLevel = 0;
				var achievement = first;
				achievement.Next = Achievements.Find(a => a.PreviousId == achievement.Id);

				achievement.AchievementLevel = (Achievement.Level) currentLevel;

				while (achievement.Next != null) {
					// Levels climb 0, 1, 2 and then stay at 2, so a chain of four gets Bronze,
					// Silver, Gold, Gold.
					if (currentLevel < 2) {
						currentLevel++;
					}

					achievement = achievement.Next;

					achievement.Next = Achievements.Find(a => a.PreviousId == achievement.Id);
					achievement.AchievementLevel = (Achievement.Level) currentLevel;
				}
			}
		};

		// Looks ids up in Achievements, so the available list must already be downloaded.
		DataManager.OnCompletedAchievementsDownloaded += (ids) => {
			finishedIds = ids;

			for (int i = 0; i < ids.Count; i++) {
                Achievement achievement = Achievements.Find(a => a.Id == ids[i]);
			    achievement.WasCompleted();
			}
		};

		DataManager.OnAllDataLoaded += () => {
			if(SocialPlatform.Active != null)
				socialPlatformSynchronized = SocialPlatform.Active.IsAuthenticated;

			Debug.Log("[ACHIEVEMENTS] Updating achievements... Social Platform Sync: " + socialPlatformSynchronized); 

			// Subclasses recount from current game data here, which can raise NewFinished and
			// report progress.
			Achievements.ForEach(a => a.UpdateCount());
		};


		SocialPlatform.OnAuthenticationSuccess += () => {
			// Reports each achievement once per session, and only if data was already loaded; the
			// flag is reset when the session ends.
			if(DataManager.AllDataLoaded && !socialPlatformSynchronized) {
				Debug.Log("[ACHIEVEMENTS] Synchronizing achievements...");

				Achievements.ForEach(a => a.UpdateSocialPlatform());

				socialPlatformSynchronized = true;
			}
		};

		SessionManager.OnSessionFinished += () => {
			if (Achievements != null) {
				foreach (var ach in Achievements) {
					ach.RemoveEvents ();
				}
			}
			Achievements = null;
			FirstsAchievements = null;
			Finished.Clear();

			socialPlatformSynchronized = false;
		};
	}

	private void OnDestroy() {
		instance = null;
	}

	public static void NewFinished(Achievement achievement) {
		// Duplicates are ignored. A level that is not the current one of its chain waits in
		// FinishedButNotCurrent until ClaimReward completes the level before it.
		if(Finished.Contains(achievement)) return;
		
		if(!CurrentAchievements.Contains(achievement)) {
			FinishedButNotCurrent.Add(achievement);
			return;
		}

		Finished.Add(achievement);
		
		if(OnNewFinished != null) OnNewFinished(achievement);
	}

    public static Achievement GetAchievementByID(int id) {
        return Achievements.Find(a => a.Id == id);
    }

    public static void ClaimReward(Achievement achievement) {
        achievement.WasCompleted();

        // Balances change locally before the server replies, and OnRewardClaimed only logs that
        // reply.
        PlayerData.SoftCurrency += achievement.SoftCurrencyReward;
        PlayerData.HardCurrency += achievement.HardCurrencyReward;

        Finished.Remove(achievement);

        Server.Request(RequestType.ClaimAchievement, Instance.OnRewardClaimed, (uint)achievement.Id);

        // Set before the check below so CurrentAchievements moves past the claimed level and
        // NewFinished accepts the parked next level as current.
        achievement.IsCompleted = true;

        if(OnClaimReward != null) OnClaimReward(achievement);

        if(achievement.Next != null && FinishedButNotCurrent.Contains(achievement.Next)) {
            FinishedButNotCurrent.Remove(achievement.Next);
            NewFinished(achievement.Next);
        }
    }

    private void OnRewardClaimed(Server.RequestResponse response) {
        if (response.type == RequestResponseType.OK) {
            Debug.Log ("OnRewardClaimed " + response.type + ": " + response.error);
        } else {
            Debug.Log ("OnRewardClaimed " + response.type);
        }
    }
}

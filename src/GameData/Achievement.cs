/*
 * Holds one achievement's data and progress, with the subclass chosen from a row of server data.
 * Create reads fixed fields in order, picks a subclass from whichever of 17 target columns is
 * nonzero and fills the shared fields. Subclasses hook game events and call SetCount. SetProgress
 * turns the count into a fraction of target that only rises, reports it to the active social
 * platform and, on reaching 1, hands the achievement to AchievementsData.NewFinished. Completion
 * itself is set only through IsCompleted or WasCompleted.
 */
using System;
using UnityEngine;

namespace GameData {
    public class Achievement {
        public enum Level {
            Bronze,
            Silver,
            Gold
        }

        protected string name;
        protected string description;

        /// <summary>
        /// Fraction of target reached; not clamped, so a count of 12 against a target of 10 stores
        /// 1.2.
        /// </summary>
        protected float progress = 0;
        protected bool isCompleted;

        protected float target;
        /// <summary>
        /// Last count passed to SetCount, reported alongside target even when progress did not
        /// change.
        /// </summary>
        protected int currentStep;
        

        public Achievement(float target) {
            this.target = target;
        }

        public int Id { get; private set; }
        public string GameCenterID { get; private set; }
        public string GooglePlayID { get; private set; }
        public string PlayPhoneID { get; private set; }

        /// <summary>
        /// Every report uses the GooglePlay id, whichever platform is active.
        /// </summary>
        public string CurrentID {
            get {
				return GooglePlayID;
            }
        }

        public string Type { get; private set; }

        public string Description { 
            get {
                // For these listed Ids the text shows target + 1, so a target of 4 displays 5; all
                // others show target. The stored key is localized on every read.
                if(Id == 37 || Id == 38 || Id == 39 || Id == 52 || Id == 53 || Id == 54) {
                    return Localization.Localize(description).Replace("#value", (target + 1).ToString());
                }
                return Localization.Localize(description).Replace("#value", target.ToString()); 
            } 
            set {
                this.description = value;
            }
        }

        /// <summary>
        /// Stores the localization key and translates it on each read.
        /// </summary>
        public string Name {
            get {
                return Localization.Localize(name);
            }
            set {
                this.name = value;
            }
        }


        public int HardCurrencyReward { get; private set; }
        public int SoftCurrencyReward { get; private set; }

        public int PreviousId { get; private set; }


        public virtual float Progress {
            get {
                return progress;
            }
        }

        /// <summary>
        /// Looks the previous level up by PreviousId; chain starts carry -1, and List.Find returns
        /// null when nothing matches.
        /// </summary>
        public Achievement Previous {
            get {
                return AchievementsData.GetAchievementByID(PreviousId);
            }
        }

        /// <summary>
        /// Setting true also forces progress to 1; setting false leaves progress as it is.
        /// </summary>
        public bool IsCompleted {
            get {
                return isCompleted;
            }

            set {
                isCompleted = value;

                if(isCompleted) {
                    progress = 1;
                }
            }
        }

        /// <summary>
        /// Linked by AchievementsData when the available list is downloaded; null at the end of a
        /// chain.
        /// </summary>
        public Achievement Next { get; set; }
        public Achievement.Level AchievementLevel { get; set; }


        /// <summary>
        /// Hooks for subclasses: UpdateCount recounts from game state, and RemoveEvents drops the
        /// subscriptions made in the constructor.
        /// </summary>
        public virtual void UpdateCount() {}
        public virtual void RemoveEvents() {}

        /// <summary>
        /// Reads the row in a fixed order: id, six strings, 17 target columns, hard and soft
        /// rewards, previous id. Returns null when no target column is nonzero, before the reward
        /// fields are read.
        /// </summary>
        public static Achievement Create(object[] data) {
            Achievement newAchievement = null;

            uint dataIndex = 0;

            int id = (int) (uint) data[dataIndex++];

            string playPhoneId = (string) GameUtils.RemoveWhiteSpaces(data[dataIndex++]);

            string gameCenterId = (string) GameUtils.RemoveWhiteSpaces(data[dataIndex++]);

            string googlePlayId = (string) GameUtils.RemoveWhiteSpaces(data[dataIndex++]);

            string type = (string) GameUtils.RemoveWhiteSpaces(data[dataIndex++]);

            string description = (string) GameUtils.RemoveWhiteSpaces(data[dataIndex++]);

            string name = (string) GameUtils.RemoveWhiteSpaces(data[dataIndex++]);

            // All 17 columns are read even when zero so dataIndex ends on the rewards. A nonzero
            // value picks the subclass and becomes its target, and if several are nonzero the
            // later column wins. Column 1 has no case and only logs.
            for (int i = 0; i < 17; i++) {
                uint targetInformed = (uint) data[dataIndex++];

                if(targetInformed > 0) {
                    switch (i) {
                        case 0:
                            newAchievement = new ScoreGoalsAchiev(targetInformed);
                            break;
                        case 2:
                            newAchievement = new ClubCenterLevelAchiev(targetInformed);
                            break;
                        case 3:
                            newAchievement = new ExpansionsStructuresAchiev(targetInformed);
                            break;
                        case 4:
                            newAchievement = new TotalFocusAchiev(targetInformed);
                            break;
                        case 5:
                            newAchievement = new WinBucksAchiev(targetInformed);
                            break;
                        case 6:
                            newAchievement = new GuildTournFirstPlacesAchiev(targetInformed);
                            break;
                        case 7:
                            newAchievement = new SocialTrainingsAchiev(targetInformed);
                            break;
                        case 8:
                            newAchievement = new TotalHatTrickAchiev(targetInformed);
                            break;
                        case 9:
                            newAchievement = new WinMatchesAchiev(targetInformed);
                            break;
                        case 10:
                            // Here the column value is a BoosterType rather than a target, and the
                            // target is fixed at 4; column 16 does the same with target 1.
                            newAchievement = new UseAllSingleTypeFocusAchiev((BoosterType) targetInformed, 4f);
                            break;
                        case 11:
                            newAchievement = new EquipAmountSigMovesAchiev(targetInformed);
                            break;
                        case 12:
                            newAchievement = new StructureLevelAchiev(targetInformed);
                            break;
                        case 13:
                            newAchievement = new MarketingCycleAchiev(targetInformed);
                            break;
                        case 14:
                            newAchievement = new ReachFameAchiev(targetInformed);
                            break;
                        case 15:
                            newAchievement = new GuildTournParticipAchiev(targetInformed);
                            break;
                        case 16:
                            newAchievement = new GetTypeFocusAchiev((BoosterType) targetInformed, 1f);
                            break;
                        default:
                            Debug.LogWarning("Achivement type " + i + " not implemented!");
                            break;
                    }
                }
            }

            if (newAchievement == null) {
                return null;
            }

            newAchievement.Id = id;
            newAchievement.GameCenterID = gameCenterId;
            newAchievement.GooglePlayID = googlePlayId;
            newAchievement.PlayPhoneID = playPhoneId;

            newAchievement.Type = type;
            newAchievement.Description = description;
            newAchievement.Name = name;
            
            newAchievement.HardCurrencyReward = (int) (uint) data[dataIndex++];
            newAchievement.SoftCurrencyReward = (int) (uint) data[dataIndex++];

            // Unboxed directly as int, unlike the uint fields; -1 marks the first level of a chain
            // for AchievementsData.
            newAchievement.PreviousId = (int) data[dataIndex++];

            return newAchievement;
        }

        /// <summary>
        /// Does nothing for an achievement that is already completed.
        /// </summary>
        public void WasCompleted() {
            if(IsCompleted) return;

            IsCompleted = true;
            progress = 1;
        }

        public virtual void UpdateSocialPlatform() {
            // Skipped without an active platform; AchievementsData also calls this for every
            // achievement after authentication.
            if(SocialPlatform.Active == null) return;

            SocialPlatform.Active.ReportProgress(CurrentID, currentStep, target, null);
        }

        protected void SetCount(int count, bool firstTime = false) {
            currentStep = count;
            // Division is in float because target is a float, so 3 of 10 gives 0.3.
            SetProgress(count / target, firstTime);
        }

        private void SetProgress(float progress, bool firstTime) {
            if(IsCompleted) return;
            // Progress only rises and stops once completed: after 0.3, a count giving 0.2 changes
            // nothing and sends no report.
            if(progress <= this.progress) return;

            this.progress = progress;

            // Reaching 1 only announces the achievement. It stays not completed until its reward
            // is claimed or the server lists it as completed.
            if(this.progress >= 1 && !IsCompleted) {
                AchievementsData.NewFinished(this);
            }
            
            UpdateSocialPlatform();
        }
    }
}

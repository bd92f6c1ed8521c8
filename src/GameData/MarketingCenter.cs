/*
 * Holds the marketing center's static tables and live state, unpacked from a server-sent object
 * array, and runs its two timed processes: upgrading the center and running a marketing cycle.
 * Start methods set State, deduct player resources locally, mark the process as waiting and send a
 * request whose response restarts the timer. ProcessProgress, TimeToFinishProcess and
 * ProcessFinishTime derive timing from State, ProcessStartTime and the wait time of the current
 * level or cycle. Callers poll CycleIsDone or UpgradeIsDone and then call CycleDone or
 * UpgradeDone, which return State to Idle, grant rewards and raise the static events. The pending
 * methods list unmet requirements without changing any state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameData {
    public class MarketingCenter {
        /// <summary>
        /// Expects data as a level count, that many level arrays, a cycle count, that many cycle
        /// arrays, and then the center's own array. Values arrive as boxed uint and are cast
        /// through uint before int.
        /// </summary>
        public MarketingCenter(object[] data) {
            uint index = 0;
            Levels = new List<LevelInfo>();
            uint levelsCount = (uint)data[index++];
            for (int i = 0; i < levelsCount; ++i) {
                object[] levelData = (object[])data[index++];
                Levels.Add(new LevelInfo(levelData));
            }
            // Sorting by LevelIndex puts list position in level order, and every Levels[Level]
            // lookup in the class depends on that order.
            Levels.Sort((LevelInfo a, LevelInfo b) => { return a.LevelIndex-b.LevelIndex; });

            MarketingCycles = new List<MarketingCycle>();
            uint cyclesCount = (uint)data[index++];
            for (int i = 0; i < cyclesCount; ++i) {
                object[] cycleData = (object[])data[index++];
                MarketingCycles.Add(new MarketingCycle(ref cycleData));
            }

            object[] center = (object[])data[index++];          
            // The center array begins with a server header, so reading restarts just past
            // Server.HeaderSize instead of continuing the outer index.
            index = Server.HeaderSize;
            Level = (int)(uint)center[index++];
            State = (StructureState)(int)(uint)center[index++];
            // Six consecutive values give the year, month, day, hour, minute and second.
            ProcessStartTime = new DateTime((int)(uint)center[index++],
                                            (int)(uint)center[index++],
                                            (int)(uint)center[index++],
											(int)(uint)center[index++],
											(int)(uint)center[index++],
											(int)(uint)center[index++]);
            // Unlike the other fields, this value is cast straight to int. A value of -1 means no
            // cycle is selected.
            currentCycleID = (int)center[index++];

		    Data = data;
		}

        /// <summary>
        /// These events are static, so handlers hear from every instance.
        /// </summary>
        public static event Action OnCycleDone;
        public static event Action<LevelInfo> OnUpgradeDone;
        
		public object[] Data { get; private set; }
        public int Level { get; private set; }
        public DateTime ProcessStartTime { get; private set; }
        public List<LevelInfo> Levels { get; private set; }
        public List<MarketingCycle> MarketingCycles { get; private set; }
        public StructureState State { get; private set; }
        public int SlotPosition { get; private set; }

		/// <summary>
		/// This stays set after CycleDone, which lets CycleDone read the finished cycle's rewards
		/// after State is already Idle.
		/// </summary>
		private int currentCycleID = -1;
		/// <summary>
		/// Only ProcessProgress reads this flag, and only while State is Upgrading.
		/// </summary>
		private bool speedUpActive = false;
		
        public MarketingCycle CurrMarketingCycle {
			get {
				// A linear search by ID that returns null if no cycle has that ID.
				return currentCycleID == -1
					 ? null
					 : MarketingCycles.Find(m => m.ID == currentCycleID);   
			}
		}
        
        /// <summary>
        /// Gives the fraction of the process done: -1 when Idle, 0 while awaiting the server, and
        /// otherwise elapsed seconds over wait time. For example, 60 s into a 120 s cycle gives
        /// 0.5. The value is not clamped and passes 1 once the process is overdue.
        /// </summary>
        public float ProcessProgress {
            get { 
				if (State == StructureState.Idle) {
					return -1;
				}
                
				if (WaitingToStartProcess) {
					return 0;
				}

                double elapsedTime = (GameTime.Date - ProcessStartTime).TotalSeconds;            
                if (State == StructureState.Cycle) {
                    // A sped-up cycle reaches 1 through its far-past start time rather than
                    // through speedUpActive.
                    return (float)(elapsedTime / CurrMarketingCycle.WaitTime);
                }
                else if (State == StructureState.Upgrading) {
					if (speedUpActive) {
						return 1;
					}
                    return (float)(elapsedTime / Levels[Level].WaitTime);
                }
                else {
                    return 0;
                }
            }
        }

		/// <summary>
		/// Seconds left of a cycle or an upgrade; 0 otherwise. Negative once the process is overdue,
		/// for example start plus 60 s with 70 s elapsed gives -10.
		/// </summary>
		public int TimeToFinishProcess {
			get {
				if (State != StructureState.Upgrading && State != StructureState.Cycle) {
					return 0;
				}
				DateTime processFinishTime = ProcessStartTime;
				processFinishTime = processFinishTime.AddSeconds(State == StructureState.Cycle ? CurrMarketingCycle.WaitTime : Levels[Level].WaitTime);
				// The value is rounded up, so 59.2 s left reports 60.
				int secondsToFinish = Mathf.CeilToInt((float)(processFinishTime - GameTime.Date).TotalSeconds);
				return secondsToFinish;
			}
		}

        /// <summary>
        /// When Idle this returns now. While awaiting the server, the wait is counted from now,
        /// because the start time will be reset when the response arrives.
        /// </summary>
        public DateTime ProcessFinishTime {
            get {
                if (State == StructureState.Idle) {
                    return GameTime.Date;
                }

                DateTime finishTime = WaitingToStartProcess ? GameTime.Date : ProcessStartTime;
                if (State == StructureState.Cycle) {
                    finishTime = finishTime.AddSeconds(CurrMarketingCycle.WaitTime);
                }
                else {
                    finishTime = finishTime.AddSeconds(Levels[Level].WaitTime);
                }
                return  finishTime;
            }
        }
        
        public bool CycleIsDone { get {
            return State == StructureState.Cycle && ProcessProgress >= 1;
        }}
        
        public bool UpgradeIsDone { get {
            return State == StructureState.Upgrading && ProcessProgress >= 1;
        }}
        
        /// <summary>
        /// True from a Start call until its server response arrives.
        /// </summary>
        public bool WaitingToStartProcess { get; private set; }

		/// <summary>
		/// Returns an empty list when the upgrade may go ahead. The current level's entry holds the
		/// cost and fame needed to leave that level. Every shortfall is listed, not just the first.
		/// </summary>
		public List<ActionPendency> UpgradePending() {
			List<ActionPendency> pending = new List<ActionPendency>();
			int maxLevel = Levels.Count-1;
			// With 5 levels maxLevel is 4; a Level of 4 cannot be upgraded further.
			if (Level >= maxLevel) {
                pending.Add(new ActionPendency(ActionPendency.Type.MaxLevelReached, maxLevel));
				return pending;
			}

			int requiredCurrency = Levels[Level].SoftCurrencyCost;
			if (PlayerData.SoftCurrency < requiredCurrency) {
                pending.Add(new ActionPendency(ActionPendency.Type.SoftCurrencyNotEnough, requiredCurrency));
			}

			int requiredFame = Levels[Level].FameRequired;
			if (PlayerData.Fame < requiredFame) {
                pending.Add(new ActionPendency(ActionPendency.Type.FameNotEnough, requiredFame));
			}
            
			return pending;
		}
		
		/// <summary>
		/// The checks are independent, so one call can report several problems at once. An empty
		/// list means the cycle can start.
		/// </summary>
		public List<ActionPendency> CyclePending(MarketingCycle cycle) {
			List<ActionPendency> pending = new List<ActionPendency>();
			if (State != StructureState.Idle) {
                pending.Add(new ActionPendency(ActionPendency.Type.StateNotSupported, StructureState.Idle));
			}

			if (Level < cycle.CenterLevelRequired) {
                pending.Add(new ActionPendency(ActionPendency.Type.LevelNotEnough, cycle.CenterLevelRequired));
			}

			if (PlayerData.SoftCurrency < cycle.SoftCurrencyCost) {
                pending.Add(new ActionPendency(ActionPendency.Type.SoftCurrencyNotEnough, cycle.SoftCurrencyCost));
			}

			if (PlayerData.Energy < cycle.EnergyCost) {
                pending.Add(new ActionPendency(ActionPendency.Type.EnergyNotEnough, cycle.EnergyCost));
			}

			return pending;
		}

        /// <summary>
        /// Deducts the cost without checking it; UpgradePending is where shortfalls are found.
        /// </summary>
        public void StartUpgrade() {
            State = StructureState.Upgrading;
            // This start time is provisional. OnStartUpgrade overwrites it when the server
            // answers, so the timer runs from confirmation.
            ProcessStartTime = GameTime.Date;
            WaitingToStartProcess = true;
            speedUpActive = false;

			PlayerData.SoftCurrency -= Levels[Level].SoftCurrencyCost;

			Server.Request(RequestType.UpgradeMarketingCenter, OnStartUpgrade);
        }
		
		private void OnStartUpgrade(Server.RequestResponse response) {
            ProcessStartTime = GameTime.Date;
            WaitingToStartProcess = false;
		}

        /// <summary>
        /// The XP reward comes from the level being left, because Level is raised only afterwards.
        /// </summary>
        public void UpgradeDone() {
            State = StructureState.Idle;
            PlayerData.IncreaseXP(Levels[Level].XPReward);
            
			Level += 1;
			Server.Request(RequestType.DoneUpgradingMarketingCenter);

			if (OnUpgradeDone != null) {
				// Levels[Level] is the level just reached.
				OnUpgradeDone(Levels[Level]);
			}
        }

        public void StartCycle(MarketingCycle marketingCycle) {
			State = StructureState.Cycle;
			ProcessStartTime = GameTime.Date;
            WaitingToStartProcess = true;

            PlayerData.SoftCurrency -= marketingCycle.SoftCurrencyCost;
            PlayerData.ConsumeEnergy(marketingCycle.EnergyCost);
            currentCycleID = marketingCycle.ID;

			// The cycle ID is sent along with the request.
			Server.Request(RequestType.StartMarketingCycle, OnStartCycle, (uint)currentCycleID);
			
            // Records for analytics which player started which cycle.
            Dictionary<string,object> cycleStartedData = new Dictionary<string, object>();
            cycleStartedData.Add("PlayerID", SessionManager.PlayerID);
            cycleStartedData.Add("MarketingCycleID", marketingCycle.ID);
            AnalyticsManager.MarketingCenterCycleStarted(cycleStartedData);
        }
        
		private void OnStartCycle(Server.RequestResponse response) {
            ProcessStartTime = GameTime.Date;
            WaitingToStartProcess = false;
		}
		
        public void CycleDone() {
            State = StructureState.Idle;

			MarketingCycle cycle = CurrMarketingCycle;
			// Rewards are added locally before the collect request is sent.
			PlayerData.SoftCurrency += cycle.SoftCurrencyReward;
			PlayerData.IncreaseXP(cycle.XPReward);

			Server.Request(RequestType.CollectMarketingCycleResult);
			
			if (OnCycleDone != null) {
				OnCycleDone();
			}
        }
		
		public void SpeedUp() {
			if (State == StructureState.Idle) {
				return;
			}
			// The price depends on the seconds still left, so it is looked up before the start
			// time is moved.
			SpeedUp speedUp = ParametersData.GetSpeedUp(TimeToFinishProcess);
            PlayerData.SoftCurrency -= speedUp.SoftCurrencyCost;
			PlayerData.HardCurrency -= speedUp.HardCurrencyCost;
			speedUpActive = true;
			// A start far in the past makes the elapsed time exceed any wait. Progress then reads
			// at least 1, and the matching Done check turns true on the next poll.
			ProcessStartTime = new DateTime(1800,1,1);
			Server.Request(RequestType.SpeedUpMarketingCenter);
		}

		/// <summary>
		/// Fills the caller's list, clearing it first so it can be reused. An Idle state is
		/// reported, but the cost checks still run. A missing speed-up price yields NotRegistered
		/// instead.
		/// </summary>
		public void UpgradeSpeedUpPendingPerf(List<ActionPendency> pending) {
			pending.Clear();
			if (State == StructureState.Idle) {
				pending.Add(new ActionPendency(ActionPendency.Type.StateNotSupported, StructureState.Idle));
			}
			
			SpeedUp speedUp = ParametersData.GetSpeedUp(TimeToFinishProcess);
			if (speedUp != null) {
				if (PlayerData.SoftCurrency < speedUp.SoftCurrencyCost) {
					pending.Add(new ActionPendency(ActionPendency.Type.SoftCurrencyNotEnough, speedUp.SoftCurrencyCost));
				}
				if (PlayerData.HardCurrency < speedUp.HardCurrencyCost) {
					pending.Add(new ActionPendency(ActionPendency.Type.HardCurrencyNotEnough, speedUp.HardCurrencyCost));
				}
			}
			else {
				pending.Add(new ActionPendency(ActionPendency.Type.NotRegistered, null));
			}
		}
		 
        /// <summary>
        /// Upgrade data for one center level, read from its fields in a fixed order.
        /// </summary>
        public class LevelInfo {
            public LevelInfo(object[] data) {
				uint index = 0;
                LevelIndex = (int)(uint)data[index++];
                SoftCurrencyCost = (int)(uint)data[index++];
                WaitTime = (int)(uint)data[index++];
                FameRequired = (int)(uint)data[index++];
                XPReward = (int)(uint)data[index++];
				// The trimmed value is written back into the caller's array before being read as
				// the asset ID.
				data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
                AssetID = (string)data[index++];
            }

            public int LevelIndex { get; private set; }
            public int SoftCurrencyCost { get; private set; }
            public int WaitTime { get; private set; } //in seconds
            public int FameRequired { get; private set; }
            public int XPReward { get; private set; }
            public string AssetID { get; private set; }
        }

        public class MarketingCycle {   
            public MarketingCycle(ref object[] data) {
				uint index = 0;
                ID = (int)(uint)data[index++];
				// The cleaned description is written back into data, so the caller's array holds it too.
				data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
                Description = (string)data[index++];
                CenterLevelRequired = (int)(uint)data[index++];
                FameRequired = (int)(uint)data[index++];
                SoftCurrencyCost = (int)(uint)data[index++];
                EnergyCost = (int)(uint)data[index++];
                WaitTime = (int)(uint)data[index++];
				XPReward = (int)(uint)data[index++];
				SoftCurrencyReward = (int)(uint)data[index++];
				// Only IDs 1 to 5 have sprites. Any other ID makes the indexer throw
				// KeyNotFoundException, and the cycle fails to construct.
				Dictionary<int, string> spriteForId = new Dictionary<int, string>();
				spriteForId.Add(1, "marketing_icon_radio");
				spriteForId.Add(2, "marketing_icon_jersey");
				spriteForId.Add(3, "marketing_icon_magazine");
				spriteForId.Add(4, "marketing_icon_tv");
				spriteForId.Add(5, "marketing_icon_videogame");
				SpriteName = spriteForId[ID];
            }
            
            public int ID { get; private set; }
            public string Description { get; private set; }
			public string SpriteName { get; private set; }
            public int CenterLevelRequired { get; private set; }
            public int FameRequired { get; private set; }
            public int SoftCurrencyCost { get; private set; }
            public int EnergyCost { get; private set; }
            public int WaitTime { get; private set; } //in seconds
            //reward
            public int XPReward { get; private set; }
            public int SoftCurrencyReward { get; private set; }
        }
    }

}

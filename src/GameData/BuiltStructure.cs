/*
 * Models one structure placed in a club slot as a small state machine: Idle, Cycle (a training
 * run) or Upgrading. Progress is computed on demand from ProcessStartTime, GameTime.Date and the
 * wait time in the Structure definition. The *Pending methods return the list of ActionPendency
 * reasons that block an action, and an empty list means it is allowed. The action methods deduct
 * costs from PlayerData, change state and send a Server request. Starting a process sets
 * WaitingToStartProcess; the server response clears it and restarts the clock. There are three
 * constructors: one from a raw server or cache array, one for a new build, and one for debug
 * previews that only drives progress display.
 */
using System;
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace GameData
{
	public class BuiltStructure
	{
		public   object[]             Data                    { get; private set; }
		public   Structure            Structure               { get { return ParametersData.AvailableStructureByID(structureID); } }
		public   StructureState       State                   { get; private set; }
		public   int                  Level                   { get; private set; }
		public   int                  SlotPosition            { get; private set; }
		public   Structure.TrainingCycle CurrTrainingCycle   { get { return Structure.TrainingCycles.Find(t => t.ID == trainingCycleID); } }				
		public   DateTime             ProcessStartTime        { get; private set; }
		/// <summary>
		/// Returns -1 when idle, 0 until the server confirms the start, and otherwise elapsed over
		/// wait time, without clamping. For example, 30 s into a 60 s cycle gives 0.5. Upgrades
		/// read the wait time of the next level (Level+1).
		/// </summary>
		public   float                ProcessProgress        { get 
			{
				if(State == StructureState.Idle) return -1.0f;
				if(WaitingToStartProcess) return 0.0f;
				if(DebugMode) return DebugInProgress ? 0.5f : 1.0f;

				double elapsed = (GameTime.Date - ProcessStartTime).TotalSeconds;
				if(State == StructureState.Cycle)
				{
					// speedUpActive is set by SpeedUp and cleared when the process is done.
					if(speedUpActive) return 1.0f;
					return (float)(elapsed / CurrTrainingCycle.WaitTime);
				}
				if(State == StructureState.Upgrading)
				{
					if(speedUpActive) return 1.0f;
					return (float)(elapsed / Structure.Levels[Level+1].WaitTime);
				}
				return 0.0f;
			}
		}		
		/// <summary>
		/// Rounded up to whole seconds, so 10.2 s left gives 11; after the finish time it turns
		/// negative. Any non-Cycle state takes the upgrade branch.
		/// </summary>
		public   int                  TimeToFinishProcess    { get 
			{
				DateTime ftime = ProcessStartTime;
				if(State == StructureState.Cycle) ftime = ftime.AddSeconds(CurrTrainingCycle.WaitTime);
				else 							  ftime = ftime.AddSeconds(Structure.Levels[Level+1].WaitTime);

				int timeToFinish = Mathf.CeilToInt((float)(ftime - GameTime.Date).TotalSeconds);
				return timeToFinish;
			}
		}
		/// <summary>
		/// While the server has not confirmed the start, the finish is counted from now, so it
		/// keeps moving forward until the response arrives.
		/// </summary>
		public   DateTime             ProcessFinishTime		{ get 
			{ 
				if(State == StructureState.Idle) return GameTime.Date;

				DateTime ftime = WaitingToStartProcess ? GameTime.Date : ProcessStartTime;
				if(State == StructureState.Cycle) ftime = ftime.AddSeconds(CurrTrainingCycle.WaitTime);
				else 							  ftime = ftime.AddSeconds(Structure.Levels[Level+1].WaitTime);

				return ftime; 
			} 
		}
				
		public   bool                 HarvestIsDone           { get { return State == StructureState.Cycle && ProcessProgress >= 1.0f; } }
		public   bool                 UpgradeIsDone           { get { return State == StructureState.Upgrading && ProcessProgress >= 1.0f; } }		
		public   bool                 WaitingToStartProcess   { get; private set; }	
		public 	 bool 				  DebugMode				  { get; private set; }
		public 	 bool 				  DebugInProgress		  { get; private set; }
		
		int           		          structureID;
		int				              trainingCycleID;
		bool						  harvestPending;
		bool						  speedUpActive;
		/// <summary>
		/// Array layout: 0 structure id, 1 state, 2 level, 3 slot position, 4 training cycle id,
		/// and 5–10 start year, month, day, hour, minute, second. Index 4 is unboxed straight to
		/// int while the others go through uint. The time fields are read only when the state is
		/// not Idle.
		/// </summary>
		public BuiltStructure(object[] data)
		{
			Data = data;
			structureID = (int) (uint)  data [0];
			State       = (StructureState) (int) (uint) data [1];
			Level       = (int) (uint) data [2];
			SlotPosition= (int) (uint) data [3];
			trainingCycleID = (int) data[4];
			if(State != StructureState.Idle)
				ProcessStartTime = new DateTime((int)(uint)data[5], (int)(uint)data[6], (int)(uint)data[7], (int)(uint)data[8], (int)(uint)data[9], (int)(uint)data[10]);
		}

		public BuiltStructure(int structureID, int slotPosition)
		{
			this.structureID = structureID;
			this.State       = StructureState.Upgrading;
			this.Level       = -1;
			this.SlotPosition= slotPosition;
			this.trainingCycleID = -1;
			this.ProcessStartTime = GameTime.Date;
		}
		
		/// <summary>
		/// Debug preview with no structure id; progress comes from DebugInProgress rather than the
		/// clock.
		/// </summary>
		public BuiltStructure (int level, StructureState state, bool inProgress)
		{
			this.DebugMode = true;
			this.Level = level;
			this.State = state;
			this.DebugInProgress = inProgress;
		}
		
		/// <summary>
		/// The max level is Levels.Count-1, so with 4 level entries a structure at level 3 reports
		/// MaxLevelReached. Otherwise the next level's cost and fame are checked.
		/// </summary>
		public List<ActionPendency> UpgradePending()
		{
			List<ActionPendency> pendencies = new List<ActionPendency>();
			int maxLv = Structure.Levels.Count - 1;
		  	if(Level >= maxLv)
		  		pendencies.Add(new ActionPendency(ActionPendency.Type.MaxLevelReached, maxLv));
		  	else
		  	{
				int price = Structure.Levels[Level+1].SoftCurrencyCost;
				if(PlayerData.SoftCurrency < price)
					pendencies.Add(new ActionPendency(ActionPendency.Type.SoftCurrencyNotEnough, price));
			
				int fame = Structure.Levels[Level+1].FameRequired;
				if(PlayerData.Fame < fame)
					pendencies.Add(new ActionPendency(ActionPendency.Type.FameNotEnough, fame));
			}

			return pendencies;
		}
		
		/// <summary>
		/// All failing conditions are reported together rather than stopping at the first. The
		/// booster check applies only to cycles that consume a booster.
		/// </summary>
		public List<ActionPendency> CyclePending(Structure.TrainingCycle cycle)
		{
			List<ActionPendency> pendencies = new List<ActionPendency>();
			
			if(State != StructureState.Idle)
				pendencies.Add(new ActionPendency(ActionPendency.Type.StateNotSupported, StructureState.Idle));
			
			if(PlayerData.SoftCurrency < cycle.SoftCurrencyCost)
				pendencies.Add(new ActionPendency(ActionPendency.Type.SoftCurrencyNotEnough, cycle.SoftCurrencyCost));
			
			if(PlayerData.Energy < cycle.EnergyCost)
				pendencies.Add(new ActionPendency(ActionPendency.Type.EnergyNotEnough, cycle.EnergyCost));

			if(Level < cycle.StructureLevelRequired)
				pendencies.Add(new ActionPendency(ActionPendency.Type.LevelNotEnough, cycle.StructureLevelRequired));

			if(PlayerData.Fame < cycle.FameRequired)
				pendencies.Add(new ActionPendency(ActionPendency.Type.FameNotEnough, cycle.FameRequired));

			Booster consumedBooster = cycle.BoosterConsumed;
			if(consumedBooster != null && cycle.AmountBoosterConsumed > consumedBooster.Amount)
				pendencies.Add(new ActionPendency(ActionPendency.Type.BoosterAmountNotEnough, cycle.AmountBoosterConsumed));

			return pendencies;
		}

		public List<ActionPendency> UpgradeSpeedUpPending()
		{
			List<ActionPendency> pendencies = new List<ActionPendency>();
			UpgradeSpeedUpPendingPerf(pendencies);

			return pendencies;
		}
		/// <summary>
		/// Clears and refills a list the caller supplies, so a per-frame check can reuse one list.
		/// The speed-up price depends on the remaining seconds, and a duration with no registered
		/// speed-up yields NotRegistered.
		/// </summary>
		public void UpgradeSpeedUpPendingPerf(List<ActionPendency> pending)
		{
			pending.Clear();

			if(State == StructureState.Idle)
				pending.Add(new ActionPendency(ActionPendency.Type.StateNotSupported, StructureState.Idle));
			
			SpeedUp speedUp = ParametersData.GetSpeedUp(TimeToFinishProcess);
			if(speedUp != null)
			{
				if(PlayerData.SoftCurrency < speedUp.SoftCurrencyCost)
					pending.Add(new ActionPendency(ActionPendency.Type.SoftCurrencyNotEnough, speedUp.SoftCurrencyCost));
				
				if(PlayerData.HardCurrency < speedUp.HardCurrencyCost)
					pending.Add(new ActionPendency(ActionPendency.Type.HardCurrencyNotEnough, speedUp.HardCurrencyCost));
			}
			else
			{
				pending.Add(new ActionPendency(ActionPendency.Type.NotRegistered, null));
			}
		}
		
		public List<ActionPendency> CycleSpeedUpPending(Structure.TrainingCycle cycle)
		{
			List<ActionPendency> pendencies = new List<ActionPendency>();
			CycleSpeedUpPendingPerf(cycle, pendencies);
			
			return pendencies;
		}
		public void CycleSpeedUpPendingPerf(Structure.TrainingCycle cycle, List<ActionPendency> pending)
		{
			pending.Clear();
			
			if(State == StructureState.Idle)
				pending.Add(new ActionPendency(ActionPendency.Type.StateNotSupported, StructureState.Idle));

			
			SpeedUp speedUp = ParametersData.GetSpeedUp(TimeToFinishProcess);
			if(speedUp == null)
			{
				pending.Add(new ActionPendency(ActionPendency.Type.NotRegistered, null));
				return;
			}
			if(PlayerData.SoftCurrency < speedUp.SoftCurrencyCost)
				pending.Add(new ActionPendency(ActionPendency.Type.SoftCurrencyNotEnough, speedUp.SoftCurrencyCost));
			
			if(PlayerData.HardCurrency < speedUp.HardCurrencyCost)
				pending.Add(new ActionPendency(ActionPendency.Type.HardCurrencyNotEnough, speedUp.HardCurrencyCost));

		}

		/// <summary>
		/// The server is told the old position before SlotPosition changes, since it names the
		/// structure by slot. Pass notifyServer false to move only locally.
		/// </summary>
		public void Move(int newPosition, bool notifyServer = true)
		{
			if(notifyServer)
				Server.Request(RequestType.MoveStructure, (uint)SlotPosition, (uint)newPosition, (uint)Structure.SlotType);
			SlotPosition = newPosition;
		}
		
		/// <summary>
		/// The refund is the sell value of the current level.
		/// </summary>
		public void Sell()
		{
			ClubData.BuiltStructures.Remove(this);
			PlayerData.SoftCurrency += Structure.Levels[Level].SellValue;
			
			Server.Request(RequestType.SellStructure, (uint)SlotPosition, (uint)Structure.SlotType);
		}

		/// <summary>
		/// Moving ProcessStartTime far into the past makes the elapsed ratio exceed 1 and the
		/// remaining time negative, so the process counts as done even after speedUpActive is
		/// cleared. Costs follow the remaining time, so a later call may cost less.
		/// </summary>
		public void SpeedUp ()
		{
			if(State == StructureState.Idle)
				return;

			SpeedUp speedUp = ParametersData.GetSpeedUp(TimeToFinishProcess);

			PlayerData.SoftCurrency -= speedUp.SoftCurrencyCost;
			PlayerData.HardCurrency -= speedUp.HardCurrencyCost;

			speedUpActive = true;
			ProcessStartTime = new DateTime(1800, 1, 1);
			Server.Request(RequestType.SpeedUp, (uint)SlotPosition, (uint)Structure.SlotType);

			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("StructureID", Structure.ID);
			if(State == StructureState.Cycle)
			{
				parameters.Add("TrainingCycleID", trainingCycleID);
				GameNotification.Instance.RefreshTrainingCycleLocalNotification();
			}
			else
			{
				parameters.Add("UpgradeToLevel", Level +1);
				GameNotification.Instance.RefreshUpgradeCycleLocalNotification();
			}

			AnalyticsManager.SpeedUp(parameters);
		}
		/// <summary>
		/// Applies the same far-past start time without charging, sending a request or setting
		/// speedUpActive; completion then follows only from the elapsed time.
		/// </summary>
		public void R10SpeedUp ()
		{
			if(State == StructureState.Idle)
				return;

			speedUpActive = false;
			ProcessStartTime = new DateTime(1800, 1, 1);
		}
		
		/// <summary>
		/// Only idle structures can start a cycle. Costs are taken locally before the server
		/// responds. ProcessStartTime is set again in OnStartCycle.
		/// </summary>
		public void StartCycle (Structure.TrainingCycle trainingCycle)
		{
		  	if(State != StructureState.Idle)
		  	{
		  		Debug.LogWarning("Estado da estrutura errado!");
		  		return;
		  	}

			if(trainingCycle.BoosterConsumed != null)
				trainingCycle.BoosterConsumed.Decrease(trainingCycle.AmountBoosterConsumed, true);

			PlayerData.SoftCurrency -= trainingCycle.SoftCurrencyCost;
			PlayerData.ConsumeEnergy(trainingCycle.EnergyCost);

			trainingCycleID  = trainingCycle.ID;
			ProcessStartTime = GameTime.Date;
			State            = StructureState.Cycle;
			WaitingToStartProcess = true;
			Server.Request(RequestType.StartHarvest, OnStartCycle, (uint)SlotPosition, (uint)Structure.SlotType, (uint)trainingCycleID);
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("StructureID", Structure.ID);
			parameters.Add("TrainingCycleID", trainingCycleID);
			AnalyticsManager.StartedTraining(parameters);

			Debug.Log("TRYING TO CALL LOCAL NOTIFICATION TRAINING CYCLE");
			GameNotification.Instance.RefreshTrainingCycleLocalNotification();
		}

		void OnStartCycle (Server.RequestResponse response)
		{
			ProcessStartTime = GameTime.Date;
			WaitingToStartProcess = false;
		}

		/// <summary>
		/// Does not check HarvestIsDone itself. It grants the cycle's booster and XP rewards, then
		/// returns to Idle.
		/// </summary>
		public void CycleDone()
		{
			speedUpActive = false;
			Structure.TrainingCycle trainingCycle = CurrTrainingCycle;
			trainingCycle.BoosterGenerated.Increase(trainingCycle.AmountBoosterGenerated, true);
			PlayerData.IncreaseXP(trainingCycle.RewardXP);
			State = StructureState.Idle;
			Server.Request(RequestType.CollectHarvest, (uint)SlotPosition, (uint)Structure.SlotType);
		}

		public void StartUpgrade()
		{
			PlayerData.SoftCurrency -= Structure.Levels[Level+1].SoftCurrencyCost;
			ProcessStartTime = GameTime.Date;
			State = StructureState.Upgrading;
			WaitingToStartProcess = true;
			Server.Request(RequestType.UpgradeStructure, OnUpgradeStructure, (uint)SlotPosition, (uint)Structure.SlotType);
		}

		void OnUpgradeStructure(Server.RequestResponse response)
		{
			ProcessStartTime = GameTime.Date;
			WaitingToStartProcess = false;
		}

		public static event Action<Structure.Level> OnUpgradeDone;
		/// <summary>
		/// Level is raised before the XP lookup, so the reward comes from the level just reached. A
		/// new build therefore moves from -1 to 0 and gets the XP of level 0.
		/// </summary>
		public void UpgradeDone()
		{
			State = StructureState.Idle;
			speedUpActive = false;
			Level ++;
			PlayerData.IncreaseXP(Structure.Levels[Level].XPReward);

			Server.Request(RequestType.UpgradingDone, (uint)SlotPosition, (uint)Structure.SlotType);

			if(!UIGameData.TutorialCompleted)
				UIGameData.CurrentTutorial++;
			
			if(OnUpgradeDone != null)
				OnUpgradeDone(Structure.Levels[Level]);
		}
	}
}

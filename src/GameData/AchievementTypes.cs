/*
 * Defines achievement subclasses that each track one statistic toward a float target handed to the
 * Achievement base. Most constructors subscribe a handler to a static event on PlayerData,
 * ClubData, MatchData or a structure class, and the matching RemoveEvents override is what
 * unsubscribes it; until then the static event keeps the instance reachable and updating.
 * UpdateCount pulls the current value directly, while event handlers push each new value through
 * SetCount with true as the second argument. Two of them keep a per-player best in PlayerPrefs, so
 * the value they report never falls below that stored best.
 */
using UnityEngine;

namespace GameData {

	public class WinBucksAchiev : Achievement {

		public WinBucksAchiev(float target) : base(target)
		{
			PlayerData.OnTotalCollectedSoftCurrencyUpdated += OnTotalCollectedSoftCurrencyUpdated;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnTotalCollectedSoftCurrencyUpdated -= OnTotalCollectedSoftCurrencyUpdated;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			SetCount(PlayerData.TotalCollectedSoftCurrency);
		}

		private void OnTotalCollectedSoftCurrencyUpdated(int totalCollectedSoftCurrency)
		{
			// update count
			SetCount(totalCollectedSoftCurrency, true);
		}

		public override void UpdateSocialPlatform ()
		{
			if (SocialPlatform.Active == null)
				return;

			// WinBucksAchiev: step is stored as a thousandth and target divided by a thousand
			// in order to report to almost 1% precission
			SocialPlatform.Active.ReportProgress(CurrentID, currentStep / 1000f, target / 1000f);
		}
	}

	public class WinMatchesAchiev : Achievement
	{
		public WinMatchesAchiev(float target) : base(target)
		{
			PlayerData.OnVictoriesUpdated += OnVictoriesUpdated;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnVictoriesUpdated -= OnVictoriesUpdated;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			SetCount(PlayerData.Victories);
		}

		private void OnVictoriesUpdated(int victories)
		{
			// update count
			SetCount(victories, true);
		}
	}

	public class ScoreGoalsAchiev : Achievement
	{
		public ScoreGoalsAchiev(float target) : base(target)
		{
			PlayerData.OnGoalsUpdated += OnGoalsUpdated;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnGoalsUpdated -= OnGoalsUpdated;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			SetCount(PlayerData.Goals);
		}

		public void OnGoalsUpdated(int goals)
		{
			// update count
			SetCount(goals, true);
		}
	}

	public class TotalHatTrickAchiev : Achievement
	{
		public TotalHatTrickAchiev(float target) : base(target)
		{
			PlayerData.OnTotalHatTrickUpdated += OnTotalHatTrickUpdated;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnTotalHatTrickUpdated -= OnTotalHatTrickUpdated;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			SetCount(PlayerData.TotalHatTrick);
		}

		private void OnTotalHatTrickUpdated(int hatTrick)
		{
			// update count
			SetCount(hatTrick, true);
		}
	}

	public class GetTypeFocusAchiev : Achievement
	{
		/// <summary>
		/// Chosen once in the constructor; it picks both the event that is subscribed and the total
		/// that UpdateCount reads.
		/// </summary>
		BoosterType boosterType;

		public GetTypeFocusAchiev(BoosterType boosterType, float target) : base(target)
		{
			this.boosterType = boosterType;

			// Type C subscribes to nothing and has no branch in UpdateCount, so no count is ever
			// set for it in this class.
			switch (boosterType)
			{
				case (BoosterType.C):
					Debug.LogWarning("GetTypeFocusAchiev warning: type C not implemented");
					break;

				case (BoosterType.B):
					PlayerData.OnTotalBoostersBUpdated += OnTotalBoostersUpdated;
					break;

				case (BoosterType.A):
					PlayerData.OnTotalBoostersAUpdated += OnTotalBoostersUpdated;
					break;

				case (BoosterType.S):
					PlayerData.OnTotalBoostersSUpdated += OnTotalBoostersUpdated;
					break;
			}
		}

		/// <summary>
		/// All three events are unsubscribed whatever the type, which does nothing for the two
		/// never subscribed, because removing a delegate that is not attached to an event leaves
		/// the event unchanged.
		/// </summary>
		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnTotalBoostersBUpdated -= OnTotalBoostersUpdated;
			PlayerData.OnTotalBoostersAUpdated -= OnTotalBoostersUpdated;
			PlayerData.OnTotalBoostersSUpdated -= OnTotalBoostersUpdated;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			switch (boosterType)
			{
				case (BoosterType.B):
					SetCount(PlayerData.TotalBoostersB);
					break;

				case (BoosterType.A):
					SetCount(PlayerData.TotalBoostersA);
					break;

				case (BoosterType.S):
					SetCount(PlayerData.TotalBoostersS);
					break;
			}
		}

		/// <summary>
		/// One handler serves all three booster events; only the event chosen by boosterType is
		/// attached, so the value received is always the total for this achievement's type.
		/// </summary>
		private void OnTotalBoostersUpdated(int boosters)
		{
			// update count
			SetCount(boosters, true);
		}
	}

	public class TotalFocusAchiev : Achievement
	{
		public TotalFocusAchiev(float target) : base(target)
		{
			PlayerData.OnTotalCollectedBoostersUpdated += OnTotalCollectedBoostersUpdated;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnTotalCollectedBoostersUpdated -= OnTotalCollectedBoostersUpdated;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			SetCount(PlayerData.TotalCollectedBoosters);
		}

		private void OnTotalCollectedBoostersUpdated(int totalCollectedBoosters)
		{
			// update count
			SetCount(totalCollectedBoosters, true);
		}
	}

	public class MarketingCycleAchiev : Achievement
	{
		public MarketingCycleAchiev(float target) : base(target)
		{
			PlayerData.OnTotalMarketingCyclesUpdated += OnTotalMarketingCyclesUpdated;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnTotalMarketingCyclesUpdated -= OnTotalMarketingCyclesUpdated;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			SetCount(PlayerData.TotalMarketingCycles);
		}

		public void OnTotalMarketingCyclesUpdated(int totalMarketingCycles)
		{
			// update count
			SetCount(totalMarketingCycles, true);
		}
	}

	public class SocialTrainingsAchiev : Achievement
	{
		public SocialTrainingsAchiev(float target) : base(target)
		{
			PlayerData.OnTotalSocialTrainingsUpdated += OnTotalSocialTrainingsUpdated;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnTotalSocialTrainingsUpdated -= OnTotalSocialTrainingsUpdated;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			SetCount(PlayerData.TotalSocialTrainings);
		}

		public void OnTotalSocialTrainingsUpdated(int totalSocialTrainings)
		{
			// update count
			SetCount(totalSocialTrainings, true);
		}
	}

	public class GuildTournParticipAchiev : Achievement
	{
		public GuildTournParticipAchiev(float target) : base(target)
		{
			PlayerData.OnTotalGuildTournamentParticipationsUpdated += OnTotalGuildTournamentParticipationsUpdated;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnTotalGuildTournamentParticipationsUpdated -= OnTotalGuildTournamentParticipationsUpdated;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			SetCount(PlayerData.TotalGuildTournamentParticipations);
		}

		private void OnTotalGuildTournamentParticipationsUpdated(int totalGuildTournamentParticipations)
		{
			// update count
			SetCount(totalGuildTournamentParticipations, true);
		}
	}

	public class GuildTournFirstPlacesAchiev : Achievement
	{
		public GuildTournFirstPlacesAchiev(float target) : base(target)
		{
			PlayerData.OnTotalGuildTournamentFirstPlacesUpdated += OnTotalGuildTournamentFirstPlacesUpdated;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnTotalGuildTournamentFirstPlacesUpdated -= OnTotalGuildTournamentFirstPlacesUpdated;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			SetCount(PlayerData.TotalGuildTournamentFirstPlaces);
		}

		private void OnTotalGuildTournamentFirstPlacesUpdated(int totalguildTournamentFirstPlaces)
		{
			// update count
			SetCount(totalguildTournamentFirstPlaces, true);
		}
	}

	public class ReachFameAchiev : Achievement
	{
		/// <summary>
		/// Target and every count are both lowered by one, so progress is measured from fame 1: a
		/// target fame of 5 becomes 4, fame 5 reports 4 and fame 1 reports 0.
		/// </summary>
		public ReachFameAchiev(float target) : base (target - 1)
		{
			PlayerData.OnFameUp += OnFameUp;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			PlayerData.OnFameUp -= OnFameUp;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			SetCount(PlayerData.Fame - 1);
		}

		public void OnFameUp(int fame)
		{
			// update count
			SetCount(fame - 1, true);
		}
	}

	public class StructureLevelAchiev : Achievement
	{
		public StructureLevelAchiev(float target) : base(target)
		{
			MarketingCenter.OnUpgradeDone += OnMarketingCenterUpgradeDone;
			BuiltStructure.OnUpgradeDone += OnBuiltStructureUpgradeDone;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			MarketingCenter.OnUpgradeDone -= OnMarketingCenterUpgradeDone;
			BuiltStructure.OnUpgradeDone -= OnBuiltStructureUpgradeDone;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			int maxLevel = -1;
			// maxLevel starts at -1 so an empty structure list leaves the marketing centre level
			// as the result of Mathf.Max; structures at levels 2 and 4 with a centre at 3 give 4.
			foreach(BuiltStructure structure in ClubData.BuiltStructures)
			{
				if (structure.Level > maxLevel)
					maxLevel = structure.Level;
			}
			int structureLevel = Mathf.Max(ClubData.MarketingCenter.Level, maxLevel);

			SetCount(structureLevel);
		}

		/// <summary>
		/// Upgrade handlers pass the level index of the structure just upgraded, not the maximum
		/// over all structures that UpdateCount computes.
		/// </summary>
		private void OnMarketingCenterUpgradeDone(MarketingCenter.LevelInfo level)
		{
			// update count
			SetCount(level.LevelIndex, true);
		}

		private void OnBuiltStructureUpgradeDone(Structure.Level level)
		{
			// update count
			SetCount(level.LevelIndex, true);
		}
	}

	public class ExpansionsStructuresAchiev : Achievement
	{
		public ExpansionsStructuresAchiev(float target) : base(target)
		{
			ClubData.OnBuildStructure += OnBuildStructure;
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			ClubData.OnBuildStructure -= OnBuildStructure;
		}

		/// <summary>
		/// Calls the private overload with false; the build event calls it with true.
		/// </summary>
		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// recalculate best case
			UpdateCount(false);
		}

		void OnBuildStructure(BuiltStructure builtStructure)
		{
			// recalculate best case
			UpdateCount (true);
		}

		/// <summary>
		/// Counts built structures standing on slots that have a soft or hard currency price and
		/// compares that with the best stored for this player; a larger count is saved and
		/// reported, otherwise the stored best is reported. With 3 stored and 2 now built, 3 is
		/// reported and nothing is written.
		/// </summary>
		void UpdateCount(bool firstTime)
		{
			// The player ID prefix keeps the best values of different player IDs apart in
			// PlayerPrefs.
			string preferenceKey = SessionManager.PlayerID + "MaxStructuresInExpansions";

			// load stored value
			int bestCase = -1;
			// -1 stands for no stored value, so even a count of 0 is saved on the first run.
			if (PlayerPrefs.HasKey(preferenceKey))
			{
				bestCase = PlayerPrefs.GetInt(preferenceKey);
			}

			// count expansion structures
			int count = 0;
			foreach(BuiltStructure builtStructure in ClubData.BuiltStructures)
			{
				// Finds the slot record by the structure's slot position; only priced slots count.
				ClubData.SlotStruct slotInfo = ClubData.SlotsInfo.Find(s => s.id == builtStructure.SlotPosition);
				if (slotInfo.softCurrencyPrice > 0 || slotInfo.hardCurrencyPrice > 0)
				{
					++count;
				}
			}

			// write best case if neccessary
			if (count > bestCase)
			{
				// Writes the new best to disk at once instead of leaving it to Unity's save on
				// quit.
				PlayerPrefs.SetInt(preferenceKey, count);
				PlayerPrefs.Save();

				// update count
				SetCount(count, firstTime);
			}
			else
			{
				// update count
				SetCount(bestCase, firstTime);
			}
		}
	}

	public class EquipAmountSigMovesAchiev : Achievement
	{
		public EquipAmountSigMovesAchiev(float target) : base(target)
		{
			MatchData.OnStartMatchSuccess += OnStartMatchSuccess;
		}

		/// <summary>
		/// Per-player PlayerPrefs key for the most signature moves seen equipped at a match start.
		/// </summary>
		private string Key
		{
			get
			{
				return SessionManager.PlayerID + "MaxEquippedSigMove";
			}
		}

		public override void RemoveEvents()
		{
			// base
			base.RemoveEvents();

			// instance events
			MatchData.OnStartMatchSuccess -= OnStartMatchSuccess;
		}

		public override void UpdateCount()
		{
			// base
			base.UpdateCount ();

			// update count
			if (PlayerPrefs.HasKey(Key))
			{
				// With no stored key the count is left untouched; a value only appears after a
				// first qualifying match start.
				SetCount(PlayerPrefs.GetInt(Key));
			}
		}

		/// <summary>
		/// Runs on each successful match start but returns early until the match tutorial is
		/// complete, so tutorial matches never set the best.
		/// </summary>
		void OnStartMatchSuccess()
		{
			// update count
			if (!UIGameData.MatchTutorialCompleted())
				return;

			// load stored value
			int bestCase = -1;
			if (PlayerPrefs.HasKey(Key))
			{
				bestCase = PlayerPrefs.GetInt(Key);
			}

			// A null move list counts as zero; because bestCase starts at -1, the first qualifying
			// match stores 0 instead of leaving the key absent.
			int amountOfMoves = (MatchData.SignatureMoves == null)? 0 : MatchData.SignatureMoves.Count;
			if (amountOfMoves > bestCase)
			{
				PlayerPrefs.SetInt(Key, amountOfMoves);
				PlayerPrefs.Save();

				SetCount(amountOfMoves, true);
			}
			else
			{
				SetCount(bestCase, true);
			}
		}
	}
}

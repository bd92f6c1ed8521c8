/*
 * Parses one fame level's requirement and rewards from a positional object array and keeps the raw
 * array in Data. Booster rewards are held as talent-and-type pairs and become Booster objects only
 * when RewardBoosters is read.
 */
namespace GameData {
	
	public class FameUp {

		/// <summary>
		/// Fields are read in fixed order, each unboxed as uint before conversion, so an element
		/// boxed as another type throws InvalidCastException. After six numbers come a booster
		/// count and that many nested arrays: a count of 2 puts booster entries at data[7] and
		/// data[8].
		/// </summary>
		public FameUp(object[] data)
		{
			uint index = 0;

			//fama
			Fame = (int) (uint)data[index++];

			//experiencia
			RequiredXP = (int)(uint)data[index++];

			//mPointsReward
			RewardHardCurrency = (int)(uint)data[index++];

			//mCashReward
			RewardSoftCurrency = (int)(uint)data[index++];

			//TalentPointsReward
			RewardTalentPoints = (int)(uint)data[index++];

			//signature move slots unlocked
			SignatureMoveSlotsUnlocked = (int)(uint)data[index++];

			//mBoosterReward
			rewardBoostersData = new System.Collections.Generic.List<BoosterData>();
			uint boostersUpSize = (uint) data[index++];
			for (int i = 0; i < boostersUpSize; ++i)
			{
				object[] boosterData = (object[]) data[index++];
				rewardBoostersData.Add(new BoosterData(boosterData));
			}

			// save data
			Data = data;
		}

		System.Collections.Generic.List<BoosterData> rewardBoostersData;

		public struct BoosterData{
			public Talent talent;
			public BoosterType type;

			public BoosterData(object[] data)
			{
				uint index = 0;

				//tipoTalento
				talent = (Talent) (int) (uint) data[index++];

				//tipoBooster
				type = (BoosterType) (int) (uint) data[index++];
			}
		}

		public object[] Data { get; private set; }

		public int Fame { get; private set; }

		public int RequiredXP { get; private set; }

		public int RewardSoftCurrency { get; private set; }

		public int RewardHardCurrency { get; private set; }

		public int RewardTalentPoints { get; private set; }

		public int SignatureMoveSlotsUnlocked { get; private set; }

		/// <summary>
		/// Builds a fresh list on every read by asking ParametersData for the Booster matching each
		/// stored pair.
		/// </summary>
		public System.Collections.Generic.List<Booster> RewardBoosters
		{
			get {
				System.Collections.Generic.List<Booster> boosters = new System.Collections.Generic.List<Booster>();
				foreach (BoosterData boosterData in rewardBoostersData)
				{
					boosters.Add(ParametersData.GetBooster(boosterData.talent, boosterData.type));
				}
				return boosters;
			}
		}
	}
}

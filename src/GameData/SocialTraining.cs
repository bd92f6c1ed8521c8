/*
 * Describes one social training offer, unpacked from a server array of boxed uint values, and
 * resolves its booster reward and its built instance from shared game data on each read.
 */
using System;

namespace GameData {
    public class SocialTraining {
        public SocialTraining(object[] data) {
            int index = 0;
            ID = (int)(uint)data[index++];
            Index = (int)(uint)data[index++];
            Description = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			WaitTime = (int)(uint)data[index++];
			EnergyCost = (int)(uint)data[index++];
			SoftCurrencyCost = (int)(uint)data[index++];
			boosterTalent = (Talent)(int)(uint)data[index++];
			boosterType = (BoosterType)(int)(uint)data[index++];
			BoosterRewardAmount = (int)(uint)data[index++];
			RequiredMembers = (int)(uint)data[index++];
			RequiredFame = (int)(uint)data[index++];
        }

        public int ID { get; private set; }
		public int Index { get; private set; }
		public string Description { get; private set; }
		public int WaitTime { get; private set; }
		public int EnergyCost { get; private set; }
		public int SoftCurrencyCost { get; private set; }
		private Talent boosterTalent;
		private BoosterType boosterType;
		/// <summary>
		/// Looked up anew on every read from the stored talent and type.
		/// </summary>
		public Booster BoosterReward { get { return ParametersData.GetBooster(boosterTalent, boosterType); }}
		public int BoosterRewardAmount { get; private set; }
		public int RequiredMembers { get; private set; }
		public int RequiredFame { get; private set; }

		/// <summary>
		/// Matched by Index, not ID. Returns null when the guild has no built list or no entry
		/// matches.
		/// </summary>
		public BuiltSocialTraining BuiltSocialTraining { get {
			return GuildData.BuiltSocialTrainings == null
				 ? null
				 : GuildData.BuiltSocialTrainings.Find(s=>s.Index==Index);
		}}
    }
}

/*
 * Turns one guild level reward row, a positional object[] of nine uint slots, into typed read-only
 * properties and keeps the raw row in Data.
 */
using UnityEngine;

namespace GameData
{
	public class GuildLevelReward
	{
		/// <summary>
		/// Slots are read as level, extra win XP, extra win soft currency, extra booster slots,
		/// social training site, first and second place hard currency, then first and second place
		/// soft currency. Each slot must be boxed as uint.
		/// </summary>
		public GuildLevelReward(object[] data)
		{
			int index = 0;
			
			Level = (int)(uint)data[index++];
			ExtraWinXP = (int)(uint)data[index++];
			ExtraWinSoftCurrency = (int)(uint)data[index++];
			ExtraBoosterSlots = (int)(uint)data[index++];
			UnlockSocialTrainingSite = (int)(uint)data[index++];
			FirstPlaceHardCurrency = (int)(uint)data[index++];
			SecondPlaceHardCurrency = (int)(uint)data[index++];
			FirstPlaceSoftCurrency = (int)(uint)data[index++];
			SecondPlaceSoftCurrency = (int)(uint)data[index++];

			this.Data = data;
		}

		public object[] Data { get; private set; }
		public int ID { get; private set; }
		public int Level { get; private set; }
		public int ExtraWinXP { get; private set; }
		public int ExtraWinSoftCurrency { get; private set; }
		public int ExtraBoosterSlots { get; private set; }
		public int UnlockSocialTrainingSite { get; private set; }
		public int FirstPlaceHardCurrency { get; private set; }
		public int SecondPlaceHardCurrency { get; private set; }
		public int FirstPlaceSoftCurrency { get; private set; }
		public int SecondPlaceSoftCurrency { get; private set; }
	}
}

/*
 * Parses a guild mission from a flat array laid out as ID, description, one counter per
 * MissionType in enum order, a booster talent slot and the guild level. The first nonzero counter
 * gives the mission's type and target value. The mission's progress is looked up on each read of
 * Status, not stored.
 */
namespace GameData
{
	public class GuildMission
	{
		public GuildMission(object[] data)
		{
			int i = 0;

        	ID = (int)(uint)data[i++];
        	data[i] = GameUtils.RemoveWhiteSpaces(data[i]);
        	Description = (string)data[i++];

			Value = -1;
			// Counter position t maps to the t-th MissionType value, so reordering the enum
			// changes parsing. Example with eight types: if only the counter at index 3 holds 5,
			// then Type is WinRandomMatches and Value is 5, and i reaches 10 after the loop. The
			// i++ below moves it to 11 for GuildLevel. If every counter is zero, Value stays -1.
			for (int t = 0; t < System.Enum.GetValues(typeof(MissionType)).Length; t++)
			{
				// Once a type is found, the remaining counters are only stepped over so that i
				// still ends on the talent slot.
				if (Value != -1)
				{
					i++;
					continue;
				}
				uint value = (uint) data[i++];
				if (value != 0)
				{
					Type = (MissionType)System.Enum.GetValues(typeof(MissionType)).GetValue(t);
					Value = (int)value;

					// The booster talent is the slot after the last counter. It is peeked here
					// without advancing i, and the i++ after the loop then steps past it.
					if (Type == MissionType.CreateXBoosters)
						BoosterTalent = (Talent)(int)(uint)data[i];
				}
			}
			i++;


			GuildLevel = (int)(uint)data[i++];


			Data = data;
		}

		// Properties
		public object[] Data { get; private set; }

		public int 		ID 			{ get; private set; }
		public string 	Description { get; private set; }
		public int 		GuildLevel 	{ get; private set; }

		public MissionType 	Type 	{ get; private set; }
		public int 			Value 	{ get; private set; }

		public Talent		BoosterTalent { get; private set; }

		public GuildMissionStatus Status 
		{
			get 
			{
				return GuildData.MissionsStatus.Find((GuildMissionStatus m) => { return m.MissionID == ID; });
			}
		}

		

		public enum MissionType
		{
			AtLeastXMembers,
			WinRandomMatches,
			ScoreXGoals,
			ScoreXGuildGoals,
			ParticipateInXCups,
			WinXGuildMatches,
			WinXPlaceMedal,
			CreateXBoosters
		}
	}
}

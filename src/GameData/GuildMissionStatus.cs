/*
 * Parses a mission's progress entry from a flat array: guild level, mission ID, then one counter
 * per GuildMission.MissionType, where the first nonzero counter gives the type and value.
 */
namespace GameData
{
	public class GuildMissionStatus
	{
		public GuildMissionStatus(object[] data)
		{
			int i = 0;

			GuildLevel = (int)(uint)data[i++];
    		MissionID = (int)(uint)data[i++];

			for (int t = 0; t < System.Enum.GetValues(typeof(GuildMission.MissionType)).Length; t++)
			{
				uint value = (uint) data[i++];
				if (value != 0)
				{
					Type = (GuildMission.MissionType)System.Enum.GetValues(typeof(GuildMission.MissionType)).GetValue(t);
					Value = (int)value;
					// Stops at the first nonzero counter, so later slots are never read. If all
					// counters are zero, Value stays 0 and Type keeps its default.
					break;
				}
			}
			Data = data;
		}

		// Properties
		public object[]			Data 		{ get; private set; }

		public int				MissionID 	{ get; private set; }	 
		public int				GuildLevel 	{ get; private set; }	 
		public GuildMission.MissionType	Type 		{ get; private set; }	 
		public int				Value 		{ get; private set; }	
	}
}

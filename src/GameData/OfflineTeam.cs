/*
 * Holds an offline rival team's ID, four talent values and name. The constructor reads them by
 * position, and Data writes them back in the same six-slot order, so LoadFromCache can rebuild the
 * team with allData true.
 */
namespace GameData
{
	public class OfflineTeam
	{
		#region constructor

		public OfflineTeam(object[] data, bool allData)
		{
			uint index = 0;
			ID = (int)(uint)data[index++];
			Talents = new TalentPoints((int)(uint)data[index++],
			                                              (int)(uint)data[index++],
			                                              (int)(uint)data[index++],
			                                              (int)(uint)data[index++]);
			// Without allData only five slots are read, and Name stays null until it is set.
			if(allData)
				Name = (string)data[index++];
		}

		#endregion

		#region properties

		public object[] Data
		{
			get
			{
				var retValue = new object[6];
				retValue[0] = (uint)ID;
				retValue[1] = (uint)Talents.Attack;
				retValue[2] = (uint)Talents.Defense;
				retValue[3] = (uint)Talents.Technique;
				retValue[4] = (uint)Talents.Speed;
				retValue[5] = Name;
				return retValue;
			}
		}

		public int ID { get; private set; }
		public TalentPoints Talents { get; private set; }
		public string Name { get; set; }
		#endregion
	}
}

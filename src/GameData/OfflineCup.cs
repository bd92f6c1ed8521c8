/*
 * Describes one offline cup as a name plus five team IDs read from fixed slots. Teams resolves
 * those IDs against OfflineData.Teams each time it is read, and Victories is kept in memory only,
 * outside Data.
 */
using System.Collections.Generic;

namespace GameData
{
	public class OfflineCup
	{
		#region constructor

		public OfflineCup(object[] data)
		{
			uint index = 0;

			data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
			Name = (string)data[index++];
			teamIds = new List<int>();
			teamIds.Add( (int)(uint)data[index++]);
			teamIds.Add((int)(uint)data[index++]);
			teamIds.Add((int)(uint)data[index++]);
			teamIds.Add((int)(uint)data[index++]);
			teamIds.Add((int)(uint)data[index++]);
			Data = data;
		}

		#endregion

		#region properties

		public object[] Data { get; private set; }
		public string Name { get; private set; }
		public List<int> teamIds;
		//List of teams
		public List<OfflineTeam> Teams {
			get {
				var teams = new List<OfflineTeam>();
				// An ID with no match in OfflineData.Teams adds null, since List.Find returns null
				// when nothing matches.
				teamIds.ForEach(id =>  teams.Add(OfflineData.Teams.Find(team => team.ID == id)));
				return teams;
			}
		}
		public int Victories { get; set; }
		#endregion
	}
}

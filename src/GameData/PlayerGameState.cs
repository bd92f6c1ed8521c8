/*
 * Reads fame and a whitespace-stripped photo name from the front of the array, then passes the
 * index by ref so TalentPoints continues from there.
 */
namespace GameData
{
	public class PlayerGameState
	{
		public PlayerGameState(object[] data)
		{
			uint i = 0u;

			Fame 		= (int)(uint) data[i++];

			data[i] = GameUtils.RemoveWhiteSpaces(data[i]);
			Photo		= (string) data[i++];

			Talents 	= new TalentPoints(data, ref i);
		}

		public int Fame				{ get; private set; }
		public string Photo			{ get; private set; }
		public TalentPoints Talents	{ get; private set; }
	}
}

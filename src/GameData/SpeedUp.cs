/*
 * Holds one speed-up option: wait time, soft cost and hard cost, read in that order from a server
 * row's first three elements.
 */
using GameData;

namespace GameData
{
	public class SpeedUp
	{
		// Public Read-only Properties
		public int				WaitTime				{ get; private set; }
		public int				SoftCurrencyCost		{ get; private set; }
		public int				HardCurrencyCost		{ get; private set; }
		
		public SpeedUp(object[] data)
		{
			uint index			= 0;
			WaitTime 			= (int)(uint)data[index++];
			SoftCurrencyCost	= (int)(uint)data[index++];
			HardCurrencyCost	= (int)(uint)data[index++];
		}
	}
}

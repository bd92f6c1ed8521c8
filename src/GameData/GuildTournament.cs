/*
 * Parses a guild tournament from a flat array read strictly in order. The order is ID,
 * description, four prices, four reward pairs and six start-date parts (year to second). After
 * that come a countdown, closed and cup flags, and six last-match-date parts. The description is
 * stripped of white space in place, so Data also holds the cleaned string.
 */
namespace GameData
{
	public class GuildTournament
	{
		public GuildTournament(object[] data)
		{
			uint i = 0u;

			ID = (int)(uint)data[i++];               
            data[i] = GameUtils.RemoveWhiteSpaces(data[i]);
            Description = (string)data[i++];           
			SoftCurrencyPrice = (int)(uint)data[i++];
			HardCurrencyPrice = (int)(uint)data[i++];
            ScoutSCPrice = (int)(uint)data[i++];
            ScoutHCPrice = (int)(uint)data[i++];
			// Each reward uses two slots, soft currency first and then hard currency.
			Rewards = new Reward[4];
			for (int t = 0; t < 4; t++)
				Rewards[t] = new Reward((int)(uint) data[i++], (int)(uint) data[i++]);

			// C# evaluates arguments left to right, so the six i++ reads fill year, month, day,
			// hour, minute and second in that order.
			StartDate = new System.DateTime((int)(uint)data[i++],(int)(uint)data[i++],(int)(uint)data[i++],(int)(uint)data[i++],(int)(uint)data[i++],(int)(uint)data[i++]);
			StartDate = StartDate.AddMinutes(2);
			// Moves the start two minutes later and then sets its seconds to 10. Example: 12:00:45
			// becomes 12:02:45 and then 12:02:10.
			StartDate = StartDate.AddSeconds( -StartDate.Second+10 );
			CountDown = (int)(uint)data[i++];

			Data = data;

			// A flag counts as set only when its value is exactly 1.
			Closed = (uint)data[i++] == 1;

			Cup = (uint)data[i++] == 1;

			LastMatchDate = new System.DateTime((int)(uint)data[i++], (int)(uint)data[i++], (int)(uint)data[i++], (int)(uint)data[i++], (int)(uint)data[i++], (int)(uint)data[i++]);
		}

		// Properties
		public object[]		Data 					{ get; private set; }

		public int 			ID						{ get; private set; }
		public string 		Description				{ get; private set; }

		public int 			SoftCurrencyPrice		{ get; private set; }
		public int 			HardCurrencyPrice		{ get; private set; }
		public int 			ScoutSCPrice			{ get; private set; }
		public int 			ScoutHCPrice			{ get; private set; }

		public System.DateTime StartDate			{ get; private set; }
		public int 			CountDown				{ get; private set; }

		public Reward[] 	Rewards 				{ get; private set; }

		public bool			Closed					{ get; private set; }
		public bool 		Cup 					{ get; private set; }

		public System.DateTime LastMatchDate		{ get; private set; }
		public class Reward
		{
			public Reward(int softCurrencyReward, int hardCurrencyReward)
			{
				SoftCurrencyReward 						= softCurrencyReward;
				HardCurrencyReward 						= hardCurrencyReward;
			}

			public int 		SoftCurrencyReward 			{ get; private set; }
			public int 		HardCurrencyReward 			{ get; private set; }
		}
	}
}

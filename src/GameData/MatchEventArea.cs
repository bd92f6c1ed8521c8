namespace GameData
{
	/// <summary>
	/// Field area of a match event, from the player's goal to the rival's; the numbers are the server's.
	/// </summary>
	public enum MatchEventArea
	{
		PlayerGoal = 0,
		PlayerMid = 1,
		Neutral = 2,
		RivalMid = 3,
		RivalGoal = 4
	}
}

namespace GameData
{
	/// <summary>
	/// Outcome of a match event for the player (a tie counts as a loss).
	/// </summary>
	public enum MatchEventResult
	{
		SuperLose = 0,
		Lose = 1,
		Win = 2,
		SuperWin = 3
	}
}

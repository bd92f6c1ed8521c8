/// <summary>
/// Final result of a match for the player.
/// </summary>
public enum MatchResult
{
	Win,
	Lose,
	Draw
}

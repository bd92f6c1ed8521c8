/// <summary>
/// Constants shared across the game.
/// </summary>
public static class GameConst
{
	/// <summary>
	/// Marks a string that holds no valid value (such as no music playing).
	/// </summary>
	public const string INVALIDSTRING = "<invalid>";
}

/// <summary>
/// Booster grades from the lowest; the numbers are the server's tiers 0 to 3.
/// </summary>
public enum BoosterType
{
	C = 0,
	B = 1,
	A = 2,
	S = 3
}

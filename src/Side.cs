/// <summary>
/// Side of the field a talent reaction plays on.
/// </summary>
public enum Side
{
	Left,
	Right
}

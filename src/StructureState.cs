/// <summary>
/// State of a built structure or the marketing centre; the numbers are the server's.
/// </summary>
public enum StructureState
{
	Idle = 0,
	Cycle = 1,
	Upgrading = 2,
	Locked = 3,
	Inactive = 4
}

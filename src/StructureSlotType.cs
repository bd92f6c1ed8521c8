/// <summary>
/// Where a structure stands: in the gym or outside on the field; the numbers are the server's.
/// </summary>
public enum StructureSlotType
{
	Inside = 0,
	Outside = 1
}

/// <summary>
/// The four talents; the numbers are the server's. Attack counters Defense, Technique counters Speed.
/// </summary>
public enum Talent
{
	Attack = 0,
	Defense = 1,
	Technique = 2,
	Speed = 3
}

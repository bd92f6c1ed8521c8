using System;

/// <summary>
/// Social call points (share buttons): Open raises OnOpen with the call point's name, and the
/// sharing components act on the call points they handle.
/// </summary>
public static class Social
{
	public static event Action<string> OnOpen;

	public static void Open(string callPoint)
	{
		if (OnOpen != null)
			OnOpen(callPoint);
	}
}

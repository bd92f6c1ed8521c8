using System;
using UnityEngine;

/// <summary>
/// Social call points (share buttons): a tap opens the button's call point, Open raises OnOpen with
/// the call point's name, and the sharing components act on the call points they handle.
/// </summary>
public class Social : MonoBehaviour
{
	public static event Action<string> OnOpen;

	/// <summary>
	/// The call point this button opens.
	/// </summary>
	public string callPoint;

	void OnClick()
	{
		Open(callPoint);
	}

	public static void Open(string callPoint)
	{
		if (OnOpen != null)
			OnOpen(callPoint);
	}
}

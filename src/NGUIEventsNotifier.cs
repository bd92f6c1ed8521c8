using UnityEngine;
using System;

/// <summary>
/// Passes NGUI's press message of its object on as the OnPressed event.
/// </summary>
public class NGUIEventsNotifier : MonoBehaviour
{
	public event Action<bool> OnPressed;

	void OnPress(bool pressed)
	{
		if (OnPressed != null)
			OnPressed(pressed);
	}
}

using UnityEngine;
using System;

/// <summary>
/// Helpers for UI object trees.
/// </summary>
public static class UITools
{
	/// <summary>
	/// Sets the active state of every child of root except the ignored ones.
	/// </summary>
	public static void SetActiveIgnore(Transform root, Transform[] ignore, bool active)
	{
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (ignore == null || Array.IndexOf(ignore, child) < 0)
				child.gameObject.SetActive(active);
		}
	}
}

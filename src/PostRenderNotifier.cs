using UnityEngine;
using System;

/// <summary>
/// On a camera: raises OnPostRenderEvent after the camera has rendered.
/// </summary>
public class PostRenderNotifier : MonoBehaviour
{
	public event Action OnPostRenderEvent;

	void OnPostRender()
	{
		if (OnPostRenderEvent != null)
			OnPostRenderEvent();
	}
}

using UnityEngine;

/// <summary>
/// UI manager of the match scene: BlockUICamera stops and restarts the input of its UI camera (while
/// a server request is pending).
/// </summary>
public class UIMatchManager : MonoBehaviour
{
	static UIMatchManager instance;

	/// <summary>
	/// The UI camera's input; found under this object when not set.
	/// </summary>
	public UICamera uiCamera;

	void Awake()
	{
		instance = this;
		if (uiCamera == null)
			uiCamera = GetComponentInChildren<UICamera>();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public static void BlockUICamera(bool block)
	{
		if (instance != null && instance.uiCamera != null)
			instance.uiCamera.enabled = !block;
	}
}

using UnityEngine;

/// <summary>
/// UI manager of the club scene: BlockUICamera stops and restarts the input of its UI camera (while
/// a server request is pending).
/// </summary>
public class UIClubManager : MonoBehaviour
{
	static UIClubManager instance;

	/// <summary>
	/// The UI camera's input; found under this object when not set.
	/// </summary>
	public UICamera uiCamera;

	protected void Awake()
	{
		instance = this;
		if (uiCamera == null)
			uiCamera = GetComponentInChildren<UICamera>();
	}

	protected void OnDestroy()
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

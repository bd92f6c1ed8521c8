using UnityEngine;

/// <summary>
/// Scene access point to the waiting-for-server popup.
/// </summary>
public class WaitingServerPopupProxy : MonoBehaviour
{
	static WaitingServerPopupProxy instance;

	public static WaitingServerPopupProxy Instance
	{
		get
		{
			if (!instance)
				instance = (WaitingServerPopupProxy)FindObjectOfType(typeof(WaitingServerPopupProxy));
			return instance;
		}
	}

	/// <summary>
	/// The waiting popup; found under this object when not set.
	/// </summary>
	public UIWaitingServerPopup waitingServerPopup;

	public UIWaitingServerPopup WaitingServerPopup
	{
		get
		{
			if (!waitingServerPopup)
				waitingServerPopup = GetComponentInChildren<UIWaitingServerPopup>();
			return waitingServerPopup;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}

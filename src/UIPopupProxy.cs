using UnityEngine;

/// <summary>
/// Scene access point to the message popup.
/// </summary>
public class UIPopupProxy : MonoBehaviour
{
	static UIPopupProxy instance;

	public static UIPopupProxy Instance
	{
		get
		{
			if (!instance)
				instance = (UIPopupProxy)FindObjectOfType(typeof(UIPopupProxy));
			return instance;
		}
	}

	/// <summary>
	/// The message popup; found under this object when not set.
	/// </summary>
	public UIMessagePopup popup;

	public UIMessagePopup Popup
	{
		get
		{
			if (!popup)
				popup = GetComponentInChildren<UIMessagePopup>();
			return popup;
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

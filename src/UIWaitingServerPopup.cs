using UnityEngine;

/// <summary>
/// Spinner popup shown while the game waits for the server.
/// </summary>
public class UIWaitingServerPopup : UIPopUp
{
	static UIWaitingServerPopup shown;

	/// <summary>
	/// The message labels.
	/// </summary>
	public UILabel[] messageLabel;

	/// <summary>
	/// Whether a waiting popup is showing.
	/// </summary>
	public static new bool IsOpen
	{
		get { return shown != null; }
	}

	/// <summary>
	/// Shows the popup with an already localized message.
	/// </summary>
	public void ShowLoading(string message)
	{
		Open();
		if (messageLabel != null)
		{
			foreach (UILabel label in messageLabel)
				label.text = message;
		}
		shown = this;
	}

	public void HideLoading()
	{
		if (shown == this)
			shown = null;
		Close();
	}

	void OnDestroy()
	{
		if (shown == this)
			shown = null;
	}
}

/*
 * On start, blocks login when the server is unreachable or out of date, showing a popup whose
 * dismissal quits; otherwise starts the automatic login.
 */
using UnityEngine;

public class LoginModeConfig : MonoBehaviour
{
	public UILoginPopUp2 uiLoginPopUp;
	
	public UILabel buildNumberLabel;
	
	string noConnectionMessage = "warningPopupNoConnection";

	void Start()
	{
		SetBuildNumber();
		
		if (!CheckServerConnection())
		{
			return;
		}

		SetLoginMode();
	}
	void SetBuildNumber()
	{
	}
	
	bool CheckServerConnection()
	{
		if (!Server.IsConnected)
		{
			UIPopupProxy.Instance.Popup.ShowMessage(noConnectionMessage, true, ()=> { Application.Quit(); });
			
			return false;
		}
		
		if (!Server.IsUpToDate)
		{
			// A newer server app version means a forced update that opens Constants.StoreLink when
			// it is non-empty before quitting; otherwise the server is treated as under
			// maintenance.
			if (Server.ServerAppVersion > Server.Instance.AppVersion)
			{
				UIPopupProxy.Instance.Popup.ShowMessage("warningForcedUpdate", true, ()=>{ 
					if (!string.IsNullOrEmpty(Constants.StoreLink)) 
					{
						Application.OpenURL(Constants.StoreLink);
 					}
					
					Application.Quit();
				});
			}
			else
			{
				UIPopupProxy.Instance.Popup.ShowMessage("warningDuringMaintenance", true, ()=> { Application.Quit(); });
			}
			
			return false;
		}
		
		return true;
	}

	void SetLoginMode()
	{
		AutomaticLoginProcess.Execute();
	}	
}

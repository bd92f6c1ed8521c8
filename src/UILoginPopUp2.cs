/*
 * Login pop-up that prefills name and password from the scene's PersistentObject, sends a login or
 * create-user request through SessionManager and closes, and reopens itself when SessionManager
 * reports either failure.
 */
using UnityEngine;

#region PopUpTest

public class UILoginPopUp2: UIPopUp {
	public UIInput nameInput;
	public UIInput pwdInput;
	public UILabel hostURL;
	
	public GameObject popup;
	private bool listening;
	

	override protected void Start() {

	}
	public override void Open(){
		base.Open();
		
		PersistentObject pobj = (PersistentObject)FindObjectOfType(typeof(PersistentObject));
		nameInput.text = pobj.userName;
		pwdInput.text = pobj.password;
		FacebookController.Instance.Initialize();
		// The flag stops the reopen after a failure from subscribing the handlers a second time,
		// and OnDestroy uses it to unsubscribe.
		if (!listening) {
			SessionManager.OnLoginFail += OnLoginFail;
			SessionManager.OnCreateUserFail += OnCreateUserFail;
			listening = true;
		}
		hostURL.text = Server.HostUrl;
	}

	void OnDestroy() {
		if (listening) {
			SessionManager.OnLoginFail -= OnLoginFail;
			SessionManager.OnCreateUserFail -= OnCreateUserFail;
			listening = false;
		}
	}


	override protected void Update(){
	}
	
	void Login() {
        // The attempt is flagged before the request is sent, and the pop-up closes without waiting
        // for the result.
        SessionManager.LoginAttemptStarted();
		SessionManager.Login(nameInput.text, pwdInput.text);
		Close();
	}
	void CreateUser() {
        SessionManager.LoginAttemptStarted();
        SessionManager.CreateUser(nameInput.text, pwdInput.text);
		Close();
	}
	
	void OnLoginFail() {
        SessionManager.LoginAttemptFinished();
        Open();
	}
	void OnCreateUserFail() {
        SessionManager.LoginAttemptFinished();
        Open();
	}
}
#endregion

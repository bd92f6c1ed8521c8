/*
 * Options tab that toggles music, sound and notification settings held in OptionsData and keeps
 * each toggle's sprite in step. Each click handler flips its property, and the setter stores the
 * value and then redraws that one sprite. Notifications work differently: the setter shows a
 * waiting popup and redraws only when the request's callback fires. Opening the tab redraws all
 * three sprites from the stored settings.
 */
using UnityEngine;

public class UIConfigurationTab : UITab
{
    public GameObject community;
    public UISprite musicSprite;
    public UISprite soundSprite;
    public UISprite notificationsSprite;

    private bool MusicOn {
        get {
            return OptionsData.MusicOn;
        }

        set {
            OptionsData.MusicOn = value;
            UpdateMusicButton();
        }
    }

    private bool SoundOn {
        get {
            return OptionsData.SoundOn;
        }

        set {
            OptionsData.SoundOn = value;
            UpdateSoundButton();
        }
    }

    private bool NotificationsOn {
        get {
            return OptionsData.NotificationsOn;
        }

        set {
            WaitingServerPopupProxy.Instance.WaitingServerPopup.ShowLoading(Localization.Localize("waitingServerPopupWaiting"));
            // The callback runs on success and on failure alike. The icon is redrawn from whatever
            // OptionsData.NotificationsOn holds after the request, not from the requested value.
            OptionsData.SetNotificationOn(value, (bool success) => {
                Debug.Log("[UIConfigurationTab] SetNotificationOn: " + value + " / Success: " + success);
                WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
                UpdateNotificationsButton();
            });
        }
    }

	/// <summary>
	/// Settings are re-read on every open, so the sprites match the stored values even if they
	/// changed while the tab was closed.
	/// </summary>
	public override void Open()
	{
		base.Open ();
        UpdateAllButtons();
    }

    private void UpdateAllButtons()
    {
        UpdateMusicButton();
        UpdateSoundButton();
        UpdateNotificationsButton();
    }

    private void UpdateMusicButton()
    {
        // The sprite name is a fixed prefix plus a state suffix; for example, MusicOn true gives
        // "options_iconMusicOn".
        musicSprite.spriteName = "options_iconMusic" + (MusicOn ? "On" : "Off");
    }

    private void UpdateSoundButton()
    {
        soundSprite.spriteName = "options_iconSound" + (SoundOn ? "On" : "Off");
    }

    private void UpdateNotificationsButton()
    {
        notificationsSprite.spriteName = "options_iconNotification" + (NotificationsOn ? "On" : "Off");
    }

    private void OnMusicButtonClicked()
    {
        MusicOn = !MusicOn;
    }

    private void OnSoundButtonClicked()
    {
        SoundOn = !SoundOn;
    }

    private void OnNotificationsButtonClicked()
    {
        NotificationsOn = !NotificationsOn;
    }

    private void OnGoButtonClicked()
    {
        Application.OpenURL("http://www.facebook.com/examplegamepage");
    }
}

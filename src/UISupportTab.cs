/*
 * Support tab that sends the typed message through LorleVex.SendEmail, with account and device
 * details appended. Open fills the contact label with the support address and restores the last
 * sender address from PlayerPrefs. On send, SendEmail checks the message, shows a waiting popup
 * and starts the request. Its callback hides the popup, clears the message on success and shows a
 * localized result. The sender address is saved once the request starts; a validation failure
 * shows the exception text and skips saving.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class UISupportTab : UITab 
{
    public UIPopupList subjectPopupList;
    public UIInput messageInput;
    public UIInput emailInput;
    public UILabel contactLabel;

    public override void Open() {
        base.Open();
        // The localized text carries a "#value" placeholder that is replaced by the configured
        // support address.
        contactLabel.text = Localization.Localize("options_sup_text_supportemail").Replace("#value", Constants.SupportEmail);
        LoadEmailFromPlayerPrefs();
    }

    private void OnSendButtonClicked() {
        // The only exception SendEmail raises itself is for an empty message; its raw, unlocalized
        // text is shown, and the early return keeps the address from being saved.
        try {
            SendEmail();
        } catch (Exception ex) {
            UIPopupProxy.Instance.Popup.ShowMessage(ex.Message, false, null);
            return;
        }
        // Reached as soon as the request is started, so the address is stored even if sending
        // later fails.
        SaveEmailInPlayerPrefs();
    }

    private void LoadEmailFromPlayerPrefs() {
        // With nothing saved yet, the field starts empty.
        emailInput.text = PlayerPrefs.GetString("SupportEmail", string.Empty);
    }

    private void SaveEmailInPlayerPrefs() {
        PlayerPrefs.SetString("SupportEmail", emailInput.text);
        PlayerPrefs.Save();
    }

    private void SendEmail() {

        // This check happens before the waiting popup appears, so throwing here leaves no popup to
        // hide.
        if (string.IsNullOrEmpty(messageInput.text)) {
            throw new Exception("Message is empty");
        }

        WaitingServerPopupProxy.Instance.WaitingServerPopup.ShowLoading(Localization.Localize("waitingServerPopupWaiting"));

        string sender = emailInput.text;
        string message = PrepareMessage();
        // The selected subject is used as a localization key, and the result is prefixed with a
        // fixed tag.
        string subject = "[SocceR10 Support] " + Localization.Localize(subjectPopupList.selection);

        LorleVex.SendEmail(sender, subject, message, (bool success) => {

            WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();

            if (success) {
                // Only a successful send clears the message; on failure the text stays so the
                // player can retry.
                messageInput.text = string.Empty;
                UIPopupProxy.Instance.Popup.ShowMessage(Localization.Localize("options_sup_text_msgsent"), false, null);
            } else {
                UIPopupProxy.Instance.Popup.ShowMessage(Localization.Localize("options_sup_text_errormsgsent"), false, null);
            }

        });

    }

    private string PrepareMessage() {
        return BuildMessageString(GetInfos());
    }

    /// <summary>
    /// Collects session account IDs and Unity SystemInfo values under readable labels.
    /// Dictionary.Add throws on a repeated key, so each label here must stay unique.
    /// </summary>
    private Dictionary<string, string> GetInfos() {
        Dictionary<string, string> infos = new Dictionary<string, string>();

        infos.Add("Player ID", SessionManager.PlayerID);
        infos.Add("Facebook ID", SessionManager.FacebookID);
        infos.Add("GameCenter ID", SessionManager.GameCenterID);
        infos.Add("GooglePlay ID", SessionManager.GooglePlayID);
        infos.Add("PlayPhone ID", SessionManager.PlayPhoneID);
        infos.Add("Amazon ID", SessionManager.AmazonID);

        infos.Add("Device ID", SystemInfo.deviceUniqueIdentifier);
        infos.Add("Device Name", SystemInfo.deviceName);
        infos.Add("Device Model", SystemInfo.deviceModel);
        infos.Add("Device Type", SystemInfo.deviceType.ToString());
        infos.Add("Operating System", SystemInfo.operatingSystem);
        infos.Add("System Memory Size", SystemInfo.systemMemorySize.ToString());
        infos.Add("Processor Type", SystemInfo.processorType);
        infos.Add("Processor Count", SystemInfo.processorCount.ToString());
        infos.Add("Max Texture Size", SystemInfo.maxTextureSize.ToString());
        infos.Add("Graphics Device ID", SystemInfo.graphicsDeviceID.ToString());
        infos.Add("Graphics Device Name", SystemInfo.graphicsDeviceName);
        infos.Add("Graphics Device Vendor", SystemInfo.graphicsDeviceVendor);
        infos.Add("Graphics Device Vendor ID", SystemInfo.graphicsDeviceVendorID.ToString());
        infos.Add("Graphics Device Version", SystemInfo.graphicsDeviceVersion);
        infos.Add("Graphics Memory Size", SystemInfo.graphicsMemorySize.ToString());
        infos.Add("Graphics Shader Level", SystemInfo.graphicsShaderLevel.ToString());

        return infos;
    }

    /// <summary>
    /// Builds HTML-style text: the player's message, a break, then one bold "Label: " line per
    /// entry. Example: "Hi" with one entry gives "Hi&lt;br&gt;&lt;br&gt;&lt;b&gt;Player ID:
    /// &lt;/b&gt;42". A null value appends nothing, leaving only the label.
    /// </summary>
    private string BuildMessageString(Dictionary<string, string> infos) {
        StringBuilder message = new StringBuilder();
        message.Append(messageInput.text).Append("<br>");
        foreach (KeyValuePair<string, string> entry in infos) {
            message.Append("<br>");
            message.Append("<b>").Append(entry.Key).Append(": </b>").Append(entry.Value);
        }
        return message.ToString();
    }

}

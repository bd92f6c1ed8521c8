using UnityEngine;
using System;
using System.Net.Mail;
using System.Threading;

/// <summary>
/// Sends support e-mails to Constants.SupportEmail over SMTP (host and port from the PlayerPrefs
/// settings "SmtpHost" and "SmtpPort", default 127.0.0.1:25) as HTML, on a background thread; the callback
/// runs on the main thread with whether the mail was sent.
/// </summary>
public static class LorleVex
{
	public static void SendEmail(string from, string subject, string body, Action<bool> callback)
	{
		string host = PlayerPrefs.GetString("SmtpHost", "127.0.0.1");
		int port = PlayerPrefs.GetInt("SmtpPort", 25);
		string to = Constants.SupportEmail;

		Thread thread = new Thread(() =>
		{
			bool sent = false;
			try
			{
				using (MailMessage mail = new MailMessage(from, to, subject, body))
				using (SmtpClient client = new SmtpClient(host, port))
				{
					mail.IsBodyHtml = true;
					client.Timeout = 10000;
					client.Send(mail);
				}
				sent = true;
			}
			catch (Exception e)
			{
				Debug.LogWarning("Support e-mail not sent: " + e.Message);
			}

			if (callback != null)
				Loom.QueueOnMainThread(() => callback(sent));
		});
		thread.IsBackground = true;
		thread.Start();
	}
}

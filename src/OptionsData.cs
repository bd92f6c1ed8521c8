/*
 * Holds music, sound and notification switches as static state, loading them from XML-backed
 * PersistentData in Awake and saving them whenever DataManager raises OnSaveData. Setting MusicOn
 * or SoundOn mutes or unmutes the matching sound manager at once, while a notification change goes
 * through GameNotification and is stored only when it reports success.
 */
using UnityEngine;
using System;

public class OptionsData : MonoBehaviour
{
	#region data

	public class Data : PersistentData
	{
		public bool musicOn;
		public bool soundOn;
		public bool notificationsOn;

		static string fileName = "Options.xml";

		public Data() : base(fileName)
		{
			soundOn = true;
			musicOn = true;
			notificationsOn = true;
		}

		public static Data Load()
		{
			return (Data) new Data().ReadXML();
		}
	}

	#endregion

	static bool musicOn;
	static bool soundOn;
	static bool notificationsOn;

	public static bool MusicOn {
		get { return OptionsData.musicOn; }
		set 
		{ 
			OptionsData.musicOn = value; 
			SoundMusicManager.Mute = !musicOn;
		}
	}

	public static bool SoundOn {
		get { return OptionsData.soundOn; }
		set 
		{ 
			OptionsData.soundOn = value;
			SoundFXManager.Mute = !soundOn;
		}
	}

	public static bool NotificationsOn
	{
		get { return notificationsOn; }
		private set { notificationsOn = value; }
	}

	void Awake()
	{
		DataManager.OnSaveData += OnSaveData;
		LoadFromCache();
	}

	void OnDestroy()
	{
		DataManager.OnSaveData -= OnSaveData;
	}

	public static void SetNotificationOn(bool on, Action<bool> callback)
	{
		if (NotificationsOn == on)
		{
			if (callback != null)
				callback(true);
			return;
		}

		// The callback receives GameNotification's result; on failure NotificationsOn keeps its
		// old value.
		GameNotification.Instance.SetActivated(on, (bool success) => {
			if (success)
			{
				NotificationsOn = on;
			}
			if (callback != null)
				callback(success);
		});
	}

	void OnSaveData()
	{
		SaveInCache();
	}

	void SaveInCache()
	{
		new Data()
		{
			musicOn = MusicOn, soundOn = SoundOn, notificationsOn = NotificationsOn
		}.Save();
	}

	void LoadFromCache()
	{
		Data data = Data.Load();

		if (data == null)
		{
			data = new Data();
		}

		MusicOn = data.musicOn;
		SoundOn = data.soundOn;
		// The static notificationsOn starts false, so a stored false returns early without
		// contacting GameNotification, while a stored true asks it to activate.
		SetNotificationOn(data.notificationsOn, null);
	}
}

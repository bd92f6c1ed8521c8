/*
 * Keeps a game clock seeded from server time and advanced each frame by real elapsed time, exposed
 * through static properties on a scene instance. Until DataManager reports server time, Update
 * does nothing, so Date stays default and DeltaTime stays 0. ServerDateDiff holds server minus
 * local time at that moment, and AllDataLoadedDate captures Date when all data finishes loading.
 */
using System;
using UnityEngine;

public class GameTime : MonoBehaviour
{
	private static GameTime instance;
	
	float lastTime;
	float deltaTime;
	DateTime allDataLoadedDate;
	DateTime date;
	bool initialized;

	public static GameTime Instance 
	{
		get
		{
			if (instance == null)
			{
				instance = (GameTime)FindObjectOfType(typeof(GameTime));
			}
			return instance;
		}
		private set
		{
			instance = value;
		}
	}

	public static float DeltaTime
	{
		get
		{
			return Instance.deltaTime;
		}
	}

	public static DateTime Date
	{
		get
		{
			return Instance.date;
		}
		private set
		{
			Instance.date = value;
		}
	}

	public static DateTime AllDataLoadedDate
	{
		get
		{
			return Instance.allDataLoadedDate;
		}
	}

	public static TimeSpan ServerDateDiff { get; private set; }

	void Awake()
	{
		instance = this;
		DataManager.OnServerTimeDownloaded += Initialize;
		DataManager.OnAllDataLoaded += () => 
		{
			Instance.allDataLoadedDate = Date;
		};
	}

	void OnDestroy()
	{
		instance = null;
	}

	void Initialize(DateTime serverTime)
	{
		date = serverTime;
		ServerDateDiff = date - DateTime.Now;
		lastTime = Time.realtimeSinceStartup;
		initialized = true;
	}

	void Update()
	{
		if (!initialized)
			return;

		// realtimeSinceStartup ignores Time.timeScale, so the clock follows real elapsed time.
		deltaTime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		date = date.AddSeconds(deltaTime);
	}
}

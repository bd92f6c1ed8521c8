/*
 * Starts the TinyLoot SDK with the live component. Once the init event fires, it starts a mission
 * and analytics; after that, missions stop on quit or pause and restart on resume.
 */
using TinyLootSDK.Library;
using UnityEngine;

public class RaltazoTinyLoot : MonoBehaviour
{
	public TinyLootComponent sandbox;
	public TinyLootComponent live;
	
	/// <summary>
	/// Keeps the quit and pause handlers from touching missions before initialization completes.
	/// </summary>
	private bool initialized;
	
	private void Start()
	{
		TinyLoot.Instance.InitEvent += OnInit;
		
		Debug.Log("Init TinyLoot LIVE");
		Debug.Log("Key: " + live.apiKey);
		TinyLoot.Instance.Init(live);
	}

	private void OnApplicationQuit()
	{
		if (!initialized)
		{
			return;
		}
		
		TinyLoot.Instance.StopMission();
	}
	
	private void OnApplicationPause(bool paused)
	{
		if (!initialized)
		{
			return;
		}
		
		if (paused)
		{
			TinyLoot.Instance.StopMission();
		}
		else
		{
			TinyLoot.Instance.StartMission();
		}
	}
	
	private void OnInit(object sender, TinyLootInitEventArgs e)
	{
		initialized = true;
		
        TinyLoot.Instance.StartMission();
        TinyLoot.Instance.Analytics.Start();
	}
}

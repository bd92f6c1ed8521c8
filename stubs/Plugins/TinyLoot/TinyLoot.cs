// Stand-in for the TinyLoot SDK: Init answers "not initialised" (no service here); missions and analytics are logged no-ops.
using System;
using UnityEngine;

namespace TinyLootSDK.Library
{
	public class TinyLootComponent : MonoBehaviour
	{
		public string apiKey;
	}

	public class TinyLootInitEventArgs : EventArgs
	{
		public bool Success;
	}

	public class TinyLootAnalytics
	{
		public void Start() { Debug.Log("[TinyLoot] Analytics.Start (stand-in, nothing sent)"); }
	}

	public class TinyLoot
	{
		static readonly TinyLoot instance = new TinyLoot();
		readonly TinyLootAnalytics analytics = new TinyLootAnalytics();

		public static TinyLoot Instance { get { return instance; } }
		public TinyLootAnalytics Analytics { get { return analytics; } }

		public event EventHandler<TinyLootInitEventArgs> InitEvent;

		public void Init(TinyLootComponent component)
		{
			Debug.Log("[TinyLoot] Init: no TinyLoot service here");
			if (InitEvent != null) InitEvent(this, new TinyLootInitEventArgs { Success = false });
		}

		public void StartMission() { Debug.Log("[TinyLoot] StartMission (stand-in)"); }
		public void StopMission() { Debug.Log("[TinyLoot] StopMission (stand-in)"); }
	}
}

/*
 * Collects timestamped text entries in a list held by one scene component, reached through a
 * static accessor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfflineLog : MonoBehaviour {
	const string fileName = "OfflineLog";
	static OfflineLog instance;

	List<string> log;

	/// <summary>
	/// Falls back to a scene search when the cached instance is null or destroyed.
	/// </summary>
	static OfflineLog Instance { get { if (!instance) { instance = (OfflineLog)FindObjectOfType(typeof(OfflineLog)); } return instance; } }

	void Awake() {
		instance = this;
		Load();
	}
	void OnDestroy() { instance = null; }
	void OnApplicationPause(bool pause) { if (pause) { Save(); } }
	void OnApplicationQuit() { Save(); }

	void Load() {
		if (log == null) {
			log = new List<string>();
		}
	}

	void Save() {
	}

	public static void AddLog(string info) {
		// Entries take the form "time|info"; with no component in the scene, Instance is null and
		// this throws.
		Instance.log.Add(DateTime.Now + "|" + info);
	}

}

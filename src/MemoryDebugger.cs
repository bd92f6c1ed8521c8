/*
 * Samples Mono heap and Unity memory figures once a second in a coroutine and draws the latest
 * values in red through OnGUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MemoryDebugger : MonoBehaviour {
	
	/// <summary>
	/// Bytes per megabyte, so 52428800 bytes shows as 50.
	/// </summary>
	const float div = 1048576f;
	float totalMonoSize;
	float usedMonoSize;
	float totalUnitySize;
	float usedUnitySize;
	
	IEnumerator Start () {
		// Never exits on its own; each pass refreshes all four values, then waits one second.
		while (true) {
			totalMonoSize = Profiler.GetMonoHeapSize () / div;
			usedMonoSize = Profiler.GetMonoUsedSize () / div;
			totalUnitySize = Profiler.GetTotalReservedMemory () / div;
			usedUnitySize = Profiler.GetTotalAllocatedMemory () / div;
			yield return new WaitForSeconds (1);
		}
	}
	
	void OnGUI () {
		GUI.contentColor = Color.red;
		GUILayout.Label ("<b>Total Mono Size: " +  totalMonoSize + "</b>");
		GUILayout.Label ("<b>Used Mono Size: " +  usedMonoSize + "</b>");
		GUILayout.Label ("<b>Total Unity Size: " +  totalUnitySize + "</b>");
		GUILayout.Label ("<b>Used Unity Size: " +  usedUnitySize + "</b>");
	}
}

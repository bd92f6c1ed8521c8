// Stand-in for the Loom main-thread dispatcher: actions queued from any thread run in Loom's Update on the main thread.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class Loom : MonoBehaviour
{
	static readonly object sync = new object();
	static readonly List<Action> queue = new List<Action>();
	static Loom current;
	static Thread mainThread;

	/// <summary>The dispatcher; created (DontDestroyOnLoad) on first use. Main thread only.</summary>
	public static Loom Current { get { Initialize(); return current; } }

	/// <summary>Makes the dispatcher exist; the calling thread is taken as the main thread. The start calls it.</summary>
	public static void Initialize()
	{
		mainThread = Thread.CurrentThread;
		if (current != null) return;
		current = (Loom)FindObjectOfType(typeof(Loom));
		if (current != null) return;
		GameObject go = new GameObject("Loom");
		DontDestroyOnLoad(go);
		current = go.AddComponent<Loom>();
	}

	/// <summary>Thread-safe; from the main thread it also makes sure the dispatcher exists.</summary>
	public static void QueueOnMainThread(Action action)
	{
		lock (sync) queue.Add(action);
		if (Thread.CurrentThread == mainThread) Initialize();
	}

	void Awake()
	{
		mainThread = Thread.CurrentThread;
		if (current == null) current = this;
	}

	void Update()
	{
		if (current != this) return;
		Action[] actions;
		lock (sync)
		{
			actions = queue.ToArray();
			queue.Clear();
		}
		foreach (Action a in actions) a();
	}
}

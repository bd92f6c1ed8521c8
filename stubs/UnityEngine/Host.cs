// Stand-in for Unity's player loop: the entry the start and the tests drive (scenes, resources, frames, reset).
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static string dataPath;

		internal static int errorCount;

		/// <summary>Simulated seconds per frame (Time.deltaTime before timeScale).</summary>
		public static float DeltaTime { get; set; }
		/// <summary>URLs given to Application.OpenURL, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; set; }
		/// <summary>Number of Debug.LogError/LogException calls since start or Reset.</summary>
		public static int ErrorCount { get { return errorCount; } }

		static Host() { DeltaTime = 1f / 30f; }

		public static string DataPath
		{
			get { return dataPath ?? (dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? "./data"); }
			set { dataPath = value; }
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		/// <summary>Resources.Load(path) returns asset. A GameObject becomes a prefab: out of the scene, no messages (add its components after registering).</summary>
		public static void RegisterResource(string path, Object asset)
		{
			resources[path] = asset;
			GameObject g = asset as GameObject;
			if (g != null) Resources.MarkAsset(g);
		}

		/// <summary>Holds a key (or mouse button: KeyCode.Mouse0..) down until released; GetKeyDown/Up see the change in the next frame.</summary>
		public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }

		/// <summary>The world object a touch lands on: the main camera's ray through the touch hits its collider (null: nothing).</summary>
		public static Collider Touched { get { return Physics.touched; } set { Physics.touched = value; } }

		/// <summary>Activates several objects as one scene load does: all are active before the first Awake runs.</summary>
		public static void Activate(params GameObject[] roots)
		{
			Engine.ChangeActivation(roots, delegate { foreach (GameObject g in roots) g.activeField = true; });
		}

		public static void SendApplicationPause(bool paused) { SendAll("OnApplicationPause", paused, true); }
		public static void SendApplicationQuit() { SendAll("OnApplicationQuit", null, false); }

		internal static void SendAll(string message, object arg, bool hasArg)
		{
			foreach (GameObject g in Engine.scene.ToArray())
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour && !c.destroyed && g.Live) Engine.Call(c, message, arg, hasArg);
		}

		public static void Frame()
		{
			Engine.inFrame = true;
			try
			{
				Time.Advance(DeltaTime);
				Input.BeginFrame();
				List<Component> all = new List<Component>();
				foreach (GameObject g in Engine.scene.ToArray()) if (g.Live) all.AddRange(g.comps);
				foreach (Component c in all)
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.started && b.isActiveAndEnabled) { b.started = true; Engine.Call(b, "Start"); }
				}
				Each(all, "FixedUpdate");
				Each(all, "Update");
				Engine.RunCoroutines(false);
				foreach (Component c in all) if (!c.destroyed && c.go.Live) c.Tick(Time.deltaTime);
				Each(all, "LateUpdate");
				Engine.RunInvokes();
				Engine.RunCoroutines(true);
				Engine.RunDestroyQueue();
				Application.RunLoads();
			}
			finally
			{
				Input.EndFrame();
				Engine.inFrame = false;
			}
		}

		static void Each(List<Component> all, string message)
		{
			foreach (Component c in all)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.started && b.isActiveAndEnabled) Engine.Call(b, message);
			}
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static bool RunUntil(Func<bool> cond, int maxFrames, int sleepMs = 1)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (cond()) return true;
				Frame();
				if (sleepMs > 0) Thread.Sleep(sleepMs);
			}
			return cond();
		}

		public static void Reset()
		{
			foreach (GameObject g in Engine.scene.ToArray()) if (g.tr.parentT == null) Engine.DestroyNow(g);
			foreach (Object o in resources.Values) if (!ReferenceEquals(o, null)) o.destroyed = true;
			Engine.scene.Clear();
			Engine.destroyQueue.Clear();
			Engine.coroutines.Clear();
			Engine.invokes.Clear();
			scenes.Clear();
			sceneOrder.Clear();
			resources.Clear();
			Resources.placeholders.Clear();
			Application.ResetState();
			PlayerPrefs.Reload();
			SystemInfo.id = null;
			Time.ResetClock();
			Input.Clear();
			Physics.touched = null;
			DeltaTime = 1f / 30f;
			OpenedUrls.Clear();
			QuitRequested = false;
			errorCount = 0;
		}
	}
}

// Stand-in for UnityEngine.Application and Debug: scenes through Host.RegisterScene, data folder, console log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian
	}

	public static class Application
	{
		static string pendingLevel;
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

		/// <summary>
		/// Fixed answers: the stub always reports a running Android player in English, whatever
		/// machine it runs on, where Unity reports the real platform and system language.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string loadedLevelName { get; private set; }
		public static int loadedLevel { get; private set; }
		public static int levelCount { get { return Host.sceneOrder.Count; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;

		public static string persistentDataPath
		{
			get { string p = Path.GetFullPath(Host.DataPath); Directory.CreateDirectory(p); return p; }
		}
		/// <summary>
		/// Cache and data paths are the same folder as persistentDataPath here; in Unity they are
		/// separate locations, and dataPath points at the game's own data.
		/// </summary>
		public static string temporaryCachePath { get { return persistentDataPath; } }
		public static string dataPath { get { return persistentDataPath; } }

		public static void LoadLevel(string name)
		{
			if (Engine.inFrame) pendingLevel = name;
			else LoadNow(name);
		}
		public static void LoadLevel(int index) { LoadLevel(index >= 0 && index < Host.sceneOrder.Count ? Host.sceneOrder[index] : "#" + index); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			// Nothing loads over several frames: RunLoads swaps in the whole level in one step, so
			// progress goes straight to 1, or waits at 0.9 while allowSceneActivation is false.
			AsyncOperation op = new AsyncOperation { level = name };
			loads.Add(op);
			return op;
		}

		internal static void RunLoads()
		{
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadNow(l); }
			foreach (AsyncOperation op in loads.ToArray())
			{
				if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
				loads.Remove(op);
				LoadNow(op.level);
				op.progress = 1f;
				op.isDone = true;
			}
		}

		static void LoadNow(string name)
		{
			Action build;
			if (name == null || !Host.scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in Engine.scene.ToArray())
				if (!g.destroyed && g.tr.parentT == null && !g.keep) Engine.DestroyNow(g);
			loadedLevelName = name;
			loadedLevel = Host.sceneOrder.IndexOf(name);
			Time.levelLoadTime = Time.time;
			Debug.Log("[Engine] loading level " + name);
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			Host.SendAll("OnLevelWasLoaded", loadedLevel, true);
		}

		internal static void ResetState()
		{
			pendingLevel = null;
			loads.Clear();
			loadedLevelName = null;
			loadedLevel = -1;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("[Engine] OpenURL " + url);
			Host.OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			Debug.Log("[Engine] Application.Quit");
			Host.QuitRequested = true;
		}
	}

	public static class Debug
	{
		static readonly object sync = new object();
		public static bool isDebugBuild { get { return true; } }

		static void Write(string prefix, object message)
		{
			string s = prefix + (message == null ? "Null" : message.ToString());
			lock (sync) Console.WriteLine(s);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Interlocked.Increment(ref Host.errorCount); Write("Error: ", message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Interlocked.Increment(ref Host.errorCount); Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
	}
}

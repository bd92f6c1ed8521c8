extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The stand-in server in-process on a free loopback port, and the game booted through start/ against it.</summary>
	public static class Game
	{
		static server::GameServer.StandInServer srv;
		static readonly List<string> serverLog = new List<string>();
		public static string Url;

		public static server::GameServer.StandInServer Server { get { Ensure(); return srv; } }

		static void Ensure()
		{
			if (srv != null) return;
			srv = new server::GameServer.StandInServer(Path.Combine(AppContext.BaseDirectory, "content.txt"));
			srv.Log = delegate(string line) { lock (serverLog) serverLog.Add(line); };
			Url = "http://127.0.0.1:" + srv.Start(0) + "/";
		}

		/// <summary>How many server log lines so far contain the text (each answered request logs one): a running total, never reset, so callers compare a reading taken before a request with a later one.</summary>
		public static int ServerSaw(string text)
		{
			lock (serverLog) return serverLog.FindAll(delegate(string l) { return l.Contains(text); }).Count;
		}

		public static string NewDataDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>A fresh engine on the data folder (no level-up pending, as in a new process), then the program's start.</summary>
		public static void Boot(string dataDir)
		{
			Ensure();
			if (SessionManager.IsLogged) SessionManager.FinishSession();
			Host.Reset();
			DropDeadHandlers();
			UIGameData.LevelUp = UIGameData.LevelUpOnMatch = false;
			Host.DataPath = dataDir;
			GameStart.Boot(Url);
		}

		/// <summary>A new process would hold no handlers of the objects that Reset destroyed: static events drop them.</summary>
		static void DropDeadHandlers()
		{
			foreach (System.Reflection.Assembly asm in new[] { typeof(Server).Assembly, typeof(UILabel).Assembly })
				foreach (Type t in asm.GetTypes())
					foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
					{
						if (t.ContainsGenericParameters || !typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly) continue;
						Delegate all = (Delegate)f.GetValue(null), kept = null;
						if (all == null) continue;
						foreach (Delegate d in all.GetInvocationList())
						{
							UnityEngine.Object owner = d.Target as UnityEngine.Object;
							if (ReferenceEquals(owner, null) || owner) kept = Delegate.Combine(kept, d);
						}
						f.SetValue(null, kept);
					}
		}

		public static bool RunUntil(Func<bool> cond, int maxFrames = 3000)
		{
			return Host.RunUntil(cond, maxFrames, 2);
		}

		/// <summary>Runs until the scene is loaded and the game data is in.</summary>
		public static void Reach(string scene)
		{
			Assert.True(RunUntil(delegate { return Application.loadedLevelName == scene && DataManager.AllDataLoaded; }), "scene " + scene + " not reached; in " + Application.loadedLevelName);
			Host.RunFrames(30);
		}

		/// <summary>Runs until the server has answered one more request whose log line contains the text, and the game has read the answers.</summary>
		public static void AwaitServer(string text, int before)
		{
			Assert.True(RunUntil(delegate { return ServerSaw(text) > before; }), text + " not answered");
			Assert.True(RunUntil(Idle), "answers not read");
			Host.RunFrames(10);
		}

		/// <summary>The game's Server has no request queued or on the wire and no answer waiting for the main thread.</summary>
		public static bool Idle()
		{
			var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
			foreach (string queue in new[] { "enqueuedRequests", "callbackList", "actionList" })
				if (((System.Collections.ICollection)typeof(global::Server).GetField(queue, flags).GetValue(null)).Count > 0)
					return false;
			return !(bool)typeof(global::Server).GetField("isProcessing", flags).GetValue(null);
		}

		/// <summary>The logged-in player's account as the server keeps it.</summary>
		public static server::GameServer.Player ServerPlayer()
		{
			var players = (System.Collections.IDictionary)typeof(server::GameServer.StandInServer).GetField("players", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Server);
			return (server::GameServer.Player)players[SessionManager.PlayerID];
		}

		/// <summary>A touch on the screen, through the main camera on the target's collider (null: on nothing): pressed for a frame, then released.</summary>
		public static void Touch(GameObject target)
		{
			Host.Touched = target == null ? null : target.collider;
			Host.SetKey(KeyCode.Mouse0, true);
			Host.RunFrames(1);
			Host.SetKey(KeyCode.Mouse0, false);
			Host.RunFrames(1);
			Host.Touched = null;
		}

		/// <summary>A tap on the message popup's YesButton, NoButton (a question) or OkButton (a message).</summary>
		public static void Answer(string button)
		{
			UIMessagePopup popup = UIPopupProxy.Instance.Popup;
			Assert.True(popup.IsOpen, "no message to answer");
			GameObject g = (button == "OkButton" ? popup.messageFormat : popup.questionFormat).transform.Find(button).gameObject;
			Assert.True(g.activeInHierarchy, button + " is hidden");
			UICamera.Notify(g, "OnClick", null);
			Host.RunFrames(3);
		}

		/// <summary>A new account whose tutorial step is set as the game sets it, started again: it reaches Club.</summary>
		public static string NewClubPlayer(int tutorialStep)
		{
			string dir = NewDataDir();
			Boot(dir);
			Reach("Match");
			int sent = ServerSaw("setTutorialStep");
			UIGameData.CurrentTutorial = tutorialStep;
			AwaitServer("setTutorialStep", sent);
			Boot(dir);
			Reach("Club");
			return dir;
		}
	}
}

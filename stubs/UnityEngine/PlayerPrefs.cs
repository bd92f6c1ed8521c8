// Stand-in for UnityEngine.PlayerPrefs: key/value store in a file under Host.DataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object sync = new object();
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string file = FilePath;
				if (values != null && loadedFrom == file) return values;
				values = new Dictionary<string, object>();
				loadedFrom = file;
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i") values[k] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[0] == "f") values[k] = float.Parse(v, CultureInfo.InvariantCulture);
						else values[k] = v;
					}
				return values;
			}
		}

		internal static void Reload() { lock (sync) values = null; }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		/// <summary>
		/// Each Set, DeleteKey and DeleteAll rewrites the whole file at once, unlike Unity, which
		/// keeps changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, object value) { lock (sync) { Values[key] = value; Save(); } }
		static object Get(string key) { lock (sync) { object v; return Values.TryGetValue(key, out v) ? v : null; } }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v = Get(key); return v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v = Get(key); return v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v = Get(key); return v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Get(key) != null; }
		public static void DeleteKey(string key) { lock (sync) { Values.Remove(key); Save(); } }
		public static void DeleteAll() { lock (sync) { Values.Clear(); Save(); } }

		public static void Save()
		{
			lock (sync)
			{
				StringBuilder b = new StringBuilder();
				foreach (KeyValuePair<string, object> p in Values)
				{
					string t = p.Value is int ? "i" : p.Value is float ? "f" : "s";
					string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
					b.Append(t).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
				}
				File.WriteAllText(FilePath, b.ToString(), Encoding.UTF8);
			}
		}
	}
}

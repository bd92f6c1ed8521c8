// Stand-in for UnityEngine.Resources: assets the host registered, else a blank placeholder prefab (missing art).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		internal static void MarkAsset(GameObject g)
		{
			foreach (GameObject x in Engine.Subtree(g))
			{
				x.isAsset = true;
				Engine.scene.Remove(x);
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance ?? typeof(Object);
			Object a;
			if (path != null && Host.resources.TryGetValue(path, out a) && !Object.Dead(a))
			{
				if (t.IsInstanceOfType(a)) return a;
				if (a is GameObject && typeof(Component).IsAssignableFrom(t)) return ((GameObject)a).GetComponent(t);
				return null;
			}
			// A path with no live registered asset yields a made-up placeholder here (a blank
			// object, or a component added to one), unlike Unity, which returns null.
			if (typeof(Component).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				GameObject p = Load(path, typeof(GameObject)) as GameObject;
				return p.GetComponent(t) ?? p.AddComponent(t);
			}
			if (t == typeof(Object)) t = typeof(GameObject);
			if (t == typeof(Texture)) t = typeof(Texture2D);
			if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
			string key = path + "|" + t.Name;
			if (placeholders.TryGetValue(key, out a) && !Object.Dead(a)) return a;
			string name = path == null ? "" : path.Substring(path.LastIndexOf('/') + 1);
			if (t == typeof(GameObject))
			{
				GameObject g = new GameObject(name);
				MarkAsset(g);
				a = g;
			}
			else
			{
				a = (Object)Activator.CreateInstance(t);
				a.name = name;
			}
			placeholders[key] = a;
			return a;
		}

		/// <summary>
		/// Empty here; Unity unloads the asset.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}
}

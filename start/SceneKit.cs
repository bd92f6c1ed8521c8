// Scene building helpers: objects are made inactive, get their field values, then wake in the order given.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class SceneKit
{
	static readonly Assembly game = typeof(Server).Assembly;
	/// <summary>Objects Fill made; a field of a game class takes one of the tree's own components, not these.</summary>
	static readonly HashSet<GameObject> made = new HashSet<GameObject>();

	/// <summary>Finds a class of the game by name (null when it is not written yet).</summary>
	public static Type GameType(string name)
	{
		return game.GetType(name);
	}

	/// <summary>A new object (an inactive root when parent is null) holding a component of type T.</summary>
	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	/// <summary>A new object under parent, or a new inactive root when parent is null.</summary>
	public static GameObject Child(Transform parent, string name)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		if (parent == null)
			return g;
		g.transform.parent = parent;
		g.transform.localPosition = Vector3.zero;
		g.transform.localScale = Vector3.one;
		g.SetActive(true);
		return g;
	}

	/// <summary>The object at a slash path under parent, made where missing.</summary>
	public static GameObject Path(Transform parent, string path)
	{
		foreach (string part in path.Split('/'))
		{
			Transform t = parent.Find(part);
			parent = t != null ? t : Child(parent, part).transform;
		}
		return parent.gameObject;
	}

	/// <summary>A fade-out on the object, off until the code plays it, that calls finished on receiver when it ends.</summary>
	public static TweenAlpha FadeOut(GameObject g, Component receiver, string finished)
	{
		var fade = g.AddComponent<TweenAlpha>();
		fade.enabled = false;
		fade.to = 0f;
		fade.eventReceiver = receiver.gameObject;
		fade.callWhenFinished = finished;
		return fade;
	}

	/// <summary>
	/// A prefab that Resources.Load(path) returns: an object holding the given component (by class name;
	/// a plain object when the class is not there), set up by setup and filled, kept out of the scene.
	/// </summary>
	public static GameObject Prefab(string path, string type, Action<Component> setup = null)
	{
		Type t = type == null ? null : GameType(type);
		GameObject g = Child(null, path.Substring(path.LastIndexOf('/') + 1));
		Component c = t != null ? g.AddComponent(t) : g.transform;
		if (setup != null)
			setup(c);
		foreach (Component k in g.GetComponentsInChildren<Component>(true))
			if (k.GetType().Assembly == game)
				Fill(k, k.transform, 2);
		Host.RegisterResource(path, g);
		g.SetActive(true);
		return g;
	}

	/// <summary>
	/// Fills the game components of each object (and its children) as a saved scene would, then wakes
	/// the objects in the order given. keep: DontDestroyOnLoad.
	/// </summary>
	public static void Wake(bool keep, params Component[] comps)
	{
		foreach (Component c in comps)
			foreach (Component k in c.GetComponentsInChildren<Component>(true))
				if (k.GetType().Assembly == game)
					Fill(k, k.transform, 2);
		foreach (Component c in comps)
		{
			GameObject root = c.transform.root.gameObject;
			if (keep)
				UnityEngine.Object.DontDestroyOnLoad(root);
			root.SetActive(true);
		}
	}

	/// <summary>
	/// For each serialized field left null: a widget or GameObject field gets a fresh child named after
	/// the field, a string "", an array or list an empty one, a serializable class a filled instance.
	/// A field of a game class takes the component of that class already in the object tree, else a
	/// fresh child too; but a screen or popup outside the tree stays unset, as a saved prefab cannot
	/// point into another prefab (the code looks that one up itself).
	/// </summary>
	public static void Fill(object target, Transform owner, int depth)
	{
		for (Type t = target.GetType(); t != null && t.Assembly == game; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
					continue;
				if (f.GetValue(target) != null)
					continue;
				object v = Value(f.FieldType, f.Name, owner, depth);
				if (v != null)
					f.SetValue(target, v);
			}
	}

	static object Value(Type ft, string name, Transform owner, int depth)
	{
		if (ft == typeof(string))
			return "";
		if (ft == typeof(GameObject))
			return Child(owner, name);
		if (typeof(Component).IsAssignableFrom(ft))
		{
			if (ft.IsAbstract || ft == typeof(MonoBehaviour) || ft == typeof(Behaviour) || ft == typeof(Component))
				return null;
			if (ft.Assembly == game)
				foreach (Component k in owner.root.GetComponentsInChildren(ft, true))
					if (!made.Contains(k.gameObject))
						return k;
			if (typeof(UIPopUp).IsAssignableFrom(ft) || typeof(UIScreen).IsAssignableFrom(ft))
				return null;
			GameObject g = Child(owner, name);
			made.Add(g);
			Component c = ft == typeof(Transform) ? g.transform : g.AddComponent(ft);
			Animation a = c as Animation;
			if (a != null)
				a.clip = new AnimationClip { name = name };
			if (ft.Assembly == game && depth > 0)
				Fill(c, g.transform, depth - 1);
			return c;
		}
		if (ft.IsArray)
			return Array.CreateInstance(ft.GetElementType(), 0);
		if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(ft);
		if (ft.IsClass && ft.Assembly == game && depth > 0 && ft.IsDefined(typeof(SerializableAttribute), false)
			&& !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
		{
			object o = Activator.CreateInstance(ft);
			Fill(o, owner, depth - 1);
			return o;
		}
		return null;
	}
}

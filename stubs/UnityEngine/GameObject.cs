// Stand-in for UnityEngine.GameObject: components, active state, tags, layers, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool activeField = true, isAsset, keep;
		string m_tag = "Untagged";
		/// <summary>
		/// The layer is stored as given, whereas Unity reports an error for a layer outside 0 to
		/// 31.
		/// </summary>
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tr = new Transform();
			Attach(tr);
			Engine.scene.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		internal void Attach(Component c) { c.go = this; comps.Add(c); }
		internal bool Live { get { return !isAsset && !destroyed && activeInHierarchy; } }

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub and is matched by plain string equality
		/// here and in the Find methods below. Unity raises an error when a tag that is not defined
		/// in the project is assigned, compared or searched for.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool CompareTag(string t) { return m_tag == t; }
		public bool activeSelf { get { return activeField; } }
		public bool activeInHierarchy { get { return activeField && (tr.parentT == null || tr.parentT.go.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeField == value) return;
			Engine.ChangeActivation(this, delegate { activeField = value; });
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: class " + className + " not found"); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add " + type);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Behaviour b = c as Behaviour;
			if (b != null && Live) Engine.Enable(b);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in comps) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { List<Component> l = new List<Component>(); Collect(type, false, false, l); return l.ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		internal void Collect(Type type, bool children, bool includeInactive, List<Component> into)
		{
			foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) into.Add(c);
			if (!children) return;
			foreach (Transform ch in tr.children)
				if (includeInactive || ch.go.activeInHierarchy) ch.go.Collect(type, true, includeInactive, into);
		}
		static T[] Cast<T>(Component[] a) { T[] r = new T[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i]; return r; }

		public Component GetComponentInChildren(Type type)
		{
			Component[] a = GetComponentsInChildren(type, false);
			return a.Length > 0 ? a[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> l = new List<Component>();
			if (includeInactive || activeInHierarchy) Collect(type, true, includeInactive, l);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component GetComponentInParent(Type type)
		{
			// This walk checks every object up to the root, inactive ones included, unlike Unity's
			// GetComponentInParent without includeInactive, which returns only components on
			// active game objects.
			for (Transform t = tr; t != null; t = t.parentT) { Component c = t.go.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, 0); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, 1); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Engine.Send(this, methodName, parameter, true, options, 1); }
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, -1); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, -1); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') >= 0)
			{
				bool rooted = name.StartsWith("/");
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject g in Engine.scene)
				{
					if (!g.Live || g.name != parts[0] || (rooted && g.tr.parentT != null)) continue;
					Transform t = parts.Length > 1 ? g.tr.Find(parts[1]) : g.tr;
					if (t != null && t.go.Live) return t.go;
				}
				return null;
			}
			foreach (GameObject g in Engine.scene) if (g.Live && g.name == name) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.scene) if (g.Live && g.m_tag == tag) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.scene.FindAll(g => g.Live && g.m_tag == tag).ToArray();
		}
	}
}

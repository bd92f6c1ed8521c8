// Stand-in for Unity's native core: scene list, message dispatch, activation, coroutines, timers, destruction, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> invokes = new List<Timer>();
		internal class Timer { internal MonoBehaviour owner; internal string method; internal float due, repeat; }
		internal static bool inFrame;

		const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in a.GetTypes())
					if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
			return null;
		}

		internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			Dictionary<string, MethodInfo> d;
			if (!methods.TryGetValue(type, out d)) methods[type] = d = new Dictionary<string, MethodInfo>();
			string key = hasArg ? name + "/1" : name;
			MethodInfo found;
			if (d.TryGetValue(key, out found)) return found;
			MethodInfo other = null;
			for (Type t = type; found == null && t != null && t != typeof(Behaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(All))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == (hasArg ? 1 : 0)) { found = m; break; }
					if (n <= 1 && other == null) other = m;
				}
			return d[key] = found ?? other;
		}

		internal static bool Call(Component target, string name) { return Call(target, name, null, false); }
		internal static bool Call(Component target, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, hasArg);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				// When no argument is sent but the method takes one, this stub still calls it,
				// passing the parameter's default value, or null, or a zeroed value type. Unity
				// instead logs that the function requires a parameter and does not call it.
				object a = hasArg ? arg : ps[0].HasDefaultValue ? ps[0].DefaultValue : null;
				if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
				args = new object[] { a };
			}
			try
			{
				IEnumerator e = m.Invoke(target, args) as IEnumerator;
				if (e != null && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, e, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": " + e.Message); }
			return true;
		}

		internal static void Send(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options, int direction)
		{
			List<GameObject> targets = direction > 0 ? Subtree(g) : new List<GameObject>();
			if (direction == 0) targets.Add(g);
			for (Transform t = direction < 0 ? g.tr : null; t != null; t = t.parentT) targets.Add(t.go);
			bool found = false;
			foreach (GameObject x in targets)
			{
				if (!x.Live) continue;
				foreach (Component c in x.comps.ToArray())
					if (c is MonoBehaviour && !c.destroyed && x.Live) found |= Call(c, name, arg, hasArg);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static List<GameObject> Subtree(GameObject g)
		{
			List<GameObject> l = new List<GameObject>();
			AddSubtree(g, l);
			return l;
		}
		static void AddSubtree(GameObject g, List<GameObject> l)
		{
			l.Add(g);
			foreach (Transform c in g.tr.children.ToArray()) AddSubtree(c.go, l);
		}

		internal static void Enable(Behaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabledField && !b.destroyed && b.go.Live) Call(b, "OnEnable");
		}

		static void Disable(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed) continue;
				if (b.enabledField && b.awoken) Call(b, "OnDisable");
				StopCoroutines(x => ReferenceEquals(x.owner, b));
			}
		}

		internal static void ChangeActivation(GameObject root, Action change) { ChangeActivation(new GameObject[] { root }, change); }
		internal static void ChangeActivation(GameObject[] roots, Action change)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject r in roots) AddSubtree(r, l);
			bool[] before = l.ConvertAll(g => g.Live).ToArray();
			change();
			for (int i = 0; i < l.Count; i++)
			{
				GameObject g = l[i];
				if (g.destroyed || g.Live == before[i]) continue;
				if (!g.Live) { Disable(g); continue; }
				foreach (Component c in g.comps.ToArray())
					if (c is Behaviour && !c.destroyed && g.Live) Enable((Behaviour)c);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.Dead(o)) return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				List<GameObject> l = Subtree(g);
				foreach (GameObject x in l) if (x.Live) Disable(x);
				foreach (GameObject x in l)
					foreach (Component c in x.comps.ToArray())
						if (c is Behaviour && ((Behaviour)c).awoken && !c.destroyed) Call(c, "OnDestroy");
				foreach (GameObject x in l)
				{
					x.destroyed = true;
					foreach (Component c in x.comps) c.destroyed = true;
					scene.Remove(x);
				}
				if (g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr);
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				Behaviour b = comp as Behaviour;
				if (b != null && b.awoken)
				{
					if (b.enabledField && b.go.Live) Call(b, "OnDisable");
					Call(b, "OnDestroy");
					StopCoroutines(x => ReferenceEquals(x.owner, b));
				}
				comp.destroyed = true;
				comp.go.comps.Remove(comp);
				return;
			}
			o.destroyed = true;
		}

		// --- coroutines ---
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (Object.Dead(owner) || !owner.go.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.Dead(owner) ? "null" : owner.name) + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			object cur;
			try
			{
				if (!c.routine.MoveNext()) { Finish(c); return; }
				cur = c.routine.Current;
			}
			catch (Exception e) { Debug.LogException(e); Finish(c); return; }
			c.waitFrame = Time.frameCount;
			c.wait = cur;
			if (cur is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)cur).seconds;
			else if (cur is IEnumerator) c.wait = StartCoroutine(c.owner, (IEnumerator)cur, null);
			Coroutine child = c.wait as Coroutine;
			if (child != null && !child.done) child.waiters.Add(c);
			else if (child != null || cur is IEnumerator) c.wait = null;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach (Coroutine w in c.waiters) if (!w.done && ReferenceEquals(w.wait, c) && Alive(w)) Step(w);
		}

		static bool Alive(Coroutine c) { return !Object.Dead(c.owner) && c.owner.go.Live; }

		internal static void StopCoroutines(Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines) if (which(c)) c.done = true;
		}

		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!Alive(c)) { c.done = true; continue; }
				object w = c.wait;
				if ((w is WaitForEndOfFrame) != endOfFrame) continue;
				bool ready;
				if (w is Coroutine) ready = ((Coroutine)w).done;
				else if (endOfFrame) ready = true;
				else if (Time.frameCount <= c.waitFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= c.waitUntil;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else ready = true;
				if (ready) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void RunInvokes()
		{
			foreach (Timer t in invokes.ToArray())
			{
				if (!invokes.Contains(t)) continue;
				if (Object.Dead(t.owner)) { invokes.Remove(t); continue; }
				if (Time.time < t.due) continue;
				if (t.repeat < 0) invokes.Remove(t);
				else t.due += Math.Max(t.repeat, 0.001f);
				if (!Call(t.owner, t.method))
					Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
			}
		}

		internal static void RunDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> p in destroyQueue.ToArray())
				if (p.Value <= Time.time) { destroyQueue.Remove(p); DestroyNow(p.Key); }
		}

		// --- Instantiate ---
		internal static Object Instantiate(Object original)
		{
			GameObject g = original as GameObject;
			Component comp = original as Component;
			if (g == null && comp == null)
			{
				Object o = original.CloneAsset();
				o.name = original.name + "(Clone)";
				return o;
			}
			GameObject src = g ?? comp.go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			List<Component> pairs = new List<Component>();
			GameObject copy = CloneTree(src, map, pairs);
			copy.name = src.name + "(Clone)";
			foreach (Component s in pairs)
			{
				Component d = (Component)map[s];
				CopyFields(s, d, map);
				d.OnCloned();
			}
			foreach (GameObject x in Subtree(copy))
				foreach (Component c in x.comps.ToArray())
					if (c is Behaviour && !c.destroyed && x.Live) Enable((Behaviour)c);
			return g != null ? copy : map[comp];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> pairs)
		{
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeField = src.activeField;
			map[src] = g;
			map[src.tr] = g.tr;
			g.tr.CopyLocal(src.tr);
			foreach (Component c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
				pairs.Add(c);
			}
			foreach (Transform ch in src.tr.children)
			{
				GameObject cg = CloneTree(ch.go, map, pairs);
				cg.tr.parentT = g.tr;
				g.tr.children.Add(cg.tr);
			}
			return g;
		}

		static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth = 0)
		{
			if (s is Behaviour) ((Behaviour)d).enabledField = ((Behaviour)s).enabledField;
			bool engine = s.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = s.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
				{
					if (f.IsLiteral) continue;
					if (!engine && (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || !Serialized(f.FieldType))) continue;
					f.SetValue(d, Remap(f.GetValue(s), map, depth));
				}
		}

		static bool Serialized(Type t)
		{
			// Every value type counts as serialized here, including custom structs without the
			// Serializable attribute and nullable types, which Unity's serializer skips when it
			// copies fields.
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsSerializable && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object r; return map.TryGetValue(o, out r) ? r : o; }
			Type t = v.GetType();
			// Beyond depth 7, a nested plain object is returned as is, so the clone shares that
			// instance with the source. Unity's serializer never shares plain class instances
			// between copies.
			if (t.IsValueType || v is string || depth > 7) return v;
			Array a = v as Array;
			if (a != null)
			{
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) n.Add(Remap(x, map, depth + 1));
				return n;
			}
			if (Serialized(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}

		class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return o.id; }
		}
	}
}

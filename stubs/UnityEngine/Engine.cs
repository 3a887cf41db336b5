// Engine stand-in: the frame loop, lifecycle calls, coroutines, cloning, scenes and the host's tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>The part of the engine that the host drives: its scene and prefab tables and the frames.</summary>
	public static class Engine
	{
		/// <summary>Scene name -> builds the objects that scene holds.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>Resources path -> builds the prefab (its objects are assets until instantiated).</summary>
		public static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>();
		/// <summary>Folder of the text assets that Resources.Load reads.</summary>
		public static string ResourcesDir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<string, LoadSceneMode>> pendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly List<Action> queued = new List<Action>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static int building, deferring;
		static long serial;
		internal static string activeScene = "";
		internal static long frameCount;

		class InvokeEntry { public MonoBehaviour mb; public string name; public float at, rate; }

		/// <summary>Clears every object and table state, for a fresh start (tests start each run anew).</summary>
		public static void Reset()
		{
			foreach (var g in roots.ToList()) DestroyNow(g);
			roots.Clear(); prefabCache.Clear(); pendingDestroy.Clear(); pendingLoads.Clear();
			pendingOps.Clear(); pendingAwake.Clear(); queued.Clear(); invokes.Clear();
			building = deferring = 0; activeScene = ""; frameCount = 0;
			Time.Reset();
		}

		internal static long NextSerial() { return ++serial; }
		internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		internal static void Register(GameObject g)
		{
			if (building > 0) return;
			g.live = true;
			g.scene = activeScene;
			roots.Add(g);
		}

		internal static IEnumerable<GameObject> AllLive()
		{
			var list = new List<GameObject>();
			foreach (var r in roots.ToList()) Walk(r, list);
			return list;
		}
		static void Walk(GameObject g, List<GameObject> list)
		{
			if (g.destroyed) return;
			list.Add(g);
			foreach (var c in g.transform.children.ToList()) Walk(c.gameObject, list);
		}

		/// <summary>Finds a live, active object by name, or by a path that starts at any object's name; the newest wins.</summary>
		public static GameObject Find(string name, bool includeInactive)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var r in AllLive().OrderByDescending(r => r.serial))
				{
					if (r.name != parts[0]) continue;
					Transform t = r.transform.Find(parts[1]);
					if (t != null && (includeInactive || t.gameObject.activeInHierarchy)) return t.gameObject;
				}
				return null;
			}
			return AllLive().Where(g => g.name == name && (includeInactive || g.activeInHierarchy)).OrderBy(g => g.serial).LastOrDefault();
		}

		// ---- lifecycle ----

		internal static void ComponentAdded(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || !c.gameObject.live) return;
			if (deferring > 0) pendingAwake.Add(mb);
			else Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.enabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.enabledCalled = true; Call(mb, "OnEnable"); }
		}

		static void Flush()
		{
			if (deferring > 0) return;
			while (pendingAwake.Count > 0)
			{
				var list = pendingAwake.ToList();
				pendingAwake.Clear();
				foreach (var mb in list) if (!mb.awoken) { mb.awoken = true; if (mb.gameObject.activeInHierarchy) Call(mb, "Awake"); else mb.awoken = false; }
				foreach (var mb in list) Wake(mb);
			}
		}

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			if (!g.live) return;
			foreach (var mb in g.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (mb.gameObject.activeInHierarchy != nowActive) continue;
				if (nowActive) Wake(mb);
				else
				{
					foreach (var c in mb.coroutines) c.done = true;
					if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || !b.gameObject.live || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(mb);
			else if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
		}

		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).ToList();
				if (ms.Count == 0) continue;
				var one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null || Convertible(value, m.GetParameters()[0].ParameterType)));
				var none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
				return value != null ? (one ?? none) : (none ?? one);
			}
			return null;
		}
		static bool Convertible(object v, Type t)
		{
			if (t.IsInstanceOfType(v)) return true;
			try { ConvertArg(v, t); return true; } catch { return false; }
		}
		/// <summary>Converts a message argument (or a typed-in text) to the parameter's type.</summary>
		public static object ConvertArg(object v, Type t)
		{
			if (v == null || t.IsInstanceOfType(v)) return v;
			if (t.IsEnum) return Enum.Parse(t, v.ToString());
			return Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>Calls a method by name on a behaviour, as a message; an IEnumerator result runs as a coroutine.</summary>
		public static bool Call(MonoBehaviour mb, string name, object value = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value == null ? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) : ConvertArg(value, ps[0].ParameterType) };
			object result;
			try { result = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
			return true;
		}

		internal static bool Send(GameObject g, string name, object value)
		{
			if (!g.activeInHierarchy) return false;
			bool found = false;
			foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed && Call(mb, name, value)) found = true;
			return found;
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = mb, methodName = name };
			if (routine == null) { c.done = true; return c; }
			c.stack.Push(routine);
			mb.coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.frame = frameCount;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = cur;
				if (cur is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.frame >= frameCount) return false;
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.time >= c.until - 1e-5f;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				default: return true;
			}
		}

		internal static void Invoke(MonoBehaviour mb, string name, float time, float rate)
		{
			invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			invokes.RemoveAll(e => e.mb == mb && (name == null || e.name == name));
		}

		/// <summary>Runs an action at the start of the next frame (how a plug-in's answer arrives).</summary>
		public static void Post(Action a) { queued.Add(a); }

		// ---- frames ----

		static List<MonoBehaviour> LiveBehaviours()
		{
			return AllLive().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => !m.destroyed && m.awoken).ToList();
		}

		/// <summary>One frame: queued answers, Start, Update, invokes, coroutines, LateUpdate, then destroys and scene loads.</summary>
		public static void Frame()
		{
			frameCount++;
			Time.Advance();
			var q = queued.ToList(); queued.Clear();
			foreach (var a in q) a();

			var list = LiveBehaviours();
			foreach (var mb in list)
				if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
			foreach (var mb in list)
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update");
			foreach (var e in invokes.ToList())
			{
				if (e.mb.destroyed) { invokes.Remove(e); continue; }
				if (Time.time < e.at - 1e-5f) continue;
				if (e.rate < 0) invokes.Remove(e); else e.at += Math.Max(e.rate, Time.deltaTime);
				Call(e.mb, e.name);
			}
			foreach (var mb in LiveBehaviours())
			{
				foreach (var c in mb.coroutines.ToList())
					if (!c.done && !mb.destroyed && mb.gameObject.activeInHierarchy && Ready(c)) Step(c);
				mb.coroutines.RemoveAll(c => c.done);
			}
			foreach (var mb in LiveBehaviours())
				if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			bool loaded = false;
			while (pendingDestroy.Count > 0 || pendingLoads.Count > 0)
			{
				var d = pendingDestroy.ToList(); pendingDestroy.Clear();
				foreach (var o in d) DestroyNow(o);
				var loads = pendingLoads.ToList(); pendingLoads.Clear();
				foreach (var l in loads) { BuildScene(l.Key, l.Value); loaded = true; }
			}
			foreach (var op in pendingOps) op.isDone = true;
			pendingOps.Clear();
			// Every behaviour gets OnLevelWasLoaded with a fixed level of 0. Unity passes the
			// build index of the scene that was loaded.
			if (loaded)
				foreach (var mb in LiveBehaviours()) Call(mb, "OnLevelWasLoaded", 0);
		}

		// ---- scenes ----

		internal static void LoadScene(string name, LoadSceneMode mode, AsyncOperation op)
		{
			pendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
			if (op != null) pendingOps.Add(op);
		}

		/// <summary>Builds a scene now: a single load first destroys every root not kept by DontDestroyOnLoad.</summary>
		public static void BuildScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!Scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the host's scene table");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (var r in roots.ToList()) if (!r.keep) DestroyNow(r);
				activeScene = name;
				Time.levelLoadTime = Time.time;
			}
			string before = activeScene;
			activeScene = name;
			deferring++;
			try { build(); }
			finally { deferring--; activeScene = mode == LoadSceneMode.Single ? name : before; }
			Flush();
		}

		internal static string ActiveScene { get { return activeScene; } }

		// ---- resources ----

		internal static GameObject LoadPrefab(string path)
		{
			if (prefabCache.TryGetValue(path, out GameObject cached)) return cached;
			building++;
			GameObject g;
			try
			{
				g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				if (Prefabs.TryGetValue(path, out Action<GameObject> build)) build(g);
				else g.blank = true;
			}
			finally { building--; }
			prefabCache[path] = g;
			return g;
		}

		/// <summary>Adds a game component to a scene or prefab object and fills its null serialized
		/// fields of engine types with blank objects; lengths gives the array lengths the code indexes,
		/// and a length of -1 leaves a field empty, as the editor left it.</summary>
		public static T Add<T>(GameObject g, params (string field, int length)[] lengths) where T : Component
		{
			deferring++;
			T c;
			try
			{
				c = g.AddComponent<T>();
				Fill(c, lengths);
			}
			finally { deferring--; }
			Flush();
			return c;
		}

		/// <summary>A blank child named name under parent (the editor-made part of a prefab).</summary>
		public static GameObject Child(GameObject parent, string name)
		{
			var g = new GameObject(name) { blank = true };
			g.transform.SetParent(parent.transform, false);
			return g;
		}

		/// <summary>Fills the null serialized fields of a component the host set up itself (see Add).</summary>
		public static void Fill(Component c, params (string field, int length)[] lengths)
		{
			for (Type t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					object v = f.GetValue(c);
					Type ft = f.FieldType;
					if (lengths.Any(l => l.field == f.Name && l.length < 0)) continue;
					if (ft.IsArray && ft.GetArrayRank() == 1 && IsFillable(ft.GetElementType()))
					{
						int n = lengths.Where(l => l.field == f.Name).Select(l => l.length).DefaultIfEmpty(-1).First();
						var arr = v as Array;
						if (n < 0) n = arr != null ? arr.Length : 0;
						var a = Array.CreateInstance(ft.GetElementType(), n);
						for (int i = 0; i < n; i++)
							a.SetValue(arr != null && i < arr.Length && arr.GetValue(i) != null ? arr.GetValue(i) : Blank(c.gameObject, ft.GetElementType(), f.Name + i), i);
						f.SetValue(c, a);
					}
					else if (v == null && IsFillable(ft)) f.SetValue(c, Blank(c.gameObject, ft, f.Name));
					// An event the editor serializes is never null, even with no listener.
					else if (v == null && typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(ft)) f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		static bool IsFillable(Type t) { return typeof(Object).IsAssignableFrom(t) && IsEngineType(t) && !t.IsAbstract && t != typeof(Object); }

		static object Blank(GameObject owner, Type t, string name)
		{
			if (t == typeof(GameObject)) return Child(owner, name);
			if (typeof(Component).IsAssignableFrom(t)) return Child(owner, name).GetComponent(t);
			var o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}

		// ---- cloning ----

		internal static Object Clone(Object original, Transform parent)
		{
			if (original is GameObject g) return CloneTree(g, parent);
			if (original is Component comp)
			{
				var copy = CloneTree(comp.gameObject, parent);
				int i = comp.gameObject.components.IndexOf(comp);
				return copy.components[i];
			}
			var o = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, o, new Dictionary<Object, Object>(), true);
			o.name = original.name + "(Clone)";
			return o;
		}

		static GameObject CloneTree(GameObject original, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			deferring++;
			GameObject copy;
			try
			{
				copy = Copy(original, parent, map, pairs);
				copy.name = original.name + "(Clone)";
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map, false);
				foreach (var p in pairs) if (!(p.Value is Transform)) ComponentAdded(p.Value);
			}
			finally { deferring--; }
			Flush();
			return copy;
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, blank = src.blank };
			g.activeSelfValue = src.activeSelfValue;
			if (parent != null) g.transform.SetParent(parent, false);
			map[src] = g;
			map[src.transform] = g.transform;
			pairs.Add(new KeyValuePair<Component, Component>(src.transform, g.transform));
			foreach (var c in src.components.Skip(1))
			{
				if (c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				g.components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (var ch in src.transform.children.ToList()) if (!ch.destroyed) Copy(ch.gameObject, g.transform, map, pairs);
			return g;
		}

		static readonly HashSet<string> skipFields = new HashSet<string> { "gameObject", "coroutines", "awoken", "started", "enabledCalled", "destroyed", "parentValue", "children", "<gameObject>k__BackingField" };

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool all)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (skipFields.Contains(f.Name) || f.IsInitOnly && !IsEngineType(t)) continue;
					bool engine = IsEngineType(t);
					if (!all && !engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
		}

		internal static object Remap(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object n) ? n : o;
				case Array a:
					var copy = (Array)a.Clone();
					if (a.Rank == 1) for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
					return copy;
				case UnityEngine.Events.UnityEventBase e: return e.CloneWith(map);
				case IList list when v.GetType().IsGenericType:
					var l = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in list) l.Add(Remap(x, map));
					return l;
				default: return v;
			}
		}

		// ---- destroying ----

		internal static void Destroy(Object o)
		{
			if (!(o is null) && !o.destroyed && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (var ch in g.transform.children.ToList()) DestroyNow(ch.gameObject);
				foreach (var c in g.components.ToList()) DestroyComponent(c, g.live && g.activeInHierarchy);
				if (g.transform.parentValue != null) g.transform.parentValue.children.Remove(g.transform);
				roots.Remove(g);
				g.destroyed = true;
			}
			else if (o is Component c)
			{
				// Destroying a Transform here destroys its whole object. Unity refuses to destroy
				// a Transform, logs an error and keeps the object.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				DestroyComponent(c, c.gameObject.live && c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour mb)
			{
				foreach (var co in mb.coroutines) co.done = true;
				if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
				if (mb.awoken) Call(mb, "OnDestroy");
				invokes.RemoveAll(e => e.mb == mb);
			}
			c.destroyed = true;
		}

		/// <summary>Calls OnApplicationPause(pause) on every live behaviour, as the phone does when the app leaves the screen.</summary>
		public static void Pause(bool pause)
		{
			foreach (var mb in LiveBehaviours()) Call(mb, "OnApplicationPause", pause);
		}

		/// <summary>Every live root, oldest first.</summary>
		public static IList<GameObject> Roots { get { return roots.Where(r => !r.destroyed).ToList(); } }
	}
}

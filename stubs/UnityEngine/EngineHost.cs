// Stands in for the Unity engine: the player loop that drives the stand-in (not Unity API; see HOST_API.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_destroyLater = new List<KeyValuePair<float, Object>>();
		static readonly Queue<Action> s_mainThread = new Queue<Action>();
		static long s_order;
		internal static bool s_inFrame;

		public static event Action<string> OnLog;

		// Sets the paths and resets Time.
		public static void Init(string dataPath, string persistentDataPath)
		{
			Application.s_mainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
			Application.s_dataPath = Path.GetFullPath(dataPath).Replace('\\', '/').TrimEnd('/');
			Application.s_persistentDataPath = Path.GetFullPath(persistentDataPath).Replace('\\', '/').TrimEnd('/');
			Application.s_temporaryCachePath = Application.s_persistentDataPath + "/cache";
			Directory.CreateDirectory(Application.s_persistentDataPath);
			Time.Reset();
			PlayerPrefs.Load();
		}

		// Destroys every object at once and forgets queued work (for hosts that run several sessions in one process).
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go && go.transform.parent == null) Safe(go.DestroyNow);
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_destroyQueue.Clear();
			s_destroyLater.Clear();
			lock (s_mainThread) s_mainThread.Clear();
			Coroutines.Clear();
			Invoker.Clear();
			Application.s_quit = false;
			Time.Reset();
		}

		// One frame of the player loop.
		public static void Frame(float deltaTime)
		{
			s_inFrame = true;
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();
			Action[] actions;
			lock (s_mainThread) { actions = s_mainThread.ToArray(); s_mainThread.Clear(); }
			foreach (Action a in actions) Safe(a);

			MonoBehaviour[] list = s_behaviours.ToArray();
			foreach (MonoBehaviour mb in list)
			{
				if (!mb.m_started && Runnable(mb))
				{
					mb.m_started = true;
					object r = Messages.Invoke(mb, "Start", null, false);
					if (r is IEnumerator) Coroutines.Start(mb, (IEnumerator)r, "Start");
				}
			}
			// This loop never sends FixedUpdate, unlike Unity, which calls it on its fixed
			// timestep, so such methods never run here.
			PhysicsContacts.Run(list);
			foreach (MonoBehaviour mb in list)
			{
				if (mb.m_started && Runnable(mb)) Messages.Invoke(mb, "Update", null, false);
			}
			Invoker.Run();
			Coroutines.Run(false);
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_started && Runnable(mb)) Messages.Invoke(mb, "LateUpdate", null, false);
			}
			Coroutines.Run(true);

			for (int i = s_destroyLater.Count - 1; i >= 0; i--)
			{
				if (s_destroyLater[i].Key <= Time.time)
				{
					Object o = s_destroyLater[i].Value;
					s_destroyLater.RemoveAt(i);
					if (o) { o.m_destroyPending = true; s_destroyQueue.Add(o); }
				}
			}
			FlushDestroy();
			PlayerPrefs.Flush();
			Time.EndFrame(deltaTime);
			s_inFrame = false;
		}

		// Every live GameObject (roots and children), in creation order.
		public static IEnumerable<GameObject> AllObjects { get { return s_objects.ToArray(); } }
		internal static List<GameObject> Live { get { return s_objects; } }

		// Actions queued from other threads, run at the start of the next Frame.
		public static void RunOnMainThread(Action action)
		{
			if (action == null) return;
			lock (s_mainThread) s_mainThread.Enqueue(action);
		}

		// Set by Application.Quit.
		public static bool QuitRequested { get { return Application.s_quit; } }

		internal static void Log(string text)
		{
			Console.WriteLine(text);
			Action<string> h = OnLog;
			if (h != null)
			{
				try { h(text); } catch (Exception) { }
			}
		}

		internal static bool Runnable(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_enabled && mb.m_awoken && mb.m_gameObject != null && mb.m_gameObject.activeInHierarchy && !mb.m_gameObject.m_isAsset;
		}

		internal static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Register(GameObject go) { go.m_order = ++s_order; s_objects.Add(go); }
		internal static void Unregister(GameObject go) { s_objects.Remove(go); }
		internal static void RegisterBehaviour(MonoBehaviour mb) { mb.m_order = ++s_order; s_behaviours.Add(mb); }
		internal static void UnregisterBehaviour(MonoBehaviour mb) { s_behaviours.Remove(mb); }

		internal static void QueueDestroy(Object o) { if (!s_destroyQueue.Contains(o)) s_destroyQueue.Add(o); }
		internal static void DestroyLater(Object o, float when) { s_destroyLater.Add(new KeyValuePair<float, Object>(when, o)); }
		internal static void FlushDestroy()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object[] q = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in q) { if (o) Safe(o.DestroyNow); }
			}
		}

		// Level load: objects not kept by DontDestroyOnLoad go away.
		internal static void UnloadScene()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go && go.transform.parent == null && !go.m_dontDestroyOnLoad) go.DestroyNow();
			}
		}

		static Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type t;
			if (s_types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					t = a.GetType(name);
					if (t == null)
					{
						foreach (Type x in a.GetTypes()) { if (x.Name == name) { t = x; break; } }
					}
				}
				catch (Exception) { }
				if (t != null) break;
			}
			s_types[name] = t;
			return t;
		}
	}

	// Awake/OnEnable/OnDisable/OnDestroy bookkeeping.
	internal static class Lifecycle
	{
		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			EngineHost.RegisterBehaviour(mb);
			GameObject go = c.m_gameObject;
			if (go.activeInHierarchy && !go.transform.root.gameObject.m_isAsset) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Messages.Invoke(mb, "Awake", null, false);
			}
			if (mb.m_enabled && !mb.m_onEnabled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
			{
				mb.m_onEnabled = true;
				Messages.Invoke(mb, "OnEnable", null, false);
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (mb.m_onEnabled)
			{
				mb.m_onEnabled = false;
				Messages.Invoke(mb, "OnDisable", null, false);
			}
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.transform.root.gameObject.m_isAsset) return;
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			Collect(go, l, true);
			foreach (MonoBehaviour mb in l)
			{
				if (mb.m_destroyed) continue;
				if (active) Wake(mb);
				else { Sleep(mb); Coroutines.StopAll(mb); }
			}
		}

		static void Collect(GameObject go, List<MonoBehaviour> l, bool top)
		{
			// children whose own activeSelf is false do not change state
			if (!top && !go.m_activeSelf) return;
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour) l.Add((MonoBehaviour)c);
			}
			foreach (Transform t in go.transform.m_children.ToArray()) Collect(t.m_gameObject, l, false);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_destroyed || mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy) return;
			if (mb.m_gameObject.transform.root.gameObject.m_isAsset) return;
			if (b.m_enabled) Wake(mb);
			else Sleep(mb);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.m_dying) return;
			c.m_dying = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Sleep(mb);
				if (mb.m_awoken) Messages.Invoke(mb, "OnDestroy", null, false);
				Coroutines.StopAll(mb);
				Invoker.Cancel(mb, null);
				EngineHost.UnregisterBehaviour(mb);
			}
			c.m_destroyed = true;
			if (c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.m_destroyed || go.m_dying) return;
			go.m_dying = true;
			List<GameObject> all = new List<GameObject>();
			Gather(go, all);
			foreach (GameObject g in all) { g.m_dying = true; foreach (Component c in g.m_components) c.m_dying = true; }
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					if (c is MonoBehaviour) EngineHost.Safe(() => Sleep((MonoBehaviour)c));
				}
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						if (mb.m_awoken) Messages.Invoke(mb, "OnDestroy", null, false);
						Coroutines.StopAll(mb);
						Invoker.Cancel(mb, null);
						EngineHost.UnregisterBehaviour(mb);
					}
					c.m_destroyed = true;
				}
			}
			Transform t = go.transform;
			if (t.m_parent != null) { t.m_parent.m_children.Remove(t); t.m_parent = null; }
			foreach (GameObject g in all)
			{
				g.m_destroyed = true;
				EngineHost.Unregister(g);
			}
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform t in go.transform.m_children.ToArray()) Gather(t.m_gameObject, all);
		}
	}

	// Calls methods by name on behaviours (private ones too), as the engine's messages do.
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// all methods of that name, most derived first, at most one per signature
		internal static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			lock (s_cache)
			{
				if (!s_cache.TryGetValue(type, out byName)) { byName = new Dictionary<string, MethodInfo[]>(); s_cache[type] = byName; }
				MethodInfo[] r;
				if (byName.TryGetValue(name, out r)) return r;
				List<MethodInfo> l = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Flags))
					{
						if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
						MethodInfo baseDef = m.GetBaseDefinition();
						bool dup = false;
						foreach (MethodInfo x in l)
						{
							if (x.GetBaseDefinition() == baseDef || SameParams(x, m)) { dup = true; break; }
						}
						if (!dup) l.Add(m);
					}
				}
				r = l.ToArray();
				byName[name] = r;
				return r;
			}
		}
		static bool SameParams(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			if (pa.Length != pb.Length) return false;
			for (int i = 0; i < pa.Length; i++) if (pa[i].ParameterType != pb[i].ParameterType) return false;
			return true;
		}

		static MethodInfo Pick(MethodInfo[] ms, object arg, bool hasArg)
		{
			MethodInfo zero = null;
			if (!hasArg)
			{
				// engine messages (Awake, Start, Update, ...) take no argument
				foreach (MethodInfo m in ms) { if (m.GetParameters().Length == 0) return m; }
				return null;
			}
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1)
				{
					Type pt = p[0].ParameterType;
					if (arg == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(arg)) return m;
				}
				else if (zero == null) zero = m;
			}
			if (zero != null) return zero;
			foreach (MethodInfo m in ms) { if (m.GetParameters().Length == 1) return m; }
			return null;
		}

		// Invokes one method; returns its result. Exceptions are logged, as the engine does.
		internal static object Invoke(object target, string name, object arg, bool hasArg)
		{
			MethodInfo m = Pick(Find(target.GetType(), name), arg, hasArg);
			if (m == null) return null;
			return Call(target, m, arg);
		}

		internal static bool Has(object target, string name) { return Find(target.GetType(), name).Length > 0; }

		static object Call(object target, MethodInfo m, object arg)
		{
			ParameterInfo[] p = m.GetParameters();
			object[] args = p.Length == 0 ? null : new object[] { Convert(arg, p[0].ParameterType) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
		static object Convert(object arg, Type t)
		{
			if (arg == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(arg)) return arg;
			try { if (arg is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return System.Convert.ChangeType(arg, t); }
			catch (Exception) { }
			return arg;
		}

		// SendMessage to every behaviour of one object; true when one had the method.
		internal static bool Send(GameObject go, string name, object arg)
		{
			if (go == null || go.m_destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				MethodInfo m = Pick(Find(mb.GetType(), name), arg, true);
				if (m == null) continue;
				any = true;
				Call(mb, m, arg);
			}
			return any;
		}
	}

	// Invoke / InvokeRepeating
	internal static class Invoker
	{
		class Item { public MonoBehaviour mb; public string name; public float at; public float repeat; }
		static readonly List<Item> s_items = new List<Item>();

		internal static void Add(MonoBehaviour mb, string name, float time, float repeat)
		{
			s_items.Add(new Item { mb = mb, name = name, at = Time.time + Math.Max(0f, time), repeat = repeat });
		}
		internal static void Clear() { s_items.Clear(); }
		internal static void Cancel(MonoBehaviour mb, string name)
		{
			s_items.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			return s_items.Exists(i => i.mb == (object)mb && (name == null || i.name == name));
		}
		internal static void Run()
		{
			foreach (Item i in s_items.ToArray())
			{
				if (!s_items.Contains(i)) continue;
				if (i.mb.m_destroyed) { s_items.Remove(i); continue; }
				if (Time.time < i.at) continue;
				if (!i.mb.m_gameObject.activeInHierarchy) continue;
				if (i.repeat > 0f) i.at += i.repeat;
				else s_items.Remove(i);
				Messages.Invoke(i.mb, i.name, null, false);
			}
		}
	}
}

// The stand-in engine's frame loop: the host-facing class (not Unity API) that keeps the scene, sends the
// Unity messages, runs coroutines and invokes, destroys objects and loads levels, at a fixed frame time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameTime = 0.02f;
		public static readonly List<string> log = new List<string>();
		public static event Action<string> LevelLoaded;
		public static bool quitRequested { get; internal set; }

		internal class Invocation { public string method; public double at; public float repeat; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<double, Object>> delayedDestroys = new List<KeyValuePair<double, Object>>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static string pendingLevel;
		internal static bool suspendLifecycle;

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) { c.destroyed = true; c.OnRemoved(); } }
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); delayedDestroys.Clear(); log.Clear();
			pendingLevel = null; quitRequested = false; LevelLoaded = null;
			Time.ResetClock();
			Application.loadedLevelName = ""; Application.loadedLevel = 0;
			Physics.ResetState();
			Input.ResetState();
			Screen.SetResolution(1280, 720, false);
			Random.seed = 0;
		}

		// A GameObject that stands for a prefab asset: it is not in the scene and its scripts get no messages.
		public static GameObject CreatePrefab(string name)
		{
			var go = new GameObject(name);
			go.assetRoot = true;
			objects.Remove(go);
			return go;
		}

		public static void Run(float seconds) { RunUntil(() => false, seconds); }
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			double end = Time.timeDouble + maxSeconds - 1e-6;
			while (!quitRequested && Time.timeDouble < end)
			{
				Step();
				if (condition()) return true;
			}
			return condition();
		}

		public static void Step()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			RunStarts();
			while (Time.NextFixedStep())
			{
				foreach (MonoBehaviour mb in Live()) if (mb.started) Messages.CallIfExists(mb, "FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				ResumeCoroutines(2);
			}
			Time.EndFixed();
			foreach (GameObject go in SceneObjects().ToArray())
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) if (!c.destroyed) c.EngineUpdate();
			foreach (MonoBehaviour mb in Live()) if (mb.started) Messages.CallIfExists(mb, "Update");
			RunInvokes();
			ResumeCoroutines(0);
			foreach (GameObject go in SceneObjects()) if (go.activeInHierarchy) foreach (Animator a in go.components.OfType<Animator>()) a.Pose();
			foreach (MonoBehaviour mb in Live()) if (mb.started) Messages.CallIfExists(mb, "LateUpdate");
			// Unity calls OnGUI at least twice per frame (a layout event and a repaint event, plus
			// one call for each input event), but this stub calls it only once per frame, after
			// LateUpdate, so GUI code that relies on Event.current types never sees that sequence.
			foreach (MonoBehaviour mb in Live()) if (mb.started) Messages.CallIfExists(mb, "OnGUI");
			ResumeCoroutines(3);
			EndOfFrame();
		}

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToArray(); }
		static List<MonoBehaviour> Live()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && !mb.destroyed && mb.enabledValue && mb.awoken) list.Add(mb);
			return list;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out Type t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); } catch (ReflectionTypeLoadException) { }
				if (t != null) break;
			}
			return typeCache[name] = t;
		}

		// Lifecycle -------------------------------------------------------------------------------------

		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.gameObject;
			if (suspendLifecycle || go.isAsset) return;
			c.OnAttachedToScene();
			if (go.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Messages.CallIfExists(mb, "Awake"); }
			if (c is Behaviour b && b.enabledValue && !c.destroyed && c.gameObject.activeInHierarchy) SendEnable(b, true);
		}

		static void SendEnable(Behaviour b, bool on)
		{
			if (!(b is MonoBehaviour mb)) return;
			if (mb.enableSent == on) return;
			mb.enableSent = on;
			Messages.CallIfExists(mb, on ? "OnEnable" : "OnDisable");
		}

		internal static void WakeTree(GameObject root)
		{
			foreach (Transform t in root.transform.SelfAndDescendants())
			{
				t.gameObject.activeInHierarchyCache = t.gameObject.activeInHierarchy;
				foreach (Component c in t.gameObject.components.ToArray()) if (!c.destroyed) c.OnAttachedToScene();
			}
			foreach (Transform t in root.transform.SelfAndDescendants())
				if (t.gameObject.activeInHierarchy) foreach (Component c in t.gameObject.components.ToArray()) if (!c.destroyed) Wake(c);
		}

		internal static void RefreshActive(GameObject root)
		{
			if (root.isAsset) return;
			foreach (Transform t in root.transform.SelfAndDescendants().ToList())
			{
				GameObject go = t.gameObject;
				bool now = go.activeInHierarchy;
				if (now == go.activeInHierarchyCache) continue;
				go.activeInHierarchyCache = now;
				foreach (Component c in go.components.ToArray())
				{
					if (c.destroyed) continue;
					if (now) { c.OnAttachedToScene(); Wake(c); }	// engine parts (sources, animations, particles) start on activation, as Unity's do
					else if (c is Behaviour b)
					{
						SendEnable(b, false);
						if (c is MonoBehaviour mb) foreach (Coroutine co in mb.coroutines.ToArray()) EndCoroutine(co);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
			SendEnable(b, b.enabledValue);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var pending = Live().Where(mb => !mb.started).ToList();
				if (pending.Count == 0) return;
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					Messages.CallIfExists(mb, "Start");
				}
			}
		}

		// Coroutines and invokes ------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			c.stack.Push(routine);
			owner.coroutines.Add(c);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void EndCoroutine(Coroutine c)
		{
			c.done = true;
			c.stack.Clear();
			c.owner.coroutines.Remove(c);
			coroutines.Remove(c);
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { EndCoroutine(c); return; }
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); EndCoroutine(c); return; }
				if (c.done) return;
				if (!moved) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitFor = null;
				c.startedFrame = Time.frameCount;
				switch (y)
				{
					case WaitForSeconds w: c.waitKind = 1; c.resumeAt = Time.timeDouble + w.seconds; break;
					case WaitForFixedUpdate _: c.waitKind = 2; break;
					case WaitForEndOfFrame _: c.waitKind = 3; break;
					case Coroutine other: c.waitKind = 4; c.waitFor = other; break;
					default: c.waitKind = 0; break;
				}
				return;
			}
		}

		// kind 0: after Update (next frame, seconds, other coroutines); 2: after FixedUpdate; 3: end of frame.
		static void ResumeCoroutines(int kind)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || c.owner.gameObject == null || c.owner.gameObject.destroyed) { EndCoroutine(c); continue; }
				bool due;
				switch (c.waitKind)
				{
					case 0: due = kind == 0 && c.startedFrame < Time.frameCount; break;
					case 1: due = kind == 0 && Time.timeDouble >= c.resumeAt - 1e-6; break;
					case 2: due = kind == 2; break;
					case 3: due = kind == 3; break;
					default: due = kind == 0 && (c.waitFor == null || c.waitFor.done); break;
				}
				if (due) Advance(c);
			}
		}

		static void RunInvokes()
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component comp in go.components.ToArray())
				{
					if (!(comp is MonoBehaviour mb) || mb.invokes.Count == 0 || mb.destroyed) continue;
					foreach (Invocation inv in mb.invokes.ToArray())
					{
						if (Time.timeDouble < inv.at - 1e-6 || !mb.invokes.Contains(inv)) continue;
						if (inv.repeat < 0) mb.invokes.Remove(inv);
						else inv.at += Math.Max(inv.repeat, frameTime);
						Messages.CallIfExists(mb, inv.method);
					}
				}
		}

		// Destruction and levels ------------------------------------------------------------------------

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0f) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }
			else delayedDestroys.Add(new KeyValuePair<double, Object>(Time.timeDouble + t, obj));
		}

		static void EndOfFrame()
		{
			foreach (var d in delayedDestroys.ToArray())
				if (Time.timeDouble >= d.Key - 1e-6) { delayedDestroys.Remove(d); destroyQueue.Add(d.Value); }
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (!o.destroyed) DestroyNow(o);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject go in SceneObjects())
					if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed) DestroyNow(go);
				Application.loadedLevelName = level;
				Application.loadedLevel = Application.levels.IndexOf(level);
				Time.LevelLoaded();
				LevelLoaded?.Invoke(level);
				foreach (MonoBehaviour mb in Live()) Messages.CallIfExists(mb, "OnLevelWasLoaded", Application.loadedLevel);
			}
		}

		internal static void LoadLevel(string name) { pendingLevel = name; }
		internal static void Quit() { quitRequested = true; }

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
				{
					foreach (Component c in t.gameObject.components.ToArray()) RemoveComponent(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
			}
			else if (obj is Transform tr) Debug.LogError("Can't destroy Transform component of '" + tr.name + "'.");
			else if (obj is Component comp) { RemoveComponent(comp); comp.gameObject.components.Remove(comp); }
			else obj.destroyed = true;
		}

		static void RemoveComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (c.gameObject.activeInHierarchy) SendEnable(mb, false);
				if (mb.awoken) Messages.CallIfExists(mb, "OnDestroy");
				foreach (Coroutine co in mb.coroutines.ToArray()) EndCoroutine(co);
				mb.invokes.Clear();
			}
			c.destroyed = true;
			c.OnRemoved();
		}
	}

	// Finds and calls Unity messages by name through reflection, logging a script's exception as Unity does.
	internal static class Messages
	{
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			return cache[key] = found;
		}

		internal static bool CallIfExists(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return false;
			Call(mb, m, arg);
			return true;
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object a = arg;
				if (a != null && !pt.IsInstanceOfType(a))
				{
					try { a = Convert.ChangeType(a, pt); } catch (Exception) { a = null; }
				}
				if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
				args = new[] { a };
			}
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = Find(mb.GetType(), name);
				if (m == null) continue;
				any = true;
				Call(mb, m, value);
			}
			return any;
		}
	}
}

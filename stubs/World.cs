// Stand-in for the Unity player loop: the scene's objects, their lifecycle messages, coroutines,
// invokes, end-of-frame destruction and level loading. Host.cs drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal class Invocation
	{
		public MonoBehaviour owner;
		public string method;
		public float time, repeat;
		public int frame;
	}

	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		internal static int building, frame;
		internal static bool endOfFrame;
		internal static string pendingLevel;
		internal static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static readonly List<string> levelNames = new List<string>();

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g.InScene).ToList(); }

		// The components of a type on the active objects of the scene.
		internal static List<T> Active<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in objects)
			{
				if (!go.lastActive || !go.InScene) continue;
				foreach (Component c in go.components)
				{
					T t = c as T;
					if (t != null && !c.destroyed) found.Add(t);
				}
			}
			return found;
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToList()) DestroyNow(go, false);
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			invokes.Clear();
			toDestroy.Clear();
			pendingAwake.Clear();
			levels.Clear();
			levelNames.Clear();
			building = frame = 0;
			endOfFrame = false;
			pendingLevel = null;
		}

		// A component joins the scene: Awake and OnEnable now, or after the level's builder has run.
		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			behaviours.Add(b);
			if (c.gameObject.lastActive) Activate(b);
		}

		static void Activate(MonoBehaviour b)
		{
			if (building > 0)
			{
				if (!pendingAwake.Contains(b)) pendingAwake.Add(b);
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Messages.Call(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.lastActive) Messages.Call(b, "OnEnable");
		}

		static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building > 0) return;
			List<MonoBehaviour> pending = pendingAwake.ToList();
			pendingAwake.Clear();
			foreach (MonoBehaviour b in pending)
			{
				if (!b.destroyed && b.gameObject.lastActive) Activate(b);
			}
		}

		// Brings the lifecycle in line with the active state of a hierarchy after it changed.
		internal static void Refresh(GameObject go)
		{
			if (Cloner.cloning) return;
			bool now = go.InScene && go.activeInHierarchy;
			if (now != go.lastActive)
			{
				go.lastActive = now;
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				{
					if (now) Activate(b);
					else
					{
						if (b.awoken && b.enabled) Messages.Call(b, "OnDisable");
						StopCoroutines(b);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj, bool messages)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				DestroyComponent((Component)obj, messages);
				((Component)obj).gameObject.components.Remove((Component)obj);
				return;
			}
			foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject, messages);
			foreach (Component c in go.components.ToList()) DestroyComponent(c, messages);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c, bool messages)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (messages && b.awoken && b.gameObject.lastActive)
				{
					if (b.enabled) Messages.Call(b, "OnDisable");
					Messages.Call(b, "OnDestroy");
				}
				StopCoroutines(b);
				invokes.RemoveAll(i => i.owner == b);
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		// Runs Start on the scripts that are enabled and have not started yet.
		static void RunStarts()
		{
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (b.started || !b.awoken || !b.enabled || b.destroyed || !b.gameObject.lastActive) continue;
				b.started = true;
				IEnumerator routine = Messages.Call(b, "Start") as IEnumerator;
				if (routine != null) StartCoroutine(b, routine);
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (b.started && b.enabled && !b.destroyed && b.gameObject.lastActive) Messages.Call(b, message);
			}
		}

		internal static void Frame(float frameTime)
		{
			frame++;
			endOfFrame = false;
			Input.BeginFrame();
			Time.Advance(frameTime);
			RunStarts();
			SolmerenPage.Deliver();
			while (Time.fixedPending())
			{
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Physics.MouseEvents();
			RunStarts();
			Broadcast("Update");
			RunInvokes();
			ResumeCoroutines(false);
			foreach (GameObject go in SceneObjects().Where(g => g.lastActive).ToList())
			{
				foreach (Component c in go.components.ToList()) c.EngineFrame();
			}
			Broadcast("LateUpdate");
			// Enabled cameras render in the order of the scene's object list here, unlike Unity,
			// which renders cameras in order of their depth.
			foreach (Camera cam in Active<Camera>().Where(c => c.enabled).ToList()) cam.Render();
			GUI.BeginFrame();
			Broadcast("OnGUI");
			GUI.EndFrame();
			endOfFrame = true;
			ResumeCoroutines(true);
			EndOfFrame();
		}

		internal static void EndOfFrame()
		{
			while (toDestroy.Count > 0)
			{
				Object obj = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(obj, true);
			}
			if (pendingLevel != null) LoadLevelNow();
		}

		static void LoadLevelNow()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
			{
				DestroyNow(go, true);
			}
			Application.loadedLevelName = name;
			Application.loadedLevel = levelNames.IndexOf(name);
			Time.timeSinceLevelLoad = 0f;
			Action build;
			// A name with no registered builder still clears the scene and loads an empty level
			// with loadedLevel at -1, unlike Unity, which logs an error and keeps the current
			// level.
			Build(levels.TryGetValue(name, out build) ? build : () => { });
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (b.awoken && !b.destroyed && b.gameObject.lastActive) Messages.Call(b, "OnLevelWasLoaded", Application.loadedLevel);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			routines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			if (owner == null) return;
			foreach (Coroutine co in routines.Where(r => r.owner == owner)) co.done = true;
			routines.RemoveAll(r => r.owner == owner);
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				more = false;
			}
			if (!more || co.done)
			{
				co.done = true;
				routines.Remove(co);
				return;
			}
			object y = co.routine.Current;
			co.waitFor = y;
			co.atEndOfFrame = y is WaitForEndOfFrame;
			// Any yield other than WaitForEndOfFrame, WaitForSeconds or a running Coroutine just
			// waits for the next frame's Update pass. In this stub, a wait that Unity resumes
			// after the fixed step resumes after Update instead.
			co.resumeFrame = co.atEndOfFrame && !endOfFrame ? frame : frame + 1;
			WaitForSeconds wait = y as WaitForSeconds;
			co.resumeTime = wait != null ? Time.time + wait.seconds : 0f;
		}

		static void ResumeCoroutines(bool atEndOfFrame)
		{
			foreach (Coroutine co in routines.ToList())
			{
				if (co.done || co.atEndOfFrame != atEndOfFrame || frame < co.resumeFrame) continue;
				if (co.owner.destroyed || !co.owner.gameObject.lastActive) continue;
				if (co.waitFor is WaitForSeconds && Time.time < co.resumeTime) continue;
				Coroutine inner = co.waitFor as Coroutine;
				if (inner != null && !inner.done) continue;
				Advance(co);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeat = repeat, frame = frame });
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToList())
			{
				if (!invokes.Contains(inv) || inv.time > Time.time || inv.frame == frame) continue;
				if (inv.repeat > 0f) inv.time += inv.repeat;
				else invokes.Remove(inv);
				if (!inv.owner.destroyed) Messages.Call(inv.owner, inv.method);
			}
		}
	}

	// Calls script methods by name, private ones too, as Unity's messages do.
	internal static class Messages
	{
		sealed class Receiver
		{
			public MethodInfo method;
			public Type parameter;
		}

		static readonly Dictionary<Type, Dictionary<string, Receiver[]>> cache = new Dictionary<Type, Dictionary<string, Receiver[]>>();

		static Receiver[] Find(Type type, string name)
		{
			Dictionary<string, Receiver[]> methods;
			if (!cache.TryGetValue(type, out methods)) cache[type] = methods = new Dictionary<string, Receiver[]>();
			Receiver[] found;
			if (!methods.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
				}
				methods[name] = found = list.Select(m => new Receiver { method = m, parameter = m.GetParameters().Select(p => p.ParameterType).FirstOrDefault() }).ToArray();
			}
			return found;
		}

		static Receiver Pick(Receiver[] receivers, object value, bool hasValue)
		{
			Receiver noArgs = null;
			foreach (Receiver r in receivers)
			{
				if (r.parameter == null) noArgs = noArgs ?? r;
				else if (hasValue && (value == null ? !r.parameter.IsValueType : r.parameter.IsInstanceOfType(value))) return r;
			}
			return noArgs;
		}

		internal static object Call(Component c, string name) { return Call(c, name, null, false); }
		internal static object Call(Component c, string name, object value) { return Call(c, name, value, true); }

		static object Call(Component c, string name, object value, bool hasValue)
		{
			if (!(c is MonoBehaviour)) return null;
			Receiver r = Pick(Find(c.GetType(), name), value, hasValue);
			return r == null ? null : Invoke(c, r, value);
		}

		static object Invoke(Component c, Receiver r, object value)
		{
			try { return r.method.Invoke(c, r.parameter == null ? null : new[] { value }); }
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
				return null;
			}
		}

		// SendMessage: every script on the object with a method of that name that takes the value.
		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (MonoBehaviour c in go.components.OfType<MonoBehaviour>().ToList())
			{
				Receiver[] receivers = Find(c.GetType(), name);
				if (receivers.Length == 0) continue;
				Receiver r = Pick(receivers, value, value != null);
				received = true;
				if (r == null)
				{
					Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name);
					continue;
				}
				Invoke(c, r, value);
			}
			return received;
		}
	}
}

// Stand-in for Unity's engine: the player loop. Unity runs it inside the engine; here the start (player/) and
// the tests drive it frame by frame with Step(). It calls the scripts' messages in Unity's order, resumes
// coroutines, runs Invoke timers, destroys objects at the end of the frame and loads the requested level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal sealed class Invocation
		{
			public string method;
			public float time;
			public float repeat;

			public Invocation(string method, float time, float repeat)
			{
				this.method = method;
				this.time = time;
				this.repeat = repeat;
			}
		}

		sealed class PendingDestroy
		{
			public Object obj;
			public float time;
		}

		static List<GameObject> s_objects = new List<GameObject>();
		static List<PendingDestroy> s_destroys = new List<PendingDestroy>();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static string s_levelToLoad;
		static bool s_levelAdditive;
		static AsyncOperation s_levelOp;

		// Seconds of game time that one Step() advances.
		public static float frameTime = 1f / 30f;

		// Set by Application.Quit; the start stops its loop when it sees it.
		public static bool quitRequested;

		// Builds a scene from its file: set by the scene loader of this stand-in.
		internal static Action<string> loadScene;

		// Runs one frame.
		public static void Step()
		{
			Time.BeginFrame();
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Send("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Send("Update");
			RunInvokes();
			RunCoroutines(false);
			// scripts made since the frame began start before LateUpdate, as in Unity
			RunStarts();
			Send("LateUpdate");
			RenderLoop.RenderFrame();
			SendGUI();
			RunCoroutines(true);
			RunDestroys();
			if (s_levelToLoad != null)
				LoadPendingLevel();
			Input.EndFrame();
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !quitRequested; ++i)
				Step();
		}

		// Ends the run as Unity does when the application quits.
		public static void Quit()
		{
			Send("OnApplicationQuit");
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Behaviours())
				Call(mb, "OnApplicationPause", paused);
		}

		// Destroys every object and clears the clock: a fresh engine for the next test.
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.parent == null)
					DestroyGameObject(go);
			s_objects.Clear();
			s_destroys.Clear();
			s_levelToLoad = null;
			quitRequested = false;
			Time.Reset();
			Input.Reset();
			RenderLoop.Reset();
		}

		// The scene ------------------------------------------------------------------------
		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_objects)
				if (!go.m_destroyed)
					list.Add(go);
			return list;
		}

		// Puts a tree built outside the scene (a clone, a loaded scene object) into it: its scripts wake now.
		internal static void AddToScene(GameObject root)
		{
			foreach (Transform t in root.transform.SelfAndDescendants())
			{
				if (!t.gameObject.m_isAsset)
					continue;
				t.gameObject.m_isAsset = false;
				s_objects.Add(t.gameObject);
			}
			if (root.activeInHierarchy)
				Activate(root);
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_destroyed && mb.m_awoken)
						yield return mb;
				}
			}
		}

		// Does the script get the per-frame messages (Update, OnGUI ...) at this point of the frame?
		static bool Running(MonoBehaviour mb)
		{
			return mb.m_enabled && mb.m_started && mb.gameObject.activeInHierarchy && !mb.m_destroyed;
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (Running(mb))
					Call(mb, message);
		}

		// OnGUI runs for the layout, for each input event of the frame, and for the repaint.
		static void SendGUI()
		{
			Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			List<Event> events = new List<Event>();
			// One Layout event opens the frame here; Unity sends a Layout event before each of the
			// other events.
			NewEvent(events, EventType.Layout, mouse);
			int button;
			if (Input.AnyButtonDown(out button))
				NewEvent(events, EventType.MouseDown, mouse).button = button;
			if (Input.AnyButtonUp(out button))
				NewEvent(events, EventType.MouseUp, mouse).button = button;
			foreach (KeyCode k in Input.KeysDown())
				NewEvent(events, EventType.KeyDown, mouse).keyCode = k;
			foreach (char ch in Input.inputString)
				NewEvent(events, EventType.KeyDown, mouse).character = ch;
			NewEvent(events, EventType.Repaint, mouse);
			foreach (Event e in events)
			{
				Event.current = e;
				GUI.BeginScript(null, e.type == EventType.Repaint);
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (!Running(mb))
						continue;
					// Each script's OnGUI starts from the identity matrix and white, as in Unity.
					GUI.matrix = Matrix4x4.identity;
					GUI.color = Color.white;
					GUI.BeginScript(mb, false);
					Call(mb, "OnGUI");
				}
			}
			GUI.BeginScript(null, false);
		}

		static Event NewEvent(List<Event> events, EventType type, Vector2 mouse)
		{
			Event e = new Event();
			events.Add(e);
			e.type = type;
			e.mousePosition = mouse;
			return e;
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.m_started || !mb.m_enabled || !mb.gameObject.activeInHierarchy || mb.m_destroyed)
					continue;
				mb.m_started = true;
				Call(mb, "Start");
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				foreach (Invocation inv in mb.m_invokes.ToArray())
				{
					if (inv.time > Time.time || mb.m_destroyed)
						continue;
					if (inv.repeat > 0f)
						inv.time += inv.repeat;
					else
						mb.m_invokes.Remove(inv);
					Call(mb, inv.method);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				foreach (Coroutine co in mb.m_coroutines.ToArray())
				{
					if (co.m_done || mb.m_destroyed || !co.Ready(endOfFrame))
						continue;
					try
					{
						co.MoveNext();
					}
					catch (Exception e)
					{
						co.m_done = true;
						Debug.LogException(e);
					}
				}
				mb.m_coroutines.RemoveAll(delegate(Coroutine co) { return co.m_done; });
			}
		}

		// Activation -----------------------------------------------------------------------
		// Are all objects from t up to top (both included) active themselves?
		static bool ActiveUpTo(Transform t, Transform top)
		{
			for (; t != null; t = t.parent)
			{
				if (!t.gameObject.m_activeSelf)
					return false;
				if (t == top)
					return true;
			}
			return true;
		}

		internal static void Activate(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants())
			{
				if (!t.gameObject.activeInHierarchy || t.gameObject.m_isAsset)
					continue;
				foreach (Component c in t.gameObject.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (c is Animation)
						((Animation)c).AutoPlay();
					else if (c is ParticleSystem)
						((ParticleSystem)c).AutoPlay();
					else if (c is AudioSource)
						((AudioSource)c).AutoPlay();
					if (mb == null || mb.m_destroyed)
						continue;
					if (!mb.m_awoken)
						Awaken(mb);
					else if (mb.m_enabled)
						Call(mb, "OnEnable");
				}
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants())
			{
				if (t.gameObject != go && !ActiveUpTo(t, go.transform))
					continue;
				foreach (Component c in t.gameObject.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || !mb.m_awoken || mb.m_destroyed)
						continue;
					mb.StopAllCoroutines();
					if (mb.m_enabled)
						Call(mb, "OnDisable");
				}
			}
		}

		internal static void Awaken(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_awoken)
				return;
			mb.m_awoken = true;
			Call(mb, "Awake");
			if (mb.m_enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
				Call(mb, "OnEnable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.m_awoken)
				return;
			Call(mb, mb.m_enabled ? "OnEnable" : "OnDisable");
		}

		// Destruction ----------------------------------------------------------------------
		internal static void ScheduleDestroy(Object obj, float t)
		{
			PendingDestroy p = new PendingDestroy();
			p.obj = obj;
			p.time = Time.time + t;
			s_destroys.Add(p);
		}

		static void RunDestroys()
		{
			foreach (PendingDestroy p in s_destroys.ToArray())
			{
				if (p.time > Time.time)
					continue;
				s_destroys.Remove(p);
				if (p.obj)
					p.obj.DestroyNow();
			}
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.m_destroyed)
				return;
			bool active = go.activeInHierarchy && !go.m_isAsset;
			List<Transform> tree = new List<Transform>(go.transform.SelfAndDescendants());
			if (active)
				Deactivate(go);
			foreach (Transform t in tree)
				foreach (Component c in t.gameObject.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_awoken && !mb.m_destroyed)
						Call(mb, "OnDestroy");
				}
			if (go.transform.parent != null)
				go.transform.parent.m_children.Remove(go.transform);
			go.transform.m_parent = null;
			foreach (Transform t in tree)
			{
				foreach (Component c in t.gameObject.m_components)
					c.m_destroyed = true;
				t.gameObject.m_destroyed = true;
				s_objects.Remove(t.gameObject);
			}
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.m_destroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			GameObject go = c.gameObject;
			if (mb != null && mb.m_awoken)
			{
				mb.StopAllCoroutines();
				if (mb.m_enabled && go.activeInHierarchy)
					Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
			}
			go.m_components.Remove(c);
			c.m_destroyed = true;
		}

		// Levels ---------------------------------------------------------------------------
		internal static void RequestLevel(string name, bool additive, AsyncOperation op)
		{
			s_levelToLoad = name;
			s_levelAdditive = additive;
			s_levelOp = op;
		}

		static void LoadPendingLevel()
		{
			string name = s_levelToLoad;
			AsyncOperation op = s_levelOp;
			s_levelToLoad = null;
			s_levelOp = null;
			if (!s_levelAdditive)
				foreach (GameObject go in SceneObjects())
					if (go.transform.parent == null && !go.m_dontDestroyOnLoad)
						DestroyGameObject(go);
			loadScene(name);
			if (op != null)
				op.Finish();
		}

		// Reflection -----------------------------------------------------------------------
		internal static Type FindType(string name)
		{
			Type found;
			if (s_types.TryGetValue(name, out found))
				return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t == null && a.GetName().Name == "UnityEngine")
					t = a.GetType("UnityEngine." + name, false);
				if (t != null)
				{
					found = t;
					if (typeof(Component).IsAssignableFrom(t))
						break;
				}
			}
			s_types[name] = found;
			return found;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType == typeof(bool) && m == null))
						m = mi;
				}
			}
			s_methods[key] = m;
			return m;
		}

		// Calls a script message; an exception is logged and the frame goes on, as in Unity.
		internal static void Call(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m == null)
				return;
			try
			{
				object[] a = m.GetParameters().Length == 0 ? null : (args.Length > 0 ? args : new object[] { null });
				object r = m.Invoke(mb, a);
				if (r is IEnumerator)
					mb.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}

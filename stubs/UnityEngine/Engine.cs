// Stand-in for the Unity engine's player loop: object registry, callbacks in the engine's order, simulated time,
// Destroy at the end of the frame, and the scene table. Engine is the stand-in's own control (not a Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// per-frame hook for stand-in components (Animator, AudioSource, ...): called after Update and coroutines
	internal interface IEngineTick { void EngineTick(float deltaTime); }

	public static class Time
	{
		internal static float s_Time, s_Unscaled, s_Delta, s_UnscaledDelta, s_FixedTime, s_TimeScale = 1f;
		internal static int s_FrameCount;
		internal static bool s_InFixed;

		/// <summary>
		/// Every frame lasts exactly Engine.FrameStep (1/30 s) times timeScale, unlike Unity, where
		/// frame times are measured from the real clock.
		/// </summary>
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
		public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
		public static float realtimeSinceStartup { get { return s_Unscaled; } }   // simulated, like the rest
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { if (value < 0f) Engine.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); else s_TimeScale = value; }
		}
	}

	public static class Engine
	{
		internal const float FrameStep = 1f / 30f;
		internal const float TimeEpsilon = 1e-4f;   // float sums of the step must not cost a frame

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Component> s_Ticks = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly HashSet<Object> s_Dying = new HashSet<Object>();
		static readonly List<string[]> s_Messages = new List<string[]>();   // from the device: object, method, text
		static Type[] s_Singletons = new Type[0];
		static List<MonoBehaviour> s_Deferred;     // while a scene or a clone is being built, Awake/OnEnable wait
		static string s_PendingScene; static AsyncOperation s_PendingOp;
		static bool s_InFrame;
		static float s_FixedAccumulator;
		internal static string s_ActiveScene = "";

		internal static IEnumerable<GameObject> AllGameObjects { get { return s_Objects.ToArray(); } }
		/// <summary>Application.Quit was called: the app ends, so the host stops running it.</summary>
		public static bool QuitRequested { get; internal set; }

		// ---- settings for the host and tests ----
		static string s_Persistent, s_Resources;
		public static string PersistentDataPath
		{
			get { if (s_Persistent == null) s_Persistent = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent"); Directory.CreateDirectory(s_Persistent); return s_Persistent; }
			set { s_Persistent = value; }
		}
		internal static string ResourcesPath { get { return s_Resources ?? (s_Resources = FindUp("Resources")); } }
		static string FindUp(string rel)
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, rel))) return Path.Combine(d.FullName, rel);
			return Path.Combine(Directory.GetCurrentDirectory(), rel);
		}

		// ---- scenes ----
		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		// the game's scene and setup singletons: a prefab cannot point into a scene, so no blank is made of one
		public static void RegisterSingletons(IEnumerable<Type> types) { s_Singletons = types.ToArray(); }
		internal static bool IsSingleton(Type type)
		{
			return type.Assembly != typeof(Object).Assembly && s_Singletons.Any(type.IsAssignableFrom);
		}
		public static void LoadScene(string name) { RequestLoad(name, null); }

		internal static bool RequestLoad(string name, AsyncOperation op)
		{
			if (name == null || !s_Scenes.ContainsKey(name))
			{
				LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			s_PendingScene = name; s_PendingOp = op;
			// Outside a frame the scene is built at once, before this call returns. Unity finishes
			// a LoadScene call only in the next frame, which this stub does only for calls made
			// while Frame runs.
			if (!s_InFrame) DoPendingLoad();
			return true;
		}

		static void DoPendingLoad()
		{
			string name = s_PendingScene; AsyncOperation op = s_PendingOp;
			if (name == null) return;
			s_PendingScene = null; s_PendingOp = null;
			foreach (GameObject go in s_Objects.ToArray())
				if (go.transform.m_Parent == null && !go.m_DontDestroyOnLoad && !go.m_Destroyed) DestroyNow(go);
			s_ActiveScene = name;
			BeginDefer();
			try { s_Scenes[name](); }
			catch (Exception e) { LogException(e); }
			finally { EndDefer(); }
			// The AsyncOperation passes straight from unfinished to done once the scene is built,
			// with no progress values in between, unlike Unity's async loads, which advance over
			// several frames.
			if (op != null) { op.m_Progress = 1f; op.m_IsDone = true; }
		}

		// ---- frame loop ----
		// one frame: Start, FixedUpdate (+physics), Update, coroutines, IEngineTick, LateUpdate, end-of-frame
		// coroutines, then the Destroy calls that are due and a scene load that was asked for. A Destroy asked for
		// between frames (a typed tap) belongs to the frame that handled the tap: it is done before this one starts.
		public static void Frame()
		{
			s_InFrame = true;
			try
			{
				DestroyDue();
				Time.s_FrameCount++;
				Time.s_UnscaledDelta = FrameStep;
				Time.s_Unscaled += FrameStep;
				Time.s_Delta = FrameStep * Time.timeScale;
				Time.s_Time += Time.s_Delta;

				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled && !mb.m_Destroyed) CallStart(mb);

				s_FixedAccumulator += Time.s_Delta;
				for (int n = 0; s_FixedAccumulator >= Time.fixedDeltaTime && n < 8; n++)
				{
					s_FixedAccumulator -= Time.fixedDeltaTime;
					Time.s_FixedTime += Time.fixedDeltaTime;
					Time.s_InFixed = true;
					try { CallAll("FixedUpdate"); }
					finally { Time.s_InFixed = false; }
				}
				if (s_FixedAccumulator > Time.fixedDeltaTime) s_FixedAccumulator = 0f;
				// Physics is stepped once per frame, after all the FixedUpdate calls, whereas
				// Unity simulates physics after each fixed step.
				try { PhysicsStandIn.Step(); } catch (Exception e) { LogException(e); }

				CallAll("Update");
				DeliverMessages();
				CoreCoroutines.Resume(CoreCoroutines.Phase.Update);
				foreach (Component c in s_Ticks.ToArray())
				{
					if (c.m_Destroyed || !c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) continue;
					try { ((IEngineTick)c).EngineTick(Time.s_Delta); } catch (Exception e) { LogException(e); }
				}
				CallAll("LateUpdate");
				CoreCoroutines.Resume(CoreCoroutines.Phase.EndOfFrame);

				DestroyDue();
			}
			finally { s_InFrame = false; }
			DoPendingLoad();
		}

		static void DestroyDue()
		{
			var due = s_DestroyQueue.Where(p => p.Value <= Time.s_Time + TimeEpsilon).ToList();
			s_DestroyQueue.RemoveAll(p => p.Value <= Time.s_Time + TimeEpsilon);
			foreach (var p in due) if (!p.Key.m_Destroyed) DestroyNow(p.Key);
		}

		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (go.transform.m_Parent == null && !go.m_Destroyed) DestroyNow(go);
			s_Objects.Clear(); s_Behaviours.Clear(); s_Ticks.Clear(); s_DestroyQueue.Clear();
			CoreCoroutines.Clear(); s_Messages.Clear();
			s_PendingScene = null; s_PendingOp = null; s_Deferred = null; s_ActiveScene = ""; QuitRequested = false;
			Time.s_Time = Time.s_Unscaled = Time.s_Delta = Time.s_UnscaledDelta = Time.s_FixedTime = 0f;
			Time.s_FrameCount = 0; Time.s_TimeScale = 1f; Time.fixedDeltaTime = 0.02f; s_FixedAccumulator = 0f;
		}

		static void CallStart(MonoBehaviour mb)
		{
			mb.m_Started = true;
			MethodInfo m = FindMethod(mb.GetType(), "Start", 0);
			if (m != null && Call(mb, m, null) is IEnumerator routine && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
				CoreCoroutines.Start(mb, routine);
		}

		static void CallAll(string callback)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
				MethodInfo m = FindMethod(mb.GetType(), callback, 0);
				if (m != null) Call(mb, m, null);
			}
		}

		// UnitySendMessage from the device's Java side: delivered in the player loop of the next frame
		internal static void SendLater(string objectName, string method, string message) { s_Messages.Add(new[] { objectName, method, message }); }
		static void DeliverMessages()
		{
			string[][] due = s_Messages.ToArray();
			s_Messages.Clear();
			foreach (string[] m in due)
			{
				GameObject go = GameObject.Find(m[0]);
				if (go == null) Debug.Log("SendMessage: object " + m[0] + " not found!");
				else go.SendMessage(m[1], m[2], SendMessageOptions.DontRequireReceiver);
			}
		}

		// ---- registry and lifecycle ----
		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static void Unregister(GameObject go) { s_Objects.Remove(go); }

		internal static void BeginDefer() { if (s_Deferred == null) s_Deferred = new List<MonoBehaviour>(); else s_Deferred.Add(null); }
		internal static void EndDefer()
		{
			int mark = s_Deferred.LastIndexOf(null);
			if (mark >= 0) { s_Deferred.RemoveAt(mark); return; }   // nested: the outermost one runs them
			List<MonoBehaviour> list = s_Deferred; s_Deferred = null;
			foreach (MonoBehaviour mb in list) if (mb != null && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) AwakeAndEnable(mb);
		}

		// a component has joined its GameObject (AddComponent or a clone)
		internal static void Attach(Component c)
		{
			Transform t = c.transform;
			if (t != null && t.root.gameObject.m_Asset) return;
			if (c is IEngineTick) s_Ticks.Add(c);
			if (!(c is MonoBehaviour mb)) return;
			s_Behaviours.Add(mb);
			if (!mb.gameObject.activeInHierarchy) return;
			if (s_Deferred != null) s_Deferred.Add(mb); else AwakeAndEnable(mb);
		}

		static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				CallByName(mb, "Awake");
				if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
			}
			if (mb.m_Enabled && !mb.m_OnEnableCalled) { mb.m_OnEnableCalled = true; CallByName(mb, "OnEnable"); }
		}
		static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_OnEnableCalled) return;
			mb.m_OnEnableCalled = false;
			CallByName(mb, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			if (!(b is MonoBehaviour mb) || !mb.m_Awoken) return;
			if (enabled) AwakeAndEnable(mb); else Disable(mb);
		}

		// go's activeInHierarchy has flipped: the same holds for every descendant whose activeSelf is true
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				if (!nowActive) { Disable(mb); CoreCoroutines.Stop(mb, r => true); }
				else if (s_Deferred != null && !mb.m_Awoken) s_Deferred.Add(mb);
				else AwakeAndEnable(mb);
			}
			foreach (Transform t in go.transform.m_Children.ToArray())
				if (t.gameObject.m_ActiveSelf && !t.m_Destroyed) ActiveChanged(t.gameObject, nowActive);
		}

		internal static void QueueDestroy(Object obj, float delay) { s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.s_Time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed || !s_Dying.Add(obj)) return;
			try
			{
				if (obj is GameObject go)
				{
					var all = go.Walk(true).ToList();
					foreach (GameObject g in all) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
					foreach (GameObject g in all) foreach (Component c in g.m_Components.ToArray()) Remove(c);
					go.transform.m_Parent?.m_Children.Remove(go.transform);
					go.transform.m_Parent = null;
					foreach (GameObject g in all) g.m_Destroyed = true;
					s_Objects.RemoveAll(g => g.m_Destroyed);
				}
				else if (obj is Component c)
				{
					if (c is MonoBehaviour mb) Disable(mb);
					Remove(c);
					c.gameObject.m_Components.Remove(c);
				}
				else obj.m_Destroyed = true;
			}
			finally { s_Dying.Remove(obj); }
		}
		static void Remove(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				CoreCoroutines.Stop(mb, r => true);
				if (mb.m_Awoken) CallByName(mb, "OnDestroy");
				s_Behaviours.Remove(mb);
			}
			if (c is IEngineTick) s_Ticks.Remove(c);
			c.m_Destroyed = true;
		}

		// ---- reflection ----
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		// an instance method of the type or a base type (private ones included) with the given parameter count
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc);
			return s_Methods[key] = found;
		}
		static void CallByName(MonoBehaviour mb, string name) { MethodInfo m = FindMethod(mb.GetType(), name, 0); if (m != null) Call(mb, m, null); }
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
		}

		// SendMessage: every MonoBehaviour on an active GameObject with the method; true if one had it
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
				if (m == null) continue;
				any = true;
				Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			return any;
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		// a type name as GetComponent(string) gets it: component classes and interfaces of any loaded assembly
		internal static Type FindType(string name)
		{
			if (s_Types.TryGetValue(name, out Type t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.Where(x => x.Name == name || x.FullName == name)
				.OrderBy(x => typeof(Component).IsAssignableFrom(x) ? 0 : x.IsInterface ? 1 : 2).FirstOrDefault();
			if (t != null && !typeof(Component).IsAssignableFrom(t) && !t.IsInterface) t = null;
			return s_Types[name] = t;
		}

		internal static void LogError(string message) { Debug.LogError(message); }
		internal static void LogException(Exception e) { Debug.LogException(e); }
	}
}

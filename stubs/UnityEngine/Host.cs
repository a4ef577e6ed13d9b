// Stands in for the Unity engine's player loop (Host is the stand-in's own frame runner for the
// example and the tests), plus Time, Input, Application, QualitySettings and Debug: no rendering,
// audio output or real physics here, those are the host's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public static float FrameTime { get; set; } = 1f / 30f;
		public static bool QuitRequested { get; set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
		internal static double time;

		/// <summary>
		/// Each call advances Time by the fixed FrameTime rather than a measured frame length, and
		/// the loop sends no FixedUpdate or OnGUI, unlike Unity's player loop.
		/// </summary>
		public static void Frame()
		{
			Time.unscaledDeltaTime = FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			time += Time.deltaTime;
			Time.time = (float)time;
			Time.frameCount++;
			Input.BeginFrame();
			for (int i = 0; i < behaviours.Count; i++)
			{
				var b = behaviours[i];
				if (!b.started && b.awoken && b.isActiveAndEnabled)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (var b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled) Send(b, "Update");
			RunCoroutines();
			foreach (var b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
			Triggers.Check();
			ProcessDestroys();
			Input.EndFrame();
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		public static void Reset()
		{
			foreach (var go in objects) go.destroyed = true;
			foreach (var c in components) c.destroyed = true;
			foreach (var co in coroutines) co.done = true;
			objects.Clear();
			components.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroys.Clear();
			Input.Reset();
			time = 0;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			QuitRequested = false;
			SceneManager.Reset();
			Resources.Reset();
			Triggers.Reset();
			Debug.Messages.Clear();
		}

		internal static void AddRecord(Component c)
		{
			components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
		}

		// Messages, found by name on the type or its bases (any visibility), as Unity finds them.
		internal static void Send(Component target, string message, params object[] args)
		{
			if (!(target is MonoBehaviour mb)) return;
			var key = (target.GetType(), message, args.Length);
			if (!messages.TryGetValue(key, out var m)) messages[key] = m = FindMessage(key.Item1, message, args.Length);
			if (m == null) return;
			try
			{
				var r = m.Invoke(target, args.Length == 0 ? null : args);
				if (r is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (Exception e)
			{
				Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
		}

		static MethodInfo FindMessage(Type type, string name, int argc)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) return m;
			return null;
		}

		// An exception in a message or coroutine is logged and the frame goes on, as in Unity.
		internal static void Report(Exception e)
		{
			Debug.Messages.Add("Exception: " + e);
			Console.Error.WriteLine(e);
		}

		internal static void Awaken(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake");
			}
			if (c is Behaviour b && b.enabledFlag && !b.enabledSent && !c.destroyed && c.go.activeInHierarchy)
			{
				b.enabledSent = true;
				Send(c, "OnEnable");
			}
		}

		internal static void Activate(GameObject go)
		{
			foreach (var c in go.comps.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) return;
				if (!c.destroyed) Awaken(c);
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.go.activeFlag && child.parentT == go.transform && go.activeInHierarchy) Activate(child.go);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.comps.ToArray())
			{
				if (c is Behaviour b && b.enabledSent)
				{
					b.enabledSent = false;
					b.OnEngineDisable();
					Send(c, "OnDisable");
				}
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.go.activeFlag) Deactivate(child.go);
		}

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
			if (owner.destroyed || !owner.go.inScene || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			if (co.done) return;
			if (!more)
			{
				co.done = true;
				foreach (var p in coroutines.ToArray())
					if (!p.done && ReferenceEquals(p.current, co) && !p.owner.destroyed && p.owner.go.activeInHierarchy) Step(p);
				return;
			}
			co.current = co.routine.Current;
			co.frame = Time.frameCount;
			co.at = time;
			if (co.current is IEnumerator nested) co.current = StartCoroutine(co.owner, nested);
		}

		static bool Ready(Coroutine co)
		{
			if (Time.frameCount <= co.frame) return false;
			switch (co.current)
			{
				case WaitForSeconds w: return time - co.at >= w.seconds - 1e-5;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void RunCoroutines()
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) co.done = true;
				else if (Ready(co)) Step(co);
			}
		}

		// Destruction
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj == null) return;
			destroys.Add(new KeyValuePair<Object, double>(obj, time + t));
		}

		static void ProcessDestroys()
		{
			while (true)
			{
				int i = destroys.FindIndex(d => d.Value <= time + 1e-9);
				if (i < 0) return;
				var obj = destroys[i].Key;
				destroys.RemoveAt(i);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				if (!go.inScene)
				{
					Debug.LogError("Destroying assets is not permitted to avoid data loss.");
					return;
				}
				if (go.activeInHierarchy) Deactivate(go);
				var all = new List<GameObject>();
				CollectTree(go, all);
				foreach (var g in all)
					foreach (var c in g.comps.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
				foreach (var g in all)
				{
					foreach (var c in g.comps)
					{
						if (c is MonoBehaviour mb) mb.StopAllCoroutines();
						c.destroyed = true;
					}
					g.destroyed = true;
				}
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
			else if (obj is Component c)
			{
				if (!c.go.inScene)
				{
					Debug.LogError("Destroying assets is not permitted to avoid data loss.");
					return;
				}
				if (c is Behaviour b && b.enabledSent)
				{
					b.enabledSent = false;
					b.OnEngineDisable();
					Send(c, "OnDisable");
				}
				if (c is MonoBehaviour mb)
				{
					if (mb.awoken) Send(mb, "OnDestroy");
					mb.StopAllCoroutines();
				}
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var child in go.transform.children) CollectTree(child.go, all);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public enum KeyCode
	{
		Escape = 27,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> current = new HashSet<KeyCode>();

		// Host API: the key is down, held and released during the next frame only.
		public static void Press(KeyCode key) { pending.Add(key); }

		public static bool GetKeyDown(KeyCode key) { return current.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return current.Contains(key); }

		internal static void BeginFrame()
		{
			current.Clear();
			current.UnionWith(pending);
			pending.Clear();
		}
		internal static void EndFrame() { current.Clear(); }
		internal static void Reset()
		{
			current.Clear();
			pending.Clear();
		}
	}

	public static class Application
	{
		/// <summary>
		/// Always true here, while Unity gives false in the Editor outside Play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Stored only: neither setting changes how often the host calls Frame, unlike Unity, where
		/// targetFrameRate limits the frame rate.
		/// </summary>
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// This only sends OnApplicationQuit and sets QuitRequested, and frames keep running until
		/// the host stops calling Frame, while Unity's player exits.
		/// </summary>
		public static void Quit()
		{
			if (Host.QuitRequested) return;
			foreach (var b in Host.behaviours.ToArray())
				if (!b.destroyed && b.awoken && b.go.activeInHierarchy) Host.Send(b, "OnApplicationQuit");
			Host.QuitRequested = true;
		}
	}

	public static class QualitySettings
	{
		static int level;
		/// <summary>
		/// Only the index is kept and applyExpensiveChanges is ignored, so no quality settings
		/// change, unlike Unity.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public static class Debug
	{
		public static readonly List<string> Messages = new List<string>();

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }

		/// <summary>
		/// Messages go only into the Messages list and not to a console or log file as in Unity,
		/// though exceptions passed to Host.Report also reach standard error.
		/// </summary>
		static void Write(string text)
		{
			Messages.Add(text);
		}
	}
}

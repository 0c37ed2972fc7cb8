// Stand-in for the Unity engine's player loop: messages, object lifecycle, frames, scene loading, time, input, screen, application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal interface ITicker { void Tick(float dt); }

	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Component> tickers = new List<Component>();
		internal static List<Collider2D> colliders = new List<Collider2D>();
		internal static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static bool buildingAsset;
		static int batchDepth;
		static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		internal static float fixedAccumulator;

		internal static void Register(Component c)
		{
			if (c is Collider2D col) { colliders.Add(col); }
			if (c is Rigidbody2D body) { bodies.Add(body); }
			if (c is ITicker) { tickers.Add(c); }
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
				if (c.gameObject.activeInHierarchy) { Awake(b); }
			}
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed) { return; }
			if (batchDepth > 0) { if (!pendingAwake.Contains(b)) { pendingAwake.Add(b); } return; }
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static void AwakeTree(GameObject go)
		{
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>()) { Awake(b); }
		}

		/// <summary>Runs build with Awake held back until the whole of what it creates exists.</summary>
		internal static T Batch<T>(Func<T> build)
		{
			batchDepth++;
			T result;
			try { result = build(); }
			finally { batchDepth--; }
			if (batchDepth == 0)
			{
				while (pendingAwake.Count > 0)
				{
					MonoBehaviour[] todo = pendingAwake.ToArray();
					pendingAwake.Clear();
					foreach (MonoBehaviour b in todo) { if (b.gameObject.activeInHierarchy) { Awake(b); } }
				}
			}
			return result;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) { return t; }
			}
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
				.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}

		/// <summary>Finds a message on the most derived class that declares one of that name.</summary>
		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			if (methodCache.TryGetValue(key, out MethodInfo cached)) { return cached; }
			MethodInfo found = null;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
			}
			methodCache[key] = found;
			return found;
		}

		internal static void Call(object target, string name, params object[] args)
		{
			args = args ?? new object[0];
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if (m == null) { return; }
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException ?? e;
				Console.WriteLine("Exception in " + target.GetType().Name + "." + name + ": " + inner.GetType().Name + ": " + inner.Message
					+ Environment.NewLine + string.Join(Environment.NewLine, (inner.StackTrace ?? "").Split('\n').Take(4)));
			}
		}

		static bool Live(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.TakeTouch();
			bool more = true;
			while (more)
			{
				more = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (b.awoken && !b.started && Live(b)) { b.started = true; more = true; Call(b, "Start"); }
				}
			}
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				foreach (MonoBehaviour b in behaviours.ToArray()) { if (b.started && Live(b)) { Call(b, "FixedUpdate"); } }
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Input.SendMouseMessages();
			// Unlike Unity, which sends LateUpdate after Update, this stub sends no LateUpdate
			// message in a frame.
			foreach (MonoBehaviour b in behaviours.ToArray()) { if (b.started && Live(b)) { Call(b, "Update"); } }
			foreach (Component c in tickers.ToArray())
			{
				if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour bh) || bh.enabled)) { ((ITicker)c).Tick(Time.deltaTime); }
			}
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			var due = pendingDestroy.Where(p => p.Value <= Time.time).ToList();
			pendingDestroy.RemoveAll(due.Contains);
			foreach (var p in due) { DestroyNow(p.Key); }
			AsyncOperation op = loads.FirstOrDefault(l => l.allowSceneActivation);
			if (op != null)
			{
				loads.Remove(op);
				ActivateScene(op.sceneName);
				op.isDone = true;
			}
		}

		internal static void ActivateScene(string name)
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToArray()) { DestroyNow(go); }
			Application.loadedLevelName = name;
			Batch(() => { scenes[name](); return 0; });
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) { return; }
			if (obj is GameObject go)
			{
				Transform t = go.transform;
				foreach (Transform child in t.children.ToArray()) { DestroyNow(child.gameObject); }
				foreach (Component c in go.components.Skip(1).ToArray()) { DestroyComponent(c); }
				go.destroyed = t.destroyed = true;
				if (t.parent != null) { t.parent.children.Remove(t); }
				objects.Remove(go);
			}
			else if (obj is Component c) { DestroyComponent(c); }
			else { obj.destroyed = true; }
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) { return; }
			if (c is MonoBehaviour b && b.awoken) { Call(b, "OnDestroy"); }
			c.destroyed = true;
			c.gameObject.components.Remove(c);
			if (c is MonoBehaviour mb) { behaviours.Remove(mb); }
			if (c is Collider2D col) { colliders.Remove(col); }
			if (c is Rigidbody2D body) { bodies.Remove(body); }
			tickers.Remove(c);
		}

		internal static void Broadcast(string name, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) { if (b.awoken && !b.destroyed) { Call(b, name, args); } }
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray()) { DestroyNow(go); }
			objects.Clear(); behaviours.Clear(); tickers.Clear(); colliders.Clear(); bodies.Clear();
			pendingDestroy.Clear(); loads.Clear(); scenes.Clear(); pendingAwake.Clear();
			batchDepth = 0; fixedAccumulator = 0; buildingAsset = false;
			Time.Reset(); Input.Reset(); Physics2D.Reset(); Resources.Reset();
			Application.Reset();
		}
	}

	/// <summary>The host's controls: setting the stand-in up and driving it (the launcher and the tests use it).</summary>
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;

		public static void Setup(int width, int height, RuntimePlatform platform, string resourcesFolder, string prefsFile)
		{
			Engine.Reset();
			Screen.width = width;
			Screen.height = height;
			Application.platform = platform;
			Resources.folder = resourcesFolder;
			PlayerPrefs.Open(prefsFile);
		}

		public static void RegisterScene(string name, Action builder) { Engine.scenes[name] = builder; }
		public static void LoadScene(string name) { Engine.ActivateScene(name); }
		public static void Frame(float dt = FrameTime) { Engine.Frame(dt); }
		public static void FingerDown(float x, float y) { Input.hostDown = true; Input.hostPosition = new Vector2(x, y); }
		public static void FingerMove(float x, float y) { Input.hostPosition = new Vector2(x, y); }
		public static void FingerUp() { Input.hostDown = false; }
		public static void Suspend() { Engine.Broadcast("OnApplicationPause", true); }
		public static void ResumeApp() { Engine.Broadcast("OnApplicationPause", false); }
		public static void Quit() { PlayerPrefs.Save(); }
		public static void Reset() { Engine.Reset(); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			// In this stub realtimeSinceStartup is only the sum of the frame lengths given to
			// Frame, unscaled, rather than wall-clock time as in Unity.
			realtimeSinceStartup += dt;
			frameCount++;
		}
		internal static void Reset() { deltaTime = time = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1f; }
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; }
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get; internal set; }
		/// <summary>The last address OpenURL was given.</summary>
		public static string lastOpenedURL { get; private set; }
		/// <summary>
		/// This stub only records and prints the address; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedURL = url; Console.WriteLine("OpenURL " + url); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation { sceneName = name };
			Engine.loads.Add(op);
			return op;
		}
		internal static void Reset() { loadedLevelName = null; lastOpenedURL = null; targetFrameRate = -1; }
	}

	public sealed class WaitForEndOfFrame { }

	public class AsyncOperation
	{
		internal string sceneName;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0.9f; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// This stub writes errors to standard output just like Log, whereas Unity logs them as
		/// errors.
		/// </summary>
		public static void LogError(object message) { Console.WriteLine(message); }
		/// <summary>
		/// The context object is ignored in this stub; Unity uses it to link the message to that
		/// object.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}
}

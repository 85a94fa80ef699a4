// Stand-in for the Unity engine (not Unity): the player loop that the host drives, coroutines, time, scene loading and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.VR;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameTime = 0.02f;
		public static TextWriter output = Console.Out;
		public static string sceneName;
		public static bool quit;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static bool loading;
		internal static int frame;
		static string pendingScene;
		static float fixedTime;

		public static void Print(string text) { output.WriteLine("[" + Time.time.ToString("0.00") + "] " + text); }

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Drops every object and all engine state, as a fresh start of the app.</summary>
		public static void Reset()
		{
			foreach (GameObject o in objects.ToList()) if (!o.destroyed) DestroyNow(o);
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); scenes.Clear();
			PlayerPrefs.values.Clear();
			Time.time = 0; Time.timeScale = 1; frame = 0; fixedTime = 0;
			pendingScene = null; sceneName = null; quit = false;
			VRSettings.enabled = false;
			InputTracking.head = InputTracking.center = Quaternion.identity;
			Input.Clear();
			AudioListener.pause = false; AudioListener.volume = 1;
			RenderSettings.fog = true;
			Random.InitState(Environment.TickCount);
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		/// <summary>Unloads the current scene (objects kept with DontDestroyOnLoad stay) and builds the named one.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject o in objects.Where(o => !Root(o).keepOnLoad).ToList())
				DestroyNow(o);
			sceneName = name;
			int first = objects.Count;
			loading = true;
			try { scenes[name](); }
			finally { loading = false; }
			Print("scene loaded: " + name);
			foreach (GameObject o in objects.Skip(first).ToList())
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
					if (o.activeInHierarchy && !b.awoken) Activate(b);
		}

		/// <summary>One frame: physics and fixed-update waits, Start and Update, coroutines, LateUpdate, end of frame.</summary>
		public static void Step()
		{
			frame++;
			// Every frame lasts exactly 0.02 s scaled by timeScale in this stub, while Unity
			// measures the real frame time.
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			if (VRSettings.enabled && Camera.main)
				Camera.main.transform.localRotation = Quaternion.Inverse(InputTracking.center) * InputTracking.head;
			fixedTime += Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime - 0.0001f)
			{
				fixedTime -= Time.fixedDeltaTime;
				foreach (Rigidbody body in Components<Rigidbody>()) body.Simulate();
				Resume(c => c.wait is WaitForFixedUpdate && c.lastFrame < frame);
			}
			List<MonoBehaviour> behaviours = Live<MonoBehaviour>();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
			{
				b.started = true;
				if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
			}
			foreach (MonoBehaviour b in behaviours) if (b.started && IsLive(b)) Send(b, "Update");
			Resume(c => c.lastFrame < frame && c.Ready());
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) if (b.started) Send(b, "LateUpdate");
			Resume(c => c.wait is WaitForEndOfFrame);
			foreach (GameObject o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			Input.EndFrame();
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		static bool IsLive(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		/// <summary>The components of type T on active objects, in creation order.</summary>
		internal static List<T> Components<T>() where T : Component
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();
		}

		internal static List<T> Live<T>() where T : Behaviour { return Components<T>().Where(b => b.enabled).ToList(); }

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && ready(c)) c.Step();
			coroutines.RemoveAll(c => c.done);
		}

		static GameObject Root(GameObject o)
		{
			Transform t = o.transform;
			while (t.parent != null) t = t.parent;
			return t.gameObject;
		}

		static void DestroyNow(GameObject go)
		{
			foreach (Transform t in go.transform.Subtree().ToList())
			{
				if (t.gameObject.destroyed) continue;
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					Deactivate(b, true);
				t.gameObject.destroyed = true;
				objects.Remove(t.gameObject);
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		internal static void Activate(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void Deactivate(MonoBehaviour b, bool destroy = false)
		{
			if (b.awoken && b.enabled && (b.gameObject.activeInHierarchy || !destroy)) Send(b, "OnDisable");
			foreach (Coroutine c in coroutines.Where(c => c.owner == b)) c.done = true;
			if (destroy && b.awoken) Send(b, "OnDestroy");
			if (destroy) b.destroyed = true;
		}

		internal static object Send(MonoBehaviour b, string message, object argument = null)
		{
			MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return null;
			try { return method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument }); }
			catch (TargetInvocationException e) { Print("Exception in " + b.GetType().Name + "." + message + ": " + e.InnerException); return null; }
		}
	}

	public class YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object wait;
		internal float until;
		internal bool done;
		internal int lastFrame;

		internal bool Ready()
		{
			if (wait is WaitForSeconds) return Time.time >= until - 0.0001f;
			if (wait is WaitUntil w) return w.predicate();
			if (wait is Coroutine c) return c.done;
			return !(wait is WaitForFixedUpdate || wait is WaitForEndOfFrame);
		}

		internal void Step()
		{
			lastFrame = Engine.frame;
			try
			{
				while (true)
				{
					if (done || !routine.MoveNext()) { done = true; return; }
					wait = routine.Current;
					if (wait is WaitForSeconds s) until = Time.time + s.seconds;
					if (!(wait is Coroutine c && c.done)) return;
				}
			}
			catch (Exception e)
			{
				done = true;
				Engine.Print("Exception in coroutine of " + owner.GetType().Name + ": " + e);
			}
		}
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForFixedUpdate : YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }

	public class WaitUntil
	{
		internal Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
		/// <summary>
		/// Read-only and equal to the frame time here, so at timeScale 1 each Step runs one physics
		/// step. In Unity fixedDeltaTime is settable and separate from the frame time.
		/// </summary>
		public static float fixedDeltaTime { get { return Engine.frameTime; } }
	}

	public static class Application
	{
		public static string identifier = "com.company.game";
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		/// <summary>
		/// Same as LoadLevel here: it returns nothing and the scene is built at the end of the
		/// frame. Unity's LoadLevelAsync returns an AsyncOperation and loads in the background.
		/// </summary>
		public static void LoadLevelAsync(string name) { Engine.RequestScene(name); }
		public static void OpenURL(string url) { Engine.Print("URL opened: " + url); }
		/// <summary>
		/// Only sets Engine.quit, which ends Host.Main's loop, while Unity closes the player.
		/// </summary>
		public static void Quit() { Engine.Print("quit"); Engine.quit = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Only integers are kept, in memory and sorted by key.
		/// </summary>
		internal static readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		/// <summary>
		/// Does nothing here, because the values live in memory and Engine.Reset empties them;
		/// Unity writes PlayerPrefs to disk.
		/// </summary>
		public static void Save() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string name) { Engine.RequestScene(name); }
	}
}

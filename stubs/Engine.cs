// Stand-in for the Unity engine's player loop, scenes, time, input, resources, PlayerPrefs and logs.
// Written for this project from the game's calls; the example program drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Engine
	{
		internal static bool building;
		static List<GameObject> objects = new List<GameObject>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
		static List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
		static List<Action> later = new List<Action>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Tuple<string, bool>> pendingLoads = new List<Tuple<string, bool>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static int fixedSteps;
		static double fixedAccum;

		public static List<string> Reports = new List<string>();
		public static List<string> Errors = new List<string>();
		public static bool quit;
		public static bool echo = true;
		public static string sceneName = "";
		public static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tennis-game");

		public static void Report(string line)
		{
			if (echo) Console.WriteLine(line);
			Reports.Add(line);
		}
		public static void Later(Action action) { later.Add(action); }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		// What Resources.Load finds under a path: a prefab or another asset.
		public static T RegisterAsset<T>(string path, T asset) where T : Object
		{
			if (asset is GameObject prefab) Asset(prefab);
			assets[path] = asset;
			return asset;
		}

		// Takes an object out of the scene: a prefab, which only its clones bring in.
		public static GameObject Asset(GameObject prefab)
		{
			prefab.transform.SetParent(null, false);
			foreach (GameObject g in prefab.Tree()) g.isAsset = true;
			return prefab;
		}

		// Forgets every object, timer, log and setting: a fresh start of the program.
		public static void Reset()
		{
			foreach (GameObject g in objects)
				if (!g.isAsset) g.destroyed = true;
			objects.Clear();
			assets.Clear();
			placeholders.Clear();
			invokes.Clear();
			later.Clear();
			coroutines.Clear();
			pendingLoads.Clear();
			keysUp.Clear();
			Reports.Clear();
			Errors.Clear();
			quit = false;
			sceneName = "";
			fixedAccum = 0;
			fixedSteps = 0;
			Time.Reset();
			PlayerPrefs.Reload();
			Input.Reset();
			AudioListener.volume = 1f;
		}

		// Sends a message to every script in the scene, as Unity does with OnApplicationPause.
		public static void Broadcast(string method, object arg)
		{
			foreach (MonoBehaviour mb in Running()) Call(mb, method, arg);
		}

		public static void LoadScene(string name)
		{
			pendingLoads.Add(Tuple.Create(name, false));
			ProcessLoads();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * 60);
			for (int i = 0; i < frames && !quit; i++) Frame();
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (int i = 0; i < maxSeconds * 60 && !quit; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		public static void Frame()
		{
			Time.frameCount++;
			// Each frame advances exactly one sixtieth of a second, whatever real time passes, so
			// results depend only on how many frames run; Unity measures the real time each frame
			// takes.
			Time.unscaledDeltaTime = 1f / 60f;
			Time.unscaledTime += Time.unscaledDeltaTime;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (Action a in later.ToArray())
			{
				later.Remove(a);
				Guard(a);
			}

			StartNew();
			fixedAccum += Time.deltaTime;
			while (fixedAccum >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccum -= Time.fixedDeltaTime;
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Running()) Call(mb, "FixedUpdate");
				Guard(() => Physics.Step(Time.fixedDeltaTime));
				fixedSteps++;
				ResumeCoroutines(true);
				Time.deltaTime = dt;
			}
			// Unity follows Update with LateUpdate on each script; nothing here calls LateUpdate,
			// so such methods never run.
			foreach (MonoBehaviour mb in Running()) Call(mb, "Update");
			ResumeCoroutines(false);
			foreach (Tuple<MonoBehaviour, string, double> inv in invokes.ToArray())
			{
				// An invoke cancelled by an earlier one this frame is gone from the list.
				if (inv.Item3 > Time.time + 1e-6 || !invokes.Remove(inv)) continue;
				if (inv.Item1) Call(inv.Item1, inv.Item2);
			}
			foreach (GameObject g in SceneObjects())
				if (g.activeInHierarchy)
					foreach (ITicking t in g.GetComponents<ITicking>()) Guard(t.Tick);
			keysUp.Clear();
			objects.RemoveAll(o => o.destroyed);
			ProcessLoads();
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { LogException(e); }
		}

		static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string line = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			Errors.Add(line);
			Debug.LogError(line);
		}

		static void StartNew()
		{
			foreach (MonoBehaviour mb in Running())
			{
				if (mb.started || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Call(mb, "Start");
			}
		}

		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> running = new List<MonoBehaviour>();
			foreach (GameObject g in SceneObjects())
				if (g.activeInHierarchy)
					foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
						if (m.enabled && m.awake && !m.destroyed) running.Add(m);
			return running;
		}

		static void ProcessLoads()
		{
			while (pendingLoads.Count > 0)
			{
				var load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				if (!scenes.ContainsKey(load.Item1)) { Debug.LogError("Scene '" + load.Item1 + "' couldn't be loaded"); continue; }
				if (!load.Item2)
				{
					foreach (GameObject g in SceneObjects().Where(o => o.transform.parent == null && !o.dontDestroy).ToArray()) g.DestroyTree();
					objects.RemoveAll(o => o.destroyed);
					sceneName = load.Item1;
				}
				int first = objects.Count;
				building = true;
				try { scenes[load.Item1](); }
				finally { building = false; }
				Activate(objects.Skip(first).Where(g => !g.isAsset && g.activeInHierarchy).ToList());
			}
		}

		internal static void Register(GameObject g) { objects.Add(g); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isAsset && !g.destroyed).ToArray(); }
		internal static void Load(string name, bool additive) { pendingLoads.Add(Tuple.Create(name, additive)); }

		internal static void Activate(IEnumerable<GameObject> gameObjects, Component only = null)
		{
			foreach (GameObject g in gameObjects.ToArray())
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
				{
					if ((only != null && mb != only) || !g.activeInHierarchy || mb.destroyed) continue;
					if (!mb.awake) { mb.awake = true; Call(mb, "Awake"); }
					if (mb.enabled && g.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable");
				}
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + "/" + args;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.Ordinal) && m.GetParameters().Length == args);
			methods[key] = found;
			return found;
		}

		// Calls a script's method by name, private ones too, as Unity's messages do.
		internal static bool Call(MonoBehaviour mb, string method, object arg = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), method, arg == null ? 0 : 1) ?? FindMethod(mb.GetType(), method, arg == null ? 1 : 0);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
			try
			{
				m.Invoke(mb, args);
			}
			catch (Exception e) { LogException(e); }
			return true;
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time) { invokes.Add(Tuple.Create(mb, method, (double)Time.time + time)); }
		internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.Item1 == (object)mb && (method == null || i.Item2 == method)); }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine c = new Coroutine { owner = owner, method = method, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && (method == null || c.method == method))) c.done = true;
		}

		static void Step(Coroutine c)
		{
			c.wait = null;
			c.waitUntil = Time.frameCount;
			try
			{
				c.done = !c.routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				c.done = true;
			}
			if (c.done) return;
			c.wait = c.routine.Current;
			if (c.wait is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
			else if (c.wait is WaitForFixedUpdate) c.waitUntil = fixedSteps;
		}

		static void ResumeCoroutines(bool fixedStep)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
				object w = c.wait;
				bool ready;
				if (w is WaitForFixedUpdate) ready = fixedStep && fixedSteps > c.waitUntil;
				else if (fixedStep) ready = false;
				else if (w is WaitForSeconds) ready = Time.time + 1e-6 >= c.waitUntil;
				else if (w is AsyncOperation op) ready = op.isDone;
				else ready = Time.frameCount > c.waitUntil;
				if (ready) Step(c);
				if (c.done) coroutines.Remove(c);
			}
		}

		internal static Object Placeholder(string path, Type type)
		{
			// A path with no registered asset of the asked type still gives an object, made once
			// per type and path, named after the file and reused by later loads; Unity's
			// Resources.Load gives null there. A load with no type asks for Object and gets a
			// Texture.
			if (assets.TryGetValue(path, out Object asset) && type.IsInstanceOfType(asset)) return asset;
			if (type == typeof(Object)) type = typeof(Texture);
			string key = type.Name + ":" + path;
			if (!placeholders.TryGetValue(key, out Object o))
			{
				if (type == typeof(GameObject)) o = Asset(new GameObject(Path.GetFileName(path)));
				else { o = (Object)Activator.CreateInstance(type, true); o.name = Path.GetFileName(path); }
				placeholders[key] = o;
			}
			return o;
		}
	}

	internal interface ITicking { void Tick(); }

	public static class Time
	{
		public static float time, deltaTime, unscaledTime, unscaledDeltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount;
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1f; frameCount = 0; }
	}

	public delegate void LogCallback(string condition, string stackTrace, LogType type);

	public static class Application
	{
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// Creates the folder on each read; the path is whatever Engine.dataPath holds, not one
		/// Unity derives from the platform and product settings.
		/// </summary>
		public static string persistentDataPath { get { Directory.CreateDirectory(Engine.dataPath); return Engine.dataPath; } }
		public static string loadedLevelName { get { return Engine.sceneName; } }
		public static void LoadLevel(string name) { Engine.Load(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.Load(name, true); }
		/// <summary>
		/// Only prints the address; nothing is opened, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Engine.Report("Open URL: " + url); }
		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.Report("Application quit");
			Engine.quit = true;
		}
		internal static void Log(string message, string stack, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(message, stack, type);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			if (Engine.echo) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Log(text, "", type);
		}
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.Placeholder(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Engine.Placeholder(path, typeof(T)); }
	}

	// PlayerPrefs kept as JSON in a file under Application.persistentDataPath.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return values;
			}
		}
		internal static void Reload() { values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : ""; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool mouseDown;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
		/// <summary>
		/// Only button 0 can be down, and only while SetFinger holds a position; any other button
		/// is always up, while Unity reports buttons 1 and 2 as well.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
		public static void Press(KeyCode key) { Engine.keysUp.Add(key); }
		// Where the example's finger is: null when it is lifted.
		public static void SetFinger(Vector2? position)
		{
			mouseDown = position.HasValue;
			if (position.HasValue) mousePosition = position.Value;
			touches = position.HasValue ? new[] { new Touch { position = position.Value } } : new Touch[0];
		}
		internal static void Reset() { SetFinger(null); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 720 by 1280 screen unless the example sets other values; Unity reports the real
		/// display or window size.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Handheld unless set; Unity reports the device the game runs on.
		/// </summary>
		public static DeviceType deviceType = DeviceType.Handheld;
	}

	public enum KeyCode { Escape }
	public enum DeviceType { Handheld, Desktop }
	public enum LogType { Error, Log }
	public enum WrapMode { Once, Loop }
	public enum AnimatorUpdateMode { UnscaledTime }

	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}

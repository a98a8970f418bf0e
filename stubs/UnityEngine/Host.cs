// Plain stand-in for the Unity engine (not Unity's code): the part the host program drives. It
// loads scenes through builders registered by name, runs frames and fixed steps, delivers the
// input set for a frame, and runs Invoke and coroutine timers on the same clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {

	public static class Host {
		internal class PendingInvoke {
			public MonoBehaviour target;
			public string method;
			public float at;
			public long order;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static long invokeOrder;
		internal static bool loading;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLevel;
		static List<KeyValuePair<GameObject, KeyValuePair<string, object>>> messages = new List<KeyValuePair<GameObject, KeyValuePair<string, object>>>();
		static List<GameObject> clicks = new List<GameObject>();
		static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		static bool nextMouse;

		// What the host program shows the user; the engine itself draws nothing.
		public static Action<Text> TextChanged;
		public static Action<Button, string> ButtonEvent;
		public static Action<string> LevelLoaded;
		public static bool quitRequested;

		public static void RegisterScene(string name, Action build) {
			scenes[name] = build;
		}

		// Starts over with no objects, no timers and the clock at zero: every test starts from it.
		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) go.DestroyNow();
			objects.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			coroutines.Clear();
			messages.Clear();
			clicks.Clear();
			nextKeys.Clear();
			nextMouse = false;
			pendingLevel = null;
			quitRequested = false;
			Time.time = 0f;
			Input.Clear();
			Physics.Clear();
			EventSystem.current = null;
		}

		public static void LoadLevel(string name) {
			foreach (GameObject go in objects.ToArray()) {
				if (!go.keepOnLoad && go.transform.parent == null) go.DestroyNow();
			}
			int first = objects.Count;
			loading = true;
			try {
				scenes[name]();
			} finally {
				loading = false;
			}
			Application.loadedLevelName = name;
			foreach (GameObject go in objects.ToArray()) {
				if (objects.IndexOf(go) >= first && go.activeInHierarchy) AwakeTree(go);
			}
			foreach (GameObject go in objects.ToArray()) {
				if (go.activeInHierarchy) go.SendMessage("OnLevelWasLoaded", Application.loadedLevel);
			}
			if (LevelLoaded != null) LevelLoaded(name);
		}

		internal static void RequestLevel(string name) {
			pendingLevel = name;
		}

		public static void PressKey(KeyCode key) {
			nextKeys.Add(key);
		}

		// A touch on no UI element: mouse button 0 down for one frame.
		public static void Touch() {
			nextMouse = true;
		}

		// A touch on a UI object: the button goes down and the pointer click reaches its handlers.
		public static void Touch(GameObject target) {
			nextMouse = true;
			clicks.Add(target);
		}

		public static void SendMessage(GameObject target, string methodName, object value) {
			messages.Add(new KeyValuePair<GameObject, KeyValuePair<string, object>>(target, new KeyValuePair<string, object>(methodName, value)));
		}

		// One frame of Time.deltaTime with one fixed step.
		public static void Frame() {
			Time.time += Time.deltaTime;
			Input.NewFrame(nextKeys, nextMouse);
			nextKeys.Clear();
			nextMouse = false;
			TouchInputModule module = EventSystem.current ? EventSystem.current.GetComponent<TouchInputModule>() : null;
			bool touchActive = !module || module.active;

			foreach (var m in messages.ToArray()) {
				if (m.Key) m.Key.SendMessage(m.Value.Key, m.Value.Value);
			}
			messages.Clear();

			ForEachBehaviour(false, mb => {
				mb.started = true;
				Call(mb, "Start", null);
			});
			// Exactly one FixedUpdate pass and one physics step run per frame here, unlike Unity,
			// which runs as many fixed steps as the elapsed time needs, possibly none.
			ForEachBehaviour(true, mb => Call(mb, "FixedUpdate", null));
			Physics.Step(Time.fixedDeltaTime);
			ForEachBehaviour(true, mb => Call(mb, "Update", null));

			GameObject[] touched = clicks.ToArray();
			clicks.Clear();
			// Each touched object gets enter, down, up, click and exit in the same frame with no
			// raycast, unlike Unity's input module, which finds targets by raycasting.
			if (touchActive) {
				PointerEventData data = new PointerEventData(EventSystem.current);
				foreach (GameObject go in touched) {
					if (!go || !go.activeInHierarchy) continue;
					ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
					ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
					ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
					ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
					ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
				}
			}

			RunTimers();
			foreach (GameObject go in objects.ToArray()) {
				if (go.activeInHierarchy) {
					foreach (Animator a in go.GetComponents<Animator>()) a.Advance(Time.deltaTime);
				}
			}

			foreach (Object o in pendingDestroy.ToArray()) Object.DestroyImmediate(o);
			pendingDestroy.Clear();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevel(level);
			}
		}

		static void RunTimers() {
			while (true) {
				PendingInvoke next = null;
				foreach (PendingInvoke i in invokes) {
					if (i.at <= Time.time && (next == null || i.at < next.at || (i.at == next.at && i.order < next.order))) next = i;
				}
				if (next == null) break;
				invokes.Remove(next);
				if (next.target) Call(next.target, next.method, null);
			}
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.resumeAt <= Time.time) {
					coroutines.Remove(co);
					if (co.owner && co.owner.gameObject.activeInHierarchy) Resume(co);
				}
			}
		}

		internal static void Resume(Coroutine co) {
			if (!co.routine.MoveNext()) return;
			// Only a WaitForSeconds delays resuming, and any other yielded value resumes next
			// frame, unlike Unity, which waits for a yielded nested coroutine to finish.
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			co.resumeAt = Time.time + (wait != null ? wait.seconds : 0f);
			coroutines.Add(co);
		}

		// Enabled behaviours of active objects, in creation order: the started ones, or those still
		// waiting for Start.
		static void ForEachBehaviour(bool started, Action<MonoBehaviour> action) {
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb && mb.enabled && mb.awoken && go.activeInHierarchy && mb.started == started) action(mb);
				}
			}
		}

		internal static void AwakeTree(GameObject go) {
			foreach (Component c in go.components.ToArray()) AwakeComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
			}
		}

		internal static void AwakeComponent(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb && !mb.awoken) {
				mb.awoken = true;
				if (mb is EventSystem) EventSystem.current = (EventSystem)mb;
				Call(mb, "Awake", null);
			}
		}

		static Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		// Messages are found on the class and its bases, public or not; the most derived
		// declaration wins, so a method hidden with `new` is the one called.
		internal static object Call(Component target, string name, object arg) {
			Type type = target.GetType();
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				for (Type t = type; t != null && method == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length <= 1 && (method == null || m.GetParameters().Length == (arg == null ? 0 : 1))) method = m;
					}
				}
				methods[key] = method;
			}
			if (method == null) return null;
			try {
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				// Exceptions from Start, Update, messages or invokes leave Frame here, unlike
				// Unity, which logs them and carries on.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}
	}

	public static class Time {
		public static float time;
		/// <summary>
		/// Every frame advances the clock by this fixed 0.02 s, whereas Unity's deltaTime is the
		/// measured time of the last frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float fixedDeltaTime = 0.02f;
	}

	public enum KeyCode {
		Return = 13, Escape = 27, Space = 32, C = 99, J = 106, K, L, Z = 122
	}

	public static class Input {
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyCode> up = new HashSet<KeyCode>();
		static bool mouseDown;

		internal static void NewFrame(HashSet<KeyCode> keys, bool mouse) {
			// A key pressed last frame reads as released now, so GetKeyUp fires one frame after
			// GetKeyDown, unlike Unity, which reports the real release.
			up = down;
			down = new HashSet<KeyCode>(keys);
			mouseDown = mouse;
		}

		internal static void Clear() {
			down.Clear();
			up.Clear();
			mouseDown = false;
		}

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool anyKeyDown { get { return down.Count > 0 || mouseDown; } }
	}

	public static class Random {
		static System.Random rng = new System.Random();

		// The tests seed it to play the same run each time.
		public static int seed {
			set { rng = new System.Random(value); }
		}

		/// <summary>
		/// NextDouble never returns 1, so value lies in [0, 1), unlike Unity's Random.value, which
		/// includes 1.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble(); } }

		public static int Range(int min, int max) {
			return max <= min ? min : rng.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (max - min) * (float)rng.NextDouble();
		}
	}

	public enum SystemLanguage { English = 10, Spanish = 34 }

	public static class Application {
		// The scene last loaded: the tests read it.
		public static string loadedLevelName;
		/// <summary>
		/// Always 0 in this stub, unlike Unity, which gives the loaded scene's build index.
		/// </summary>
		public static int loadedLevel { get { return 0; } }
		// Where the game's data lies: its Resources folder is read from here.
		public static string dataPath = AppContext.BaseDirectory;

		public static SystemLanguage systemLanguage {
			get {
				// Only Spanish or English can come back, chosen from LANG, unlike Unity, which
				// reports the device language from a larger set.
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				return lang.StartsWith("es") ? SystemLanguage.Spanish : SystemLanguage.English;
			}
		}

		public static void LoadLevel(string name) {
			Host.RequestLevel(name);
		}

		public static void Quit() {
			Host.quitRequested = true;
		}
	}

	public enum ScreenOrientation { Landscape = 3 }

	public static class Screen {
		/// <summary>
		/// A fixed 1280 by 800 screen, unlike Unity, which reports the real size.
		/// </summary>
		public static int width = 1280;
		public static int height = 800;
		public static ScreenOrientation orientation;
	}

	public static class Debug {
		public static Action<string> logHandler = Console.WriteLine;

		public static void Log(object message) {
			if (logHandler != null) logHandler(message == null ? "Null" : message.ToString());
		}
	}

	public class TextAsset : Object {
		public string text;
	}

	// Text assets come from the project's Resources folder; the art isn't in the repo, so
	// images are blank placeholders named after their path.
	public static class Resources {
		static string FindFile(string path) {
			string dir = System.IO.Path.GetDirectoryName(System.IO.Path.Combine(Application.dataPath, "Resources", path));
			if (!System.IO.Directory.Exists(dir)) return null;
			foreach (string f in System.IO.Directory.GetFiles(dir, System.IO.Path.GetFileName(path) + ".*")) return f;
			return null;
		}

		public static Object Load(string path) {
			string file = FindFile(path);
			if (file != null) return new TextAsset { name = System.IO.Path.GetFileName(path), text = System.IO.File.ReadAllText(file) };
			// A path with no file gives a blank 64 by 64 texture, unlike Unity, which returns
			// null.
			return new Texture2D(64, 64) { name = path };
		}

		public static T Load<T>(string path) where T : Object {
			if (typeof(T) == typeof(TextAsset)) return Load(path) as T;
			// Sprites and textures are placeholders for any path, never null, unlike Unity, and
			// other types give null even when a file exists.
			if (typeof(T) == typeof(Sprite)) return Sprite.Create(new Texture2D(64, 64) { name = path }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f)) as T;
			if (typeof(Texture).IsAssignableFrom(typeof(T))) return new Texture2D(64, 64) { name = path } as T;
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			// Always ten entries named path_0 to path_9, unlike Unity, which returns only the
			// assets present, possibly none.
			T[] all = new T[10];
			for (int i = 0; i < all.Length; i++) {
				all[i] = Load<T>(path + "_" + i);
			}
			return all;
		}
	}

	// Kept in a file between runs, one "key=value" a line.
	public static class PlayerPrefs {
		public static string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Boccia", "PlayerPrefs.txt");

		static Dictionary<string, string> Read() {
			Dictionary<string, string> prefs = new Dictionary<string, string>();
			if (System.IO.File.Exists(path)) {
				foreach (string line in System.IO.File.ReadAllLines(path)) {
					int eq = line.IndexOf('=');
					if (eq > 0) prefs[line.Substring(0, eq)] = line.Substring(eq + 1);
				}
			}
			return prefs;
		}

		public static bool HasKey(string key) {
			return Read().ContainsKey(key);
		}

		public static void SetInt(string key, int value) {
			Dictionary<string, string> prefs = Read();
			prefs[key] = value.ToString();
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
			List<string> lines = new List<string>();
			foreach (var p in prefs) lines.Add(p.Key + "=" + p.Value);
			System.IO.File.WriteAllLines(path, lines);
		}
	}
}

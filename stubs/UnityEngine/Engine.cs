// Not a Unity type: the host's handle on this engine stand-in (it does the part Unity's player loop does):
// scene builders, the frame loop (Start / Update / coroutines / LateUpdate, then WWW, Destroy and LoadLevel at the
// end of the frame), prefabs and input feeding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> gos = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<WWW> requests = new List<WWW>();
		internal static int deferring, frame;
		internal static double now;
		internal static readonly System.Random rng = new System.Random(1);
		internal static string levelName = "";
		internal static int levelIndex;
		internal static string pendingLevel;
		internal static int screenWidth = 960, screenHeight = 640;
		static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static bool QuitRequested { get; internal set; }
		public static string PersistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		// The builder creates the scene's objects; their Awake / OnEnable come after it returns. Index = order.
		public static void RegisterScene(string name, Action build) {
			if (!scenes.ContainsKey(name)) sceneNames.Add(name);
			scenes[name] = build;
		}

		// A GameObject outside the scene: no messages, no updates, not found by tag; only an Instantiate source.
		// Make every GameObject of a prefab tree with it (then parent the children) before adding components.
		public static GameObject CreatePrefab(string name) {
			var go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		// Every live GameObject of the scene (active or not), in creation order.
		public static IEnumerable<GameObject> Objects { get { return gos.FindAll(g => g.InScene); } }

		// Clears everything, then builds the first scene (no OnLevelWasLoaded for it, as in Unity).
		public static void Start(string firstScene) {
			deferring = 0;
			foreach (GameObject go in gos.ToArray()) if (!go.destroyed && go.transform.parentT == null) Kill(go);
			gos.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			FinishRequests();
			frame = 0;
			now = 0;
			QuitRequested = false;
			pendingLevel = null;
			Input.Clear();
			Load(firstScene, false);
		}

		public static void RunFrame() {
			frame++;
			now = frame / 60.0;
			Input.NextFrame();
			for (bool more = true; more; ) {
				more = false;
				foreach (MonoBehaviour b in Behaviours()) {
					if (!b.live || b.started) continue;
					b.started = more = true;
					if (Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
				}
			}
			Broadcast("Update", null);
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.stepped < frame && Ready(c)) Step(c);
			coroutines.RemoveAll(c => c.done);
			Broadcast("LateUpdate", null);
			// End of frame: network in flight completes, then Destroy, then LoadLevel.
			FinishRequests();
			while (destroyQueue.Count > 0) {
				Object[] a = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in a) Kill(o);
			}
			if (pendingLevel != null) {
				string n = pendingLevel;
				pendingLevel = null;
				Load(n, true);
			}
		}

		public static void RunSeconds(float seconds) {
			for (int n = (int)Math.Round(seconds * 60f); n > 0 && !QuitRequested; n--) RunFrame();
		}

		// Input for the next frame: a touch (Began unless told), a key press, the on-screen keyboard's text.
		public static void Touch(Vector2 screenPos, TouchPhase phase = TouchPhase.Began) { Input.Feed(screenPos, phase); }
		public static void KeyDown(KeyCode key) { Input.keysNext.Add(key); }
		public static bool FinishKeyboard(string text) { return TouchScreenKeyboard.Finish(text); }

		static void Load(string name, bool sendLoaded) {
			if (!scenes.TryGetValue(name, out Action build)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in gos.ToArray())
				if (!go.destroyed && go.transform.parentT == null && !go.keep && go.InScene) Kill(go);
			gos.RemoveAll(g => !g.InScene);
			levelName = name;
			levelIndex = sceneNames.IndexOf(name);
			deferring++;
			try { build(); } finally { deferring--; }
			foreach (GameObject go in gos.ToArray()) if (go.transform.parentT == null) Refresh(go);
			if (sendLoaded) Broadcast("OnLevelWasLoaded", levelIndex);
		}

		static List<MonoBehaviour> Behaviours() {
			var l = new List<MonoBehaviour>();
			foreach (GameObject go in gos) foreach (Component c in go.comps) if (c is MonoBehaviour b) l.Add(b);
			return l;
		}
		static void Broadcast(string msg, object arg) {
			foreach (MonoBehaviour b in Behaviours()) if (b.live && (b.started || msg != "Update" && msg != "LateUpdate")) Send(b, msg, arg);
		}

		// Awake / OnEnable / OnDisable after an object's state changed (nothing while a scene or copy is built).
		internal static void Refresh(GameObject go) {
			if (deferring > 0 || go.destroyed) return;
			foreach (Component c in go.comps.ToArray()) Refresh(go, c);
			foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}
		internal static void Refresh(GameObject go, Component c) {
			if (deferring > 0 || go == null || c.destroyed || !(c is Behaviour)) return;
			if (go.activeInHierarchy && go.InScene) {
				if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
				if (c.en && !c.live && !c.destroyed && go.activeInHierarchy && go.InScene) { c.live = true; Send(c, "OnEnable"); }
				else if (!c.en && c.live) { c.live = false; Send(c, "OnDisable"); }
			} else Disable(c);
		}
		static void Disable(Component c) {
			if (c.live) { c.live = false; Send(c, "OnDisable"); }
			if (c is MonoBehaviour b) StopAll(b);
		}

		internal static void Kill(Object o) {
			if (o.destroyed || o is Transform) return;
			if (o is GameObject go) {
				var tree = new List<GameObject>();
				Gather(go, tree);
				foreach (GameObject g in tree) foreach (Component c in g.comps.ToArray()) Disable(c);
				foreach (GameObject g in tree) foreach (Component c in g.comps.ToArray()) if (c.awoken) Send(c, "OnDestroy");
				foreach (GameObject g in tree) {
					foreach (Component c in g.comps) c.destroyed = true;
					g.destroyed = true;
					gos.Remove(g);
				}
				go.transform.parentT?.children.Remove(go.transform);
			} else if (o is Component c) {
				Disable(c);
				if (c.awoken) Send(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.comps.Remove(c);
			} else o.destroyed = true;
		}
		static void Gather(GameObject go, List<GameObject> l) {
			l.Add(go);
			foreach (Transform t in go.transform.children) Gather(t.gameObject, l);
		}

		// Unity's messages: found by name on the script's class chain, any access level, 0 or 1 parameter.
		internal static object Send(Component c, string msg, object arg = null) {
			if (!(c is MonoBehaviour)) return null;
			Type t = c.GetType();
			if (!methods.TryGetValue((t, msg), out MethodInfo m)) methods[(t, msg)] = m = Find(t, msg);
			if (m == null) return null;
			try {
				return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
			} catch (Exception e) {
				Debug.LogException(e);
				return null;
			}
		}
		static MethodInfo Find(Type t, string msg) {
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == msg && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) return m;
			return null;
		}

		// Coroutines: yield null / anything else = next frame; WaitForSeconds = game time; a Coroutine = until it
		// ends (resumed at once then); a WWW = until it is done.
		static bool Ready(Coroutine c) {
			object w = c.wait;
			if (w is WaitForSeconds) return now >= c.until - 1e-9;
			if (w is Coroutine k) return k.done;
			if (w is WWW www) return www.isDone;
			return true;
		}
		internal static void Step(Coroutine c) {
			if (c.done) return;
			c.stepped = frame;
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (c.done) return;
			if (!more) { Stop(c); return; }
			c.wait = c.routine.Current;
			if (c.wait is WaitForSeconds s) c.until = now + s.seconds;
		}
		internal static void Stop(Coroutine c) {
			if (c.done) return;
			c.done = true;
			foreach (Coroutine w in coroutines.ToArray()) if (!w.done && w.wait == c) Step(w);
		}
		internal static void StopAll(MonoBehaviour b) {
			List<Coroutine> mine = coroutines.FindAll(c => ReferenceEquals(c.owner, b) && !c.done);
			foreach (Coroutine c in mine) c.done = true;
			foreach (Coroutine c in mine) foreach (Coroutine w in coroutines.ToArray()) if (!w.done && w.wait == c) Step(w);
		}

		static void FinishRequests() {
			foreach (WWW w in requests.ToArray()) w.Finish();
			requests.Clear();
		}
	}
}

// Stand-in for Unity 4's static services: Application, Time, Screen, Random, Debug, PlayerPrefs, Input,
// TouchScreenKeyboard, Resources, Physics, Social, SystemInfo, AndroidJNI, and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application {
		static string madePath;
		public static string persistentDataPath {
			get {
				string p = Engine.PersistentDataPath;
				if (p != madePath) { Directory.CreateDirectory(p); madePath = p; }
				return p;
			}
		}
		public static string streamingAssetsPath { get { return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Engine.PersistentDataPath)), "StreamingAssets"); } }
		/// <summary>
		/// This stub always reports Android, whatever machine it runs on, whereas Unity names the
		/// player platform it is actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get { return Engine.levelName; } }
		public static int targetFrameRate { get; set; } = -1;
		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		/// <summary>
		/// This stub only prints the address to standard output, whereas Unity opens it in the
		/// device's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { Console.WriteLine("Quit"); Engine.QuitRequested = true; }
	}

	// Game time: 1/60 s a frame.
	public static class Time {
		public static float deltaTime { get { return 1f / 60f; } }
		public static float realtimeSinceStartup { get { return (float)Engine.now; } }
	}

	public static class Screen {
		public static int width { get { return Engine.screenWidth; } }
		public static int height { get { return Engine.screenHeight; } }
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Random {
		public static int Range(int min, int max) { return max > min ? Engine.rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (float)Engine.rng.NextDouble() * (max - min); }
	}

	// One line each on standard output.
	public static class Debug {
		static void Write(string prefix, object message) {
			string s = message == null ? "Null" : message.ToString();
			Console.WriteLine(prefix + s.Replace("\r", "").Replace("\n", "\\n"));
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		// The whole stack goes to standard error, once per distinct stack.
		static readonly HashSet<string> traced = new HashSet<string>();
		public static void LogException(Exception e) {
			Write("Exception: ", e.GetType().Name + ": " + e.Message);
			if (traced.Add(e.ToString())) Console.Error.WriteLine(e);
		}
	}

	// Kept in persistentDataPath/playerprefs.txt: "key<TAB>value" a line, tab / newline / backslash escaped.
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		static Dictionary<string, string> All() {
			string path = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
			if (prefs != null && loadedFrom == path) return prefs;
			prefs = new Dictionary<string, string>();
			loadedFrom = path;
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
					int tab = line.IndexOf('\t');
					if (tab > 0) prefs[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
				}
			return prefs;
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}
		// Keys are stored with their type letter ("i:" or "s:") so GetInt does not read a string.
		static string Get(string type, string key) { return All().TryGetValue(type + key, out string v) ? v : null; }
		/// <summary>
		/// Each SetInt, SetString and DeleteKey call rewrites the whole file at once, whereas Unity
		/// writes preferences when Save is called or the application quits.
		/// </summary>
		static void Set(string type, string key, string value) {
			All().Remove("i:" + key);
			All().Remove("s:" + key);
			All()[type + key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue) { string v = Get("i:", key); return v != null ? int.Parse(v) : defaultValue; }
		public static string GetString(string key, string defaultValue) { return Get("s:", key) ?? defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static void SetInt(string key, int value) { Set("i:", key, value.ToString()); }
		public static void SetString(string key, string value) { Set("s:", key, value ?? ""); }
		public static void DeleteKey(string key) {
			All().Remove("i:" + key);
			All().Remove("s:" + key);
			Save();
		}
		public static void Save() {
			var sb = new StringBuilder();
			foreach (var kv in All()) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(loadedFrom, sb.ToString(), Encoding.UTF8);
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	// What the host fed before a frame is seen during that frame only.
	public static class Input {
		static List<Touch> touchesNext = new List<Touch>(), touchesNow = new List<Touch>();
		internal static List<KeyCode> keysNext = new List<KeyCode>();
		static List<KeyCode> keysNow = new List<KeyCode>();

		internal static void Feed(Vector2 pos, TouchPhase phase) {
			touchesNext.Add(new Touch { position = pos, phase = phase });
		}
		internal static void NextFrame() {
			touchesNow = touchesNext;
			touchesNext = new List<Touch>();
			keysNow = keysNext;
			keysNext = new List<KeyCode>();
		}
		internal static void Clear() { touchesNext.Clear(); touchesNow.Clear(); keysNext.Clear(); keysNow.Clear(); }

		public static int touchCount { get { return touchesNow.Count; } }
		public static Touch[] touches { get { return touchesNow.ToArray(); } }
		public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key); }
		// A touch that begins is also the mouse's left button, as on a device.
		public static bool GetMouseButtonDown(int button) { return button == 0 && touchesNow.Exists(t => t.phase == TouchPhase.Began); }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable }

	// Stays open (active) until the host finishes it with Engine.FinishKeyboard.
	public class TouchScreenKeyboard {
		static TouchScreenKeyboard open;
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }

		/// <summary>
		/// keyboardType is ignored and nothing is shown on screen; the text changes only when the
		/// host calls Finish, unlike Unity, which shows the device keyboard and updates text as the
		/// user types.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) {
			open = new TouchScreenKeyboard { text = text, active = true };
			return open;
		}
		internal static bool Finish(string text) {
			if (open == null) return false;
			open.text = text;
			open.done = true;
			open.active = false;
			open = null;
			return true;
		}
	}

	// Text assets are read from Engine.ResourcesPath; any other asset is a blank placeholder of the asked type.
	public static class Resources {
		public static Object Load(string path, Type type) {
			if (type.IsAssignableFrom(typeof(TextAsset))) {
				string dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path) ?? "");
				string leaf = Path.GetFileName(path);
				if (!Directory.Exists(dir)) return null;
				string[] files = Directory.GetFiles(dir, leaf + ".*");
				Array.Sort(files, StringComparer.Ordinal);
				return files.Length > 0 ? ReadText(files[0]) : null;
			}
			if (type == typeof(GameObject)) return Engine.CreatePrefab(Path.GetFileName(path));
			// Unity's Resources.Load gives null when nothing exists at the path, but this stub
			// returns a new blank object of any concrete, non-Component Object type even when
			// there is no file.
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileName(path);
			return o;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object[] LoadAll(string path) {
			string dir = Path.Combine(Engine.ResourcesPath, path);
			if (!Directory.Exists(dir)) return new Object[0];
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			return Array.ConvertAll(files, Asset);
		}
		// Blank art in a Resources folder: a .mat file is a blank Material, a .png a blank Texture2D, a .asset a
		// blank ScriptableObject of the type that its text names; any other file is a TextAsset.
		static Object Asset(string file) {
			string ext = Path.GetExtension(file);
			Type t = ext == ".mat" ? typeof(Material) : ext == ".png" ? typeof(Texture2D) : null;
			if (ext == ".asset") {
				string tn = File.ReadAllText(file).Trim();
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) t = t ?? a.GetType(tn);
			}
			if (t == null) return ReadText(file);
			var o = (Object)Activator.CreateInstance(t, true);
			o.name = Path.GetFileNameWithoutExtension(file);
			return o;
		}
		static TextAsset ReadText(string file) {
			return new TextAsset { name = Path.GetFileNameWithoutExtension(file), bytes = File.ReadAllBytes(file) };
		}
		/// <summary>
		/// This stub does nothing here, whereas Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) {}
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	// Ray against the axis-aligned boxes of enabled BoxColliders on active scene objects; the nearest hit wins.
	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (GameObject go in Engine.gos) {
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy || !go.InScene) continue;
				foreach (Component c in go.comps) {
					var box = c as BoxCollider;
					if (box == null || !box.en) continue;
					Transform t = go.transform;
					// This stub places the box at the transformed center and scales it, but never
					// applies the object's rotation, so the box stays axis-aligned; in Unity a
					// BoxCollider turns with its object.
					var b = new Bounds(t.TransformPoint(box.center), Vector3.Scale(box.size, t.lossyScale));
					b.size = new Vector3(Math.Abs(b.size.x), Math.Abs(b.size.y), Math.Abs(b.size.z));
					if (b.IntersectRay(ray, out float d) && d >= 0f && d <= distance && (!any || d < hitInfo.distance)) {
						any = true;
						hitInfo = new RaycastHit { collider = box, distance = d };
					}
				}
			}
			return any;
		}
		public static bool Raycast(Ray ray, float distance, int layerMask) { return Raycast(ray, out RaycastHit hit, distance, layerMask); }
	}

	// Not signed in: every call answers false at once.
	public static class Social {
		class LocalUser : ILocalUser {
			public string id { get { return "0"; } }
			public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
		}
		static readonly LocalUser user = new LocalUser();
		public static ILocalUser localUser { get { return user; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
		public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
		public static void ShowAchievementsUI() {}
		public static void ShowLeaderboardUI() {}
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}

	public static class AndroidJNI {
		/// <summary>
		/// This stub returns 0 without attaching any thread.
		/// </summary>
		public static int AttachCurrentThread() { return 0; }
	}

	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface IUserProfile {
		string id { get; }
	}
	public interface ILocalUser : IUserProfile {
		void Authenticate(Action<bool> callback);
	}
}

// Stand-in for Unity's engine (headless, no drawing): the host API (Host.Frame, scenes), Time, Input, Screen, Application, PlayerPrefs, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static bool building, unloading;
		internal static int pendingScene = -1;
		public static int frameCount { get; private set; }
		public static event Action<int> SceneLoaded;
		// Exceptions thrown by game code inside messages and coroutines (Unity logs them and goes on).
		public static readonly List<Exception> errors = new List<Exception>();

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		public static void Frame()
		{
			frameCount++;
			Time.Advance();
			Input.Advance();
			PlayerLoop.StartPending();
			PlayerLoop.CallAll("Update");
			PlayerLoop.RunInvokes();
			PlayerLoop.RunCoroutines(false);
			Physics2D.UpdateTriggers();
			Animation.AdvanceAll();
			PlayerLoop.CallAll("LateUpdate");
			PlayerLoop.RunCoroutines(true);
			PlayerLoop.RunDestroyQueue();
			LoadPendingScene();
		}

		static void LoadPendingScene()
		{
			if (pendingScene < 0) return;
			int index = pendingScene;
			pendingScene = -1;
			// An index that was never registered throws here on the next Frame; Unity logs an
			// error instead.
			if (!scenes.TryGetValue(index, out Action build)) throw new InvalidOperationException("Scene " + index + " was not registered with Host.RegisterScene.");
			unloading = true;
			try
			{
				foreach (var g in GameObject.all.ToArray())
					if (!g.destroyed && g.transform.parentTransform == null && !g.dontDestroy) PlayerLoop.DestroyNow(g);
			}
			finally { unloading = false; }
			building = true;
			try { build(); }
			finally { building = false; }
			PlayerLoop.AwakeAll();
			SceneLoaded?.Invoke(index);
		}

		internal static void Report(Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine(e);
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; } = 1f / 60f;
		// Kept in double, as Unity keeps its clock: a wait lasts as many frames however long the game has run.
		internal static double timeAsDouble { get; private set; }
		internal static float unscaledTime { get; private set; }
		internal static void Advance()
		{
			// Every frame counts as exactly 1/60 s scaled by timeScale, unlike Unity, where
			// deltaTime is the measured time of the last frame.
			deltaTime = 1f / 60f * timeScale;
			timeAsDouble += deltaTime;
			unscaledTime += 1f / 60f;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> previous = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];

		public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
		public static void SetTouches(params Touch[] touches) { current = touches ?? new Touch[0]; }
		internal static void Advance()
		{
			down = new HashSet<KeyCode>(held); down.ExceptWith(previous);
			previous = new HashSet<KeyCode>(held);
		}

		public static bool GetKey(KeyCode key) { return previous.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }
	}

	public static class Screen
	{
		/// <summary>
		/// Settable in this stub; Unity's Screen.width and Screen.height are read-only and report
		/// the actual window size.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string dataPathField;
		/// <summary>
		/// Settable here, with a default data folder under the current directory that every read
		/// creates; Unity's is read-only and chosen per platform.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPathField == null)
					dataPathField = Path.Combine(dataPath, "data");
				Directory.CreateDirectory(dataPathField);
				return dataPathField;
			}
			set { dataPathField = Path.GetFullPath(value); }
		}
		public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
		static string streamingField;
		// The files shipped with the game: settable by the host; by default StreamingAssets beside dataPath.
		public static string streamingAssetsPath
		{
			get { return streamingField ?? Path.Combine(dataPath, "StreamingAssets"); }
			set { streamingField = Path.GetFullPath(value); }
		}
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	// Headless: no asset files; each path gives one blank placeholder asset (the same object every time).
	public static class Resources
	{
		static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();
		public static T Load<T>(string path) where T : Object
		{
			if (loaded.TryGetValue((typeof(T), path), out Object o)) return (T)o;
			// Any other path gives a new blank asset instead of null, and GameObject or Component
			// types give null; Unity returns the asset stored under Resources, or null if there is
			// none.
			if (typeof(GameObject).IsAssignableFrom(typeof(T)) || typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T).IsAbstract
				|| typeof(T).GetConstructor(Type.EmptyTypes) == null) return null;
			var asset = (T)Activator.CreateInstance(typeof(T));
			asset.name = Path.GetFileName(path);
			loaded[(typeof(T), path)] = asset;
			return asset;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values()
		{
			string path = FilePath;
			if (values != null && loadedFrom == path) return values;
			values = new Dictionary<string, object>();
			loadedFrom = path;
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Unescape(p[0]), v = Unescape(p[2]);
					if (p[1] == "i") values[key] = int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
					else values[key] = v;
				}
			return values;
		}
		/// <summary>
		/// Writes the file on every set, where Unity keeps changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, object value) { Values()[key] = value; Save(); }
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values())
			{
				string type = kv.Value is int ? "i" : "s";
				string v = Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture);
				sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values().TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values().TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Host.pendingScene = sceneBuildIndex; }
	}
}

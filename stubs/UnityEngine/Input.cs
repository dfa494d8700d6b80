// Stand-in for Unity's Input (keys, buttons, axes, mouse, touches, acceleration, fed by the host through InputState) and PlayerPrefs (a file under Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
		JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334,
		JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339,
		JoystickButton10 = 340, JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344,
		JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348, JoystickButton19 = 349
	}

	// Not Unity API: the host sets the input state here between frames; Input applies it at the start of the next frame.
	// Mouse buttons are the keys Mouse0..Mouse6. Touches are reported as given (the host advances their phases).
	public static class InputState
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttons = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetTouches(params Touch[] touches) { InputState.touches = (Touch[])(touches ?? new Touch[0]).Clone(); }

		internal static void Clear()
		{
			keys.Clear(); buttons.Clear(); axes.Clear(); touches = new Touch[0];
			mousePosition = Vector3.zero; acceleration = Vector3.zero;
		}
	}

	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touchList = new Touch[0];
		static Vector3 mouse, accel;

		internal static void ResetState()
		{
			InputState.Clear();
			keys.Clear(); lastKeys.Clear(); buttons.Clear(); lastButtons.Clear(); axes.Clear();
			touchList = new Touch[0]; mouse = accel = Vector3.zero; multiTouchEnabled = true;
		}
		internal static void BeginFrame()
		{
			lastKeys = keys; keys = new HashSet<KeyCode>(InputState.keys);
			lastButtons = buttons; buttons = new HashSet<string>(InputState.buttons);
			axes = new Dictionary<string, float>(InputState.axes);
			touchList = (Touch[])InputState.touches.Clone();
			mouse = InputState.mousePosition; accel = InputState.acceleration;
		}

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
		/// <summary>
		/// An unknown button name simply reads as not pressed here, unlike Unity, which throws an
		/// ArgumentException for a button that is not set up in the input manager.
		/// </summary>
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName) && !lastButtons.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return !buttons.Contains(buttonName) && lastButtons.Contains(buttonName); }
		/// <summary>
		/// This returns the host-set value unchanged, the same as GetAxisRaw, whereas Unity's
		/// GetAxis smooths keyboard-driven axes by the sensitivity and gravity set for the axis.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		/// <summary>
		/// An unknown axis name gives 0 in this stub, unlike Unity, which throws an
		/// ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return axisName != null && axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector3 acceleration { get { return accel; } }
		public static bool anyKey { get { return keys.Count > 0 || buttons.Count > 0; } }
		public static bool anyKeyDown { get { return keys.Any(k => !lastKeys.Contains(k)) || buttons.Any(b => !lastButtons.Contains(b)); } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return multiTouchEnabled ? touchList.Length : Math.Min(1, touchList.Length); } }
		public static Touch[] touches { get { return touchList.Take(touchCount).ToArray(); } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
			return touchList[index];
		}
	}

	// Kept in memory and written to PlayerPrefs.txt under Application.persistentDataPath on every change (one
	// "type<TAB>key<TAB>value" line per key, escaped); read again whenever that path changes.
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath ?? "", FileName); } }

		static void Load()
		{
			string path = FilePath;
			if (path == loadedFrom) return;
			loadedFrom = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
				else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
				else if (p[0] == "s") values[key] = v;
			}
		}

		public static void Save()
		{
			Load();
			var sb = new StringBuilder();
			foreach (var pair in values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string v = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { throw new PlayerPrefsException(e.Message); }
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Every set rewrites the whole file at once through Save. Unity instead keeps changes in
		/// memory and writes them only on Save or when the application quits, and it stores them in
		/// a platform store (registry, plist or prefs file) rather than under persistentDataPath.
		/// </summary>
		static void Set(string key, object value) { Load(); values[key ?? ""] = value; Save(); }
		static T Get<T>(string key, T defaultValue) { Load(); return values.TryGetValue(key ?? "", out object v) && v is T t ? t : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { Load(); return values.ContainsKey(key ?? ""); }
		public static void DeleteKey(string key) { Load(); if (values.Remove(key ?? "")) Save(); }
		public static void DeleteAll() { Load(); values.Clear(); Save(); }
	}

	public sealed class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }
}

// Stand-in for Unity's Time, Debug, Application and the attributes the scripts use; time advances by the
// engine's fixed frame time, so runs repeat exactly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeDouble, fixedTimeDouble, realTime, levelStart;
		static float frameDelta, scale = 1f, fixedDelta = 0.02f;
		static bool inFixed;

		public static float time { get { return (float)(inFixed ? fixedTimeDouble : timeDouble); } }
		public static float deltaTime { get { return inFixed ? fixedDelta : frameDelta; } }
		public static float unscaledDeltaTime { get { return Engine.frameTime; } }
		/// <summary>
		/// This is the unsmoothed scaled frame delta here, whereas Unity's smoothDeltaTime is a
		/// smoothed average of recent frame deltas.
		/// </summary>
		public static float smoothDeltaTime { get { return frameDelta; } }
		public static float fixedTime { get { return (float)fixedTimeDouble; } }
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
		public static float timeSinceLevelLoad { get { return (float)(timeDouble - levelStart); } }
		public static float realtimeSinceStartup { get { return (float)realTime; } }
		public static float unscaledTime { get { return (float)realTime; } }
		public static int frameCount { get; private set; }

		internal static void ResetClock()
		{
			timeDouble = fixedTimeDouble = realTime = levelStart = 0;
			frameDelta = 0f; scale = 1f; fixedDelta = 0.02f; inFixed = false; frameCount = 0;
		}
		internal static void BeginFrame()
		{
			frameCount++;
			frameDelta = Engine.frameTime * scale;
			timeDouble += frameDelta;
			realTime += Engine.frameTime;
		}
		internal static bool NextFixedStep()
		{
			if (fixedDelta <= 0f || fixedTimeDouble + fixedDelta > timeDouble + 1e-6) { inFixed = false; return false; }
			fixedTimeDouble += fixedDelta;
			inFixed = true;
			return true;
		}
		internal static void EndFixed() { inFixed = false; }
		internal static void LevelLoaded() { levelStart = timeDouble; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>
		/// This is fixed at false here, while Unity gives true in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		static void Write(string line)
		{
			Engine.log.Add(line);
			Console.WriteLine(line);
		}
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception)
		{
			string at = exception.StackTrace == null ? "" : exception.StackTrace.Split('\n')[0].Trim();
			Write(exception.GetType().Name + ": " + exception.Message + (at.Length > 0 ? "\n  " + at : ""));
		}
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		// The level names in build order, as the host sets them (Unity's build settings).
		public static readonly List<string> levels = new List<string>();
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
		public static string dataPath { get { return persistentDataPath; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string productName { get; set; } = "";
		public static string version { get; set; } = "1.0";

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void LoadLevel(int index) { Engine.LoadLevel(index >= 0 && index < levels.Count ? levels[index] : index.ToString()); }
		/// <summary>
		/// The level loads at once, by the same path as LoadLevel. The returned operation is a new
		/// object not tied to that load, unlike Unity, which loads over later frames and reports
		/// progress and completion on it.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name) { Engine.LoadLevel(name); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return new AsyncOperation(); }
		public static void Quit() { Engine.Quit(); }
		/// <summary>
		/// This stub only logs the address and opens nothing, while Unity opens it in the system
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	/// <summary>
	/// The bounds are dropped in this stub, unlike Unity, where RangeAttribute keeps them in its
	/// min and max fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}

// Stand-in for Unity's application-level statics (Time, Debug, Application, SceneManager, Screen) and small types, written from how the game calls them.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal const float fixedStep = 0.02f;
		/// <summary>
		/// Starts at a fixed 0.02 seconds, while Unity measures the time of each frame.
		/// </summary>
		public static float deltaTime { get; internal set; } = fixedStep;
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		// Quiet unless UNITY_LOG is set.
		public static void Log (object message) { if (Environment.GetEnvironmentVariable ("UNITY_LOG") != null) Console.Error.WriteLine (message); }
	}

	public static class Application
	{
		public static bool isPlaying => true;
		/// <summary>
		/// Settable here and English by default; Unity's is read-only and reports the device
		/// language.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static void LoadLevel (string name) { Host.ChangeScene (name); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static ScreenOrientation orientation { get; set; }
		public static void SetResolution (int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public enum SystemLanguage { English, Japanese, Korean, ChineseSimplified, ChineseTraditional }
	public enum ScreenOrientation { Portrait, LandscapeLeft }
	public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, Escape }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public sealed class HideInInspector : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	public abstract class PropertyAttribute : Attribute { }

	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent (Type type) { this.type = type; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static string activeName = "";
		public static Scene GetActiveScene () => new Scene { name = activeName };
		public static void LoadScene (string sceneName) { Host.ChangeScene (sceneName); }
	}
}

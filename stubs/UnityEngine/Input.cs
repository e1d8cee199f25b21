// Stand-in for Unity's Input: no device here, the host sets the state (see Host.SetMouse/SetKey/SetAxis).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode> (), down = new HashSet<KeyCode> (), up = new HashSet<KeyCode> ();
		static bool mouseHeld, mouseDown, mouseUp;

		public static Vector3 mousePosition { get; private set; }

		/// <summary>
		/// An axis that was never set reads 0 here, while Unity throws for an axis name that is not
		/// set up in its input settings.
		/// </summary>
		public static float GetAxis (string axisName) => axes.TryGetValue (axisName, out float v) ? v : 0f;
		public static bool GetKeyDown (KeyCode key) => down.Contains (key);
		public static bool GetKeyUp (KeyCode key) => up.Contains (key);
		public static bool GetMouseButton (int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown (int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp (int button) => button == 0 && mouseUp;

		internal static void SetMouse (Vector3 position, bool press)
		{
			mousePosition = position;
			if (press != mouseHeld) { if (press) mouseDown = true; else mouseUp = true; }
			mouseHeld = press;
		}

		internal static void SetKey (KeyCode key, bool press)
		{
			if (press == held.Contains (key)) return;
			if (press) { held.Add (key); down.Add (key); } else { held.Remove (key); up.Add (key); }
		}

		internal static void EndFrame () { down.Clear (); up.Clear (); mouseDown = mouseUp = false; }

		internal static void Reset () { EndFrame (); held.Clear (); axes.Clear (); mouseHeld = false; mousePosition = Vector3.zero; }
	}
}

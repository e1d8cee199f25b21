// Stand-in for Unity's immediate-mode GUI, written from how the game calls it: nothing is drawn; the host clicks a button by its label.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUISkin : Object { }

	public static class GUI
	{
		public static GUISkin skin;

		/// <summary>The labels of the boxes and buttons the code has shown.</summary>
		public static readonly HashSet<string> shown = new HashSet<string> ();

		/// <summary>Set by the host: the next GUI.Button with this label reports one click.</summary>
		public static string clickedButton;

		public static void Box (Rect position, string text) { shown.Add (text); }

		public static bool Button (Rect position, string text)
		{
			shown.Add (text);
			if (clickedButton != text) return false;
			clickedButton = null;
			return true;
		}
	}
}

// Stand-in for Unity's immediate-mode GUI, written from how the game calls it: nothing is drawn; the host clicks a button by its label.
namespace UnityEngine
{
	public class GUISkin : Object { }

	public static class GUI
	{
		public static GUISkin skin;

		/// <summary>Set by the host: the next GUI.Button with this label reports one click.</summary>
		public static string clickedButton;

		public static void Box (Rect position, string text) { }

		public static bool Button (Rect position, string text)
		{
			if (clickedButton != text) return false;
			clickedButton = null;
			return true;
		}
	}
}

// Stand-in for Unity's Rect, written from how the game calls it: a screen rectangle for GUI calls.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}
}

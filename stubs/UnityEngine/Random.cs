// Stand-in for Unity's Random, written from how the game calls it: Range (int: max excluded, float: max included).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random ();

		public static int Range (int min, int max) => max <= min ? min : rng.Next (min, max);
		public static float Range (float min, float max) => min + (float)rng.NextDouble () * (max - min);
	}
}

// Stand-in for Unity's Mathf, written from how the game calls it: float helpers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Mathf, this stub lacks PI, Min, Max, Lerp and trigonometry.
	/// </summary>
	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs (f);
		public static float Ceil (float f) => (float)Math.Ceiling (f);
		public static int CeilToInt (float f) => (int)Math.Ceiling (f);
		public static float Floor (float f) => (float)Math.Floor (f);
		public static int FloorToInt (float f) => (int)Math.Floor (f);
		public static float Round (float f) => (float)Math.Round (f, MidpointRounding.ToEven);
		public static int RoundToInt (float f) => (int)Math.Round (f, MidpointRounding.ToEven);
		public static float Clamp (float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01 (float v) => Clamp (v, 0f, 1f);
	}
}

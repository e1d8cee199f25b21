// Stand-in for the cakeslice OutlineEffect (the camera effect that draws Outline objects): keeps the list of outlines, draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace cakeslice
{
	public class OutlineEffect : MonoBehaviour
	{
		// The game's Outline lives in the game's assembly, so the list holds them as MonoBehaviours.
		public readonly List<MonoBehaviour> outlines = new List<MonoBehaviour> ();

		public void AddOutline (MonoBehaviour outline) { if (!outlines.Contains (outline)) outlines.Add (outline); }
		public void RemoveOutline (MonoBehaviour outline) { outlines.Remove (outline); }
	}
}

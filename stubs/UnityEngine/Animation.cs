// Stand-in for Unity's Animator and legacy Animation, written from how the game calls them: nothing is animated, they record what they were told to play.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int nameHash;
	}

	public class Animator : Behaviour
	{
		/// <summary>The state last played or cross-faded to.</summary>
		public string state = "";
		/// <summary>The trigger last set.</summary>
		public string trigger;
		public float speed = 1f;

		public void Play (string stateName) { state = stateName; }
		public void CrossFade (string stateName, float transitionDuration) { state = stateName; }
		public void SetTrigger (string name) { trigger = name; }
		public void SetBool (string name, bool value) { }
		public bool IsInTransition (int layerIndex) => false;

		// The game's states sit on the layer it names "base".
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) => new AnimatorStateInfo { nameHash = StringToHash ("base." + state) };

		public static int StringToHash (string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public float speed = 1f;
	}

	public class Animation : Behaviour
	{
		/// <summary>The clip last played or cross-faded to.</summary>
		public string playing = "";
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();

		public AnimationState this[string name] => states.TryGetValue (name, out AnimationState s) ? s : states[name] = new AnimationState ();

		public bool Play (string animation) { playing = animation; return true; }
		public void CrossFade (string animation, float fadeLength) { playing = animation; }
	}
}

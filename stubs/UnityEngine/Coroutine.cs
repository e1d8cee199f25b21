// Stand-in for Unity's coroutines (Coroutine, WaitForSeconds), written from how the game calls them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		object waitingOn;
		float resumeAt;
		int steppedFrame = -1;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push (routine); }

		// Waiting: WaitForSeconds until its time, a started coroutine until it ends, a download (isDone) until done.
		internal bool Due ()
		{
			if (steppedFrame == Host.frameCount) return false;
			if (waitingOn is WaitForSeconds) return Time.time >= resumeAt - 1e-4f;
			if (waitingOn is Coroutine c) return !Host.coroutines.Contains (c);
			var done = waitingOn?.GetType ().GetProperty ("isDone");
			return done == null || (bool)done.GetValue (waitingOn);
		}

		internal void Step ()
		{
			steppedFrame = Host.frameCount;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek ();
				if (!top.MoveNext ()) { stack.Pop (); continue; }
				if (top.Current is IEnumerator nested) { stack.Push (nested); continue; }
				waitingOn = top.Current;
				if (waitingOn is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
			Host.coroutines.Remove (this);
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}
}

// Stand-in for Unity's UnityEvent: the listeners a UI control calls (a button's onClick, a slider's onValueChanged).
// The calls set in a view (Unity's inspector calls: `onClick=target.Method` or `target.Method:text`) send the method,
// with its text if set, to the object; a copy of the view keeps them, pointed at the copied objects.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<System.Action> listeners = new List<System.Action> ();
		internal readonly List<(GameObject target, string method, string text)> calls = new List<(GameObject, string, string)> ();

		public void AddListener (System.Action call) { listeners.Add (call); }
		public void RemoveAllListeners () { listeners.Clear (); }
		public void Invoke ()
		{
			foreach (var call in calls.ToArray ())
				if (call.text == null) call.target.SendMessage (call.method); else call.target.SendMessage (call.method, call.text);
			foreach (System.Action call in listeners.ToArray ()) call ();
		}
	}
}

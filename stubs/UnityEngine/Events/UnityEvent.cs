// Stand-in for Unity's UnityEvent: the listeners a UI control calls (a button's onClick).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<System.Action> listeners = new List<System.Action> ();

		public void AddListener (System.Action call) { listeners.Add (call); }
		public void RemoveAllListeners () { listeners.Clear (); }
		public void Invoke () { foreach (System.Action call in listeners.ToArray ()) call (); }
	}
}

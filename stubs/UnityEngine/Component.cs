// Stand-in for Unity's Component, Behaviour and MonoBehaviour, written from how the game calls them.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T> () => owner.GetComponent<T> ();
		public Component GetComponent (Type type) => owner.GetComponent (type);
		public void SendMessage (string methodName) { owner.SendMessage (methodName); }
		public void SendMessage (string methodName, object value) { owner.SendMessage (methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour m && owner.activeInHierarchy && owner.inScene) m.Enable (value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal void Enable (bool value) { Host.Call (this, value ? "OnEnable" : "OnDisable"); }

		public void Invoke (string methodName, float time) { Host.invokes.Add (new Host.Pending (this, methodName, Time.time + time)); }
		public void CancelInvoke () { Host.invokes.RemoveAll (p => p.target == this); }
		public void CancelInvoke (string methodName) { Host.invokes.RemoveAll (p => p.target == this && p.method == methodName); }
		public bool IsInvoking (string methodName) => Host.invokes.Exists (p => p.target == this && p.method == methodName);

		/// <summary>
		/// Starts the routine even when the object is inactive, unlike Unity, which logs an error
		/// and starts nothing.
		/// </summary>
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var c = new Coroutine (this, routine);
			Host.coroutines.Add (c);
			c.Step ();
			return c;
		}
	}
}

// Stand-in for Unity's engine (UnityEngine.Object), written from how the game calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool Gone (Object o) => (object)o == null || o.destroyed;
		public static bool operator == (Object a, Object b) => Gone (a) ? Gone (b) : !Gone (b) && ReferenceEquals (a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public static implicit operator bool (Object o) => !Gone (o);
		public override bool Equals (object o) => o is Object u ? this == u : o == null && Gone (this);
		public override int GetHashCode () => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this);
		/// <summary>
		/// Only the name is returned here, while Unity adds the type in parentheses after it.
		/// </summary>
		public override string ToString () => name;

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)Clone (original, t => { t.position = position; t.rotation = rotation; });

		public static T[] FindObjectsOfType<T> () where T : Object =>
			Host.Objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<T> ().ToArray ();

		public static void Destroy (Object obj) { if (!Gone (obj)) Host.destroyQueue.Add (obj); }

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject g = target is Component c ? c.gameObject : target as GameObject;
			// In this stub a call on a child keeps that child's whole root tree, while Unity only
			// honours root objects and warns about the others.
			if (g != null) g.transform.root.gameObject.keep = true; // the game passes null (a no-op)
		}

		// A copy of a GameObject (or of a component's GameObject): children, components and their fields,
		// references to objects inside the copied tree pointing at their copies.
		static Object Clone (Object original, Action<Transform> place)
		{
			GameObject src = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object> ();
			GameObject copy = CopyTree (src, null, map);
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields (from, (Component)pair.Value, map);
			place (copy.transform);
			if (copy.activeSelf) copy.Activate (true);
			return map[original];
		}

		static GameObject CopyTree (GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject (parent == null ? src.name + "(Clone)" : src.name, src.activeSelf);
			g.tag = src.tag; g.layer = src.layer;
			Transform s = src.transform, t = g.transform;
			if (parent != null) t.SetParent (parent, false);
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			((RectTransform)t).sizeDelta = ((RectTransform)s).sizeDelta;
			map[src] = g; map[s] = t;
			foreach (Component c in src.components)
				if (!(c is Transform)) { Component n = g.Attach (c.GetType ()); if (c is Behaviour b) ((Behaviour)n).on = b.on; map[c] = n; }
			foreach (Transform child in s.children) CopyTree (child.gameObject, t, map);
			return g;
		}

		// Unity copies the inspector (public) fields of the game's scripts; the stand-in's own classes copy their
		// values, assets and lists, and keep their own fresh listeners and tables (an event gets the view's calls).
		static void CopyFields (Object from, Object to, Dictionary<Object, Object> map)
		{
			bool engine = from.GetType ().Assembly == typeof (Object).Assembly;
			for (Type t = from.GetType (); t != typeof (MonoBehaviour) && t != typeof (Behaviour) && t != typeof (Component) && t != typeof (Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue (from);
					// Private fields of game scripts are skipped here even when marked
					// SerializeField, while Unity's Instantiate copies those too.
					if (f.IsInitOnly || !engine && !f.IsPublic) continue;
					if (v is Events.UnityEvent e) { foreach (var call in e.calls) ((Events.UnityEvent)f.GetValue (to)).calls.Add (((GameObject)CopyValue (call.target, map), call.method, call.text)); continue; }
					if (engine && v != null && !(v.GetType ().IsValueType || v is string || v is Object || v is IList)) continue;
					f.SetValue (to, CopyValue (v, map));
				}
		}

		static object CopyValue (object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue (o, out Object n) ? n : o;
			if (v is Array a) { var b = (Array)a.Clone (); for (int i = 0; i < b.Length; i++) b.SetValue (CopyValue (a.GetValue (i), map), i); return b; }
			if (v is IList l && v.GetType ().IsGenericType && v.GetType ().GetGenericTypeDefinition () == typeof (List<>))
			{
				var m = (IList)Activator.CreateInstance (v.GetType ());
				foreach (object e in l) m.Add (CopyValue (e, map));
				return m;
			}
			return v;
		}
	}
}

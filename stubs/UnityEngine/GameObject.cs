// Stand-in for Unity's GameObject, written from how the game calls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool inScene, keep;
		bool activeSelfValue;

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject () : this ("New Game Object") { }
		public GameObject (string name) : this (name, true) { }

		internal GameObject (string name, bool active)
		{
			this.name = name;
			activeSelfValue = active;
			// Every object gets a RectTransform here, including non-UI objects, which Unity gives
			// a plain Transform.
			transform = (Transform)Attach (typeof (RectTransform)); // every transform can serve as a RectTransform (UI objects)
			inScene = !Host.loadingTemplate;
			if (inScene) Host.objects.Add (this);
		}

		internal Component Attach (Type type)
		{
			var c = (Component)Activator.CreateInstance (type);
			c.owner = this;
			if (c is MonoBehaviour) Serialized (c);
			components.Add (c);
			return c;
		}

		// Unity's serializer leaves no public string, array or list of a script null (scene or AddComponent)
		static void Serialized (Component c)
		{
			foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue (c) != null) continue;
				else if (f.FieldType == typeof (string)) f.SetValue (c, string.Empty);
				else if (f.FieldType.IsArray) f.SetValue (c, Array.CreateInstance (f.FieldType.GetElementType (), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition () == typeof (List<>)) f.SetValue (c, Activator.CreateInstance (f.FieldType));
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		public Component AddComponent (Type type)
		{
			if (typeof (Transform).IsAssignableFrom (type)) return transform;
			Component c = Attach (type);
			if (c is MonoBehaviour m && inScene && activeInHierarchy) Host.Wake (m);
			return c;
		}

		public T GetComponent<T> () { foreach (Component c in components) if (c is T t) return t; return default (T); }
		public Component GetComponent (Type type) => components.FirstOrDefault (c => type.IsInstanceOfType (c));

		public void SetActive (bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy && inScene) Activate (value);
		}

		// The tree's hierarchy activity changed: Awake the first time, then OnEnable / OnDisable (coroutines stop).
		internal void Activate (bool value)
		{
			foreach (Component c in components.ToArray ())
				if (c is MonoBehaviour m)
				{
					if (value && !m.awoken) Host.Wake (m);
					else if (m.awoken && m.on) { if (!value) Host.StopCoroutines (m); m.Enable (value); }
				}
			foreach (Transform child in transform.children.ToArray ()) if (child.gameObject.activeSelfValue) child.gameObject.Activate (value);
		}

		public static GameObject Find (string name)
		{
			string[] path = name.Trim ('/').Split ('/');
			foreach (GameObject g in Host.objects)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				Transform t = g.transform;
				int i = path.Length - 1;
				while (i >= 0 && t != null && t.name == path[i]) { t = t.parent; i--; }
				if (i < 0 && (!name.StartsWith ("/") || t == null)) return g;
			}
			return null;
		}

		/// <summary>
		/// A name that no script defines is skipped silently in this stub, while Unity by default
		/// logs an error when a message finds no receiver.
		/// </summary>
		public void SendMessage (string methodName) { Send (methodName, false, null); }
		public void SendMessage (string methodName, object value) { Send (methodName, true, value); }

		// Every script's method of that name, private ones too: with no parameter, or one that takes the value.
		void Send (string methodName, bool hasValue, object value)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray ())
			{
				if (!(c is MonoBehaviour)) continue;
				MethodInfo[] methods = Host.Methods (c.GetType (), methodName); // fewest parameters first
				foreach (MethodInfo m in hasValue ? methods.Reverse () : methods)
				{
					ParameterInfo[] ps = m.GetParameters ();
					if (ps.Length == 0) { Host.Invoke (m, c, null); break; }
					if (ps.Length == 1 && hasValue && Host.Fit (value, ps[0].ParameterType, out object arg)) { Host.Invoke (m, c, new[] { arg }); break; }
				}
			}
		}
	}
}

// Stand-in for Unity's player loop: the host (example/ and tests) runs frames, resets the world and sets the device state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		internal class Pending
		{
			public readonly MonoBehaviour target;
			public readonly string method;
			public readonly float due;
			public Pending (MonoBehaviour target, string method, float due) { this.target = target; this.method = method; this.due = due; }
		}

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Object> destroyQueue = new List<Object> ();
		internal static readonly List<Pending> invokes = new List<Pending> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static bool loadingTemplate;
		internal static int frameCount;
		internal static string nextScene;

		/// <summary>Called with the scene name once Application.LoadLevel / SceneManager.LoadScene cleared the old scene at the frame's end; the host lays out the new one.</summary>
		public static Action<string> SceneLoaded;

		/// <summary>What Physics.Raycast(ray, layerMask) hits: unset or null = nothing.</summary>
		public static Func<Ray, int, RaycastHit?> Raycast;

		/// <summary>All live scene objects (roots and children).</summary>
		public static IEnumerable<GameObject> Objects => objects.Where (g => !g.destroyed);

		/// <summary>One frame: pending Starts, FixedUpdate, Update, due Invokes, coroutines, LateUpdate, OnGUI, destroys, then time steps.</summary>
		public static void Frame ()
		{
			frameCount++;
			foreach (MonoBehaviour m in Running ()) if (!m.started && Live (m)) { m.started = true; Call (m, "Start"); }
			foreach (string step in new[] { "FixedUpdate", "Update" })
				foreach (MonoBehaviour m in Running ()) if (m.started && Live (m)) Call (m, step);
			foreach (Pending p in invokes.Where (p => p.due <= Time.time + 1e-4f).OrderBy (p => p.due).ToList ())
				if (invokes.Remove (p) && p.target) Call (p.target, p.method);
			foreach (Coroutine c in coroutines.ToList ())
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove (c);
				else if (c.Due ()) c.Step ();
			foreach (string step in new[] { "LateUpdate", "OnGUI" })
				foreach (MonoBehaviour m in Running ()) if (m.started && Live (m)) Call (m, step);
			DestroyQueued ();
			if (nextScene != null) LoadNextScene ();
			Input.EndFrame ();
			Time.deltaTime = Time.fixedStep * Time.timeScale;
			Time.time += Time.deltaTime;
		}

		/// <summary>Frames until that much game time has passed.</summary>
		public static void Run (float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - 1e-4f) Frame ();
		}

		/// <summary>Forget every object, invoke, coroutine, loaded prefab, scene name, time, input, raycast and PlayerPrefs cache (SceneLoaded stays).</summary>
		public static void Reset ()
		{
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear (); destroyQueue.Clear (); invokes.Clear (); coroutines.Clear ();
			nextScene = null;
			Raycast = null;
			SceneManagement.SceneManager.activeName = "";
			Resources.cache.Clear ();
			PlayerPrefs.Forget ();
			Time.time = 0f; Time.timeScale = 1f; Time.deltaTime = Time.fixedStep;
			Input.Reset ();
			Screen.width = 1280; Screen.height = 720;
			Application.systemLanguage = SystemLanguage.English;
		}

		/// <summary>Press (down = true) or release the mouse / single touch at a screen position; the edge lasts one frame.</summary>
		public static void SetMouse (Vector3 position, bool down) { Input.SetMouse (position, down); }

		/// <summary>Press or release a key; the edge lasts one frame.</summary>
		public static void SetKey (KeyCode key, bool down) { Input.SetKey (key, down); }

		/// <summary>Set an axis ("Horizontal", "Vertical", ...).</summary>
		public static void SetAxis (string axis, float value) { Input.axes[axis] = value; }

		static List<MonoBehaviour> Running () => objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<MonoBehaviour> ().Where (Live).ToList ();

		// Still enabled, on an active object and not destroyed (an earlier script of the frame may have changed that).
		static bool Live (MonoBehaviour m) => m.on && !m.destroyed && m.owner.activeInHierarchy;

		internal static void Wake (MonoBehaviour m)
		{
			m.awoken = true;
			Call (m, "Awake");
			if (m.on && !m.destroyed) Call (m, "OnEnable");
		}

		internal static void StopCoroutines (MonoBehaviour m) { coroutines.RemoveAll (c => c.owner == m); }

		static void DestroyQueued ()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt (0);
				if (o.destroyed) continue;
				if (o is GameObject g) Kill (g, true);
				else if (o is Component c) { c.owner.components.Remove (c); Gone (c); }
				else o.destroyed = true;
			}
		}

		internal static void Kill (GameObject g, bool detach)
		{
			if (detach && g.transform.parent != null) g.transform.parent.children.Remove (g.transform);
			foreach (Transform child in g.transform.children) Kill (child.gameObject, false);
			if (g.activeInHierarchy) foreach (Component c in g.components) if (c is MonoBehaviour m && m.on && m.awoken) Call (m, "OnDisable");
			foreach (Component c in g.components) Gone (c);
			g.destroyed = true;
			objects.Remove (g);
		}

		static void Gone (Component c)
		{
			if (c is MonoBehaviour m) { StopCoroutines (m); invokes.RemoveAll (p => p.target == m); }
			c.destroyed = true;
		}

		/// <summary>A scene change, done at the end of the frame (LoadNextScene).</summary>
		internal static void ChangeScene (string name) { nextScene = name; }

		// Destroy every root object that is not DontDestroyOnLoad, let the host lay out the new scene, then send OnLevelWasLoaded.
		static void LoadNextScene ()
		{
			string name = nextScene;
			nextScene = null;
			SceneManagement.SceneManager.activeName = name;
			foreach (GameObject g in objects.ToList ()) if (!g.destroyed && g.transform.parent == null && !g.keep) Kill (g, false);
			SceneLoaded?.Invoke (name);
			foreach (MonoBehaviour m in Running ()) Call (m, "OnLevelWasLoaded");
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]> ();

		internal static MethodInfo[] Methods (Type type, string name)
		{
			if (!methodCache.TryGetValue ((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo> ();
				for (Type t = type; t != null && t != typeof (MonoBehaviour); t = t.BaseType)
					list.AddRange (t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where (m => m.Name == name));
				methodCache[(type, name)] = found = list.OrderBy (m => m.GetParameters ().Length).ToArray ();
			}
			return found;
		}

		/// <summary>Call a script's method by name with no arguments (life cycle messages, Invoke).</summary>
		internal static void Call (MonoBehaviour m, string name)
		{
			MethodInfo mi = Methods (m.GetType (), name).FirstOrDefault (x => x.GetParameters ().Length == 0);
			if (mi == null) return;
			object r = Invoke (mi, m, null);
			if (r is System.Collections.IEnumerator e) m.StartCoroutine (e);
		}

		internal static object Invoke (MethodInfo mi, object target, object[] args)
		{
			try { return mi.Invoke (target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture (e.InnerException).Throw (); return null; }
		}

		/// <summary>A message value converted loosely to the parameter's type (int, float, string, object).</summary>
		internal static bool Fit (object value, Type type, out object arg)
		{
			arg = value;
			if (value == null) return !type.IsValueType;
			if (type.IsInstanceOfType (value)) return true;
			try { arg = Convert.ChangeType (value, type, System.Globalization.CultureInfo.InvariantCulture); return true; }
			catch (Exception) { return false; }
		}
	}
}

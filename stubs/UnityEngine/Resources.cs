// Stand-in for Unity's Resources: reads the shipped files under <output>/Resources (see Load for the forms).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object> ();

		static string Root => Path.Combine (AppContext.BaseDirectory, "Resources");

		public static Object Load (string path) => Load (path, typeof (Object));

		public static T Load<T> (string path) where T : Object => Load (path, typeof (T)) as T;

		// "<path>.prefab" = a view template (not in the scene); .txt/.xml/.json/.bytes = a TextAsset;
		// no file: a blank asset of the asked type named after the path (missing art), or a blank GameObject.
		public static Object Load (string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.Name;
			if (cache.TryGetValue (key, out Object found)) return found;
			string file = Path.Combine (Root, path);
			Object asset = null;
			if (typeof (GameObject).IsAssignableFrom (systemTypeInstance) || systemTypeInstance == typeof (Object))
				if (File.Exists (file + ".prefab")) asset = Prefab (File.ReadAllLines (file + ".prefab"));
			if (asset == null && (systemTypeInstance == typeof (TextAsset) || systemTypeInstance == typeof (Object)))
			{
				string text = new[] { ".txt", ".xml", ".json", ".bytes" }.Select (e => file + e).FirstOrDefault (File.Exists);
				if (text != null) asset = new TextAsset { bytes = File.ReadAllBytes (text) };
			}
			if (asset == null)
			{
				Type blank = systemTypeInstance == typeof (Object) ? typeof (GameObject) : systemTypeInstance;
				if (blank == typeof (GameObject)) asset = Template (() => new GameObject ());
				else if (blank != typeof (TextAsset)) asset = (Object)Activator.CreateInstance (blank);
			}
			if (asset != null) { asset.name = Path.GetFileName (path); cache[key] = asset; }
			return asset;
		}

		static GameObject Template (Func<GameObject> build)
		{
			Host.loadingTemplate = true;
			try { return build (); } finally { Host.loadingTemplate = false; }
		}

		// One line a GameObject, two spaces of indent per level: name, then component type names,
		// each optionally followed by field=value tokens for that component (tokens before the first component set the
		// transform's, e.g. anchoredPosition=x,y; a vector is x,y or x,y,z). A reference's value is a path inside
		// the view (its own name for the top) or else a Resources path; a list's values are joined by ','.
		static GameObject Prefab (string[] lines) => Template (() =>
		{
			var stack = new List<GameObject> ();
			var links = new List<Action<Transform>> ();
			foreach (string line in lines)
			{
				if (line.Trim ().Length == 0) continue;
				int depth = (line.Length - line.TrimStart (' ').Length) / 2;
				string[] tokens = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
				var g = new GameObject (tokens[0].Replace ("%20", " ")); // a space in a name is written %20 ("Scroll%20View")
				if (depth > 0) g.transform.SetParent (stack[depth - 1].transform, false);
				stack.RemoveRange (depth, stack.Count - depth);
				stack.Add (g);
				Component c = null;
				foreach (string token in tokens.Skip (1))
				{
					int eq = token.IndexOf ('=');
					if (eq < 0) c = g.AddComponent (TypeNamed (token));
					else Assign (c ?? (Component)g.transform, token.Substring (0, eq), token.Substring (eq + 1), links);
				}
			}
			foreach (Action<Transform> link in links) link (stack[0].transform);
			return stack[0];
		});

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type> ();

		static Type TypeNamed (string name)
		{
			if (!types.TryGetValue (name, out Type t))
			{
				t = AppDomain.CurrentDomain.GetAssemblies ().Where (a => !a.IsDynamic).SelectMany (Types)
					.FirstOrDefault (x => x.Name == name && typeof (Component).IsAssignableFrom (x));
				types[name] = t ?? throw new Exception ("Resources: no component type " + name);
			}
			return t;
		}

		static Object Linked (Transform root, string path, Type type)
		{
			if (path.Length == 0) return null; // an empty entry: "None" in the inspector
			if (!typeof (GameObject).IsAssignableFrom (type) && !typeof (Component).IsAssignableFrom (type)) return Load (path, type);
			GameObject g = (path == root.name ? root : root.Find (path.Replace ("%20", " ")))?.gameObject ?? Load<GameObject> (path);
			return type == typeof (GameObject) ? g : g.GetComponent (type);
		}

		static Type[] Types (Assembly a)
		{
			try { return a.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null).ToArray (); }
		}

		static void Assign (Component c, string member, string text, List<Action<Transform>> links)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo f = c.GetType ().GetField (member, flags);
			PropertyInfo p = f == null ? c.GetType ().GetProperty (member, flags) : null;
			Type type = f?.FieldType ?? p?.PropertyType ?? throw new Exception ("Resources: " + c.GetType ().Name + " has no " + member);
			if (typeof (Events.UnityEvent).IsAssignableFrom (type)) // a call set in the inspector: "target.Method" or "target.Method:text"
			{
				string[] call = text.Split (':');
				int dot = call[0].LastIndexOf ('.');
				links.Add (root => ((Events.UnityEvent)f.GetValue (c)).calls.Add (((GameObject)Linked (root, call[0].Substring (0, dot), typeof (GameObject)), call[0].Substring (dot + 1), call.Length > 1 ? call[1] : null)));
				return;
			}
			Type item = type.IsGenericType ? type.GetGenericArguments ()[0] : type.IsArray ? type.GetElementType () : type;
			if (typeof (Object).IsAssignableFrom (item))
			{
				links.Add (root =>
				{
					var list = (System.Collections.IList)Activator.CreateInstance (typeof (List<>).MakeGenericType (item));
					foreach (string path in text.Split (',')) list.Add (Linked (root, path, item));
					Array array = type.IsArray ? Array.CreateInstance (item, list.Count) : null;
					if (array != null) list.CopyTo (array, 0);
					object value = type.IsGenericType ? list : array ?? list[0];
					if (f != null) f.SetValue (c, value); else p.SetValue (c, value);
				});
				return;
			}
			if (type.IsGenericType || type.IsArray)
			{
				var values = (System.Collections.IList)Activator.CreateInstance (typeof (List<>).MakeGenericType (item));
				foreach (string v in text.Split (',')) values.Add (Convert.ChangeType (v, item, CultureInfo.InvariantCulture));
				Array array = type.IsArray ? Array.CreateInstance (item, values.Count) : null;
				if (array != null) values.CopyTo (array, 0);
				if (f != null) f.SetValue (c, array ?? values); else p.SetValue (c, array ?? values);
				return;
			}
			float[] n = type == typeof (Color) || type == typeof (Vector2) || type == typeof (Vector3) ? text.Split (',').Select (x => float.Parse (x, CultureInfo.InvariantCulture)).ToArray () : null;
			object value = type == typeof (Color) ? new Color (n[0], n[1], n[2], n[3]) : type == typeof (Vector2) ? new Vector2 (n[0], n[1])
				: type == typeof (Vector3) ? new Vector3 (n[0], n[1], n.Length > 2 ? n[2] : 0f) : type.IsEnum ? Enum.Parse (type, text) : Convert.ChangeType (text, type, CultureInfo.InvariantCulture);
			if (f != null) f.SetValue (c, value); else p.SetValue (c, value);
		}
	}
}

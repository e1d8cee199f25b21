// Stand-in for Unity's PlayerPrefs: one file "PlayerPrefs.txt" in $UNITY_PLAYERPREFS_DIR (default: the working folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		static string FilePath => Path.Combine (Environment.GetEnvironmentVariable ("UNITY_PLAYERPREFS_DIR") ?? ".", "PlayerPrefs.txt");

		// One "key<TAB>value" line each, newlines and tabs escaped.
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, string> ();
					if (File.Exists (FilePath))
						foreach (string line in File.ReadAllLines (FilePath))
						{
							string[] kv = line.Split ('\t');
							if (kv.Length == 2) prefs[Unescape (kv[0])] = Unescape (kv[1]);
						}
				}
				return prefs;
			}
		}

		static string Escape (string s) => s.Replace ("\\", "\\\\").Replace ("\t", "\\t").Replace ("\n", "\\n").Replace ("\r", "\\r");
		static string Unescape (string s) => s.Replace ("\\\\", "\0").Replace ("\\t", "\t").Replace ("\\n", "\n").Replace ("\\r", "\r").Replace ("\0", "\\");

		/// <summary>
		/// Each set rewrites the whole file at once here, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or a normal quit.
		/// </summary>
		static void Set (string key, string value) { Prefs[key] = value; Write (); }

		static void Write ()
		{
			Directory.CreateDirectory (Path.GetDirectoryName (Path.GetFullPath (FilePath)));
			File.WriteAllLines (FilePath, prefs.Select (p => Escape (p.Key) + "\t" + Escape (p.Value)));
		}

		public static bool HasKey (string key) => Prefs.ContainsKey (key);
		public static void DeleteKey (string key) { if (Prefs.Remove (key)) Write (); }
		public static int GetInt (string key) => Prefs.TryGetValue (key, out string v) && int.TryParse (v, out int i) ? i : 0;
		public static void SetInt (string key, int value) { Set (key, value.ToString ()); }
		public static string GetString (string key) => Prefs.TryGetValue (key, out string v) ? v : "";
		public static void SetString (string key, string value) { Set (key, value); }

		internal static void Forget () { prefs = null; }
	}
}

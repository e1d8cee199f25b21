// Stand-in for Unity's WWW and WWWForm, and for the game's save server behind them (a game's server is not rebuilt):
// a posted form with action "save" keeps its body (what follows the "}" the game puts before it) under its id, "load"
// answers the kept body for that id, an unknown id answers empty text with an error. Kept in memory for the run.
// Any other request (no form, as DataSet.DownloadXML's tables, which the server here does not hold) ends at once with
// the server's error page: an error and the page's text.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string> ();
		public void AddField (string fieldName, string value) { fields[fieldName] = value; }
	}

	public class WWW
	{
		static readonly Dictionary<string, string> saved = new Dictionary<string, string> ();

		public WWW (string url)
		{
			error = "404 Not Found";
			text = "<html><head><title>404 Not Found</title></head><body>Not Found</body></html>";
		}

		public WWW (string url, WWWForm form)
		{
			form.fields.TryGetValue ("id", out string id);
			form.fields.TryGetValue ("action", out string action);
			if (action == "save" && id != null && form.fields.TryGetValue ("body", out string body))
			{
				saved[id] = body.Substring (body.IndexOf ('}') + 1);
				error = null;
			}
			else if (action == "load" && id != null && saved.TryGetValue (id, out string kept))
			{
				text = kept;
				error = null;
			}
		}

		public bool isDone => true;
		public string error { get; } = "no such save on the server";
		public string text { get; } = "";
	}
}

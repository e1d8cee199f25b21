// Stand-in for Unity's WWW and WWWForm (the game's save server): there is no server here, every request ends at once with an error and no text.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		public readonly Dictionary<string, string> fields = new Dictionary<string, string> ();

		public void AddField (string fieldName, string value) { fields[fieldName] = value; }
	}

	public class WWW
	{
		public readonly string url;
		public readonly WWWForm form;

		public WWW (string url) { this.url = url; }
		public WWW (string url, WWWForm form) { this.url = url; this.form = form; }

		public bool isDone => true;
		public string error => "no save server here";
		public string text => "";
	}
}

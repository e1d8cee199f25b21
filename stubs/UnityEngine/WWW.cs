// Stand-in for Unity's WWW and WWWForm (the game's save server): there is no server here, every request ends at once with an error and no text.
namespace UnityEngine
{
	public class WWWForm
	{
		public void AddField (string fieldName, string value) { }
	}

	public class WWW
	{
		public WWW (string url) { }
		public WWW (string url, WWWForm form) { }

		public bool isDone => true;
		public string error => "no save server here";
		public string text => "";
	}
}

// The start: does Unity's part (lays out each scene the game loads), starts the game at its first scene,
// the logo, picks a language on a first start, goes on through the loading scene to the title and prints what it shows.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program {
	public static void Main () {
		Host.SceneLoaded = GameHost.LoadScene;
		SceneManager.LoadScene ("StartScene");
		for (int frame = 0; frame < 2000 && SceneManager.GetActiveScene ().name != "Title"; frame++) {
			Host.Frame ();
			GameObject panel = GameObject.Find ("Canvas/languagePanel");
			if (panel) {
				Console.WriteLine ("first start: the language panel, English chosen");
				panel.transform.Find ("button_en").GetComponent<UnityEngine.UI.Button> ().onClick.Invoke ();
			}
		}
		Host.Run (1f);
		DataSet dataSet = GameObject.Find ("SystemManager").GetComponent<DataSet> ();
		TitleManager title = GameObject.Find ("TitleManager").GetComponent<TitleManager> ();
		Console.WriteLine ("language: " + dataSet.language);
		Console.WriteLine ("title image: " + (title.titleImage ? title.titleImage.sprite.name : "none (English title)"));
		Console.WriteLine ("tune: " + title.musicNameText.text + " " + title.musicCountText.text);
		Console.WriteLine ("scene: " + SceneManager.GetActiveScene ().name);
	}
}

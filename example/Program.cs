// The start: does Unity's part for the title scene, runs it, and prints what the title shows.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program {
	public static void Main () {
		DataSet dataSet = GameHost.BuildSystem ();
		TitleManager title = null;
		Host.SceneLoaded = scene => {
			GameHost.BuildScene ();
			if (scene == "Title") {
				title = GameHost.BuildTitle ();
			} else {
				Console.WriteLine ("scene change: " + scene + " (its own objects not laid out by this host)");
			}
		};
		SceneManager.LoadScene ("Title");
		Host.Run (1f);
		Console.WriteLine ("language: " + dataSet.language);
		Console.WriteLine ("title image: " + (title.titleImage ? title.titleImage.sprite.name : "none (English title)"));
		Console.WriteLine ("tune: " + title.musicNameText.text + " " + title.musicCountText.text);
		Console.WriteLine ("scene: " + SceneManager.GetActiveScene ().name);
	}
}

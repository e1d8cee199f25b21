// The host's part (what Unity's scene files would hold): lays out the objects a scene starts with.
// Engine scenes are not written; the example and the tests build their scenes with this code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class GameHost {

	// "SystemManager" with the game's systems, "Canvas" with its layers, and "mainCamera/camera": every scene has them.
	public static DataSet BuildSystem () {
		Screen.width = 1280;
		Screen.height = 720;
		GameObject camera = Child (new GameObject ("mainCamera"), "camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();
		GameObject canvas = new GameObject ("Canvas");
		foreach (string layer in new [] { "BackgroundUI", "NormalUI", "TopUI" }) {
			Child (canvas, layer);
		}
		GameObject system = new GameObject ("SystemManager");
		DataSet dataSet = system.AddComponent<DataSet> ();
		system.AddComponent<UIOperator> ();
		system.AddComponent<EventOperator> ();
		system.AddComponent<BattleSystem> ();
		system.AddComponent<GPGSManager> ();
		return dataSet;
	}

	// The title scene: the objects and inspector fields that TitleManager reads.
	public static TitleManager BuildTitle () {
		GameObject player = new GameObject ("iruddy_0");
		player.AddComponent<Animator> ();
		Child (player, "head").AddComponent<SkinnedMeshRenderer> ().material = new Material ();
		foreach (string name in new [] { "musicButton", "button_login", "failureObj", "failure" }) {
			new GameObject (name);
		}
		TitleManager title = new GameObject ("TitleManager").AddComponent<TitleManager> ();
		title.playerObj = player;
		title.playerFace = player.transform.Find ("head").gameObject;
		title.musicNameText = new GameObject ("musicNameText").AddComponent<Text> ();
		title.musicCountText = new GameObject ("musicCountText").AddComponent<Text> ();
		title.musicIcon = new GameObject ("musicIcon").AddComponent<Animator> ();
		title.titleImage = new GameObject ("titleImage").AddComponent<Image> ();
		foreach (string lang in new [] { "kr", "en", "ja", "cn", "tw" }) {
			title.titleList.Add (Resources.Load<Sprite> ("Title/title_" + lang));
		}
		title.whitePlan = new Material ();
		return title;
	}

	static GameObject Child (GameObject parent, string name) {
		GameObject child = new GameObject (name);
		child.transform.SetParent (parent.transform);
		return child;
	}
}

// The host's part (what Unity's scene files would hold): lays out the objects a scene starts with.
// Engine scenes are not written; the example and the tests build their scenes with this code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class GameHost {

	// Unity's part on a scene load: lays out what each scene the game loads holds (Host.SceneLoaded).
	public static void LoadScene (string scene) {
		switch (scene) {
		case "StartScene": BuildScene (); BuildLogo (); break;
		case "LoadingScene": BuildSystem (); break;
		case "Title": BuildScene (); BuildTitle (); break;
		default: BuildScene (); BuildField (); break;
		}
	}

	// The first scene: the logo as RogoAnimation looks it up (its panel, the black cover, the logo's parts).
	public static RogoAnimation BuildLogo () {
		GameObject rogo = new GameObject ("rogo");
		rogo.AddComponent<CanvasGroup> ().alpha = 1f;
		GameObject panel = Child (rogo, "Panel");
		Child (panel, "blackImage").AddComponent<CanvasGroup> ().alpha = 1f;
		foreach (string name in new [] { "kiwiImage", "companyName", "Image" }) {
			Child (panel, name);
		}
		RogoAnimation logo = rogo.AddComponent<RogoAnimation> ();
		logo.multiLanguage = true;
		return logo;
	}

	// "SystemManager" with the game's systems, and what every scene holds.
	public static DataSet BuildSystem () {
		Screen.width = 1280;
		Screen.height = 720;
		BuildScene ();
		GameObject system = new GameObject ("SystemManager");
		DataSet dataSet = system.AddComponent<DataSet> ();
		system.AddComponent<UIOperator> ();
		system.AddComponent<EventOperator> ();
		system.AddComponent<BattleSystem> ();
		system.AddComponent<GPGSManager> ();
		return dataSet;
	}

	// What every scene holds: "Canvas" (a screen's canvas: its centre at the screen's) with its layers, and "mainCamera/camera".
	public static void BuildScene () {
		GameObject camera = Child (new GameObject ("mainCamera"), "camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();
		GameObject canvas = new GameObject ("Canvas");
		canvas.transform.position = new Vector3 (Screen.width / 2f, Screen.height / 2f, 0f);
		foreach (string layer in new [] { "BackgroundUI", "NormalUI", "TopUI" }) {
			Child (canvas, layer);
		}
	}

	// What a field map holds besides: "playerObj" with the parts Player looks up, and SceneStarter on the Canvas.
	public static SceneStarter BuildField () {
		GameObject playerObj = new GameObject ("playerObj");
		playerObj.AddComponent<NavMeshAgent> ();
		playerObj.AddComponent<Animator> ();
		playerObj.AddComponent<Obj_basic> ();
		Child (playerObj, "head").AddComponent<SkinnedMeshRenderer> ().material = new Material ();
		Child (playerObj, "body");
		Child (playerObj, "hair");
		Child (playerObj, "shadow").AddComponent<Projector> ();
		GameObject checker = Child (playerObj, "eventChecker");
		checker.layer = 12;
		checker.AddComponent<SphereCollider> ();
		GameObject bone = playerObj;
		foreach (string b in "Bip003,Bip003 Pelvis,Bip003 Spine,Bip003 Spine1,Bip003 Spine2,Bip003 Spine3,Bip003 Neck,Bip003 R Clavicle,Bip003 R UpperArm,Bip003 R Forearm,Bip003 R Hand".Split (',')) {
			bone = Child (bone, b);
		}
		Player player = playerObj.AddComponent<Player> ();
		player.hand = bone.transform;
		player.miniMapCamera = new GameObject ("miniMapCamera").AddComponent<Camera> ().transform;
		player.miniMapPoint = new GameObject ("miniMapPoint").transform;
		return GameObject.Find ("Canvas").AddComponent<SceneStarter> ();
	}

	// The title scene: the objects and inspector fields that TitleManager reads, and the title's buttons.
	public static TitleManager BuildTitle () {
		GameObject player = new GameObject ("iruddy_0");
		player.AddComponent<Animator> ();
		Child (player, "head").AddComponent<SkinnedMeshRenderer> ().material = new Material ();
		foreach (string name in new [] { "failureObj", "failure" }) {
			new GameObject (name);
		}
		TitleManager title = new GameObject ("TitleManager").AddComponent<TitleManager> ();
		GameObject music = new GameObject ("musicButton");
		AddButton (Child (music, "button_pre"), title.gameObject, "ChangeBGM", -1);
		AddButton (Child (music, "button_next"), title.gameObject, "ChangeBGM", 1);
		AddButton (new GameObject ("button_newStory"), title.gameObject, "NewStory");
		AddButton (new GameObject ("button_continue"), title.gameObject, "Continue");
		AddButton (new GameObject ("button_diary"), title.gameObject, "OpenDiary");
		AddButton (new GameObject ("button_option"), null, "MakePanel", "optionPanel");
		AddButton (new GameObject ("button_login"), null, "MakePanel", "googlePlayPanel");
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

	// A button sending functionName, with its message if one is given, to target (with none, to the SystemManager).
	static void AddButton (GameObject obj, GameObject target, string functionName, object message = null) {
		obj.AddComponent<Button> ();
		ButtonBasic button = obj.AddComponent<ButtonBasic> ();
		button.targetObj = target;
		button.targetToSystemManager = target == null;
		button.functionName = functionName;
		button.multiValues = message != null;
		if (message is int n) button.intMessage = n; else if (message != null) button.stringMessage = (string)message;
	}

	public static GameObject Child (GameObject parent, string name) {
		GameObject child = new GameObject (name);
		child.transform.SetParent (parent.transform);
		return child;
	}
}

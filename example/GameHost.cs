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
		case "WitchHouse": BuildScene (); BuildHome (); break;
		default:
			BuildScene ();
			BuildField ();
			new GameObject ("warpOut_0").transform.position = new Vector3 (2f, 0f, -3f);	// where the home's door leads
			break;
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
		GameObject canvas = GameObject.Find ("Canvas");
		foreach (string lang in new [] { "kr", "cn", "tw", "ja", "en" }) {	// shown when the device refuses the storage permission
			Child (canvas, "PermissionText_" + lang).AddComponent<Text> ().color = new Color (1f, 1f, 1f, 0f);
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

	// "playerObj" with the parts Player looks up (its eventChecker meets the map's triggers); the hand is her right hand.
	public static Player BuildPlayer () {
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
		return player;
	}

	// What a field map holds besides: the player with her mini map's camera and point, and SceneStarter on the Canvas.
	public static SceneStarter BuildField () {
		Player player = BuildPlayer ();
		player.miniMapCamera = new GameObject ("miniMapCamera").AddComponent<Camera> ().transform;
		player.miniMapPoint = new GameObject ("miniMapPoint").transform;
		return GameObject.Find ("Canvas").AddComponent<SceneStarter> ();
	}

	// The home ("WitchHouse"): the player, the room's points, its objects and a doll, the prologue's and the failure doll's
	// event points, the training week's places, homeUI (HomeController) with its button, and the scene start.
	public static HomeController BuildHome () {
		Player player = BuildPlayer ();
		player.gameObject.AddComponent<CapsuleCollider> ();	// HomeController turns it off and on
		player.rightHand = player.hand;
		int x = 0;
		foreach (string point in "makingPoint,makingPoint2,doorPoint,sleepPoint,diaryPoint,darkDoorPoint,bookPoint,boxPoint,underPoint,underStart,sign_door,potPoint,sign_box,underPointTop,underStartPoint,darkDoor,diaryCameraPoint,startPoint,ladderPoint_top,ladderPoint_floor,point_boar,potCameraPoint".Split (',')) {
			new GameObject (point).transform.position = new Vector3 (x++, 0f, 2f);
		}
		string[] byTheDoor = { "enterPoint", "outPoint", "failurePoint" };
		for (int i = 0; i < byTheDoor.Length; i++) {
			new GameObject (byTheDoor[i]).transform.position = new Vector3 (2f, 0f, 3f + i);
		}
		GameObject door = new GameObject ("door");
		door.AddComponent<Animator> ();
		foreach (string name in new [] { "box", "pillow", "magicPot", "magicBook", "diary", "centerPoint", "door", "underPointTop", "underStartPoint" }) {
			GameObject roomObject = GameObject.Find (name) ?? new GameObject (name);	// the door and the last two are there already
			roomObject.tag = "roomObject";
			roomObject.layer = 13;	// the layer the home's tap ray asks for
			roomObject.AddComponent<SphereCollider> ();
		}
		EventLoader prologue = new GameObject ("event_pro_0").AddComponent<EventLoader> ();	// where a new story's player stands
		prologue.eventName = "EventFiles/event_pro_0";
		prologue.noStartSwitchNum = 1;
		EventLoader failure = new GameObject ("23_tuto_failure").AddComponent<EventLoader> ();	// started by HomeController.SetFailure
		failure.transform.position = new Vector3 (-6f, 0f, 2f);
		failure.eventName = "EventFiles/event_23";
		failure.startSwitch = 50;
		failure.noStartSwitchNum = 4;
		foreach (EventLoader point in new [] { prologue, failure }) point.meetingRange = 1f;
		GameObject pot = new GameObject ("potEffectBox");
		Child (pot, "smog").AddComponent<ParticleSystem> ();
		Child (pot, "particle").AddComponent<ParticleSystem> ();
		GameObject doll = new GameObject ("boar");
		doll.tag = "doll";
		doll.AddComponent<Animator> ();
		doll.AddComponent<CapsuleCollider> ();
		for (int i = 0; i < 8; i++) new GameObject ("sportCamera_" + i).transform.position = new Vector3 (i, 3f, 0f);
		for (int i = 0; i < 4; i++) new GameObject ("runPoint_" + i).transform.position = new Vector3 (i % 2 * 4, 0f, i / 2 * 4);
		foreach (string name in new [] { "sportPoint_0,2", "sportPoint_1", "sportPoint_4", "sportPoint_5", "sportPoint_6,7", "sportPoint_magic_1", "sportPoint_magic_2" }) new GameObject (name);
		new GameObject ("rabbitDoll").AddComponent<Animation> ();
		GameObject canvas = GameObject.Find ("Canvas");
		canvas.AddComponent<SceneStarter> ().staticCamera = true;
		GameObject home = Child (canvas, "homeUI");
		home.AddComponent<CanvasGroup> ();
		Child (Child (home, "soulStone"), "fillImage").AddComponent<Image> ().gameObject.AddComponent<SubSlider> ();
		Child (home, "fullEffect").AddComponent<Image> ();
		Child (home, "sportText").AddComponent<Text> ();
		Child (home, "soulText").AddComponent<Text> ();
		foreach (string bar in new [] { "hpBar", "mpBar" }) Child (home, bar).AddComponent<Image> ().gameObject.AddComponent<SubSlider> ();
		GameObject sportTime = Child (home, "button_sportTime");
		AddButton (sportTime, home, "ShowSportTimeInfo");
		HomeController controller = home.AddComponent<HomeController> ();
		controller.sportPercent = Child (home, "sportPercent").AddComponent<Image> ();
		controller.homeButtons = new [] { sportTime };
		return controller;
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

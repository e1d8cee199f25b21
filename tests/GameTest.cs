using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts from an empty world, each scene laid out by the host as it loads, with PlayerPrefs kept in a fresh folder.
public abstract class GameTest : IDisposable {
	protected GameTest () {
		// Each test gets its own empty PlayerPrefs folder, set before anything starts, so prefs
		// saved by one test are never read by the next.
		Environment.SetEnvironmentVariable ("UNITY_PLAYERPREFS_DIR", Directory.CreateTempSubdirectory ().FullName);
		Host.Reset ();
		// Every scene loaded after the reset is laid out by GameHost.LoadScene.
		Host.SceneLoaded = GameHost.LoadScene;
	}

	public void Dispose () {
		Host.Reset ();
	}

	protected static GameObject Child (GameObject parent, string name) => GameHost.Child (parent, name);

	// The running system after its first frame (title, panels, home).
	protected static DataSet BuildUI () {
		DataSet dataSet = GameHost.BuildSystem ();
		Host.Frame ();
		return dataSet;
	}

	// A field map ("DampWood") with the player, as its scene holds it, started by SceneStarter.
	protected static DataSet BuildField () {
		DataSet dataSet = GameHost.BuildSystem ();
		Host.Frame ();
		// The scene name is set before the field is built and framed, so the field starts as
		// DampWood.
		dataSet.nowSceneName = "DampWood";
		GameHost.BuildField ();
		Host.Frame ();
		return dataSet;
	}

	// The home ("WitchHouse") as a new story from the title reaches it.
	protected static DataSet NewStory () {
		DataSet dataSet = BuildUI ();
		GameHost.BuildTitle ();
		Click ("button_newStory");
		Click ("Canvas/NormalUI/questionPanel/questionPanel_sub/button_ok");
		Host.Run (1.5f);
		return dataSet;
	}

	// The home past its first tutorials, as a save past them holds its switches.
	protected static DataSet BuildHome () {
		DataSet dataSet = NewStory ();
		// Switches 1 to 4 inclusive are set; index 0 is left as the story left it.
		for (int i = 1; i <= 4; i++) dataSet.switchList[i] = true;
		return dataSet;
	}

	// A touch and release on `hit` in the home, met by a ray whose layer mask holds hit's layer (room objects are on 13), and the frame that answers it.
	protected static void Tap (GameObject hit) {
		// A ray meets `hit` only when its mask holds hit's layer bit: layer 13 needs 1 << 13 =
		// 8192 in the mask. A null or destroyed `hit` is false here, so no ray meets anything.
		Host.Raycast = (ray, mask) => hit && (mask & 1 << hit.layer) != 0 ? new RaycastHit { collider = hit.GetComponent<Collider> () } : (RaycastHit?)null;
		// Press and release fall in separate frames, so one frame sees the touch and the next sees
		// it let go.
		Host.SetMouse (new Vector3 (600f, 300f, 0f), true);
		Host.Frame ();
		Host.SetMouse (new Vector3 (600f, 300f, 0f), false);
		Host.Frame ();
	}

	// The home menu (a tap on the character's place, the centre point) and a click on its button.
	protected static void HomeMenu (string button) {
		Tap (GameObject.Find ("centerPoint"));
		// The menu must be open before Click looks its button up, since GameObject.Find only finds
		// active objects.
		Host.Run (4f);
		Click ("homeCharacterMenu/homeCharacterMenu_sub/" + button);
		Host.Frame ();
	}

	// The player's event checker, the collider that map triggers meet.
	protected static Collider Checker (DataSet dataSet) {
		return dataSet.playerObj.transform.Find ("eventChecker").GetComponent<Collider> ();
	}

	// an event point of the map running EventFiles/event_<num>, met by the player
	protected static EventLoader Meet (DataSet dataSet, int num, string enemy = "", string item = "") {
		EventLoader el = new GameObject ("eventPoint").AddComponent<EventLoader> ();
		el.itemID = item;
		el.transform.position = new Vector3 (0f, 0f, 6f);
		el.eventName = "EventFiles/event_" + num;
		el.meetingRange = 2f;
		el.enemyID = enemy;
		// The part before the first '_': "boar_2" gives "boar", and an empty enemy gives an empty
		// id.
		el.enemyObjID = enemy.Split ('_') [0];
		// A frame first, so the new loader's Start has run before the trigger reaches it.
		Host.Frame ();
		// The trigger is delivered by message with the player's checker, as if physics had met it.
		el.SendMessage ("OnTriggerStay", Checker (dataSet));
		Host.Frame ();	// its steps begin
		Host.Frame ();	// what the first step opened starts
		return el;
	}

	// A click on the button at path (a ButtonBasic), once its Start has run and the last click's wait is over.
	protected static void Click (string path) {
		Host.Run (0.25f);
		// If the path is not active yet, Find returns null and this throws.
		GameObject.Find (path).GetComponent<ButtonBasic> ().DoAction ();
	}

	// A tap on the field's floor at that point, and the time to walk there.
	protected static void WalkTo (Vector3 point) {
		GameObject floor = new GameObject ("floor");
		floor.tag = "walkFloor";
		Collider ground = floor.AddComponent<BoxCollider> ();
		// Every ray meets this floor at `point`, whatever its mask.
		Host.Raycast = (ray, mask) => new RaycastHit { point = point, collider = ground };
		Host.SetMouse (new Vector3 (900f, 200f, 0f), true);
		Host.Frame ();
		Host.SetMouse (new Vector3 (900f, 200f, 0f), false);
		Host.Run (2f);
		// Cleared so later taps do not land on this floor.
		Host.Raycast = null;
	}

	// A tap on the screen, and the time to answer it.
	protected static void Tap () {
		Host.SetMouse (Vector3.zero, true);
		Host.Frame ();
		Host.SetMouse (Vector3.zero, false);
		Host.Run (0.5f);
	}
}

/*
 * Drives the game's opening in a test host, where Host.Run advances simulated seconds and
 * Host.Frame runs a single frame, and then checks the active scene, PlayerPrefs and UI objects
 * found by name. The first two tests differ only in whether "languageOption" is already saved,
 * which decides whether the language panel appears before Title. The viewer test loads no scene:
 * it builds its camera, dragons and dropdown in code, then drives them through the dropdown value,
 * GUI.clickedButton and Host.SetKey.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 1 and 15: the game's start (logo, language, loading scene, title), and the dragon viewer.
public class StartTests : GameTest {

	// The game from its first scene, the logo, each scene laid out by the host as it loads.
	static void StartGame () {
		SceneManager.LoadScene ("StartScene");
		// One frame after the load lets the scene's objects exist before a test sends messages to
		// them or runs time.
		Host.Frame ();
	}

	[Fact]
	public void AFirstStartAsksForTheLanguageThenGoesThroughLoadingToTheTitle () {
		StartGame ();
		// After six seconds with no saved language, the game waits on StartScene with the language
		// panel open.
		Host.Run (6f);
		GameObject panel = GameObject.Find ("Canvas/languagePanel");
		Assert.NotNull (panel);
		Assert.Equal ("StartScene", SceneManager.GetActiveScene ().name);

		// Invoking onClick skips input handling; the choice is saved before any time passes, and
		// half a second then reaches Title with the Japanese title sprite.
		panel.transform.Find ("button_ja").GetComponent<Button> ().onClick.Invoke ();
		Assert.Equal ("ja", PlayerPrefs.GetString ("languageOption"));
		Host.Run (0.5f);
		Assert.Equal ("Title", SceneManager.GetActiveScene ().name);
		Assert.Equal ("ja", GameObject.Find ("SystemManager").GetComponent<DataSet> ().language);
		Assert.Equal ("title_ja", GameObject.Find ("titleImage").GetComponent<Image> ().sprite.name);
	}

	[Fact]
	public void ALaterStartGoesStraightThroughLoadingToTheTitle () {
		PlayerPrefs.SetString ("languageOption", "en");
		StartGame ();
		// Three seconds in, the logo is still showing; 6.5 seconds in total reaches Title, with no
		// language panel in between.
		Host.Run (3f);
		Assert.Equal ("StartScene", SceneManager.GetActiveScene ().name);
		Host.Run (3.5f);
		Assert.Equal ("Title", SceneManager.GetActiveScene ().name);
		Assert.Null (GameObject.Find ("languagePanel"));
		Assert.True (GameObject.Find ("SystemManager").GetComponent<DataSet> ().titleMode);
	}

	[Fact]
	public void ARefusedPermissionKeepsTheLogoAndShowsItsTextInTheDevicesLanguage () {
		// The device language is set before the start so the Japanese permission text is the one
		// made opaque while its English twin stays at alpha 0.
		Application.systemLanguage = SystemLanguage.Japanese;
		StartGame ();
		GameObject.Find ("rogo").SendMessage ("SetPermission", "no");	// the device's answer
		Host.Run (10f);
		Assert.Equal ("StartScene", SceneManager.GetActiveScene ().name);
		Assert.Equal (1f, GameObject.Find ("PermissionText_ja").GetComponent<Text> ().color.a);
		Assert.Equal (0f, GameObject.Find ("PermissionText_en").GetComponent<Text> ().color.a);
	}

	[Fact]
	public void DragonViewerShowsTheChosenModelAnimatesItAndOrbits () {
		GameObject[] dragons = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			dragons[i] = new GameObject ("dragon_" + i);
			dragons[i].AddComponent<Animator> ();
			// The dragons sit 10 units apart on x, so the camera's orbit centre shows which dragon
			// it follows.
			dragons[i].transform.position = new Vector3 (i * 10, 0, 0);
		}
		GameObject cam = new GameObject ("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		GUI_Button buttons = cam.AddComponent<GUI_Button> ();
		buttons.myObject = new System.Collections.Generic.List<GameObject> (dragons);
		buttons.myDragonName = new System.Collections.Generic.List<string> { "red", "blue" };
		cam.AddComponent<CameraRotation> ();
		GameObject dropdown = new GameObject ("Dropdown");
		dropdown.AddComponent<Dropdown> ();
		dropdown.AddComponent<GUI_DropDown> ();
		Host.Frame ();
		// The dropdown is filled from myDragonName in list order.
		Assert.Equal (new [] { "red", "blue" }, dropdown.GetComponent<Dropdown> ().options);

		dropdown.GetComponent<Dropdown> ().value = 0;
		Host.Frame ();
		Assert.True (dragons[0].activeSelf);
		Assert.False (dragons[1].activeSelf);

		GUI.clickedButton = "Run";
		Host.Frame ();
		Assert.Equal ("run", dragons[0].GetComponent<Animator> ().trigger);

		// The orbit centre is targetHeight above the chosen dragon; a second of LeftArrow must
		// move the camera yet keep it at CameraRotation.distance from that point, to three decimal
		// places.
		Vector3 eye = dragons[0].transform.position + new Vector3 (0, CameraRotation.targetHeight, 0);
		Vector3 before = cam.transform.position;
		Host.SetKey (KeyCode.LeftArrow, true);
		Host.Run (1f);
		Assert.NotEqual (before, cam.transform.position);
		Assert.Equal (CameraRotation.distance, Vector3.Distance (eye, cam.transform.position), 3);

		CameraRotation orbit = cam.GetComponent<CameraRotation> ();
		Host.SetKey (KeyCode.LeftArrow, false);
		Host.SetKey (KeyCode.DownArrow, true);	// held down to the lowest view
		// Six seconds of DownArrow should hold orbit.y at its lower limit, between -10.1 and -10;
		// one second of UpArrow must then lift it above -9.
		Host.Run (6f);
		Assert.InRange (orbit.y, -10.1f, -10f);
		Host.SetKey (KeyCode.DownArrow, false);
		Host.SetKey (KeyCode.UpArrow, true);
		Host.Run (1f);
		Assert.True (orbit.y > -9f, orbit.y.ToString ());
	}
}

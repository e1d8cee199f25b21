using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 1 and 15: the logo and language choice, and the dragon viewer.
public class StartTests : GameTest {

	static RogoAnimation BuildLogo () {
		new GameObject ("Canvas");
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

	[Fact]
	public void LogoAsksForTheLanguageThenTheChoiceIsStoredAndLoads () {
		BuildLogo ();
		Host.Run (6f);
		GameObject panel = GameObject.Find ("Canvas/languagePanel");
		Assert.NotNull (panel);
		Assert.Equal ("", SceneManager.GetActiveScene ().name);

		panel.transform.Find ("button_en").GetComponent<Button> ().onClick.Invoke ();
		Assert.Equal ("en", PlayerPrefs.GetString ("languageOption"));
		Host.Frame ();
		Assert.Equal ("LoadingScene", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void LogoWithAStoredLanguageGoesStraightToLoading () {
		PlayerPrefs.SetString ("languageOption", "ja");
		BuildLogo ();
		Host.Run (3f);
		Assert.Equal ("", SceneManager.GetActiveScene ().name);
		Host.Run (3f);
		Assert.Equal ("LoadingScene", SceneManager.GetActiveScene ().name);
		Assert.Null (GameObject.Find ("languagePanel"));
	}

	[Fact]
	public void DragonViewerShowsTheChosenModelAnimatesItAndOrbits () {
		GameObject[] dragons = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			dragons[i] = new GameObject ("dragon_" + i);
			dragons[i].AddComponent<Animator> ();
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
		Assert.Equal (new [] { "red", "blue" }, dropdown.GetComponent<Dropdown> ().options);

		dropdown.GetComponent<Dropdown> ().value = 0;
		Host.Frame ();
		Assert.True (dragons[0].activeSelf);
		Assert.False (dragons[1].activeSelf);

		GUI.clickedButton = "Run";
		Host.Frame ();
		Assert.Equal ("run", dragons[0].GetComponent<Animator> ().trigger);

		Vector3 eye = dragons[0].transform.position + new Vector3 (0, CameraRotation.targetHeight, 0);
		Vector3 before = cam.transform.position;
		Host.SetKey (KeyCode.LeftArrow, true);
		Host.Run (1f);
		Assert.NotEqual (before, cam.transform.position);
		Assert.Equal (CameraRotation.distance, Vector3.Distance (eye, cam.transform.position), 3);
	}
}

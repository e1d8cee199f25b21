/*
 * Runs the options popup. On Start it reads the sound, BGM and movement settings from PlayerPrefs
 * into its labels, and the toggle methods write new values back to PlayerPrefs and to the shared
 * DataSet. Scene changes go through a confirmation panel, then a fade, then the scene switch, with
 * each step naming the next by method name. A hidden save panel appears after more than twelve
 * CountIt calls and uploads or downloads the save string kept under one PlayerPrefs key, keyed by
 * the code typed into codeText.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

using System.Xml.Serialization;

using System;

using System.Text;
using System.Security.Cryptography;
public class OptionPanel : MonoBehaviour {
    
	private Text soundText;
	private Text BGMText;
    private DataSet dataSet;
	public Text movingText;
	public Text codeText;

	public CanvasGroup savePanel;

	/// <summary>
	/// Counts CountIt calls; the save panel unlocks on the 13th.
	/// </summary>
	int callCount;

	/// <summary>
	/// On the title screen these rows are moved 35 units down, and entries already destroyed are
	/// skipped.
	/// </summary>
	public List<GameObject> buttons=new List<GameObject>();


	void Start(){

		dataSet = GameObject.Find ("SystemManager").GetComponent<DataSet> ();

		// The language row is removed entirely when multiple languages are off.
		if (!dataSet.multiLanguage) {
			Destroy (transform.Find (gameObject.name + "_sub/option_language").gameObject);
		}


		transform.Find (gameObject.name + "_sub/button_close").GetComponent<ButtonBasic> ().targetObj = gameObject;

		soundText=transform.Find (gameObject.name + "_sub/option_sound/infoText").GetComponent<Text>();
		BGMText=transform.Find (gameObject.name + "_sub/option_BGM/infoText").GetComponent<Text>();


		// A missing key reads as 0, so sound and BGM show as off until their option has been set
		// to 1.
		if (PlayerPrefs.GetInt ("soundOption") == 1) {
			soundText.text = dataSet.GetInfoText(145);
		} else {
			soundText.text = dataSet.GetInfoText(146);
		}
		if (PlayerPrefs.GetInt ("BGMOption") == 1) {
			BGMText.text = dataSet.GetInfoText(148);
		} else {
			BGMText.text = dataSet.GetInfoText(149);
		}


		if (dataSet.GetNowSceneName() == "Title") {
			Destroy (transform.Find (gameObject.name + "_sub/option_toTitle").gameObject);
			for (int i = 0; i < buttons.Count; i++) {
				if (buttons [i] != null) {
					buttons [i].GetComponent<RectTransform> ().anchoredPosition -= new Vector2 (0f, 35f);
				}
			}
		}

		if (PlayerPrefs.GetInt ("movingMode") == 0) {
			movingText.text = dataSet.GetInfoText (592);
		} else {
			movingText.text = dataSet.GetInfoText (593);

		}



	}
	/// <summary>
	/// Each call adds 1 to timeScale (1 → 2 → 3); SpeedDown subtracts 1 and clamps at 1, so normal
	/// speed is the lowest it reaches.
	/// </summary>
	void SpeedUp(){
		Time.timeScale++;
	}
	void SpeedDown(){
		Time.timeScale--;
		if (Time.timeScale < 1f) {
			Time.timeScale = 1f;

		}
	}


	/// <summary>
	/// Toggles movingMode between 0 and 1. Switching to 0 also deletes the stored joystick
	/// position, puts the joystick back at a fixed default spot and hides its label. The play UI is
	/// updated only when one exists.
	/// </summary>
	void SetMovingMode(){
		if (PlayerPrefs.GetInt ("movingMode") == 0) {
			PlayerPrefs.SetInt ("movingMode", 1);
			dataSet.ui.ShowInfoText (591, 0f);
			movingText.text = dataSet.GetInfoText (593);

			if (dataSet.ui.playUI) {
				dataSet.ui.playUI.SetMovingMode (1);
				dataSet.ui.playUI.joystickText.color = new Color (1f, 1f, 1f, 1f);
			}
		} else {
			PlayerPrefs.DeleteKey ("joystickPos");

			PlayerPrefs.SetInt ("movingMode", 0);
			dataSet.ui.ShowInfoText (590, 0f);
			movingText.text = dataSet.GetInfoText (592);

			if (dataSet.ui.playUI) {
				dataSet.ui.playUI.SetMovingMode (0);
				dataSet.ui.playUI.joystickCenter.anchoredPosition = new Vector2 (143.7f, 135.5f);
				dataSet.ui.playUI.joystickText.color = new Color (1f, 1f, 1f, 0f);
			}
		}
	}

	void ToStartScene(){
		// First step of a chain: on confirmation ToStartSceneStart fades out, and the fade then
		// calls ToStartSceneFinal.
		dataSet.ui.MakeQuestionPanel (625, gameObject, "ToStartSceneStart");
	}
	void ToStartSceneStart(){
		DontDestroyOnLoad (null);
		dataSet.ui.SetFadePanel (gameObject,"ToStartSceneFinal", 1, false);
	}
	void ToStartSceneFinal(){
		// languageOption is deleted before the switch, so the start scene finds it unset.
		PlayerPrefs.DeleteKey ("languageOption");
		dataSet.ChangeScene ("StartScene");
	}

	/// <summary>
	/// Each call counts toward revealing the save panel, which becomes visible and clickable once
	/// the count passes 12.
	/// </summary>
	public void CountIt(){
		callCount++;
		if (callCount > 12) {
			savePanel.alpha = 1f;
			savePanel.interactable = true;
			savePanel.blocksRaycasts = true;
		}
	}
	void SaveUp(){

		StartCoroutine (UpFiles ());

	}
	void SaveUp2(){
		
		StartCoroutine (UpFiles2 ());

	}
	void SaveDown(){

		StartCoroutine (DoDown ());
	}

	/// <summary>
	/// Posts a load request keyed by the typed code. A reply with no error and non-empty text is
	/// trimmed and stored as the save string under diary_1000. Codes of one character or fewer are
	/// ignored with no message.
	/// </summary>
	public IEnumerator DoDown(){
		if (codeText.text.Length > 1) {

			WWWForm form = new WWWForm ();
			form.AddField ("action", "load");
			form.AddField ("id", codeText.text);

			WWW www = new WWW ("http://saveserver.example/witchSpring3SaveServer.php", form);

			yield return www;

			if (www.error == null && www.text.Trim ().Length > 0) {
				PlayerPrefs.SetString ("diary_1000", www.text.Trim ());

				dataSet.ui.ShowInfoWindow ("Download Success");
			} else {
				dataSet.ui.ShowInfoWindow ("Download Failed");
			}

		}
	}
	/// <summary>
	/// While in play (playUI present) the game is saved first, then the stored save string is
	/// posted with a '}' prepended. The result window reports only whether the request returned an
	/// error.
	/// </summary>
	public IEnumerator UpFiles(){
		
		if (codeText.text.Length > 1) {
			
			WWWForm form = new WWWForm ();

			form.AddField ("action", "save");
			form.AddField ("id", codeText.text);


			if (dataSet.ui.playUI) {
				dataSet.AutoSave ();
			}
			var upString = "}" + PlayerPrefs.GetString ("diary_1000");
			form.AddField ("body", upString);

			WWW www = new WWW ("http://saveserver.example/witchSpring3SaveServer.php", form);

			yield return www;

			dataSet.ui.ShowInfoWindow (www.error == null ? "Upload Success" : "Upload Failed");

		}

	}
	/// <summary>
	/// Sends the same save request as UpFiles.
	/// </summary>
	public IEnumerator UpFiles2(){
		
		if (codeText.text.Length > 1) {
			
			WWWForm form = new WWWForm ();

			form.AddField ("action", "save");
			form.AddField ("id", codeText.text);


			if (dataSet.ui.playUI) {
				dataSet.AutoSave ();
			}
			var upString = "}" + PlayerPrefs.GetString ("diary_1000");
			form.AddField ("body", upString);

			WWW www = new WWW ("http://saveserver.example/witchSpring3SaveServer.php", form);

			yield return www;


			dataSet.ui.ShowInfoWindow (www.error == null ? "Upload Success" : "Upload Failed");

		}

	}
    /// <summary>
    /// Sets the reset flag to 1 before starting DataSet.DownloadXML.
    /// </summary>
    void ResetXML()
    {
        PlayerPrefs.SetInt("reset",1);

        StartCoroutine(dataSet.DownloadXML());
    }
	void ToTitle(){
		// Same confirm, fade and switch chain as ToStartScene, ending in the Title scene.
		dataSet.ui.MakeQuestionPanel (626, gameObject, "ToTitleStart");
	}
	void ToTitleStart(){
		DontDestroyOnLoad (null);
		dataSet.ui.SetFadePanel (gameObject,"ToTitleFinal", 1, false);
	}
	void ToTitleFinal(){
		dataSet.ChangeScene ("Title");
	}

	void CloseWindow(){
		dataSet.ui.CloseWindow ();
	}

	/// <summary>
	/// Flips soundOption and dataSet.soundOn together, keeping the stored value and the runtime
	/// flag in step.
	/// </summary>
	void SoundSet(){
		if (PlayerPrefs.GetInt ("soundOption") == 1) {
			soundText.text = dataSet.GetInfoText(146);
			PlayerPrefs.SetInt ("soundOption", 0);
            dataSet.soundOn = false;
        } else {
			soundText.text = dataSet.GetInfoText(145);
			PlayerPrefs.SetInt ("soundOption", 1);
            dataSet.soundOn = true;
        }
	}

	/// <summary>
	/// Ignored while dataSet.volumeDown is true. Turning music off calls BGMVolumeDown(0.4f);
	/// turning it on restarts the current map's music.
	/// </summary>
	void BGMSet(){

		if (dataSet.volumeDown == false) {
			if (PlayerPrefs.GetInt ("BGMOption") == 1) {

				PlayerPrefs.SetInt ("BGMOption", 0);
				BGMText.text =  dataSet.GetInfoText(149);
                dataSet.BGMon = false;
                dataSet.BGMVolumeDown(0.4f);

            }
			else {
				BGMText.text = dataSet.GetInfoText(148);
				PlayerPrefs.SetInt ("BGMOption", 1);
                dataSet.BGMon = true;
                dataSet.PlayNowMapBGM();


            }
		}
	}
}

/*
 * Drives a Google Play Games panel through GPGSManager: login and logout, achievements, and cloud
 * save and load. Start sets the Android sprites, shows the current login state and starts a login
 * behind a loading overlay when logged out. loadingPanel holds only the latest overlay, and
 * EndSave, EndLoad, EndLoadFinal, OKLoginCheck and CheckLogOut destroy it. Actions that need a
 * login open a question panel whose yes answer runs CloseAndLoginStart.
 */
using UnityEngine;
using UnityEngine.UI;

public class GooglePlayPanel : MonoBehaviour {

	Text loginText;
	GPGSManager gs;
	UIOperator ui;

	GameObject loadingPanel;

	float outTimes;
	Text statText;

	public Text mainText;
	public Image mainIcon, acButtonImage, cloudButtonImage;
	public Sprite mainIcon_android, acImage_android,cloudImage_android, mainIcon_ios, acImage_ios, cloudImage_ios;

	DataSet dataSet;

	// Use this for initialization
	void Start () {

		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;
		dataSet = systemManager.GetComponent<DataSet> ();		

		gs = systemManager.GetComponent <GPGSManager>();
		ui = systemManager.GetComponent<UIOperator>();

		loginText = (this.transform.Find (this.gameObject.name + "_sub/button_login/Text")).GetComponent<Text> ();
		statText = (transform.Find (this.gameObject.name + "_sub/loginStatText")).GetComponent<Text> ();


		mainText.text = "Google Play Game Service";
		mainIcon.sprite = mainIcon_android;
		acButtonImage.sprite = acImage_android;
		cloudButtonImage.sprite = cloudImage_android;

		// Logged out shows login label 603 and yellow status 605. Logged in shows label 604, an
		// empty status and cyan color.
		if (! (gs.Checking ())) {
			loginText.text = dataSet.GetInfoText (603);
			statText.text = dataSet.GetInfoText (605);
			statText.color = new Color (1f, 0.9f, 0.3f, 1);
		} else {
			loginText.text = dataSet.GetInfoText (604);
			statText.text = string.Empty;
			statText.color = new Color (0.55f, 0.95f, 1f, 1);
		}

		 if (!(gs.Checking ()))
		{
			MakeLoadingPanel ();
			gs.LoginGPGS ();
		}


	}



	void ShowCloudPanel (){
		if (gs.Checking ()) {
			ui.MakePanel ("cloudPanel");
			(ui.nowPanel.transform.Find ("cloudPanel_sub/button_save")).GetComponent<ButtonBasic> ().targetObj = this.gameObject;
			(ui.nowPanel.transform.Find ("cloudPanel_sub/button_load")).GetComponent<ButtonBasic> ().targetObj = this.gameObject;
			(ui.nowPanel.transform.Find ("cloudPanel_sub/button_close")).GetComponent<ButtonBasic> ().targetObj = this.gameObject;
		} else {
			ui.MakeQuestionPanel (602, this.gameObject, "CloseAndLoginStart", this.gameObject, "CloseWindow");
		}
	}


	void EndSave () {

		Destroy (loadingPanel);

	}

	void EndLoad () {

		Destroy (loadingPanel);

	}

	void EndLoadFinal (){

		Destroy (loadingPanel);
		ui.ShowInfoText (618, 2.5f);
		// After the fade, ToStartScene destroys SystemManager and loads StartScene, so loaded data
		// starts from a fresh scene.
		ui.SetFadePanel (this.gameObject, "ToStartScene", 3f, false);
		
	}

	void ToStartScene () {
		Destroy (GameObject.Find ("SystemManager").gameObject);
		Application.LoadLevel ("StartScene");
	}

	void CloudSave () {

		string savedString = string.Empty;

		// Joins the stored diary_0 to diary_29 strings with '}' only to measure them. Upload
		// starts only when that text is over 100 characters; otherwise info window 610 appears.
		for (int i = 0; i < 30; i++) {

			if (PlayerPrefs.HasKey ("diary_" + i)) {
				savedString += PlayerPrefs.GetString ("diary_" + i) + "}";
			}
		}

		if (savedString.Length > 100) {
			
			CloseWindow ();
			MakeLoadingPanel ();
			gs.SaveToCloud ();

		} else {
			ui.ShowInfoWindow (610);
		}
	}	
	
	void CloudLoad () {

		// Loading asks for confirmation first; CloudLoadFinal runs on yes.
		ui.MakeQuestionPanel (609, this.gameObject, "CloudLoadFinal", this.gameObject, "CloseWindow");
		
	}

	void CloudLoadFinal () {	

		CloseWindow ();
		MakeLoadingPanel ();		
		gs.LoadFromCloud ();
		
	}


	void ShowAchievement () {

		if (gs.Checking ()) {
			gs.ShowAchievement ();
		} else {
			ui.MakeQuestionPanel (602, this.gameObject, "CloseAndLoginStart", this.gameObject, "CloseWindow");
		}
	}

	void CloseAndLoginStart () {
		CloseWindow ();
		CheckLogin ();
	}

	void MakeLoadingPanel () {

		loadingPanel = Object.Instantiate(Resources.Load ("UI/loadingPanel") as GameObject, ui.canvas.transform.position, Quaternion.identity);
		loadingPanel.transform.SetParent (ui.canvas);
		loadingPanel.transform.localScale *= ui.multiRatio;

	}

	/// <summary>
	/// Polls every 0.5 s while still logged in, adding 0.5 to outTimes each time. Starting from 0,
	/// twenty retries bring it to 10, and then message 607 shows and the overlay is removed.
	/// </summary>
	void CheckLogOut () {

		if (! (gs.Checking ())) {
			Destroy (loadingPanel);
			loginText.text = dataSet.GetInfoText (603);
			statText.text = dataSet.GetInfoText (605);
			statText.color = new Color (1f, 0.9f, 0.3f, 1);
			ui.ShowInfoText (606, 1.5f);
		}
		else {
			if (outTimes < 10f) {
				outTimes += 0.5f;
				Invoke ("CheckLogOut", 0.5f);
			}		
			else {
				ui.ShowInfoText (607, 1.5f);
				Destroy (loadingPanel);
			}		
		}

		if (GameObject.Find ("loadingPanel"))
			Destroy (GameObject.Find ("loadingPanel").gameObject);


	}
	

	/// <summary>
	/// Toggles the login. When logged out it starts a login. When logged in it resets the poll
	/// counter, schedules CheckLogOut and then requests the logout.
	/// </summary>
	void CheckLogin () {

		MakeLoadingPanel ();

		if (!(gs.Checking ()))	{
			gs.LoginGPGS ();
		}
		else {			
			outTimes = 0f;
			Invoke ("CheckLogOut", 0.5f);
			gs.LogoutGPGS ();
		}

	}

	/// <summary>
	/// Refreshes the labels after a login attempt, showing message 612 if still logged out and 608
	/// if logged in.
	/// </summary>
	void OKLoginCheck () {

		Destroy (loadingPanel);

		if (!(gs.Checking ()))		{
			loginText.text = dataSet.GetInfoText (603);
			statText.text = dataSet.GetInfoText (605);
			statText.color = new Color (1f, 0.9f, 0.3f, 1);
			ui.ShowInfoText (612, 1.5f);
		}
		else		{
			loginText.text = dataSet.GetInfoText (604);
			statText.text = string.Empty;
			statText.color = new Color (0.55f, 0.95f, 1f, 1);
			ui.ShowInfoText (608, 1.5f);
		}

	}


		void CloseWindow () {
		ui.CloseWindow ();
	}
	
}

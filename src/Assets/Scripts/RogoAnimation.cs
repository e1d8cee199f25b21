/*
 * Runs the opening logo sequence on Android: a fade in from black, a hold, a fade back to black
 * that removes the logo objects, then a fade out of the whole canvas group. The first LateUpdate
 * stores language flags, clamps wide screens and schedules the permission check. String handlers
 * for the permission replies can pause the hold and set permissionOk, which decides between going
 * on to the next scene and showing a permission text.
 */
using UnityEngine;
using UnityEngine.UI;

public class RogoAnimation : MonoBehaviour {

	CanvasGroup cg, black;
	int step = 0;	//0 = 시작하면서 암전 1 = 상영 2 = 암전 3 = 출력 100 = 끝
	bool setting = false;
	Transform cvt;
	float multiRatio;
	public bool onlyKR;
	public bool multiLanguage;
	public bool taptap;
	/// <summary>
	/// True while a permission answer is pending; after its fade, step 0 stays put until this is
	/// cleared.
	/// </summary>
	bool waiting = false;
	bool permissionOk = true;
	float waitTimes = 2.3f;

	void LateUpdate () {
		if(!setting)
		{
			cg = GetComponent<CanvasGroup>();
			black = transform.Find("Panel/blackImage").GetComponent<CanvasGroup>();
			cvt = GameObject.Find("Canvas").transform;
			// Flags apply in priority order: onlyKR forces Korean, taptap forces Chinese with its
			// own flag, and multiLanguage alone only turns on the language choice.
			if(onlyKR)
			{
				PlayerPrefs.SetInt("multiLanguage", 0);
				PlayerPrefs.SetString("languageOption", "kr");
			}else if(multiLanguage && !taptap)
			{
				PlayerPrefs.SetInt("multiLanguage", 1);
			}else if(taptap)
			{
				PlayerPrefs.SetInt("taptap", 1);	//중복체크되니까.
				PlayerPrefs.SetInt("multiLanguage", 0);
				PlayerPrefs.SetString("languageOption", "cn");
			}

			// Screens wider than 1920 are scaled to width 1920 with the same aspect ratio:
			// 2560x1440 gives k = 1080 and multiRatio 1.35. Otherwise the ratio is the height over
			// 800, so a height of 720 gives 0.9.
			if(Screen.width > 1920)
			{
				int k = Mathf.FloorToInt(1920f*Screen.height/Screen.width);
				multiRatio = k/800f;
				Screen.SetResolution(1920,k, true);
			}else
			{
				multiRatio = Screen.height/800f;
			}

			Invoke("CheckPermission",1.5f);

			setting = true;
		}

		switch (step) {
		case 0:
			if(black.alpha > 0)
			{
				black.alpha -= 1.5f*Time.deltaTime;
			}else
			{
				if(!waiting)
				{
					if(waitTimes > 0)
					{
						waitTimes -= Time.deltaTime;
					}else
					{
						// NextStep plus the increment moves step from 0 straight to 2, since there
						// is no case 1.
						NextStep();
						step ++;
					}
				}
			}
			break;
		case 2:
			if(black.alpha < 1)
			{
				black.alpha += 1.5f*Time.deltaTime;
			}else
			{
				Destroy(transform.Find("Panel/kiwiImage").gameObject);
				Destroy(transform.Find("Panel/companyName").gameObject);

				Destroy(transform.Find("Panel/Image").gameObject);
				Invoke("NextStep",4.2f);
				step ++;
			}

			break;
		case 3:
			if(cg.alpha > 0)
			{
				cg.alpha -= 1f*Time.deltaTime;
			}else
			{
				// 100 matches no case, so the sequence stops after this branch runs once.
				step = 100;
				if(permissionOk)
				{
					// With permission, the taptap build fixes Chinese and loads LoadingScene. A
					// multi-language build with no saved languageOption shows the language panel,
					// scaled by height over 800, and does not load.
					if(multiLanguage)
					{
						if(taptap)
						{
							PlayerPrefs.SetString("languageOption", "cn");
							PlayerPrefs.SetInt("onlyOneLanguage", 1);
							Application.LoadLevel("LoadingScene");
						}else
						{
							if(!PlayerPrefs.HasKey("languageOption"))
							{
								Transform cvt = GameObject.Find("Canvas").transform;
								GameObject languagePanel = Instantiate(Resources.Load("UI/languagePanel") as GameObject, cvt.position, Quaternion.identity);
								languagePanel.transform.localScale *= Screen.height/800f;
								languagePanel.transform.SetParent(cvt);
								languagePanel.name = "languagePanel";
							}else
							{
								Application.LoadLevel("LoadingScene");
							}
						}
					}else
					{
						Application.LoadLevel("LoadingScene");
					}
				}else
				{
					// Without permission, the permission text for the device language, English by
					// default, is made opaque white and no scene is loaded.
					if(Application.systemLanguage == SystemLanguage.Korean)
					{
						GameObject.Find("PermissionText_kr").GetComponent<Text>().color = new Color(1,1,1,1f);
					}else if(Application.systemLanguage == SystemLanguage.ChineseSimplified)
					{
						GameObject.Find("PermissionText_cn").GetComponent<Text>().color = new Color(1,1,1,1f);
					}else if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
					{
						GameObject.Find("PermissionText_tw").GetComponent<Text>().color = new Color(1,1,1,1f);
					}else if(Application.systemLanguage == SystemLanguage.Japanese)
					{
						GameObject.Find("PermissionText_ja").GetComponent<Text>().color = new Color(1,1,1,1f);
					}else
					{
						GameObject.Find("PermissionText_en").GetComponent<Text>().color = new Color(1,1,1,1f);
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Both dialog helpers call the activity method for the device language and fall back to
	/// English.
	/// </summary>
	void CheckLanguageAndPermissionToast(string n){
		if(Application.systemLanguage == SystemLanguage.Korean)
		{
			CallAct("PermissionToast_kr");
		}else if(Application.systemLanguage == SystemLanguage.ChineseSimplified)
		{
			CallAct("PermissionToast_cn");
		}else if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
		{
			CallAct("PermissionToast_tw");
		}else if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			CallAct("PermissionToast_ja");
		}else
		{
			CallAct("PermissionToast_en");
		}
	}

	void ShowPermissionDialog(string n){
		if(Application.systemLanguage == SystemLanguage.Korean)
		{
			CallAct("ShowPermissionDiolog_kr");
		}else if(Application.systemLanguage == SystemLanguage.ChineseSimplified)
		{
			CallAct("ShowPermissionDiolog_cn");
		}else if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
		{
			CallAct("ShowPermissionDiolog_tw");
		}else if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			CallAct("ShowPermissionDiolog_ja");
		}else
		{
			CallAct("ShowPermissionDiolog_en");
		}
	}

	/// <summary>
	/// Calls a no-argument Java method by name on the current Unity activity; this works only in
	/// the Android player.
	/// </summary>
	void CallAct(string act){
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		obj_Activity.Call(act);
	}

	void MarcketResult(string s){
	}

	void CheckPermission() {
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// Once the user has chosen never to be asked again, CheckNoPermission is called instead of
		// the regular check.
		if(PlayerPrefs.GetInt("neverCheckPermission") == 0)
		{
			obj_Activity.Call("CheckPermission");
		}else
		{
			obj_Activity.Call("CheckNoPermission");
		}
		obj_Activity.Call("GetMarcket");
	}

	void SetLog(string s){
	}

	void WaitPermissionResult(string rs){
		if(rs == "wait")
		{
			waiting = true;
		}
	}

	void NextStep(){
		step ++;
	}

	void SetPermission(string rs){
		if(rs == "no")
		{
			permissionOk = false;
		}else if(rs == "ok")
		{
			permissionOk = true;
		}
	}

	/// <summary>
	/// Saves the never-ask choice, marks permission as denied and releases the hold, so the
	/// sequence goes on to the permission text.
	/// </summary>
	void SetPermissionNeverAgain(string rs){
		if(rs == "ok")
		{
			PlayerPrefs.SetInt("neverCheckPermission",1);
			permissionOk = false;
			waiting = false;
		}
	}

	/// <summary>
	/// A final answer always releases the hold; ok also clears the never-ask flag, so the next
	/// launch checks normally.
	/// </summary>
	void GetPermission(string rs){
		waiting = false;
		if(rs == "no")
		{
			permissionOk = false;
		}else if(rs == "ok")
		{
			PlayerPrefs.SetInt("neverCheckPermission",0);
			permissionOk = true;
		}
	}

	void Start () {
		// Removes a SystemManager left over from an earlier scene before the sequence starts.
		if(GameObject.Find("SystemManager"))
			Destroy(GameObject.Find("SystemManager"));
		PlayerPrefs.SetString("StartScene", "Title");
	}
}

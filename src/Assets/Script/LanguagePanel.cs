/*
 * Stores the chosen language in PlayerPrefs, then loads LoadingScene.
 */
using UnityEngine;

public class LanguagePanel : MonoBehaviour {
	public void SetLanuage(string s){
			PlayerPrefs.SetString("languageOption", s);
			Application.LoadLevel("LoadingScene");
	}

}

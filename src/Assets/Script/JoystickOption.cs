/*
 * Lets the player move the on-screen joystick panel while playUI.fm is open, then saves the new
 * spot in PlayerPrefs. GetTouched turns on setting mode. Update then moves the panel under the
 * pointer each frame until the button is released or the panel passes y 300, and at that point it
 * clamps and stores the position.
 */
using UnityEngine;
using UnityEngine.UI;
public class JoystickOption : MonoBehaviour {
	public RectTransform panel;
	DataSet dataSet;
	PlayController playUI;
	bool settingMode;
	Vector2 jPos;
	Vector2 mouseVector;
	public Image line;

	void Start () {
		dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		playUI = dataSet.ui.playUI;
	}

	public void GetTouched(){
		if(playUI.fm.opened){
			line.color = new Color(1f,0.3f,0.3f,1f);
			dataSet.PlaySound("tick_1");
			jPos = playUI.joystickCenter.anchoredPosition;
			settingMode = true;
		}
	}
	

	void Update () {
		if(settingMode){
			Debug.Log(panel.anchoredPosition.y);
			// Moving the panel above y 300 ends the drag the same way a release does.
			if(Input.GetMouseButtonUp(0) || panel.anchoredPosition.y > 300){
				dataSet.PlaySound("click_1");
				line.color = new Color(0,0,0,0);
				if(panel.anchoredPosition.y > 170)
					panel.anchoredPosition = new Vector2(panel.anchoredPosition.x, 170);
				if(panel.anchoredPosition.y < 40)
					panel.anchoredPosition = new Vector2(panel.anchoredPosition.x, 80);			
				if(panel.anchoredPosition.x < 50)
					panel.anchoredPosition = new Vector2(100, panel.anchoredPosition.y);
				// Screen width divided by multiRatio gives the right edge in anchored units; for
				// example, 1080 at a ratio of 1.5 gives 720.
				if(panel.anchoredPosition.x > Screen.width /  dataSet.ui.multiRatio)
					panel.anchoredPosition = new Vector2(Screen.width /  dataSet.ui.multiRatio -100, panel.anchoredPosition.y);			
				PlayerPrefs.SetString("joystickPos", panel.anchoredPosition.x + "," + panel.anchoredPosition.y);
				settingMode = false;
			} else {
				panel.anchoredPosition = Input.mousePosition/  dataSet.ui.multiRatio;
			}
		}
	}

}

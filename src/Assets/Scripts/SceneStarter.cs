/*
 * Passes per-scene camera and save settings to the SystemManager's DataSet on start. Depending on
 * flags and switches, it also hides the player's weapon or enables a night projector. It also
 * drives an ending-skip button that takes five spaced presses before it sets switches and fires a
 * skip event.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneStarter : MonoBehaviour
{
	DataSet dataSet;
	public bool staticCamera;
	public float view;
	public Color cameraColor;
	public bool hideWeapon;
	public bool hideRidingDoll;
	public bool noAutoSave;
	public bool noCamping;
	public Projector nightMode;
	public int nightBool;
	public int nightOffBool;

	void Start ()
	{
		dataSet = GameObject.Find ("SystemManager").GetComponent <DataSet> ();

		// A view of zero means unset and falls back to 6.5.
		if (view == 0)
		{
			view = 6.5f;
		}
		dataSet.SetScene (staticCamera,view,cameraColor,noAutoSave);

		if (hideWeapon){
			if (dataSet.ui.playUI && dataSet.ui.playUI.player && dataSet.ui.playUI.player.nowWeapon){
				dataSet.ui.playUI.player.nowWeapon.GetComponent <WeaponObject>().Hide ();
			}
		}
		// A nightBool of zero turns night mode off. Otherwise night needs switch nightBool on and
		// switch nightOffBool off.
		if (nightBool != 0){
			if (dataSet.switchList[nightBool] && !dataSet.switchList[nightOffBool]){
				SetNight ();
			}
		}
	}

	void SetNight (){
		nightMode.enabled = true;
	}

	public int[] swList = new int[0];
	int endingCount;
	bool blockButton;
	public Button endingButton;

	/// <summary>
	/// Presses one to four play "dial" and set the image alpha to 0.25 times the count, giving
	/// 0.25, 0.5, 0.75 and 1.0. The fifth press skips and resets the count, and BlockOff ignores
	/// presses for 0.3 seconds after each counted one.
	/// </summary>
	public void SkipEnding (){
		if (!blockButton){
			if (endingCount < 4){
				dataSet.PlaySound("dial");
				endingCount++;
				blockButton = true;
				endingButton.gameObject.GetComponent <Image>().color = new Color(1f,1f,1f,0.25f * endingCount);
				Invoke ("BlockOff",0.3f);
			}else{
				dataSet.PlayBGM ("StopBGM");
				dataSet.PlaySound("click_3");
				endingCount = 0;
				endingButton.gameObject.GetComponent <Image>().color = new Color(1f,1f,1f,0.15f);
				// Sets every switch listed in swList and then disables the button. EndingButtonOn
				// can make it interactable again.
				for (int i = 0;i < swList.Length;i++){
					dataSet.switchList[swList[i]] = true;
				}
				dataSet.eo.el.DoEventByTag ("skipAllEndingX");
				endingButton.interactable = false;
			}
		}
	}
	void EndingButtonOn(){
		endingButton.interactable = true;
	}
	void BlockOff(){
		blockButton = false;
	}
}

/*
 * Builds a horizontal row of icon buttons, one per dataSet.dollList entry, centred on centerPos.
 * Each button carries its "id+level" entry as the message handed to ShowDollInfo. ShowDollInfo
 * opens the doll info panel and passes the entry on. CheckTuto steps a two-stage tutorial with
 * switchList flags 38 to 40.
 */
using UnityEngine;
using UnityEngine.UI;

public class DollListPanel : MonoBehaviour {


	DataSet dataSet;
	public Transform centerPos;

	// Use this for initialization
	void Start () {

		dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		(this.transform.Find(this.gameObject.name + "_sub/button_close")).GetComponent<ButtonBasic> ().targetObj = this.gameObject;

		float distanceX = 150f;
		float shiftX = 0f;

		// Both branches give -(n-1)*75 for n buttons 150 apart; integer division already floors
		// n/2. For example, n=4 gives -225 and icons at -225, -75, 75 and 225, while n=3 gives
		// -150, 0 and 150.
		if (dataSet.dollList.Count % 2 == 0) {
			shiftX = - (distanceX / 2f) * (dataSet.dollList.Count - 1);
		}
		else {
			shiftX = - distanceX * Mathf.Floor(dataSet.dollList.Count/2);			
		}

		for (int i = 0; i < dataSet.dollList.Count; i++) {

			GameObject buttonIcon = Object.Instantiate(Resources.Load ("UI/button_dollList") as GameObject, centerPos.transform.position, Quaternion.identity);
			buttonIcon.transform.SetParent (centerPos.transform);
			buttonIcon.transform.localScale *= dataSet.ui.multiRatio * 0.85f;
			buttonIcon.GetComponent<ButtonBasic> ().targetObj = this.gameObject;
			buttonIcon.GetComponent<ButtonBasic>().stringMessage = dataSet.dollList[i];


			buttonIcon.name = "button_doll_" + i;

			// Only the id part before '+' picks the sprite.
			buttonIcon.GetComponent<Image> ().sprite = Resources.Load ("Doll/sprite_" + dataSet.dollList [i].Split ('+') [0], typeof(Sprite)) as Sprite;

			(buttonIcon.GetComponent<RectTransform>()).anchoredPosition += new Vector2 (distanceX * i + shiftX, 0);

		}

		// The placeholder text is removed once there is at least one doll.
		if (dataSet.dollList.Count > 0) {
			Destroy ((this.transform.Find(this.gameObject.name + "_sub/infoText_1")).gameObject);
		}

		// Past four icons, the scroll content is widened to fit the row: five dolls give a width
		// of 800, anchored at 400.
		if (dataSet.dollList.Count > 4) {
			RectTransform content = (this.transform.Find (this.gameObject.name + "_sub/Scroll View/Viewport/Content")).GetComponent<RectTransform> ();
			float measureWide = distanceX * dataSet.dollList.Count + 50f;

			content.sizeDelta = new Vector2 (measureWide, 150f);
			content.anchoredPosition = new Vector2 (measureWide/2, 75);

		}

		// The first tutorial step runs only in battle and only while flag 39 is unset.
		if (!dataSet.switchList [39] && dataSet.bs.battleStart) {
			CheckTuto ();			}

				
	}

	void ShowDollInfo (string dollID){
	
		dataSet.ui.MakePanel ("dollInfoPanel");
		dataSet.ui.nowPanel.GetComponent<DollInfoPanel2> ().SetDollInfo(dollID);
		// Runs after the info panel exists, so the second tutorial step can find its use button.
		CheckTuto ();

	}
	
	/// <summary>
	/// In battle, control returns to the battle menu before the window closes.
	/// </summary>
	void CloseWindow () {

		if (dataSet.bs.battleStart) {			
			dataSet.bs.PreAct ("controllMenu");
		}
				
		dataSet.ui.CloseWindow ();
	}

	/// <summary>
	/// Step one locks the close button, marks the first doll button and sets flag 39. The next call
	/// then marks the info panel's use button, locks its close button and sets flag 40. Buttons are
	/// found by the names given in Start and MakePanel.
	/// </summary>
	void CheckTuto () {

		if (dataSet.switchList [38] && !dataSet.switchList [39]) {

			GameObject.Find ("button_close").GetComponent<Button> ().interactable = false;
			dataSet.ui.SetObjSign_UI (GameObject.Find ("button_doll_0").transform);
			dataSet.switchList [39] = true;

		} else if (dataSet.switchList [39] && !dataSet.switchList [40]) {

			dataSet.ui.SetObjSign_UI (dataSet.ui.nowPanel.transform.Find ("dollInfoPanel_sub/button_use").transform);
			dataSet.ui.nowPanel.transform.Find ("dollInfoPanel_sub/button_close").GetComponent<Button> ().interactable = false;

			dataSet.switchList [40] = true;


		}

	}

}

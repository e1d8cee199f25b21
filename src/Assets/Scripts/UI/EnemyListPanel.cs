/*
 * Builds a centred horizontal row of icon buttons, one per enemyListForInfo id, laid out the same
 * way as the doll list. Each button calls ShowInfo with its id. ShowInfo opens an enemyInfoPanel
 * and fills it directly, without going through EnemyInfoPanel.SetInfo. It points the panel's close
 * button at the DataSet object.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyListPanel : MonoBehaviour {


	DataSet dataSet;
	public Transform centerPos;

	// Use this for initialization
	void Start () {

		dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		(this.transform.Find(this.gameObject.name + "_sub/button_close")).GetComponent<ButtonBasic> ().targetObj = this.gameObject;

		float distanceX = 150f;
		float shiftX = 0f;

		// The offset is -(n-1)*75 for n icons 150 apart, which centres the row; n=2 gives -75 and
		// 75.
		if (dataSet.enemyListForInfo.Count % 2 == 0) {
			shiftX = - (distanceX / 2f) * (dataSet.enemyListForInfo.Count - 1);
		}
		else {
			shiftX = - distanceX * Mathf.Floor(dataSet.enemyListForInfo.Count/2);			
		}

		for (int i = 0; i < dataSet.enemyListForInfo.Count; i++) {

			GameObject buttonIcon = Object.Instantiate(Resources.Load ("UI/button_enemyList") as GameObject, centerPos.transform.position, Quaternion.identity);
			buttonIcon.transform.SetParent (centerPos.transform);
			buttonIcon.transform.localScale *= dataSet.ui.multiRatio * 0.85f;
			buttonIcon.GetComponent<ButtonBasic> ().targetObj = this.gameObject;
			buttonIcon.GetComponent<ButtonBasic>().functionName = "ShowInfo";
			buttonIcon.GetComponent<ButtonBasic>().stringMessage = dataSet.enemyListForInfo[i];
		

			buttonIcon.name = "button_enemy_" + i;

			buttonIcon.GetComponent<Image> ().sprite = Resources.Load ("Enemy/sprite_" + dataSet.GetSpriteName (dataSet.enemyListForInfo [i]), typeof(Sprite)) as Sprite;

			(buttonIcon.GetComponent<RectTransform>()).anchoredPosition += new Vector2 (distanceX * i + shiftX, 0);

		}

		// The placeholder text is removed once any enemy is listed.
		if (dataSet.enemyListForInfo.Count > 0) {
			Destroy ((this.transform.Find(this.gameObject.name + "_sub/infoText_1")).gameObject);
		}

		// More than four icons widen the scroll content to 150 per icon plus 50, anchored at half
		// that width.
		if (dataSet.enemyListForInfo.Count > 4) {
			RectTransform content = (this.transform.Find (this.gameObject.name + "_sub/Scroll View/Viewport/Content")).GetComponent<RectTransform> ();
			float measureWide = distanceX * dataSet.enemyListForInfo.Count + 50f;

			content.sizeDelta = new Vector2 (measureWide, 150f);
			content.anchoredPosition = new Vector2 (measureWide/2, 75);

		}


	}

	void ShowInfo (string ids){
		
		dataSet.ui.MakePanel ("enemyInfoPanel");

		(dataSet.ui.nowPanel.transform.Find ("enemyInfoPanel_sub/button_close")).GetComponent<ButtonBasic> ().targetObj = dataSet.gameObject;
		(dataSet.ui.nowPanel.transform.Find ("enemyInfoPanel_sub/mainImage")).GetComponent<Image> ().sprite = Resources.Load ("Enemy/sprite_" + dataSet.GetSpriteName (ids), typeof(Sprite)) as Sprite;

		// The index found in enemyNameStat also reads enemyStats, so the two lists must be in the
		// same order. This panel labels defense with info texts 143 and 144, where EnemyInfoPanel
		// uses 97 and 98.
		for (int i = 0; i < dataSet.enemyNameStat.Count; i++) {
		
			if (dataSet.enemyNameStat [i].id == ids) {

				(dataSet.ui.nowPanel.transform.Find ("enemyInfoPanel_sub/nameText")).GetComponent<Text> ().text = dataSet.enemyNameStat [i].name;
				(dataSet.ui.nowPanel.transform.Find ("enemyInfoPanel_sub/explainText")).GetComponent<Text> ().text = dataSet.enemyNameStat [i].explain;			
				(dataSet.ui.nowPanel.transform.Find ("enemyInfoPanel_sub/statText1")).GetComponent<Text> ().text = dataSet.GetInfoText(13) + ":" + dataSet.enemyStats[i].hp + "\n" + dataSet.GetInfoText(15) + ":" + dataSet.enemyStats[i].sp + "\n" + dataSet.GetInfoText(16) + ":" + dataSet.enemyStats[i].att;;
				(dataSet.ui.nowPanel.transform.Find ("enemyInfoPanel_sub/statText2")).GetComponent<Text> ().text = dataSet.GetInfoText(17) + ":" + dataSet.enemyStats[i].agt + "\n" + dataSet.GetInfoText(143) + ":" + dataSet.enemyStats[i].aDef + "\n" + dataSet.GetInfoText(144) + ":" + dataSet.enemyStats[i].mDef;
				break;

			}
		}


	}


	/// <summary>
	/// In battle, the battle control menu is restored before the window closes.
	/// </summary>
	void CloseWindow () {

		if (dataSet.bs.battleStart) {			
			dataSet.bs.PreAct ("controllMenu");
		}

		dataSet.ui.CloseWindow ();
	}



}

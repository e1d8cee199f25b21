/*
 * Fills an enemy detail window for one enemy id. SetInfo records the enemy with AddEnemyInfo and
 * loads its sprite. It then takes the name and description from enemyNameStat and the stats from
 * enemyStats, each matched by id. CloseWindow uses the UIOperator cached by SetInfo, so SetInfo
 * must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyInfoPanel : MonoBehaviour {

	UIOperator ui;
	DataSet dataSet;

	public void SetInfo (string enemyID){
		
		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;

		ui = systemManager.GetComponent<UIOperator> ();
		dataSet = systemManager.GetComponent<DataSet> ();

		dataSet.AddEnemyInfo (enemyID);
				
		// The close button is optional here and is wired only if the layout has one.
		if (this.transform.Find (this.gameObject.name + "_sub/button_close")) {
			(this.transform.Find (this.gameObject.name + "_sub/button_close")).GetComponent<ButtonBasic>().targetObj = this.gameObject;
		}
		
		
		string windowTransform = this.gameObject.name + "_sub/";

		(this.transform.Find (windowTransform + "enemyImage")).GetComponent<Image> ().sprite = Resources.Load ("Enemy/sprite_" + dataSet.GetSpriteName(enemyID), typeof(Sprite)) as Sprite;
		// If no name entry matches, the description stays empty and the name text keeps its prefab
		// value.
		string nowEnemyExplain = string.Empty;

		for (int e = 0; e < dataSet.enemyNameStat.Count; e++) {
		
			
			if (dataSet.enemyNameStat [e].id == enemyID) {
				
				(this.transform.Find (windowTransform + "text_enemyName")).GetComponent<Text> ().text = dataSet.enemyNameStat [e].name;
				nowEnemyExplain = dataSet.enemyNameStat [e].explain;
				break;
			}
		}

		// If no stats entry matches, the stat text is left empty.
		string nowEnemyStatString = string.Empty;

		for (int i = 0; i < dataSet.enemyStats.Count; i++) {
			
			if (dataSet.enemyStats [i].enemyID == enemyID) {

				bool isUnknownEnemy = false;

				// These three ids show "?" in place of every stat value.
				string[] unknownEnemyList = new string[3] { "crasher", "morellSpirit", "raga2" };

				for (int a = 0; a < unknownEnemyList.Length; a++) {
					if (unknownEnemyList [a] == enemyID) {
						isUnknownEnemy = true;
					}
				}

				if (!isUnknownEnemy) {
					
					enemyStat statList = dataSet.enemyStats [i];

					nowEnemyStatString = dataSet.GetInfoText (13) + ":" + statList.hp + "\n" + dataSet.GetInfoText (16) + ":" + statList.att + "\n" + dataSet.GetInfoText (15) + ":" + statList.sp + "\n" + dataSet.GetInfoText (17) + ":" + statList.agt + "\n" + dataSet.GetInfoText (97) + ":" + statList.aDef + "\n" + dataSet.GetInfoText (98) + ":" + statList.mDef;

				} else {

					 nowEnemyStatString = dataSet.GetInfoText (13) + ":?" + "\n" + dataSet.GetInfoText (16) + ":?" + "\n" + dataSet.GetInfoText (15) + ":?" + "\n" + dataSet.GetInfoText (17) + ":?" + "\n" + dataSet.GetInfoText (97) + ":?" + "\n" + dataSet.GetInfoText (98) + ":?";
				}
					
				break;
			}
		}

		GameObject content = (this.transform.Find (windowTransform + "Scroll View/Viewport/Content/infoText")).gameObject;

				content.GetComponent<Text> ().text = nowEnemyExplain;
				(this.transform.Find (windowTransform + "statInfoText")).GetComponent<Text> ().text = nowEnemyStatString;

	}
	
	void CloseWindow () {
		ui.CloseWindow ();
	}


}

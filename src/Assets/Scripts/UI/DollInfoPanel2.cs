/*
 * Fills a doll detail window from an "id+level" entry and handles its use and close buttons.
 * SetDollInfo must run first: it caches DataSet, points the sub-window buttons back at this
 * object, looks the doll up by id and works out its MP cost. UseDoll and SetOffDoll then read the
 * cached fields. UseDoll checks the hidden-riding flag, the summoned doll count, MP, battle state
 * and the doll type, in that order. It either shows a message, mounts a riding doll or summons the
 * doll into battle.
 */
using UnityEngine;
using UnityEngine.UI;

public class DollInfoPanel2 : MonoBehaviour {

	DataSet dataSet;

	float soul;
	public string dollID;
	Button makeButton, closeButton;
	public string type;
	int needSoul;

	long needMP;
	string percent;

	bool hideDoll;

	public void SetDollInfo (string s){

		// The entry is split on '+', so "A+5" gives level "5" and id "A"; an entry without '+'
		// makes index 1 throw.
		string level = s.Split ('+')[1];

		dollID = s.Split ('+')[0];
		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;
		dataSet = systemManager.GetComponent<DataSet> ();

		Transform windowTransform = this.transform.Find (this.gameObject.name + "_sub");

		(windowTransform.Find ("button_use")).GetComponent<ButtonBasic> ().targetObj = this.gameObject;
		(windowTransform.Find ("button_close")).GetComponent<ButtonBasic> ().targetObj = this.gameObject;

		hideDoll = GameObject.Find ("Canvas").GetComponent<SceneStarter> ().hideRidingDoll;

			// The match index i is also used for dollNameStat, so both lists must stay aligned by
			// position. If no id matches, type, percent and needMP keep their earlier values.
			for (int i = 0; i < dataSet.dollStats.Count; i++) {

				if (dataSet.dollStats [i].id == dollID) {
					type = dataSet.dollStats [i].att;

					(windowTransform.Find ("nameText")).GetComponent<Text> ().text = 	dataSet.dollNameStat [i].name + " Lv." + level;
					(windowTransform.Find ("Scroll View/Viewport/Content/explainText")).GetComponent<Text> ().text = dataSet.dollNameStat [i].explain;
					(windowTransform.Find ("infoText3")).GetComponent<Text> ().text = dataSet.GetInfoText (252).Replace ("#need", dataSet.dollStats [i].sp);
					(windowTransform.Find ("mainImage")).GetComponent<Image> ().sprite = Resources.Load ("Doll/sprite_" + dollID, typeof(Sprite)) as Sprite;
								
					percent = dataSet.dollStats [i].sp;
					// sp is a percentage string, and the cost is that share of maxMp[0], truncated
					// by the cast. For example, "20" with maxMp 350 costs 70. A non-numeric sp
					// makes float.Parse throw.
					needMP = (long) (dataSet.maxMp [0] * (float.Parse (percent) *0.01f) );
					break;
				}

			}
		

		// Outside battle, when this doll is the one being ridden and is not hidden, the use
		// button's function name becomes SetOffDoll and its label text changes, so the button
		// dismounts.
		if (!dataSet.bs.battleStart && dataSet.ridingMode && dataSet.ridingDollName == dollID && !hideDoll) {
			(windowTransform.Find ("button_use")).GetComponent<ButtonBasic> ().functionName = "SetOffDoll";
            (windowTransform.Find("button_use/Text")).GetComponent<UIText>().infoTextNum = 550;
		}

	}

	/// <summary>
	/// Closes two windows, the same count UseDoll closes when mounting, then returns to the field
	/// menu and dismounts the player.
	/// </summary>
	void SetOffDoll (){
		dataSet.ui.CloseWindow ();
		dataSet.ui.CloseWindow ();

        dataSet.ui.playUI.ShowFieldMenu();
        dataSet.ui.playUI.player.SetOffRidingDoll ();
		dataSet.ui.ShowInfoText (551, 1.5f);
	}

	void UseDoll () {

		if (hideDoll && !dataSet.bs.battleStart) {
			dataSet.ui.ShowInfoText (596, 0f);
		} else {

			// Three or more dolls already out blocks any use, before MP is checked.
			if (dataSet.bs.dollCount > 2) dataSet.ui.ShowInfoText (408, 2f);
			else {

				// When MP is short, an out-of-battle non-riding doll gets the same message as a
				// hidden doll. Otherwise the message shows the percent and cost, for example
				// "20%(70)".
				if (dataSet.mp [0] < needMP) {
					if (!dataSet.bs.battleStart && type != "riding") {
						dataSet.ui.ShowInfoText (596, 0f);				
					}
					else dataSet.ui.ShowInfoText (253, "#need", (percent+"%(" + needMP + ")"), 0f);

				}

				else {

					// Outside battle, only riding dolls do anything; the others just open an info
					// window.
					if (!dataSet.bs.battleStart && type != "riding")
						dataSet.ui.ShowInfoWindow (138);

					else if (!dataSet.bs.battleStart && type == "riding") {

						if (dataSet.ridingDollName == dollID) {
							dataSet.ui.ShowInfoText (140, 1.6f);
						} else {
							if (!hideDoll) {
								// Mounting outside battle takes the MP straight from mp[0] and
								// then refreshes the HP bar.
								dataSet.ridingMode = true;
								dataSet.ridingDollName = dollID;

                                dataSet.ui.playUI.ShowFieldMenu();
                                dataSet.ui.CloseWindow ();
								dataSet.ui.CloseWindow ();
								dataSet.mp [0] -= needMP;
                                dataSet.ui.playUI.SetHpBar();
                                dataSet.ui.playUI.player.SetRidingDoll(true);
							

							} else {
								dataSet.ui.ShowInfoText (596, 0f);
							}
						}
					}

					else if (dataSet.bs.battleStart) {

						bool hasDoll = false;

						// Scans the dolls already in battle so the same doll can't be called
						// twice; the missing break does not change the result.
						for (int i = 0; i < dataSet.bs.dollList.Count; i++) {
							if (dataSet.bs.dollList [i] == dollID) {
								hasDoll = true;
							}
						}

						if (hasDoll) {
							dataSet.ui.ShowInfoText (140, 0f);
						} else {

							if (type != "riding") {												
								// In battle, MP is charged through bs.UsePlayerMP instead of being
								// subtracted from mp[0] directly.
								dataSet.bs.UsePlayerMP (needMP);
								dataSet.ui.ShowInfoText (139, 0f);
								dataSet.bs.CallDoll (dollID);
								dataSet.ui.CloseWindow ();

							} else {							
								dataSet.bs.UsePlayerMP (needMP);
								dataSet.ridingMode = true;
								dataSet.ridingDollName = dollID;
                                dataSet.ui.playUI.player.SetRidingDoll(true);

                                dataSet.ui.CloseWindow ();
								dataSet.ui.CloseWindow ();
								dataSet.bs.SetRidingEffectText ();

							}
						}
					}
				}
			}
		}

	}


	void CloseWindow () {
		
		dataSet.ui.CloseWindow ();

	}


}

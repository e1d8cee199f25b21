/*
 * Lets the player create or level up a doll at home by spending soul, with levels kept in
 * dataSet.dollList as "name+level" entries. SetDollInfo assigns dataSet, so it must run before
 * Start, whose SetSoulBar reads it. A successful MakeDoll runs a timed chain: SetDoll after 2 s
 * writes the new level, EndDollMaking after 3 s swaps the circle effect, and EndDollMaking2 after
 * 1 s refreshes the panel. Tutorial switches 14–16 decide whether the panel re-enables or closes
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class DollInfoPanel : MonoBehaviour
{
	DataSet dataSet;
	float soul;
	public GameObject targetDoll;
	/// <summary>
	/// Levels below this can still be raised; at this level the make panel is removed.
	/// </summary>
	int maxLevel = 7;
	Button makeButton;
	Button closeButton;
	int level = 1;
	/// <summary>
	/// Cost is the per-level unit times the current level, capped at 2000, e.g. unit 300 at level 7
	/// gives 2100, capped to 2000.
	/// </summary>
	int needSoul;
	int needSoul_unit;
	/// <summary>
	/// Stays true until the doll is found in dollList.
	/// </summary>
	bool newGet = true;
	string dollName_lan = string.Empty;
	GameObject ef;

	void Start ()
	{
		Transform subTrans = transform.Find (gameObject.name + "_sub").transform;
		makeButton = subTrans.Find ("infoTextPanel/button_make").GetComponent<Button> ();
		closeButton = subTrans.Find ("button_close").GetComponent<Button> ();
		GameObject.Find ("homeUI").GetComponent<CanvasGroup> ().alpha = 0;
		SetSoulBar ();
	}

	void SetSoulBar ()
	{
		transform.Find ("dollPanel_sub/soulStone/fillImage").GetComponent<SubSlider> ().SetValue (Mathf.FloorToInt (dataSet.soul), dataSet.maxSoul);
		transform.Find ("dollPanel_sub/soulText").GetComponent<Text> ().text = dataSet.soul + "/" + dataSet.maxSoul;
		if (dataSet.soul >= dataSet.maxSoul) {
			transform.Find ("dollPanel_sub/fullEffect/fullEffect").GetComponent<Image> ().enabled = true;
		} else {
			transform.Find ("dollPanel_sub/fullEffect/fullEffect").GetComponent<Image> ().enabled = false;
		}
	}

	/// <summary>
	/// Looks up the stat row by id and reads the display name from dollNameStat at the same index.
	/// If the doll is not owned, level stays 1, so the cost equals the unit. Dolls whose att is
	/// "static" get no make panel.
	/// </summary>
	void SetDollInfo (string dollName)
	{
		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;
		dataSet = systemManager.GetComponent<DataSet> ();
		Transform subTrans = transform.Find (gameObject.name + "_sub").transform;
		for (int i = 0; i < dataSet.dollStats.Count; i++) {
			if (dataSet.dollStats [i].id == dollName) {
				dollName_lan = dataSet.dollNameStat [i].name;
				subTrans.Find ("Scroll View/Viewport/Content/explainText").GetComponent<Text> ().text = dataSet.dollNameStat [i].explain + "\n" + dataSet.GetInfoText (252).Replace ("#need", dataSet.dollStats [i].sp);
				bool alreadyHad = false;
				for (int temp = 0; temp < dataSet.dollList.Count; temp++) {
					if (dataSet.dollList [temp].Split ('+') [0] == dollName) {
						level = int.Parse (dataSet.dollList [temp].Split ('+') [1]);
						subTrans.Find ("nameText").GetComponent<Text> ().text = dollName_lan + " Lv." + level;
						alreadyHad = true;
						break;
					}
				}
				if (!alreadyHad) {
					subTrans.Find ("nameText").GetComponent<Text> ().text = dollName_lan;
				}

				if (dataSet.dollStats [i].att != "static") {
					// The per-level soul cost is parsed from the stat's hp field.
					needSoul_unit = int.Parse (dataSet.dollStats [i].hp);
					needSoul = needSoul_unit * level;
					if (needSoul > 2000) {
						needSoul = 2000;
					}
				} else {
					Destroy (subTrans.Find ("infoTextPanel").gameObject);
				}
				break;
			}
		}

		//돌 만들었던 적 있는지
		for (int i = 0; i < dataSet.dollList.Count; i++) {
			if (dataSet.dollList [i].Split ('+') [0] == dollName) {
				newGet = false;
				// Owned dolls below the max get a different button label; maxed dolls show the max
				// text instead of the make panel.
				if (int.Parse (dataSet.dollList [i].Split ('+') [1]) < maxLevel) {
					subTrans.Find ("infoTextPanel/button_make/Text").GetComponent<UIText> ().infoTextNum = 132;
				} else {
					subTrans.Find ("maxText").GetComponent<UIText> ().infoTextNum = 249;
					subTrans.Find ("maxText").GetComponent<Text> ().text = dataSet.GetInfoText (249);
					Destroy (subTrans.Find ("infoTextPanel").gameObject);
				}
				break;
			}
		}
		subTrans.Find ("infoTextPanel/infoText").GetComponent<Text> ().text = dataSet.GetInfoText (128) + needSoul;
	}

	void MakeDoll ()
	{
		CheckTuto ();
		// Ratio of owned soul to cost, e.g. 250 against a cost of 300 is below 1, so nothing is
		// made.
		soul = dataSet.soul / needSoul;

		if (soul < 1) {
			dataSet.ui.ShowInfoWindow (130);
		} else {
			if (newGet) {
				dataSet.ui.ShowSubNarration (93, 2);
			} else {
				dataSet.ui.ShowSubNarration (1254, 2);
			}

			ef = Instantiate (Resources.Load ("Effect/dollEffect") as GameObject, targetDoll.transform.position + new Vector3 (0, 0.2f, 0), Quaternion.Euler (new Vector3 (270, 0, 0)));
			ef.name = "dollEffect";
			Invoke ("SetDoll", 2.0f);
			dataSet.PlaySound ("magic_5");
			// Soul is deducted right away through homeUI, and both buttons stay disabled until
			// EndDollMaking2 re-enables them.
			GameObject.Find ("homeUI").SendMessage ("PlusSoul", -needSoul);
			SetSoulBar ();
			closeButton.interactable = false;
			makeButton.interactable = false;
		}
	}

	void SetDoll ()
	{
		ef.GetComponent<ParticleSystem> ().emissionRate = 0;
		
		if (newGet) {
			Debug.Log (targetDoll.name);
			dataSet.AddDoll (targetDoll.name);
		} else {
			for (int i = 0; i < dataSet.dollList.Count; i++) {
				if (dataSet.dollList [i].Split ('+') [0] == targetDoll.name) {
					// Only the stored entry is raised here; the panel's level field is incremented
					// later in EndDollMaking2.
					dataSet.dollList [i] = targetDoll.name + "+" + (level + 1);
				}
			}
		}


		Invoke ("EndDollMaking", 3.0f);
	}

	void EndDollMaking ()
	{
		dataSet.PlaySound ("getSound_3");
		GameObject turnCircle = GameObject.Find ("turnCircle").gameObject;
		// Renamed before Destroy because destruction is deferred, so later
		// GameObject.Find("turnCircle") calls return only the new circle.
		turnCircle.name = "trash";
		Destroy (turnCircle);
		GameObject tcO = Instantiate (Resources.Load ("Effect/turnCircleObj") as GameObject, targetDoll.transform.position + new Vector3 (0, 0.2f, 0), Quaternion.identity);
		Destroy (tcO.transform.Find ("circle_1").gameObject);
		Destroy (ef);
		Debug.Log (targetDoll.name);
		if (targetDoll.GetComponent<Animation> ()) {
			targetDoll.GetComponent<Animation> ().CrossFade ("idle", 0.2f);
		} else {
			targetDoll.GetComponent<Animator> ().CrossFade ("idle", 0.2f);
		}
		tcO.name = "turnCircle";
		Invoke ("EndDollMaking2", 1.0f);
	}

	void EndDollMaking2 ()
	{

		// Switch 16 marks the making tutorial as finished. Before that, the buttons stay disabled
		// and CheckTuto below closes the panel.
		if (dataSet.switchList [16]) {
			makeButton.transform.Find ("Text").GetComponent<Text> ().text = dataSet.GetInfoText (132);
			closeButton.interactable = true;
			makeButton.interactable = true;

			Transform subTrans = transform.Find (gameObject.name + "_sub").transform;
			if (!newGet) {
				level++;
			}
			subTrans.Find ("nameText").GetComponent<Text> ().text = dollName_lan + " Lv." + level;
			needSoul = needSoul_unit * level;
			if (needSoul > 2000) {
				needSoul = 2000;
			}
			soul = dataSet.soul / needSoul;
			subTrans.Find ("infoTextPanel/infoText").GetComponent<Text> ().text = dataSet.GetInfoText (128) + needSoul;
			if (level >= maxLevel) {
				subTrans.Find ("maxText").GetComponent<UIText> ().infoTextNum = 249;
				subTrans.Find ("maxText").GetComponent<Text> ().text = dataSet.GetInfoText (249);
				Destroy (subTrans.Find ("infoTextPanel").gameObject);
			}
			// Level 1 here means a first-time creation, which shows a different message from a
			// level-up.
			if (level == 1) {
				dataSet.ui.ShowInfoWindow (131);
			} else {
				dataSet.ui.ShowInfoWindow (303);
			}

			newGet = false;
		}

		CheckTuto ();
	}

	void CloseWindow ()
	{
		GameObject.Find ("homeUI").GetComponent<CanvasGroup> ().alpha = 1;
		Destroy (GameObject.Find ("turnCircle").gameObject);
		dataSet.eo.eventOperating = false;
		dataSet.eo.CameraMove (GameObject.Find ("underStart").gameObject, false);
		dataSet.eo.CameraViewSetIni ();
		dataSet.ui.CloseWindow ();
	}

	/// <summary>
	/// The first MakeDoll during the tutorial removes the sign object. The next check, after making
	/// finishes, closes the panel, starts the follow-up event, and sets switch 16 so neither step
	/// repeats.
	/// </summary>
	void CheckTuto ()
	{
		if (dataSet.switchList [14] && !dataSet.switchList [15]) {
			Destroy (GameObject.Find ("signObj").gameObject);
			dataSet.switchList [15] = true;
		} else if (dataSet.switchList [15] && !dataSet.switchList [16]) {
			GameObject.Find ("homeUI").GetComponent<CanvasGroup> ().alpha = 1;
			dataSet.ui.CloseWindow ();
			GameObject.Find ("tuto_afterMakingDoll").SendMessage ("StartEventDirectly");
			dataSet.switchList [16] = true;
		}
	}
}

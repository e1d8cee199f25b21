/*
 * Runs the inventory window: it builds a scrollable grid of owned items and a short row of
 * quick-slot items, opens a detail panel for a chosen item, and applies that item's effect. Start
 * caches the panel's children and the shared game objects, builds both lists, then runs the
 * tutorial check, which needs the grid buttons to exist already. Item clicks go to ShowItemInfo or
 * ShowFastItemInfo. In direct-use mode these call UseItem at once; otherwise they open a detail
 * panel whose use button calls UseItem. UseItem changes the shared player stats and inventory in
 * DataSet, then refreshes the bars, the counts and the stat panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class ItemBoxPanel : MonoBehaviour
{
	/// <summary>
	/// Shared services, all taken from the SystemManager object in Start.
	/// </summary>
	UIOperator ui;
	DataSet dataSet;
	/// <summary>
	/// When true, clicking an item applies it at once instead of opening the detail panel;
	/// SetUseMode flips it.
	/// </summary>
	bool directUsingMode;
	Image usingButtonImage;
	/// <summary>
	/// Content roots of the two scroll views: the full grid and the quick-slot row.
	/// </summary>
	GameObject contentsPanel;
	GameObject contentsPanel2;
	/// <summary>
	/// Anchor objects that set where generated buttons start. StartPos2 is used for a centred quick
	/// row of up to six; StartPos3 is used for a longer, left-aligned row.
	/// </summary>
	GameObject listButtonStartPos1;
	GameObject listButtonStartPos2;
	GameObject listButtonStartPos3;
	GameObject buttonSample;
	Text infoText_1;
	Text infoText_2;
	/// <summary>
	/// Scale multiplier applied to each generated list button, together with ui.multiRatio.
	/// </summary>
	float animationPanelRatio;

	/// <summary>
	/// Item id without the "+count" suffix. UseItem, SetAsFast and ShowSkill act on this id, so it
	/// must be set before they run.
	/// </summary>
	string nowTargetID;
	/// <summary>
	/// Detail panel opened most recently, which SetStatPanel and SetAsFast write into. ShowItemInfo
	/// and ShowFastItemInfo each declare a local with the same name and copy it here.
	/// </summary>
	GameObject nowInfoPanel;
	/// <summary>
	/// Header text for the detail panel. It still contains a "#num" placeholder, which is swapped
	/// for the current count each time the text is redrawn.
	/// </summary>
	string nameInfoText;
	Text nameText;
	string colorString1;
	string colorString2;
	Player player;

	/// <summary>
	/// True when the item shown has a "portion" or "statUp" type; only then is the stat panel kept
	/// and refreshed after use.
	/// </summary>
	bool statItem;
	BattleSystem bs;

	/// <summary>
	/// Active grid filter: "all", "wear", "spend" or "etc". It is reused when the grid is rebuilt
	/// after an item is used.
	/// </summary>
	string nowType;
	Text nowItemInfoText;
	/// <summary>
	/// Index of the shown item in dataSet.itemNameInfo, passed to GetItemExplain when the
	/// description is redrawn.
	/// </summary>
	int nowItemNum;
	public Text typeText;

	/// <summary>
	/// Ids handled by the scene-event branch of UseItem rather than by their type from itemInfo.
	/// </summary>
	string[] specialItem = { "smogBall", "lamp", "nanaDragonMeat","redMask" };

	void Start ()
	{
		GameObject sm = GameObject.Find ("SystemManager");
		dataSet = sm.GetComponent<DataSet> ();
		ui = sm.GetComponent<UIOperator> ();
		bs = sm.GetComponent<BattleSystem> ();

		// The first value combines the sub-panel's own x scale with 0.75 and is used only for the
		// two lists built in Start. It is then reset to plain 0.75, so lists rebuilt later use
		// that scale.
		float baseRatio = 0.75f;
		animationPanelRatio = transform.Find (gameObject.name + "_sub").localScale.x * baseRatio;

		contentsPanel = transform.Find (gameObject.name + "_sub/itemListPanel/Viewport/Content").gameObject;
		contentsPanel2 = transform.Find (gameObject.name + "_sub/itemListPanel2/Viewport/Content").gameObject;
		// startPosition_2 of the second content goes into StartPos3 and startPosition_1 into
		// StartPos2; SetFastList depends on this pairing to choose centred or left-aligned layout.
		listButtonStartPos1 = contentsPanel.transform.Find ("startPosition_1").gameObject;
		listButtonStartPos3 = contentsPanel2.transform.Find ("startPosition_2").gameObject;
		listButtonStartPos2 = contentsPanel2.transform.Find ("startPosition_1").gameObject;

		buttonSample = Resources.Load ("UI/button_listItem_count") as GameObject;

		// Point the close and direct-use buttons back at this object so their actions reach the
		// methods here.
		transform.Find (gameObject.name + "_sub/button_close").GetComponent<ButtonBasic> ().targetObj = gameObject;
		transform.Find (gameObject.name + "_sub/button_directUse").GetComponent<ButtonBasic> ().targetObj = gameObject;
		usingButtonImage = transform.Find (gameObject.name + "_sub/button_directUse").GetComponent<Image> ();

		infoText_1 = transform.Find (gameObject.name + "_sub/infoText_1").GetComponent<Text> ();
		infoText_2 = transform.Find (gameObject.name + "_sub/infoText_2").GetComponent<Text> ();
	
		// The window always opens on the unfiltered list.
		nowType = "all";
		SetAllList (nowType);
		SetFastList ();

		animationPanelRatio = baseRatio;

		CheckTuto ();
	}

	/// <summary>
	/// Tutorial gate driven by three switch flags. On the first visit after flag 387 is set, it
	/// sets 388 and locks the window so only the first grid button can be pressed. SetAllList has
	/// already moved a stimulus_str item into that slot. The method blocks raycasts on the other
	/// buttons, disables the filter, close and mode buttons and scrolling, forces direct-use mode
	/// on and places a pointer sign on that button. On the next call after 388 is set, it shows a
	/// follow-up step text once and sets 389.
	/// </summary>
	void CheckTuto(){
	
		if (dataSet.switchList [387] && dataSet.switchList [388] == false) {
			dataSet.switchList [388] = true;

			// Starts at 1 so the first grid button stays clickable.
			for (int i = 1; i < makingListButton.Count; i++) {
				makingListButton [i].GetComponent<Image> ().raycastTarget = false;
			}

			for (int i = 0; i < makingListButton2.Count; i++) {
				makingListButton2 [i].GetComponent<Image> ().raycastTarget = false;
			}
	
			GameObject.Find ("button_0").GetComponent<Button> ().interactable = false;
			GameObject.Find ("button_1").GetComponent<Button> ().interactable = false;
			GameObject.Find ("button_2").GetComponent<Button> ().interactable = false;
			GameObject.Find ("button_3").GetComponent<Button> ().interactable = false;

			GameObject.Find ("itemListPanel").GetComponent<ScrollRect> ().vertical = false;

			GameObject.Find ("button_directUse").GetComponent<Button> ().interactable = false;

			// Direct-use mode is switched on so that clicking the one free button uses the item at
			// once; its toggle button is already disabled.
			if (!directUsingMode) {
				SetUseMode ();
			}

			GameObject.Find ("button_close").GetComponent<Button> ().interactable = false;

			ui.SetObjSign_UI (makingListButton [0].transform);

		} else if (dataSet.switchList [388] && dataSet.switchList [389] == false) {
			ui.ShowInfoText_step (637, "$%^", "", 2f);
			dataSet.switchList [389] = true;
		}
	}

	/// <summary>
	/// During battle it also hands control back to the battle menu before closing the window.
	/// </summary>
	void CloseWindow ()
	{
		if (bs.battleStart) {
			bs.PreAct ("controllMenu");
		}

		ui.CloseWindow ();
	}

	/// <summary>
	/// Closes the detail panel, then rebuilds both lists with the current filter so the counts
	/// match the inventory. At home it first refreshes the home HP/MP bars.
	/// </summary>
	void CloseItemInfoWindow ()
	{
		ui.CloseWindow ();
		for (int i = 0; i < makingListButton2.Count; i++) {
			Destroy (makingListButton2 [i]);
		}

		if (dataSet.nowHome) {
			dataSet.homeController.SetHPMPBar ();
		}
		SetAllList (nowType);
		SetFastList ();
	}

	/// <summary>
	/// Clamps a stat change to 1..300. Example: 5% of a 2000 max is 100 and stays 100; 50% of 2000
	/// is 1000 and becomes 300.
	/// </summary>
	long GetNewPower (long num)
	{
		if (num < 1) {
			num = 1;
		}
		if (num > 300) {
			num = 300;
		}

		return num;
	}

	/// <summary>
	/// Floors a fractional recovery at 1 but sets no upper cap. Example: 0.3 of a max HP of 2 gives
	/// 0, which becomes 1.
	/// </summary>
	long GetNewPower_recover (long num)
	{
		if (num < 1) {
			num = 1;
		}
	
		return num;
	}

	/// <summary>
	/// Applies the item in nowTargetID. Scene-event items are handled first. Otherwise the item's
	/// comma-separated types from itemInfo are read and each matching case runs in turn. Three
	/// flags settle the result: useItem means an effect was applied, noCost keeps the item in the
	/// inventory (equipment, books), and showBox means a specific message was already shown, so the
	/// generic message 69 is skipped. After that, the result is recorded in a different way for
	/// battle, the field and home.
	/// </summary>
	void UseItem ()
	{
		bool specialFunc = false;
		for (int i = 0; i < specialItem.Length; i++) {
			if (nowTargetID == specialItem [i]) {
				specialFunc = true;
				break;
			}
		}

		// Set by event items so the type-based handling below is skipped, whether or not the event
		// fired.
		bool noRepeat = false;

		if (specialFunc) {
			switch (nowTargetID) {
			case "redMask":
				// Each event case finds a named scene object and, if the player is close enough
				// (11, 8 or 40 units here), closes two windows, shows the field menu and sends
				// StartEventDirectly. If not, it shows message 69. None of these cases removes the
				// item.
				if (GameObject.Find ("eventPoint_darkDoorMask")) {
					GameObject eventPoint = GameObject.Find ("eventPoint_darkDoorMask");
					if (Vector3.Distance (eventPoint.transform.position, dataSet.playerObj.transform.position) < 11) {
						Destroy (GameObject.Find ("eventPoint_ini").gameObject);
						ui.CloseWindow ();
						ui.CloseWindow ();
						dataSet.ui.playUI.BlockAndRelease (1f);
						ui.playUI.ShowFieldMenu ();
						dataSet.playerObj.GetComponent<Player> ().StopMoving ("idle");
						eventPoint.SendMessage ("StartEventDirectly");
					} else {
						ui.ShowInfoText (69, 1.5f);
					}
				} else if (GameObject.Find ("doorOpenEvent")) {
					GameObject eventPoint = GameObject.Find ("doorOpenEvent");
					if (Vector3.Distance (eventPoint.transform.position, dataSet.playerObj.transform.position) < 8) {
						Destroy (GameObject.Find ("doorEvent").gameObject);
						ui.CloseWindow ();
						ui.CloseWindow ();
						dataSet.ui.playUI.BlockAndRelease (1f);
						ui.playUI.ShowFieldMenu ();
						eventPoint.GetComponent<EventLoader> ().blockEvent = false;
						eventPoint.SendMessage ("StartEventDirectly");
					} else {
						ui.ShowInfoText (69, 1.5f);
					}
				} else {
					ui.ShowInfoText (69, 1.5f);
				}

				noRepeat = true;
				break;

			case "nanaDragonMeat":
				// Works only outside battle, and noRepeat is set only when the event starts. If
				// the event object is missing, the meat falls through to normal type handling.
				if (GameObject.Find ("magricDragonEvent") && !bs.battleStart) {
					ui.CloseWindow ();
					ui.CloseWindow ();
					dataSet.ui.playUI.BlockAndRelease (1f);
					ui.playUI.ShowFieldMenu ();
					GameObject.Find ("magricDragonEvent").SendMessage ("StartEventDirectly");
					noRepeat = true;
				}
				break;

			case "lamp":
				if (GameObject.Find ("eventPoint_lamp")) {
					GameObject eventPoint = GameObject.Find ("eventPoint_lamp");

					dataSet.PlaySound ("lamp");

					// The lamp light effect is parented to the player so it follows them, and
					// switch 365 records that the lamp is lit.
					GameObject es = (GameObject)Instantiate (Resources.Load ("Effect/lampLight"), dataSet.playerObj.transform.position + (new Vector3 (0, 3f, 0)), dataSet.playerObj.transform.rotation);
					es.transform.SetParent (dataSet.playerObj.transform);

					dataSet.switchList [365] = true;
					ui.CloseWindow ();
					ui.CloseWindow ();
					dataSet.ui.playUI.BlockAndRelease (1f);
					ui.playUI.ShowFieldMenu ();
					eventPoint.GetComponent<EventLoader> ().blockEvent = false;
					eventPoint.SendMessage ("StartEventDirectly");
				} else {
					ui.ShowInfoText (69, 1.5f);
				}
				noRepeat = true;
				break;

			case "smogBall":
				if (GameObject.Find ("eventPoint_worm")) {
					GameObject eventPoint = GameObject.Find ("eventPoint_worm");
					if (Vector3.Distance (eventPoint.transform.position, dataSet.playerObj.transform.position) < 40) {
						ui.CloseWindow ();
						ui.CloseWindow ();
						dataSet.ui.playUI.BlockAndRelease (1f);
						ui.playUI.ShowFieldMenu ();
						eventPoint.SendMessage ("StartEventDirectly");
					} else {
						ui.ShowInfoText (69, 1.5f);
					}
				} else {
					ui.ShowInfoText (69, 1.5f);
				}
				noRepeat = true;
				break;
			}
		}
	
		if (!noRepeat) {
			string[] type = new string[0];
			float powerF = 0;
			long power = 0;
			string strPower = "";
			//아이템타입불러오기
			for (int i = 0; i < dataSet.itemInfo.Count; i++) {
				if (dataSet.itemInfo [i].id == nowTargetID) {
					itemStat passItem = dataSet.itemInfo [i];
					strPower = passItem.power;
				
					type = passItem.type.Split (',');
					// powerF keeps the fraction and power the truncated whole part. Values between
					// 0 and 1 are later read as a fraction of a stat, and larger values as a flat
					// amount.
					powerF = float.Parse (passItem.power);
					power = (long)powerF;
					break;
				}
			}

			bool useItem = false;
			bool noCost = false;
			bool showBox = false;

			// With none left, only message 74 is shown. The later branches still run, and with
			// showBox false they also show the generic message 69.
			if (dataSet.CountItem (nowTargetID) <= 0) {
				ui.ShowInfoText (74, 0);
			} else {
				for (int i = 0; i < type.Length; i++) {
					switch (type [i]) {
					case "magicBook":
						bool show = true;
						// Books can't be read during battle. In that case no flag is set, so the
						// generic 'cannot use' message appears.
						if (bs != null) {
							if (bs.battleStart) {
								show = false;
							}
						}
						if (show) {
							bool alreadyHas = false;
							for (int i2 = 0; i2 < dataSet.magicBookList.Count; i2++) {
								if (dataSet.magicBookList [i2] == nowTargetID) {
									alreadyHas = true;
								}
							}

							// A new book is added to magicBookList and kept in the inventory
							// (noCost); a book already known only shows message 51.
							if (!alreadyHas) {
								useItem = true;
								noCost = true;
								showBox = true;
								ui.CloseWindow ();
								dataSet.magicBookList.Add (nowTargetID);
								switch (nowTargetID) {
								case "magicBook1":
									ui.ShowInfoText (48, 0);
									break;
								}
							} else {
								noCost = true;
								showBox = true;
								ui.ShowInfoText (51, 0);
							}
						}
						break;

					case "tent":
						// Camping is refused in scenes whose SceneStarter sets noCamping. Outside
						// home and battle it starts the tent event and closes two windows.
						if (GameObject.Find ("Canvas").GetComponent<SceneStarter> ().noCamping) {
							ui.ShowInfoText (69, 1.5f);
						} else {
							if (!dataSet.nowHome && !dataSet.bs.battleStart) {
								dataSet.eo.eventOperating = true;
								dataSet.ui.playUI.SetTent ();
								useItem = true;
								ui.CloseWindow ();
								ui.CloseWindow ();
							}
						}
						break;

					// Changing the outfit saves the player's position and facing as the start
					// point, stores the new outfit id, blocks control and fades out with a
					// ReloadScene call on DataSet after 2 seconds. The scene reloads with the new
					// outfit. The same outfit, a noCamping scene or a battle only shows a message.
					case "dress":
						bool canChange = true;
						SceneStarter scs = GameObject.Find ("Canvas").GetComponent<SceneStarter> ();
						if (scs.noCamping || dataSet.bs.battleStart) {
							canChange = false;
						}
						if (canChange) {
							if (dataSet.airuddyObjName != nowTargetID) {
								ui.CloseWindow ();
								if (ui.playUI)
									ui.playUI.ShowFieldMenu ();
								ui.SetFadePanel (dataSet.gameObject, "ReloadScene", 2.0f, false);
								ui.ShowInfoText (647, 0);
								if (ui.playUI)
									ui.playUI.noControl = true;
								dataSet.airuddyObjName = nowTargetID;

								noCost = true;
								dataSet.startPoint = dataSet.playerObj.transform.position;
								dataSet.startAngle = dataSet.playerObj.transform.eulerAngles.y;

								ui.CloseWindow ();
								useItem = true;
							} else {
								noCost = true;
								ui.ShowInfoText (648, 0);
								showBox = true;
								useItem = false;
							}
						} else {
							showBox = true;
							noCost = true;
							ui.ShowInfoText (649, 0);
						}
						break;

					case "pendant":
						// Equipping is free (noCost); choosing the pendant already worn shows
						// message 571 instead.
						if (dataSet.pendant != nowTargetID) {
							ui.ShowInfoText (570, 0);
							if (player == null) {
								player = GameObject.Find ("playerObj").GetComponent<Player> ();
							}
							player.SetPendant (nowTargetID);
							noCost = true;
							useItem = true;
						} else {
							noCost = true;
							ui.ShowInfoText (571, 0);
							showBox = true;
							useItem = false;
						}
						break;

					case "weapon":
						if (dataSet.weapon != nowTargetID) {
							bool canEquip = true;
							switch (nowTargetID) {
							// This one weapon needs GetSP() of at least 300 before it can be
							// equipped.
							case "magricBlade":
								if (dataSet.GetSP () < 300) {
									canEquip = false;
								}
								break;
							}

							if (canEquip) {
								ui.ShowInfoText (55, 0);
								if (player == null) {
									player = GameObject.Find ("playerObj").GetComponent<Player> ();
								}
								player.SetWeapon (nowTargetID);
								noCost = true;
								useItem = true;
							} else {
								ui.ShowInfoText (595, 0);
								noCost = true;
								showBox = true;
								useItem = false;
							}
						} else {
							noCost = true;
							ui.ShowInfoText (56, 0);
							showBox = true;
							useItem = false;
						}
						break;

					case "portion_hp":
						// The full-HP refusal applies only to positive power, so a negative-power
						// item can still be used at full HP.
						if (dataSet.hp [0] >= dataSet.maxHp [0] && powerF > 0) {
							ui.ShowInfoText (57, 0);
							showBox = true;
						} else {
							useItem = true;
							dataSet.PlaySound ("infoSound_1");

							// A power between 0 and 1 is a share of max HP. Example: 0.3 with max
							// HP 500 heals 150. The result is then capped at max, and HP is kept
							// at 1 or more.
							if (powerF < 1 && powerF > 0) {
								power = GetNewPower_recover ((long)(dataSet.maxHp [0] * powerF));
							}

							dataSet.hp [0] += power;
							if (dataSet.hp [0] > dataSet.maxHp [0]) {
								dataSet.hp [0] = dataSet.maxHp [0];
							}

							if (dataSet.hp [0] <= 0) {
								dataSet.hp [0] = 1;
							}

							MakeWhiteBox ("hpPanel/statBar_0");
							ui.ShowInfoText_step (58, "#power", power.ToString (), 1.4f);
						}
						break;

					case "portion_mp":
						if (dataSet.mp [0] >= dataSet.maxMp [0] && powerF > 0) {
							ui.ShowInfoText (59, 0);
							showBox = true;
						} else {
							useItem = true;
							dataSet.PlaySound ("infoSound_1");
							if (powerF < 1 && powerF > 0) {
								power = GetNewPower_recover ((long)(dataSet.maxMp [0] * powerF));
							}

							dataSet.mp [0] += power;
							if (dataSet.mp [0] > dataSet.maxMp [0]) {
								dataSet.mp [0] = dataSet.maxMp [0];
							}

							// MP, unlike HP, can fall to 0.
							if (dataSet.mp [0] <= 0) {
								dataSet.mp [0] = 0;
							}

							MakeWhiteBox ("hpPanel/statBar_1");
							ui.ShowInfoText_step (60, "#power", power.ToString (), 1.4f);
						}
						break;

					case "statDown_hp":
						useItem = true;
						dataSet.PlaySound ("infoSound_1");
						// For a fractional power, the loss is the clamped share of the max, made
						// negative. The same amount changes both the max and the current value.
						if (powerF < 1) {
							power = -GetNewPower ((long)(dataSet.maxHp [0] * powerF));
						}

						dataSet.maxHp [0] += power;
						dataSet.hp [0] += power;
				
						MakeWhiteBox ("statPanel/statBar_0");
						ui.ShowInfoText_step (61, "#power", power.ToString (), 1.4f);
						break;

					case "statDown_mp":
						useItem = true;
						dataSet.PlaySound ("infoSound_1");
						if (powerF < 1) {
							power = -GetNewPower ((long)(dataSet.maxMp [0] * powerF));
						}

						dataSet.maxMp [0] += power;
						dataSet.mp [0] += power;

						MakeWhiteBox ("statPanel/statBar_1");
						ui.ShowInfoText_step (62, "#power", power.ToString (), 1.4f);
						break;

					case "statUp_hp":
						useItem = true;
						dataSet.PlaySound ("infoSound_1");
						if (powerF < 1) {
							power = GetNewPower ((long)(dataSet.maxHp [0] * powerF));
						}

						dataSet.maxHp [0] += power;
						dataSet.hp [0] += power;

						// If the sum comes out negative, the maximum is set to int.MaxValue and
						// current HP is raised to match.
						if (dataSet.maxHp [0] < 0) {
							dataSet.maxHp [0] = int.MaxValue;
							dataSet.hp [0] = dataSet.maxHp [0];
						}

						MakeWhiteBox ("statPanel/statBar_0");
						ui.ShowInfoText_step (63, "#power", power.ToString (), 1.4f);
						break;

					case "statUp_mp":
						useItem = true;
						dataSet.PlaySound ("infoSound_1");
						if (powerF < 1) {
							power = GetNewPower ((long)(dataSet.maxMp [0] * powerF));
						}

						dataSet.maxMp [0] += power;
						dataSet.mp [0] += power;

						if (dataSet.maxMp [0] < 0) {
							dataSet.maxMp [0] = int.MaxValue;
							dataSet.mp [0] = dataSet.maxMp [0];
						}

						MakeWhiteBox ("statPanel/statBar_1");
						ui.ShowInfoText_step (65, "#power", power.ToString (), 1.4f);
						break;

					case "statUp_sp":
						useItem = true;
						dataSet.PlaySound ("infoSound_1");
						if (powerF < 1) {
							power = GetNewPower ((long)(dataSet.sp [0] * powerF));
						}
						dataSet.sp [0] += power;

						if (dataSet.sp [0] < 0) {
							dataSet.sp [0] = int.MaxValue;
						}

						MakeWhiteBox ("statPanel/statBar_2");
						ui.ShowInfoText_step (64, "#power", power.ToString (), 1.4f);
						break;

					case "stimulus_sp":
						// Works only in battle and costs 10% of max HP. Example: with max HP 500
						// the item is refused at HP 50 or below, and HP 51 drops to 1.
						if (dataSet.bs.battleStart) {
							if (dataSet.hp [0] <= Mathf.Floor (dataSet.maxHp [0] * 0.1f)) {
								ui.ShowInfoText (306, 0);
							} else {
								dataSet.hp [0] -= (long)(dataSet.maxHp [0] * 0.1f);
								useItem = true;
								dataSet.PlaySound ("infoSound_1");
								// A power string with a decimal point is read as a share of
								// current SP plus 10. Example: "0.2" with SP 100 gives 30.
								// Otherwise it is 10 plus the flat value, added to the item SP
								// bonus.
								if (strPower.Contains (".")) {
									power = 10 + (long)(dataSet.sp [0] * float.Parse (strPower));
								} else {
									power = 10 + (long)powerF;
								}
								dataSet.spPointByItem_rate += power;
								ui.ShowInfoText_step (301, "#power", power.ToString (), 1.4f);
							}
						}

						break;

					case "stimulus_str":
						if (dataSet.bs.battleStart) {
							if (dataSet.hp [0] <= Mathf.Floor (dataSet.maxHp [0] * 0.1f)) {
								ui.ShowInfoText (306, 0);
							} else {
								dataSet.hp [0] -= (long)(dataSet.maxHp [0] * 0.1f);
								useItem = true;
								dataSet.PlaySound ("infoSound_1");
								if (strPower.Contains (".")) {
									power = 10 + (long)(dataSet.str [0] * float.Parse (strPower));
								} else {
									power = 10 + (long)powerF;
								}
								dataSet.strPointByItem_rate += power;
								ui.ShowInfoText_step (302, "#power", power.ToString (), 1.4f);
							}
						}
						break;

					case "statUp_str":
						useItem = true;
						dataSet.PlaySound ("infoSound_1");
						if (powerF < 1) {
							power = GetNewPower ((long)(dataSet.str [0] * powerF));
						}

						if (dataSet.str [0] < 0) {
							dataSet.str [0] = int.MaxValue;
						}
						dataSet.str [0] += power;
						
						MakeWhiteBox ("statPanel/statBar_3");
						ui.ShowInfoText_step (66, "#power", power.ToString (), 1.4f);
						break;

					case "statUp_agt":
						useItem = true;
						dataSet.PlaySound ("infoSound_1");
						if (powerF < 1) {
							power = GetNewPower ((long)(dataSet.agt [0] * powerF));
						}

						if (dataSet.agt [0] < 0) {
							dataSet.agt [0] = int.MaxValue;
						}

						dataSet.agt [0] += power;

						MakeWhiteBox ("statPanel/statBar_4");
						ui.ShowInfoText_step (68, "#power", power.ToString (), 1.4f);
						break;

					case "statUp_def":
						useItem = true;
						dataSet.PlaySound ("infoSound_1");
						if (powerF < 1) {
							power = GetNewPower ((long)(dataSet.def [0] * powerF));
						}
						dataSet.def [0] += power;

						if (dataSet.def [0] < 0) {
							dataSet.def [0] = int.MaxValue;
						}

						MakeWhiteBox ("statPanel/statBar_5");
						ui.ShowInfoText_step (67, "#power", power.ToString (), 1.4f);
						break;
					}
				}
			}

			// How use is recorded depends on where the player is: in battle, on the field or at
			// home.
			if (!dataSet.nowHome) {
				if (bs.battleStart) {
					// In battle, the bars are redrawn and all changed stats are copied into the
					// player's BattleInfo. The item is consumed unless noCost is set, and
					// bs.ItemUsed is called.
					if (useItem) {
						bs.SetPlayerMpBar ();
						bs.SetHpBar (0);
						ui.playUI.SetHpBar ();
						BattleInfo data = dataSet.playerObj.GetComponent<BattleInfo> ();
						data.hp = dataSet.hp [0];
						data.maxHp = dataSet.maxHp [0];
						data.mp = dataSet.mp [0];
						data.maxMp = dataSet.maxMp [0];
						data.sp = dataSet.sp [0];
						data.str = dataSet.str [0];
						data.agt = dataSet.agt [0];
						data.def_attack = dataSet.def [0];
						data.def_magic = dataSet.def [0];

						if (!noCost)
							dataSet.RemoveItem (nowTargetID, 1);

						bs.ItemUsed ();
					} else {
						if (!showBox) {
							ui.ShowInfoText (69, 0);
						}
					}

				} else {
					if (!useItem) {
						if (!showBox) {
							ui.ShowInfoText (69, 0);
						}
					} else {
						ui.playUI.SetHpBar ();
						if (!noCost) {
							// RemoveItem returns the count left, which replaces "#num" in the open
							// detail text.
							int leftNum = dataSet.RemoveItem (nowTargetID, 1);

							if (nowItemInfoText) {
								nowItemInfoText.text = nameInfoText.Replace ("#num", leftNum.ToString ()) + "\n\n" + dataSet.GetItemExplain (nowItemNum);
							}
						}
					}
				}
			} else {
				if (useItem) {
					if (!noCost) {
						int leftNum = dataSet.RemoveItem (nowTargetID, 1);

						if (nowItemInfoText) {
							nowItemInfoText.text = nameInfoText.Replace ("#num", leftNum.ToString ()) + "\n\n" + dataSet.GetItemExplain (nowItemNum);
						}

						// At home the use button of the detail panel is disabled once the last one
						// is gone.
						if (leftNum == 0) {
							GameObject.Find ("button_use").GetComponent<Button> ().interactable = false;
						}
					}
				} else {
					if (!showBox) {
						ui.ShowInfoText (69, 0);
					}
				}
			}

			// Any applied effect recomputes the three magic slots from the new stats.
			if (useItem) {
				dataSet.SetMagicSlotStats (0);
				dataSet.SetMagicSlotStats (1);
				dataSet.SetMagicSlotStats (2);

				if (statItem) {
					SetStatPanel ();
				}
			}
		}
	}

	/// <summary>
	/// Clears the UI panel stack and the event flag, then reloads the current scene by name.
	/// </summary>
	void ResetScene ()
	{
		ui.panelList.Clear ();
		dataSet.eo.eventOperating = false;
		dataSet.ChangeScene (dataSet.nowSceneName);
	}

	/// <summary>
	/// Redraws the HP/MP bars and the six stat bars on the open detail panel. It does nothing if no
	/// detail text exists. Current HP and MP fill against their max, and each max stat fills
	/// against its limit value in DataSet.
	/// </summary>
	void SetStatPanel ()
	{
		if (nowItemInfoText) {

			nowInfoPanel.transform.Find ("hpPanel/hpText").GetComponent<Text> ().text = "HP : " + dataSet.hp [0] + "/" + dataSet.maxHp [0];
			nowInfoPanel.transform.Find ("hpPanel/statBar_0/Fill").GetComponent<Image> ().fillAmount = dataSet.hp [0] / Mathf.Floor (dataSet.maxHp [0]);
			nowInfoPanel.transform.Find ("hpPanel/mpText").GetComponent<Text> ().text = "MP : " + dataSet.mp [0] + "/" + dataSet.maxMp [0];
			nowInfoPanel.transform.Find ("hpPanel/statBar_1/Fill").GetComponent<Image> ().fillAmount = dataSet.mp [0] / Mathf.Floor (dataSet.maxMp [0]);

			string name2 = "statPanel/";

			nowInfoPanel.transform.Find (name2 + "infoText_0").GetComponent<Text> ().text = dataSet.GetInfoText (13) + " : " + dataSet.maxHp [0];
			nowInfoPanel.transform.Find (name2 + "statBar_0/Fill").GetComponent<Image> ().fillAmount = dataSet.maxHp [0] / dataSet.limitHP;

			nowInfoPanel.transform.Find (name2 + "infoText_1").GetComponent<Text> ().text = dataSet.GetInfoText (14) + " : " + dataSet.maxMp [0];
			nowInfoPanel.transform.Find (name2 + "statBar_1/Fill").GetComponent<Image> ().fillAmount = dataSet.maxMp [0] / dataSet.limitMP;

			nowInfoPanel.transform.Find (name2 + "infoText_2").GetComponent<Text> ().text = dataSet.GetInfoText (15) + " : " + dataSet.GetSP ();
			nowInfoPanel.transform.Find (name2 + "statBar_2/Fill").GetComponent<Image> ().fillAmount = dataSet.sp [0] / dataSet.limitSP;

			nowInfoPanel.transform.Find (name2 + "infoText_3").GetComponent<Text> ().text = dataSet.GetInfoText (16) + " : " + dataSet.str [0];
			nowInfoPanel.transform.Find (name2 + "statBar_3/Fill").GetComponent<Image> ().fillAmount = dataSet.str [0] / dataSet.limitSTR;

			string couple = "";
			nowInfoPanel.transform.Find (name2 + "infoText_4").GetComponent<Text> ().text = dataSet.GetInfoText (17) + " : " + dataSet.agt [0] + couple;
			nowInfoPanel.transform.Find (name2 + "statBar_4/Fill").GetComponent<Image> ().fillAmount = dataSet.agt [0] / dataSet.limitAGT;

			string couple2 = "";

			nowInfoPanel.transform.Find (name2 + "infoText_5").GetComponent<Text> ().text = dataSet.GetInfoText (18) + " : " + dataSet.def [0] + couple2;
			nowInfoPanel.transform.Find (name2 + "statBar_5/Fill").GetComponent<Image> ().fillAmount = dataSet.def [0] / dataSet.limitDEF;
		}
	}

	/// <summary>
	/// Toggles nowTargetID in the quick-slot list. An existing entry is removed; a new one is added
	/// only while there are fewer than five. The star image on the panel follows the result, and
	/// the quick row is rebuilt.
	/// </summary>
	void SetAsFast ()
	{
		bool fast = true;

		for (int i = 0; i < dataSet.fastItemList.Count; i++) {
			if (dataSet.fastItemList [i] == nowTargetID) {
				dataSet.fastItemList.RemoveAt (i);
				fast = false;
				break;
			}
		}

		if (!fast) {
			nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_fast/Image").GetComponent<Image> ().enabled = false;
			ui.ShowInfoText (70, 0);
		} else {
			if (dataSet.fastItemList.Count < 5) {
				nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_fast/Image").GetComponent<Image> ().enabled = true;
				dataSet.fastItemList.Add (nowTargetID);
				ui.ShowInfoText (71, 0);
			} else {
				ui.ShowInfoText (72, 0);
			}
		}
	
		SetFastList ();
	}

	/// <summary>
	/// Handles a click on a quick-slot button. The item may not be owned, so the count is looked up
	/// in myItemList, whose entries are either "id" (one item) or "id+count". When the item isn't
	/// owned, the panel still opens but its use button is disabled and dimmed.
	/// </summary>
	void ShowFastItemInfo (string id)
	{
		nowTargetID = id;
		string num = "0";
		if (!directUsingMode) {
			// Despite the name, noHas becomes true when the item IS found in the inventory.
			bool noHas = false;
			for (int i = 0; i < dataSet.myItemList.Count; i++) {
				if (dataSet.myItemList [i].Contains ("+")) {
					if (dataSet.myItemList [i].Split ('+') [0] == id) {
						noHas = true;
						num = dataSet.myItemList [i].Split ('+') [1];
						break;
					}
				} else {
					if (dataSet.myItemList [i] == id) {
						noHas = true;
						num = "1";
						break;
					}
				}
			}

			ui.MakePanel ("itemInfoPanel");
			GameObject nowInfoPanel = ui.nowPanel;
			nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_close").GetComponent<ButtonBasic> ().targetObj = gameObject;
			nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_fast").GetComponent<ButtonBasic> ().targetObj = gameObject;

			if (noHas) {
				nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_use").GetComponent<ButtonBasic> ().targetObj = gameObject;
				colorString1 = "";
				colorString2 = "";
			} else {
				nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_use").GetComponent<Button> ().interactable = false;
				nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_use/text_start").GetComponent<Text> ().color = new Color (1f, 1f, 1f, 0.3f);
			}

			nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/Image").GetComponent<Image> ().sprite = Resources.Load ("ItemSprite/" + GetItemImageNameByID (nowTargetID), typeof(Sprite)) as Sprite;

			this.nowInfoPanel = nowInfoPanel;

			bool isFastItem = false;
			for (int i = 0; i < dataSet.fastItemList.Count; i++) {
				if (dataSet.fastItemList [i] == id) {
					isFastItem = true;
					break;
				}
			}
			if (!isFastItem) {
				nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_fast/Image").GetComponent<Image> ().enabled = false;
			}

			int nameNum = 0;
			string[] type = new string[0];
			//타입표시
			for (int i = 0; i < dataSet.itemNameInfo.Count; i++) {
				if (dataSet.itemNameInfo [i].id == id) {
					itemStat passItem = dataSet.itemInfo [i];
					type = passItem.type.Split (',');
					nameNum = i;
					break;
				}
			}
			nowItemNum = nameNum;
			if (int.Parse (num) <= 0) {
				colorString1 = "";
				colorString2 = "";
			} else {
				colorString1 = "";
				colorString2 = "";
			}
			nameInfoText = "< " + dataSet.itemNameInfo [nameNum].name + " >\n" + colorString1 + dataSet.GetInfoText (73) + colorString2;

			GameObject Content = nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/Scroll View/Viewport/Content").gameObject;
			nowItemInfoText = Content.transform.Find ("infoText").GetComponent<Text> ();
			if (nowItemInfoText) {
				nowItemInfoText.text = nameInfoText.Replace ("#num", num) + "\n\n" + dataSet.GetItemExplain (nameNum);
			}

			statItem = false;
			for (int i = 0; i < type.Length; i++) {
				if (type [i].Contains ("portion") || type [i].Contains ("statUp")) {
					statItem = true;
					break;
				}
			}

			// Non-stat items lose their stat and HP panels for good; stat items fill them now.
			if (!statItem) {
				Destroy (nowInfoPanel.transform.Find ("statPanel").gameObject);
				Destroy (nowInfoPanel.transform.Find ("hpPanel").gameObject);
			} else {
				SetStatPanel ();
			}
			if (statItem) {
				SetStatPanel ();
			}
		} else {
			UseItem ();
			SetFastList ();
		}
	}

	/// <summary>
	/// If a UI object with that path exists, spawns the whiteBox flash on it. The box is first
	/// parented to the canvas to apply ui.multiRatio, then moved under the target, played and
	/// shifted up 13 units.
	/// </summary>
	void MakeWhiteBox(string s){
		if (GameObject.Find (s)) {
			GameObject targetObj = GameObject.Find (s);
			GameObject boxObj = Instantiate (Resources.Load ("UI/whiteBox"), targetObj.transform.position, Quaternion.identity) as GameObject;
			boxObj.transform.SetParent (ui.canvas);
			boxObj.transform.localScale *= ui.multiRatio;
			boxObj.transform.SetParent (targetObj.transform);
			boxObj.GetComponent<Animator> ().Play ("squareLinePopAndVanish");
			boxObj.GetComponent<RectTransform> ().anchoredPosition += new Vector2 (0, 13);
		}
	}

	/// <summary>
	/// Handles a click on a grid button, whose message is the raw inventory entry, so the count
	/// comes from the "+count" suffix (default 1). The rest matches ShowFastItemInfo. In addition,
	/// the item's raw id is shown when it has no itemNameInfo entry, and a skill button is shown
	/// when CheckShowSkill returns a sprite name.
	/// </summary>
	void ShowItemInfo (string id)
	{
		nowTargetID = id.Split ('+') [0];
		int num = 1;
		if (id.Contains ("+")) {
			num = int.Parse (id.Split ('+') [1]);
		}

		if (!directUsingMode) {
			ui.MakePanel ("itemInfoPanel");
			GameObject nowInfoPanel = ui.nowPanel;
			nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_close").GetComponent<ButtonBasic> ().targetObj = gameObject;
			nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_fast").GetComponent<ButtonBasic> ().targetObj = gameObject;
			nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_use").GetComponent<ButtonBasic> ().targetObj = gameObject;

			nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/Image").GetComponent<Image> ().sprite = Resources.Load ("ItemSprite/" + GetItemImageNameByID (nowTargetID), typeof(Sprite)) as Sprite;

			this.nowInfoPanel = nowInfoPanel;

			bool isFastItem = false;
			for (int i = 0; i < dataSet.fastItemList.Count; i++) {
				if (dataSet.fastItemList [i] == nowTargetID) {
					isFastItem = true;
					break;
				}
			}
			if (!isFastItem) {
				nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/button_fast/Image").GetComponent<Image> ().enabled = false;
			}

			int nameNum = 0;
			bool typeNone = true;
			string[] type = new string[0];
			//타입표시
			for (int i = 0; i < dataSet.itemNameInfo.Count; i++) {
				if (dataSet.itemNameInfo [i].id == nowTargetID) {
					itemStat passItem = dataSet.itemInfo [i];
					type = passItem.type.Split (',');
					typeNone = false;
				
					nameNum = i;
					break;
				}
			}
			nowItemNum = nameNum;
			if (num <= 0) {
				colorString1 = "";
				colorString2 = "";
			} else {
				colorString1 = "";
				colorString2 = "";
			}
			nameInfoText = "< " + dataSet.itemNameInfo [nameNum].name + " >\n" + colorString1 + dataSet.GetInfoText (73) + colorString2;
			GameObject Content = nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/Scroll View/Viewport/Content").gameObject;
			nowItemInfoText = Content.transform.Find ("infoText").GetComponent<Text> ();
			if (nowItemInfoText) {
				nowItemInfoText.text = nameInfoText.Replace ("#num", num.ToString ()) + "\n\n" + dataSet.GetItemExplain (nameNum);
			}
			if (typeNone) {
				Content.transform.Find ("infoText").GetComponent<Text> ().text = id;
			}

			statItem = false;
			for (int i = 0; i < type.Length; i++) {
				if (type [i].Contains ("portion") || type [i].Contains ("statUp")) {
					statItem = true;
					break;
				}
			}
		
			if (!statItem) {
				Destroy (nowInfoPanel.transform.Find ("statPanel").gameObject);
				Destroy (nowInfoPanel.transform.Find ("hpPanel").gameObject);
			} else {
				SetStatPanel ();
			}

			//비급이나 액세사리인 경우 나타나는 스킬버튼
			string showSkillImage = dataSet.ui.CheckShowSkill (nowTargetID);
			if (showSkillImage.Length > 0) {
				// The skill panel is hidden by default through its CanvasGroup; all three settings
				// are needed to make it visible and clickable.
				CanvasGroup canvas = nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/skillPanel").GetComponent<CanvasGroup> ();
				canvas.alpha = 1;
				canvas.interactable = true;
				canvas.blocksRaycasts = true;
				string s = "UI/" + showSkillImage;


				nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/skillPanel/button").GetComponent<Image> ().sprite = Resources.Load (s, typeof(Sprite)) as Sprite;
				nowInfoPanel.transform.Find (nowInfoPanel.name + "_sub/skillPanel/button").GetComponent<ButtonBasic> ().targetObj = gameObject;
			}
		} else {
			// In direct mode the grid is rebuilt with the current filter. The tutorial check runs
			// again, which can advance it to its next step.
			UseItem ();
			SetAllList (nowType);
			CheckTuto ();
		}
	}

	void ShowSkill(){
		dataSet.ui.ShowSkill (nowTargetID);
	}

	/// <summary>
	/// Live button objects of the quick row and the grid. They are destroyed and refilled on each
	/// rebuild, and CheckTuto reads them.
	/// </summary>
	List<GameObject> makingListButton2 = new List<GameObject> ();
	List<GameObject> makingListButton = new List<GameObject> ();
	/// <summary>
	/// Working list of item strings, shared by SetFastList and SetAllList; each clears it before
	/// filling.
	/// </summary>
	List<string> makingList = new List<string> ();

	void SetFastList ()
	{
		for (int i = 0; i < makingListButton2.Count; i++) {
			Destroy (makingListButton2 [i]);
		}
		makingList.Clear ();
		for (int i = 0; i < dataSet.fastItemList.Count; i++) {
			makingList.Add (dataSet.fastItemList [i]);
		}

		int n = makingList.Count;
		// Offset that centres the row: -62.5 × (count − 1). Example: 3 items give -125, so the
		// buttons sit at -125, 0 and 125.
		float ss = -(125 *0.5f*2f * ((float)makingList.Count - 1)*0.5f);
		if (n > 0) {
			infoText_2.enabled = false;
		} else {
			infoText_2.enabled = true;
		}

		// More than six quick items widen the content so it can scroll. The width is 750 plus 100
		// per extra entry.
		if (n > 6) {
			contentsPanel2.GetComponent<RectTransform> ().sizeDelta = new Vector2 (750 + (100 * (dataSet.makingList.Count - 6)), 150);
		}
	
		makingListButton2.Clear ();
		for (int i = 0; i < n; i++) {
			GameObject go = null;
			// Up to six buttons are centred around StartPos2; longer rows start at StartPos3 and
			// step 125 to the right.
			if (n < 7) {
				go = Instantiate (buttonSample, listButtonStartPos2.transform.position, Quaternion.identity);
				go.transform.SetParent (contentsPanel2.transform);
				go.GetComponent<RectTransform> ().anchoredPosition = go.GetComponent<RectTransform> ().anchoredPosition + (new Vector2 (125 * i + ss, -3f));
			} else {
				go = Instantiate (buttonSample, listButtonStartPos3.transform.position, Quaternion.identity);
				go.transform.SetParent (contentsPanel2.transform);
				go.GetComponent<RectTransform> ().anchoredPosition = go.GetComponent<RectTransform> ().anchoredPosition + (new Vector2 (125 * i, 0));
			}
			go.GetComponent<ButtonBasic> ().targetObj = gameObject;
			go.GetComponent<ButtonBasic> ().functionName = "ShowFastItemInfo";
			go.GetComponent<ButtonBasic> ().stringMessage = makingList [i];
			go.transform.localScale *= ui.multiRatio * animationPanelRatio;
			go.GetComponent<Image> ().sprite = Resources.Load ("ItemSprite/" + GetItemImageNameByID (makingList [i]), typeof(Sprite)) as Sprite;
			string num = "0";
			for (int j = 0; j < dataSet.myItemList.Count; j++) {
				if (dataSet.myItemList [j].Contains ("+")) {
					if (dataSet.myItemList [j].Split ('+') [0] == makingList [i]) {
						num = dataSet.myItemList [j].Split ('+') [1];
						break;
					}
				} else {
					if (dataSet.myItemList [j] == makingList [i]) {
						num = "1";
						break;
					}
				}
			}
			go.transform.Find ("Text").GetComponent<Text> ().text = num;
			makingListButton2.Add (go);
		}
		// Resets the scroll position of the row after each rebuild.
		contentsPanel2.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 147);
	
	}

	/// <summary>
	/// Returns the raw comma-separated type string for an inventory entry, ignoring any "+count",
	/// or "" if the id is unknown.
	/// </summary>
	string itemType (string ids)
	{
		string type = "";

		for (int i = 0; i < dataSet.itemInfo.Count; i++) {
			if (dataSet.itemInfo [i].id == ids.Split ('+') [0]) {
				type = dataSet.itemInfo [i].type; 
				break;
			}
		}

		return type;
	}

	/// <summary>
	/// Rebuilds the item grid for a filter. Empty inventory strings are removed from myItemList.
	/// "wear" and "spend" match by substring within the type string, while "etc" keeps only the
	/// exact type "none". The header text shows the filter name. Buttons are placed six to a row.
	/// </summary>
	void SetAllList (string type)
	{
		for (int i = 0; i < makingListButton.Count; i++) {
			Destroy (makingListButton [i]);
		}
		nowType = type;
		makingList.Clear ();
		List<string> passList2 = new List<string> ();
		//빈 리스뚜가 있으면 제외.
		for (int i = 0; i < dataSet.myItemList.Count; i++) {
			if (dataSet.myItemList [i].Length > 0) {
				string type2 = itemType (dataSet.myItemList [i]);

				switch (type) {
				case "all":
					makingList.Add (dataSet.myItemList [i]);
					typeText.text = dataSet.GetInfoText (39) + " | " + dataSet.GetInfoText (597);
					break;
				case "wear":
					typeText.text = dataSet.GetInfoText (39) + " | " + dataSet.GetInfoText (598);
					if (type2.Contains ("weapon") || type2.Contains ("pendant") || type2.Contains ("dress")) {
						makingList.Add (dataSet.myItemList [i]);
					}
					break;
				
				case "spend":
					typeText.text = dataSet.GetInfoText (39) + " | " + dataSet.GetInfoText (599);
					if (type2.Contains ("portion_mp") || type2.Contains ("portion_hp") || type2.Contains ("statUp_hp") || type2.Contains ("statUp_mp") || type2.Contains ("statUp_sp") || type2.Contains ("statUp_str") || type2.Contains ("statUp_agt") || type2.Contains ("statUp_def") || type2.Contains ("stimulus_sp") || type2.Contains ("stimulus_str") || type2.Contains ("tent") || type2.Contains ("statDown_hp") || type2.Contains ("statDown_mp")) {
						makingList.Add (dataSet.myItemList [i]);
					}
					break;
				
				case "etc":
					typeText.text = dataSet.GetInfoText (39) + " | " + dataSet.GetInfoText (600);
					if (type2 == "none") {
						makingList.Add (dataSet.myItemList [i]);
					}
					break;
				}
			} else {
				passList2.Add (dataSet.myItemList [i]);
			}
		}

		for (int i = 0; i < passList2.Count; i++) {
			dataSet.myItemList.Remove (passList2 [i]);
		}

		// During the first tutorial step, the first stimulus_str entry is swapped into slot 0 so
		// that the one button CheckTuto leaves active uses that item. If none is found, slot 0 is
		// swapped with itself.
		if (dataSet.switchList [387] && dataSet.switchList [388] == false && !makingList [0].Contains ("stimulus_str")) {
			int num = 0;
			for (int i = 0; i < makingList.Count; i++) {
				if (makingList [i].Contains ("stimulus_str")) {
					num = i;
					break;
				}
			}
			string passName = makingList [0];
			makingList [0] = makingList [num];
			makingList [num] = passName;
		}
	
		int n = makingList.Count;
		float ss = -(55 * ((float)makingList.Count - 1));
		if (n > 0) {
			infoText_1.enabled = false;
		} else {
			infoText_1.enabled = true;
		}

		// Row count. Up to 12 items keep a fixed 300 height; above that, the height is 150 per
		// row. Example: 14 items give 3 rows and a height of 450.
		float n2 = Mathf.Ceil (n / 6f);
		if (n > 12) {
			contentsPanel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (750, 150 * n2);
		} else {
			contentsPanel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (750, 300);
		}
		makingListButton.Clear ();
		for (int i = 0; i < n; i++) {
			GameObject go = Instantiate (buttonSample, listButtonStartPos1.transform.position, Quaternion.identity);
			go.transform.SetParent (contentsPanel.transform);
			// Column step is 110 and row step is -150. The 75 × (rows − 2) term moves the whole
			// grid up as rows are added. Example: 14 items give +75; up to 12 items give 0.
			go.GetComponent<RectTransform> ().anchoredPosition = go.GetComponent<RectTransform> ().anchoredPosition + (new Vector2 (110 * (i % 6), -150 * Mathf.Floor (i / 6) + 75 * (n2 - 2)));

			go.transform.localScale *= ui.multiRatio * animationPanelRatio;
			go.GetComponent<ButtonBasic> ().targetObj = gameObject;
			go.GetComponent<ButtonBasic> ().stringMessage = makingList [i];
			go.GetComponent<Image> ().sprite = Resources.Load ("ItemSprite/" + GetItemImageNameByID (makingList [i]), typeof(Sprite)) as Sprite;

			// The badge shows the count after "+", or 1 for a bare id.
			if (makingList [i].Contains ("+")) {
				go.transform.Find ("Text").GetComponent<Text> ().text = makingList [i].Split ('+') [1];
			} else {
				go.transform.Find ("Text").GetComponent<Text> ().text = "1";

			}
			makingListButton.Add (go);

		}
	}

	/// <summary>
	/// Flips direct-use mode and shows the sign sprite that matches it on the toggle button.
	/// </summary>
	void SetUseMode ()
	{
		if (!directUsingMode) {
			usingButtonImage.sprite = Resources.Load ("UI/signO", typeof(Sprite)) as Sprite;
			directUsingMode = true;
		} else {
			usingButtonImage.sprite = Resources.Load ("UI/signX", typeof(Sprite)) as Sprite;
			directUsingMode = false;
		}
	}

	/// <summary>
	/// Strips any "+count" and returns the sprite name from itemInfo. It returns "" when the id is
	/// unknown, so Resources.Load gets the bare folder path.
	/// </summary>
	string GetItemImageNameByID (string targetID)
	{
		string spriteName = "";
		targetID = targetID.Split ('+') [0];
		for (int i = 0; i < dataSet.itemInfo.Count; i++) {
			if (targetID == dataSet.itemInfo [i].id) {
				spriteName = dataSet.itemInfo [i].spriteName;
				break;
			}
		}
		return spriteName;
	}
}

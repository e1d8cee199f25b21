/*
 * Builds a ring of action buttons around the actor whose turn it is, and hands the chosen action
 * back to the battle system. SetStart must run first. It reads the action names, spawns one button
 * per action, records where each button should end up on the circle, and runs the tutorial checks.
 * Update then animates the buttons outward, fades the panel in and keeps it above the actor on
 * screen. Once DoAct sets vanish, Update pulls the buttons back in and either opens the next menu
 * or passes the chosen action to PreAct, then destroys the panel. Buttons reach DoAct through
 * ButtonBasic messages that carry the action name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AttackController : MonoBehaviour {

	/// <summary>
	/// Becomes true once the opening animation has finished. Until then Update keeps moving the
	/// buttons toward pos, and the panel stays non-interactive.
	/// </summary>
	bool setting;
	public List<string> actList = new List<string>();
	public List<GameObject> buttons=new List<GameObject>();
	/// <summary>
	/// Holds the target anchored position of each button, matched to buttons by index.
	/// </summary>
	List<Vector2> pos = new List<Vector2> ();
	/// <summary>
	/// Holds the action name that is passed to PreAct when the panel collapses with no follow-up
	/// menu flag set.
	/// </summary>
	string myAct = string.Empty;
	Transform master;
	UIOperator ui;
	bool vanish;
	/// <summary>
	/// DoAct sets these three flags, and Update reads them only after the collapse animation to
	/// decide what opens next. The order of checks is callAttackControllPanel, then
	/// callMagicSwordList, then callAttackList.
	/// </summary>
	bool callAttackList;
	bool callMagicSwordList;
	bool callAttackControllPanel;
	CanvasGroup cg;

	/// <summary>
	/// These two flags select the mode DoAct works in. With both false, the panel is the top-level
	/// control menu.
	/// </summary>
	public bool attackListPanel;
	public bool magicSwordListPanel;

	Transform mother;
	Camera mainCamera;
	/// <summary>
	/// The panel starts invisible and non-interactive so Update can fade it in. ui and cg must be
	/// assigned here, because Update reads them every frame.
	/// </summary>
	public void SetStart(string[] pattern)
	{
		
		ui=GameObject.Find("SystemManager").GetComponent<UIOperator>();
		ui.dataSet.PlaySound ("signPop");

		cg = GetComponent<CanvasGroup> ();
		cg.interactable = false;
		cg.alpha = 0;
		
		//攻撃リストを作成。パターンなので"pattern"抜かす
		for (int i = 1; i < pattern.Length; i++) {
			actList.Add (pattern [i]);
		}
		
		GameObject but = Resources.Load ("UI/attackControllButton")as GameObject;
		RectTransform center = transform.Find (gameObject.name + "_sub/center").GetComponent<RectTransform> ();
		//攻撃位置補正
		Transform tpoint = null;
		// The child used as the circle's radius point depends on the number of actions: fewer than
		// 8 uses point, 8 or 9 uses point2, and 10 or more uses point3.
		if (actList.Count < 8) {
			tpoint = center.Find ("point").transform;
		} else if (actList.Count < 10) {
			tpoint = center.Find ("point2").transform;
		}else{
			tpoint = center.Find ("point3").transform;
		}
		
		// The circle is divided evenly. With 6 actions, a is 60, so center turns to -60 before the
		// loop and by a further -60 per button: button 0 sits at -60 degrees and button 5 at -360.
		float a = 360f / actList.Count;
		
		
		center.rotation = Quaternion.Euler (0, 0, -a);
		for (int i = 0; i < actList.Count; i++) {
			GameObject b = Instantiate (but, center.position, Quaternion.identity);
			b.name = "attackControllButton_"+i;
			b.transform.SetParent (transform);
			b.transform.localScale *= ui.multiRatio;
			b.GetComponent<ButtonBasic> ().targetObj = gameObject;
			b.GetComponent<ButtonBasic> ().stringMessage = actList [i];
			//アイコン設定
			b.transform.Find ("Image").GetComponent<Image> ().sprite = Resources.Load ("UI/icon_" + actList [i], typeof(Sprite))as Sprite;
			//アクションが魔法剣あるいは剣技だった場合、使用条件に足りているかあらかじめ調べる
			if (actList[i].Contains("attack") && actList[i].Length>6) {
				int j=int.Parse(actList[i].Replace("attack", string.Empty));
				//足りていなかったら色を灰色にする
				if(ui.dataSet.attackLevel<j){
					b.transform.Find("Image").GetComponent<Image>().color = new Color(1,1,1,0.2f);
				}
			}else if(actList[i].Contains("magicSword_") && actList[i]!="magicSword_5"){
				int j=int.Parse(actList[i].Replace("magicSword_", string.Empty));
				//足りていなかったら色を灰色にする
				if(ui.dataSet.magicSwordLevel<j){
					b.transform.Find("Image").GetComponent<Image>().color = new Color(1,1,1,0.3f);
				}
			}
			
			// The button is moved to tpoint only so its anchored position there can be stored in
			// pos. It is then put back at the panel's position, and Update animates it outward.
			b.transform.position = tpoint.position;
			pos.Add (b.GetComponent<RectTransform> ().anchoredPosition);
			b.transform.position = transform.position;
			buttons.Add (b);
			
			center.rotation = Quaternion.Euler (0, 0, center.rotation.eulerAngles.z - a);
		}
		//攻撃リストならリストの中身を表示する
		if (attackListPanel) {
			string format=ui.dataSet.GetInfoText(264);
			Transform ali = transform.Find (gameObject.name + "_sub/attackListInfo").GetComponent<Transform> ();
			ali.Find ("Text").GetComponent<Text> ().text =ui.dataSet.GetInfoText(266);
			ali.gameObject.GetComponent<CanvasGroup> ().alpha = 1;
			// Rows named 2 to 7 show the HP cost of attack levels 2 to 7, substituted for #power
			// in the format text.
			for (int i = 2; i < 8; i++) {
				ali.Find (i + "/Text").GetComponent<Text> ().text =format.Replace("#power",ui.dataSet.GetAttackHP(i).ToString());
			}
		}else if(magicSwordListPanel){
			string format=ui.dataSet.GetInfoText(322);
			Transform ali = transform.Find (gameObject.name + "_sub/attackListInfo2").GetComponent<Transform> ();
			ali.Find ("Text").GetComponent<Text> ().text =ui.dataSet.GetInfoText(321);
			ali.gameObject.GetComponent<CanvasGroup> ().alpha = 1;
			// Rows named 1 to 4 show the MP cost of magic swords 1 to 4 in the same way.
			for (int i = 1; i < 5; i++) {
				ali.Find (i + "/Text").GetComponent<Text> ().text =format.Replace("#power",ui.dataSet.GetMagicSwordMP(i).ToString());
			}
			
		}
		
		// master is the actor whose turn it is; Update keeps the panel positioned above it.
		master = ui.dataSet.bs.ObjList [ui.dataSet.bs.turnNum].transform;
		mother = ui.normalUI;
		mainCamera = ui.mainCamera;
		
		CheckTuto ();
	}
	
	/// <summary>
	/// Receives the action name sent by a button. sBack stays true when the choice is accepted,
	/// which starts the collapse. When the choice is refused (level too low, or not enough HP or
	/// MP), a message is shown and the panel stays open for another pick.
	/// </summary>
	void DoAct(string actName)
	{
		bool sBack = true;
		
		if (magicSwordListPanel) {
			
			if (actName == "close") {
				callAttackControllPanel = true;
			} else {
				// For example, "magicSword_3" parses to 3. If magicSwordLevel is 2, the
				// requirement window shows magicSwordLevelSp[3]. An index of 5 or above uses a
				// different message text.
				int _num = int.Parse (actName.Replace ("magicSword_", string.Empty));
				if (ui.dataSet.magicSwordLevel < _num) {
					if(_num<5){
						ui.ShowInfoWindow (ui.dataSet.GetInfoText (323).Replace ("#power", ui.dataSet.magicSwordLevelSp [_num].ToString ()));
					}else{
						ui.ShowInfoWindow (ui.dataSet.GetInfoText (324).Replace ("#power", ui.dataSet.magicSwordLevelSp [_num].ToString ()));
					}
					sBack = false;
				} else if (ui.dataSet.GetMagicSwordMP (_num) <= ui.dataSet.mp [0]) {
					myAct = actName;
				} else {
					sBack = false;
					ui.ShowInfoText (108, 0);
				}
				
				myAct = actName;
			}
			
		} else if (!attackListPanel) {
			
			// At the top level, "magicSword" and "attack" do not act directly: they open a submenu
			// after the collapse. "attack" also sets the attack sound.
			if (actName == "magicSword") {
				callMagicSwordList = true;
			} else if (actName == "attack") {
				ui.dataSet.bs.attSound="attack_1";
				callAttackList = true;
			} else {
				myAct = actName;
			}
		}else {
			if(actName=="close"){
				callAttackControllPanel=true;
			}else if(actName!="attack"){
				// For example, "attack4" parses to 4. Its HP cost must be at most hp[0], and the
				// cost is stored in needHpAfterAct before the action is chosen.
				int _num=int.Parse(actName.Replace("attack", string.Empty));
				if(ui.dataSet.attackLevel<_num){
					ui.ShowInfoWindow(307,"#power",ui.dataSet.attackLevelHp[_num].ToString());
					sBack=false;
				}else if(ui.dataSet.GetAttackHP(_num)<=ui.dataSet.hp[0]){
					//まずはHPを消費しなければならない技ならばその値を保存
					ui.dataSet.bs.needHpAfterAct=ui.dataSet.GetAttackHP(_num);
					myAct=actName;
				}else{
					sBack=false;
					ui.ShowInfoText(265,0);
				}
			}else{
				// Plain "attack" inside the attack list needs no level or HP check.
				myAct=actName;
			}
		}
		// Clearing interactable and controllMenu here keeps any further clicks from landing during
		// the collapse.
		if (sBack) {
			cg.interactable = false;
			ui.dataSet.bs.controllMenu = null;
			vanish = true;
		}
	}
	
	void Update()
	{
		
		
		if (!setting) {
			
			// rec is fetched again each frame during the opening. The positioning code below
			// depends on it having been set at least once.
			rec =GetComponent<RectTransform>();
			int done = 0;
			
			cg.alpha += 0.1f;
			for (int i = 0; i < buttons.Count; i++) {
				// Each frame a button moves 90% of its remaining distance toward pos, and counts
				// as arrived within 0.1 units. Alpha rises by 0.1 per frame.
				if (Vector2.Distance (buttons [i].GetComponent<RectTransform> ().anchoredPosition, pos [i]) > 0.1f) {
					buttons [i].GetComponent<RectTransform> ().anchoredPosition += (pos [i] - buttons [i].GetComponent<RectTransform> ().anchoredPosition) * 0.9f;
				} else {
					done++;
				}
			}
			
			// The panel becomes interactive only after every button has arrived, so no click can
			// land mid-animation.
			if (done == buttons.Count) {
				cg.alpha = 1;
				cg.interactable = true;
				setting = true;
			}
		}
		if (master) {
			// The panel is detached while its anchored position is set to the screen point 1.5
			// units above master, then reattached to mother. When the camera is free or fixed for
			// the battle, the panel stays at the origin instead.
			if (!ui.dataSet.eo.cameraFreePostion && !ui.dataSet.eo.noCameraMovingBattle) {
				transform.SetParent (null);
				rec.anchoredPosition = mainCamera.WorldToScreenPoint (master.transform.position + new Vector3 (0, 1.5f, 0));
				transform.SetParent (mother);
			} else {
				rec.anchoredPosition = new Vector2 (0, 0);
			}
		}
		if (vanish) {
			int done = 0;
			//ボタンを一カ所にまとめて消滅させる
			cg.alpha -= 0.08f;
			// During the collapse, each button moves 20% of the way to the origin per frame and
			// counts as done within 70 units. Alpha drops by 0.08 per frame.
			for (int i = 0; i < buttons.Count; i++) {
				if (Vector2.Distance (buttons [i].GetComponent<RectTransform> ().anchoredPosition, new Vector2 (0, 0)) > 70) {
					buttons [i].GetComponent<RectTransform> ().anchoredPosition += (new Vector2 (0, 0) - buttons [i].GetComponent<RectTransform> ().anchoredPosition) * 0.2f;
				} else {
					done++;
				}
			}
			// Once every button is done, exactly one follow-up branch runs, and each branch
			// destroys the panel.
			if (done == buttons.Count) {
				if (callAttackControllPanel) {
					
					cg.interactable = true;
					//コントロール盤に戻る
					ui.dataSet.bs.ShowControllMenu ();
					Destroy (gameObject);
					
				} else if (callMagicSwordList) {
					// When noMagic is set, the player is sent back to the control menu with
					// message 277 instead of the magic sword list.
					if (!ui.dataSet.noMagic) {
						//魔法を唱える
						ui.dataSet.bs.ShowMagicSwordListMenu ();
						cg.interactable = true;
						Destroy (gameObject);
					} else {
						//魔封じ状態探知
						ui.ShowInfoText (277, 0);
						ui.dataSet.bs.ShowControllMenu ();
						cg.interactable = true;
						Destroy (gameObject);
					}
				} else if (!callAttackList) {
					// With no menu flag set, the stored myAct goes to PreAct.
					cg.interactable = true;
					ui.dataSet.bs.PreAct (myAct);
					Destroy (gameObject);
				} else {
					//敵には攻撃リストを開かせない
					if (ui.dataSet.bs.ObjList [ui.dataSet.bs.turnNum] == ui.dataSet.playerObj) {
						ui.dataSet.bs.ShowAttackListMenu ();
					} else {
						ui.dataSet.bs.PreAct ("attack");
					}
					cg.interactable = true;
					Destroy (gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs once per panel, from SetStart. Each tutorial step is guarded by switchList flags, and
	/// only the first matching branch runs. A branch typically disables all buttons, highlights one
	/// of them, and sets its own flag so the step does not repeat.
	/// </summary>
	void CheckTuto()
	{
		//装備のチュートリアル
		if (!ui.dataSet.switchList [6]) {
			
			UnabledButtons ();
			// The highlight is applied 0.5 seconds later through Invoke, which calls the method by
			// name.
			Invoke ("ShowMagicButton", 0.5f);
			
			ui.dataSet.switchList [6] = true;
			
		} else if (ui.dataSet.switchList [9] && !ui.dataSet.switchList [10]) {
			//「コンボとはなにかな？」メッセージを受け取ったか
			
			UnabledButtons ();
			ui.ShowInfoText (155, 0);
			transform.Find ("attackControllButton_0").GetComponent<Button> ().interactable = true;
			ui.SetObjSign_UI (transform.Find ("attackControllButton_0"));
			
			ui.dataSet.switchList [10] = true;
			
		} else if (ui.dataSet.switchList [20] && !ui.dataSet.switchList [38]) {
			
			UnabledButtons ();
			ui.ShowInfoText (170, 0);
			Invoke ("ShowDollButton", 0.5f);
			
			ui.dataSet.switchList [38] = true;
			
		} else if (!ui.dataSet.switchList [68]) {
			UnabledButtons ();
			Invoke ("ShowAttack1Button", 0.5f);
			
			ui.dataSet.switchList [68] = true;
			
		} else if (!ui.dataSet.switchList[253] && ui.dataSet.attackLevel > 2)
		{
			ui.MakePanel_topUI("tutoWindow_item2");
			ui.nowPanel.transform.Find ("tutoWindow_item2_sub/button_close").GetComponent<ButtonBasic> ().targetObj = ui.gameObject;//戦闘支援を受け取ったかチェック
			
			ui.dataSet.switchList [253] = true;
			
			
		} else if (ui.dataSet.switchList [38] && !ui.dataSet.switchList [262]) {
			//「戻るボタンを」を受け取ったか
			
			UnabledButtons ();
			transform.Find ("attackControllButton_0").GetComponent<Button> ().interactable = true;
			ui.SetObjSign_UI (transform.Find ("attackControllButton_0"));
			ui.ShowInfoText (444, 0);
			
			ui.dataSet.switchList [262] = true;
			
			
		} else if (ui.dataSet.switchList [262] && !ui.dataSet.switchList [263]) {
			//攻撃カード3交換のチュートリアルを終了した場合
			
			UnabledButtons ();
			Invoke ("ShowAttack2Button", 0.5f);
			
			ui.dataSet.switchList [263] = true;
			
		} else if (ui.dataSet.switchList [263] && !ui.dataSet.switchList [264]) {
			//戦闘支援を受け取って、ギルバートとの会話のあと
			
			UnabledButtons ();
			Invoke ("ShowMagicButton2", 0.5f);
			ui.dataSet.switchList [264] = true;
			
			
		} else if (ui.dataSet.switchList [265] && !ui.dataSet.switchList [266]) {
			//「MPについて」メッセージを受け取ったか
			
			UnabledButtons ();
			transform.Find ("attackControllButton_0").GetComponent<Button> ().interactable = true;
			ui.SetObjSign_UI (transform.Find ("attackControllButton_0"));
			ui.ShowInfoText (447, 0);
			
			ui.dataSet.switchList [266] = true;
		} else if (ui.dataSet.switchList [266] && !ui.dataSet.switchList [267]) {
			UnabledButtons ();
			Invoke ("ShowAttack2Button", 0.5f);
			ui.dataSet.switchList [267] = true;
			
			//「敵のアクションチュートリアルの後」
		} else if (ui.dataSet.switchList [386] && !ui.dataSet.switchList [387]) {
			UnabledButtons ();
			Invoke ("ShowItemButton", 0.5f);
			
			ui.dataSet.switchList [387] = true;
		}
	}
	
	/// <summary>
	/// Finds the item button by its stringMessage rather than its child name, so it works wherever
	/// "item" appears in the pattern.
	/// </summary>
	void ShowItemButton()
	{
		GameObject a = null;
		for (int i = 0; i < buttons.Count; i++) {
			if (buttons [i].GetComponent<ButtonBasic> ().stringMessage == "item") {
				a = buttons [i].gameObject;
				break;
			}
		}
		a.GetComponent<Button> ().interactable = true;
		ui.SetObjSign_UI (a.transform);
	}
	
	void ShowDollButton()
	{
		// Depends on index 3 of the pattern being the intended action, since SetStart names each
		// button by its loop index.
		GameObject a = transform.Find ("attackControllButton_3").gameObject;
		a.GetComponent<Button> ().interactable = true;
		ui.SetObjSign_UI (a.transform);
	}
	
	void ShowMagicButton()
	{
		GameObject a = transform.Find ("attackControllButton_1").gameObject;
		a.GetComponent<Button> ().interactable = true;
		ui.SetObjSign_UI (a.transform);
		ui.ShowInfoText (154, 0);
	}
	
	void ShowMagicButton2()
	{
		GameObject a = transform.Find ("attackControllButton_1").gameObject;
		a.GetComponent<Button> ().interactable = true;
		ui.SetObjSign_UI (a.transform);
		ui.ShowInfoText (444, 0);
	}
	
	void ShowAttack1Button()
	{
		GameObject a = transform.Find ("attackControllButton_0").gameObject;
		a.GetComponent<Button> ().interactable = true;
		ui.SetObjSign_UI (a.transform);
		ui.ShowInfoText (262, 0);
	}
	
	/// <summary>
	/// Message 446 appears only while switchList[267] is unset. The 266 branch sets 267 before this
	/// Invoke fires, so that call shows no text.
	/// </summary>
	void ShowAttack2Button()
	{
		GameObject a = transform.Find ("attackControllButton_1").gameObject;
		a.GetComponent<Button> ().interactable = true;
		ui.SetObjSign_UI (a.transform);
		if (!ui.dataSet.switchList [267]) {
			ui.ShowInfoText (446, 0);
		}
	}
	
	/// <summary>
	/// Disables every spawned button; the callers then re-enable the single button they want.
	/// </summary>
	void UnabledButtons()
	{
		for (int i = 0; i < buttons.Count; i++) {
			buttons [i].GetComponent<Button> ().interactable = false;
		}
	}

	/// <summary>
	/// The panel's own RectTransform, used to place it on screen.
	/// </summary>
	RectTransform rec;//あらかじめ取得しておく

}

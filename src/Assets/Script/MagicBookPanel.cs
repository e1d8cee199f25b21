/*
 * Runs the magic book screen, where each of three presets in dataSet.magicSlot is a
 * comma-separated string of three magic IDs: a main circle and two sub circles. Start finds its
 * child UI parts and shows the current preset. ShowCustomButtonList rebuilds the draggable
 * MagicBookListButton children from dataSet.magicList, and those buttons call SetCenterSlot when
 * they are dropped on the center. SetCenterSlot writes dataSet.centerSlot back into the preset
 * string and refreshes the images and the power text. Update gives the button list drag rotation
 * with inertia and spins the inner circle, and CheckTuto steps a tutorial through
 * dataSet.switchList flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class MagicBookPanel : MonoBehaviour {
	public Sprite checkedSprtie;
	public Sprite idleSprite;
	public DataSet dataSet;
	BattleSystem bs;
	UIOperator ui;
	EventOperator eo;
	int slotNum;
	bool setting;
	public List<Image> underButton = new List<Image>();
	public Transform topPanel;
	/// <summary>
	/// Shared with the list buttons: it is true while a button is being dragged or while the
	/// tutorial blocks dragging.
	/// </summary>
	public bool touching;
	public bool nowPreSet;
	public Camera psCamera;
	public List<GameObject> centerSlotEffectList = new List<GameObject>();
	GameObject centerSlotEffect;
	public Transform centerEffectPos;
	Text mainCircleNameText;
	Text subCircleNameText;
	Text mpText;
	Text powerText;
	RectTransform innerCircleRect;
	Image[] centerSlotImage = new Image[3];
	Transform centerPos;
	float animationRatio;

	public List<Animator> presetAnim = new List<Animator>();
	Transform listBoxTrans;
	RectTransform circle;
	List<GameObject> cButtons = new List<GameObject>();

	string type = string.Empty;
	public Text slotNameText;
	public Text slotEffectText;

	string nowUnderType = string.Empty;
	public Transform centerPanel;
	CanvasGroup rLine;
	/// <summary>
	/// A value of 0 means CheckAngle sets no rotation limit.
	/// </summary>
	float maxAngle;
	bool rotationOK;
	float innerAnimationAngleSpeed;
	bool innerAnimation;
	bool rotationMode;

	Vector2 iniPos;
	float rSpeed;
	float maxSpeed_r;
	bool left;
	/// <summary>
	/// Holds the center panel's angle before the last rotation step, so that step can be undone.
	/// </summary>
	float iniCenterRotation;
	/// <summary>
	/// Index from 0 to 2 of the preset being edited.
	/// </summary>
	public int nowSlotNum;

	void Start () {
		GameObject sys = GameObject.Find("SystemManager").gameObject;
		dataSet = sys.GetComponent<DataSet>();
		ui = sys.GetComponent<UIOperator>();
		bs = sys.GetComponent<BattleSystem>();
		eo = sys.GetComponent<EventOperator>();
		// These lookups are built from this object's own name plus "_sub", so they depend on that
		// name.
		rLine = transform.Find(name+"_sub/rLine").GetComponent<CanvasGroup>();
		animationRatio = transform.localScale.x;
		mainCircleNameText = transform.Find(name+"_sub/centerText_0").GetComponent<Text>();
		subCircleNameText = transform.Find(name+"_sub/centerText_1").GetComponent<Text>();
		mpText = transform.Find(name+"_sub/centerText_3").GetComponent<Text>();
		powerText = transform.Find(name+"_sub/centerText_2").GetComponent<Text>();
		centerPos = transform.Find(name+"_sub/underCenterPos").transform;
		listBoxTrans = transform.Find(name+"_sub/Circle/mask/center").transform;
		circle = transform.Find(name+"_sub/Circle").GetComponent<RectTransform>();
		topPanel = transform.Find(name+"_sub/TopPanel").transform;
		for(int i=0;i<3;i++){
			centerSlotImage[i] = transform.Find(name+"_sub/centerSlot/Image_"+i).GetComponent<Image>();
		}
		GameObject closeB = transform.Find(name+"_sub/button_close").gameObject;
		closeB.GetComponent<ButtonBasic>().targetObj = gameObject;
		innerCircleRect = transform.Find(name+"_sub/centerSlot/innerCircle").GetComponent<RectTransform>();

		psCamera.orthographicSize = 5*76;
		psCamera.gameObject.transform.localScale = psCamera.gameObject.transform.localScale *ui.multiRatio;
		SetPresetSlot();
		ShowCustomButtonList("main");
		// Reset to 1 before the delayed MakeUnderLine runs, so the list buttons are scaled by
		// multiRatio alone.
		animationRatio = 1;
	}

	void ShowCustomButtonList(string type){
		// Asking for the type that is already shown does nothing, so pressing the active tab does
		// not rebuild the list.
		if(nowUnderType != type){
			for(int i=0;i<underButton.Count;i++){
				if(underButton[i].gameObject.name.Contains(type)){
					underButton[i].sprite = checkedSprtie;
				} else {
					underButton[i].sprite = idleSprite;
				}
			}
			for(int i=0;i<cButtons.Count;i++){
				if(cButtons[i]){
					// Destroy only takes effect at the end of the frame, so the old button stays
					// in the scene under the name "trash" until then.
					cButtons[i].gameObject.name = "trash";
					Destroy(cButtons[i].gameObject);
				}
			}
			cButtons.Clear();
			nowUnderType = type;

			// The new buttons are built after a short delay, once the destroyed ones are gone.
			Invoke("MakeUnderLine",0.05f);
		}

	}

	void MakeUnderLine(){
		// The sub panel's scale is forced to 1 while the buttons are created and restored at the
		// end, so parenting under it does not change their local scale.
		Vector3 iniScale = transform.Find("magicBookPanel_sub").transform.localScale;
		transform.Find("magicBookPanel_sub").transform.localScale = new Vector3(1,1,1);
		rSpeed = 0;
		rLine.alpha = 0;
		iniCenterRotation = 0;
		centerPanel.rotation = Quaternion.Euler(0,0,0);
		string[] underList = new string[0];
		if(nowUnderType == "main")
			underList = new string[]{"fire","ice","thunder","normal","recover"};
		else
			underList = new string[]{"double","save"};
		List<string> cInfo = new List<string>();
		for(int i=0;i<dataSet.magicList.Count;i++){
			for(int j=0;j<underList.Length;j++){
				// Matching is by substring, so an entry that contains two keywords is added once
				// for each match.
				if(dataSet.magicList[i].Contains(underList[j])){
					cInfo.Add(dataSet.magicList[i]);
				}
			}
		}
		GameObject listButton = Resources.Load("UI/button_magicBook") as GameObject;

		// Rotate adds to the current angle, so with a 25 step the circle stands at 0, 25, -25, 50,
		// -50 as each button is placed. Resetting the circle afterwards swings each button to its
		// own place on the arc.
		float plusAngle = 25;
		if(cInfo.Count > 3)
			plusAngle = 20;
		for(int i=0;i<cInfo.Count;i++){
			float pAngle = plusAngle*i;
			if(i%2 == 0){
				pAngle = -pAngle;
			}

			circle.Rotate(0,0,pAngle);
			GameObject cb = Instantiate(listButton, centerPos.transform.position, Quaternion.identity);
			cb.transform.SetParent(listBoxTrans);
			cb.transform.localScale *= ui.multiRatio*animationRatio;
			// Only the text before the first '+' is used, both for the sprite name and for the ID.
			cb.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("MagicPlan/magicCircle_"+cInfo[i].Split(new char[] {'+'})[0], typeof(Sprite)) as Sprite;
			cb.GetComponent<MagicBookListButton>().mother = GetComponent<MagicBookPanel>();
			cb.GetComponent<MagicBookListButton>().myID = cInfo[i].Split(new char[] {'+'})[0];
			// The slot comes from a tag in the entry: innc gives 0, midc gives 1, outc gives 2. An
			// entry with none of these leaves mySlotNum unchanged.
			if(cInfo[i].Contains("innc")){
				cb.GetComponent<MagicBookListButton>().mySlotNum = 0;
			} else if(cInfo[i].Contains("midc")){
				cb.GetComponent<MagicBookListButton>().mySlotNum = 1;
			} else if(cInfo[i].Contains("outc")){
				cb.GetComponent<MagicBookListButton>().mySlotNum = 2;
			}
			cButtons.Add(cb);
		}
		circle.rotation = Quaternion.Euler(0,0,0);
		// More than 7 buttons enable drag rotation, and maxAngle limits the swing: 8 or 9 buttons
		// give 30, 10 or 11 give 60, 12 or 13 give 70, and 14 or more give 0, which means no
		// limit.
		if(cInfo.Count > 7){
			rLine.alpha = 1;
			rotationOK = true;
			if(cInfo.Count >7 && cInfo.Count < 10){
				maxAngle = 30;
			} else if(cInfo.Count >9 && cInfo.Count < 12 ){
				maxAngle = 60;
			} else if(cInfo.Count >11 && cInfo.Count < 14 ){
				maxAngle = 70;
			} else {
				maxAngle = 0;
			}
		} else {
			rotationMode = false;			
			rotationOK = false;
		}
		transform.Find("magicBookPanel_sub").transform.localScale = iniScale;
		CheckTuto();
	}

	void SlotMove(int num){
		Destroy(centerSlotEffect);
		// The index wraps around, so +1 from 2 gives 0 and -1 from 0 gives 2.
		nowSlotNum += num;
		if(nowSlotNum > 2)
			nowSlotNum = 0;
		if(nowSlotNum < 0)
			nowSlotNum = 2;
		SetPresetSlot();
	}

	void SetMiniPreSlot(){
		for(int i=0;i<3;i++){
			// Only the part before a '+' is used for each comma-separated part. An empty part
			// shows the basic circle sprite for its position.
			string[] presetSlot = dataSet.magicSlot[i].Split(new char[] {','});
			GameObject slot = transform.Find(name+"_sub/button_magicSlot_"+i).gameObject;
			for(int j=0;j<3;j++){
				string nowMagic = presetSlot[j].Split(new char[] {'+'})[0];
				if(nowMagic.Length > 0){					
					slot.transform.Find("Image_"+j).GetComponent<Image>().sprite
						= Resources.Load("MagicPlan/magicCircle_"+nowMagic, typeof(Sprite)) as Sprite;
				} else {
					slot.transform.Find("Image_"+j).GetComponent<Image>().sprite
						= Resources.Load("MagicPlan/magicCircle_basic_"+j, typeof(Sprite)) as Sprite;
				}
			}
		}
	}

	void SetPresetSlot(){
		for(int i=0;i<presetAnim.Count;i++){
			if(i == nowSlotNum){
				presetAnim[i].Play("magicBookPreset_pop");
			} else {
				presetAnim[i].Play("magicBookPreset_idle");
			}
		}
		SetMiniPreSlot();
		// Copies the chosen preset into centerSlot, the working set that SetCenterSlot edits.
		string[] slot = dataSet.magicSlot[nowSlotNum].Split(new char[] {','});
		for(int i=0;i<3;i++){
			dataSet.centerSlot[i] = slot[i].Split(new char[] {'+'})[0];
		}
		string[] presetSlot = dataSet.magicSlot[nowSlotNum].Split(new char[] {','});
		for(int i=0;i<3;i++){
			string nowMagic = presetSlot[i].Split(new char[] {'+'})[0];
			if(nowMagic.Length > 0){
				centerSlotImage[i].sprite
				= Resources.Load("MagicPlan/magicCircle_"+nowMagic, typeof(Sprite)) as Sprite;
			} else {
				centerSlotImage[i].sprite
				= Resources.Load("MagicPlan/magicCircle_basic_"+i, typeof(Sprite)) as Sprite;
			}
		}
		// The info text for the slot name is 116 plus the slot index, and for the effect it is 113
		// plus the slot index.
		slotNameText.text = dataSet.GetInfoText(116+nowSlotNum);
		slotEffectText.text = dataSet.GetInfoText(113+nowSlotNum);			
		ShowCenterResult();
	}

	void ClearNowSlot(){
		// A preset is only cleared when its main ID is not empty; clearing sets it to ",", which
		// holds three empty parts.
		if(dataSet.magicSlot[nowSlotNum].Split(new char[] {','})[0].Split(new char[] {'+'})[0].Length > 0){
			MakeCenterEffectPos(-1);
			dataSet.PlaySound("magic_4");
			for(int i=0;i<3;i++){
				dataSet.centerSlot[i] = string.Empty;
			}
			ui.ShowInfoText(190,"#slot",dataSet.GetInfoText(116+nowSlotNum),0);
			dataSet.magicSlot[nowSlotNum] = ",,";
			dataSet.GetMagicPower(nowSlotNum);
			SetPresetSlot();
		}
	}
	
	public void SetCenterSlot(int num,string magicID){
		// A sub circle (num 1 or 2) cannot go into an empty preset. Info text 112 is shown instead
		// and nothing changes.
		if(num !=0 && dataSet.magicSlot[nowSlotNum] == ",,"){
			ui.ShowInfoText(112);
		} else {
			dataSet.centerSlot[num] = magicID;
			if(magicID.Length > 0){
			centerSlotImage[num].sprite
				= Resources.Load("MagicPlan/magicCircle_"+magicID, typeof(Sprite)) as Sprite;
			} else {
				// With an empty ID, the basic sprite for this slot position is shown instead.
				magicID = num.ToString();
				centerSlotImage[num].sprite
				= Resources.Load("MagicPlan/magicCircle_basic_"+magicID, typeof(Sprite)) as Sprite;
			}
			innerAnimation = true;
			// Update turns the inner circle 8 degrees, then 7.8, 7.6 and so on each frame, and
			// stops after about 40 frames.
			innerAnimationAngleSpeed = 8;
			centerSlotImage[num].GetComponent<Animator>().Play("reShow");
			// Writes the edited center slots back into the current preset, for example "a,b," when
			// the outer slot is empty.
			dataSet.magicSlot[nowSlotNum] = dataSet.centerSlot[0]+","+dataSet.centerSlot[1]+","+dataSet.centerSlot[2];
			SetMiniPreSlot();
			ShowCenterResult();
		}
		CheckTuto();
	}

	public void RotationStart(){
		if(rotationOK){
			dataSet.PlaySound("dial");
			iniPos = Input.mousePosition;
			rotationMode = true;
		}
	}

	public void RotationEnd(){
		// Whether the pointer ended left or right of the press point decides which way the
		// leftover speed coasts.
		rotationMode = false;
		if(Input.mousePosition.x < iniPos.x)
			left = true;
		else
			left = false;
	}

	/// <summary>
	/// Maps an Euler angle from the range 0 to 360 onto -180 to 180, so that 350 becomes -10 and
	/// can be compared with the signed limit.
	/// </summary>
	float NewAngle(float target){
		if(target > 180){
			target -= 360;
		} else if(target < -180) {
			target += 360;
		}
		return target;
	}

	/// <summary>
	/// dir 0 checks the positive limit and any other value checks the negative one. Crossing the
	/// limit restores the angle from before the step, stops dragging and sends the panel back the
	/// other way at speed 0.6.
	/// </summary>
	void CheckAngle(int dir){
		if(maxAngle !=0){
			if(dir == 0){
				if(NewAngle(centerPanel.transform.rotation.eulerAngles.z) > maxAngle){
					rotationMode = false;
					left = true;
					rSpeed = 0.6f;
					centerPanel.rotation =  Quaternion.Euler(0,0,iniCenterRotation);
				}
			} else {
				if(NewAngle(centerPanel.transform.rotation.eulerAngles.z) < -maxAngle){
					rotationMode = false;
					left = false;
					rSpeed = 0.6f;
					centerPanel.rotation =  Quaternion.Euler(0,0,iniCenterRotation);
				}
			}
		}
	}

	void RotationOperating(){
		if(rSpeed > 0){
			if(rotationMode){
				if(Input.mousePosition.x > iniPos.x){
					// The angle is saved before each step so that CheckAngle can undo the step.
					iniCenterRotation = centerPanel.rotation.eulerAngles.z;
					centerPanel.Rotate(0,0,rSpeed);
					CheckAngle(0);
				} else {
					iniCenterRotation = centerPanel.rotation.eulerAngles.z;
					centerPanel.Rotate(0,0,-rSpeed);
					CheckAngle(1);
				}
			} else {
				if(!left){
					iniCenterRotation = centerPanel.rotation.eulerAngles.z;
					centerPanel.Rotate(0,0,rSpeed);
					CheckAngle(0);
				} else {
					iniCenterRotation = centerPanel.rotation.eulerAngles.z;
					centerPanel.Rotate(0,0,-rSpeed);
					CheckAngle(1);
				}
			}
		}

		if(rotationMode){
			// While dragging, the target speed grows with the pointer's distance from the press
			// point. For example, 100 units at a ratio of 1 with a delta of 0.016 gives 19.2, and
			// the speed climbs toward it at 20 per second. Once released, the speed drops by 5%
			// each frame and snaps to 0 below 0.01.
			maxSpeed_r = Vector2.Distance(Input.mousePosition,iniPos)*dataSet.ui.multiRatio*Time.deltaTime*12;
			if(rSpeed < maxSpeed_r){
				rSpeed += Time.deltaTime*20;
			}
		} else {
			if(rSpeed > 0.01f){
				rSpeed *= 0.95f;
			} else {
				rSpeed = 0;
			}
		}
	}

	void Update () {
		// The drag ends here when the pointer is released, before this frame's rotation step.
		if(rotationMode){
			if(Input.GetMouseButtonUp(0)){
				RotationEnd();
			}
		}
		RotationOperating();
		if(innerAnimation){
			if(innerAnimationAngleSpeed >0){
				innerCircleRect.Rotate(0,0,innerAnimationAngleSpeed);
				innerAnimationAngleSpeed -=0.2f;
			} else {
				innerAnimation = false;
			}
		}
	}

	void MakeCenterEffectPos(int num){
		// A value of -1 only removes the current effect. Any other value spawns that entry of
		// centerSlotEffectList under psCamera.
		if(num != -1){
			centerSlotEffect = Instantiate(centerSlotEffectList[num],centerEffectPos.transform.position,Quaternion.identity);
			centerSlotEffect.transform.SetParent(psCamera.gameObject.transform);
		} else {
			if(centerSlotEffect)
				Destroy(centerSlotEffect.gameObject);
		}
		// The effect's children named "0" to "4" are scaled by multiRatio, stopping at the first
		// name that is missing.
		for(int i=0;i<5;i++){
			if(centerSlotEffect){
				if(centerSlotEffect.transform.Find(i.ToString())){
					centerSlotEffect.transform.Find(i.ToString()).localScale = 
					centerSlotEffect.transform.Find(i.ToString()).localScale * ui.multiRatio;
				} else {
					break;
				}
			}
		}
	}

	void ShowCenterResult(){
		string mainCircle = string.Empty;
		mainCircleNameText.text = string.Empty;
		subCircleNameText.text = string.Empty;
		powerText.text = string.Empty;
		mpText.text = string.Empty;
		// A preset shorter than 4 characters, such as ",," or "a,,", is treated as having no main
		// circle, and only info text 122 is shown.
		if(dataSet.magicSlot[nowSlotNum].Length < 4){
			powerText.text = dataSet.GetInfoText(122);
		} else {
			// magicStats and magicNameStats are read at the same index, so the two lists must line
			// up. Because the checks are chained with else-if, an entry that matches the main ID
			// is not tested against the sub parts.
			for(int i=0;i<dataSet.magicStats.Count;i++){
				if(dataSet.magicNameStats[i].id == dataSet.magicSlot[nowSlotNum].Split(new char[] {','})[0].Split(new char[] {'+'})[0]){
					mainCircleNameText.text =dataSet.magicNameStats[i].name;
					mainCircle = dataSet.magicStats[i].prop;
				} else if(dataSet.magicNameStats[i].id == dataSet.magicSlot[nowSlotNum].Split(new char[] {','})[1].Split(new char[] {'+'})[0]){
					// Names from the second part go at the front. A name from the third part goes
					// on a new line after them if a '+' is already present, so B found before C
					// gives "+B\n+C".
					subCircleNameText.text = "+"+dataSet.magicNameStats[i].name+subCircleNameText.text;
				} else if(dataSet.magicNameStats[i].id == dataSet.magicSlot[nowSlotNum].Split(new char[] {','})[2].Split(new char[] {'+'})[0]){
					if(subCircleNameText.text.Contains("+")){
						subCircleNameText.text = subCircleNameText.text+"\n"+"+"+dataSet.magicNameStats[i].name;
					} else {
						subCircleNameText.text = "+"+dataSet.magicNameStats[i].name+subCircleNameText.text;
					}
				}
			}
			if(centerSlotEffect){
				centerSlotEffect.name = "trash";
				Destroy(centerSlotEffect);
			}
			// The main circle's prop picks the type text, and fire, thunder and ice also spawn
			// effects 0, 1 and 2. Any other prop leaves type as the previous call set it.
			switch (mainCircle){
			case "fire":
				type = dataSet.GetInfoText(99);
				MakeCenterEffectPos(0);
				break;
			case "thunder":
				type = dataSet.GetInfoText(100);
				MakeCenterEffectPos(1);
				break;
			case "ice":
				type = dataSet.GetInfoText(101);
				MakeCenterEffectPos(2);
				break;
			case "normal":
				type = dataSet.GetInfoText(102);
				break;
			case "recoverHP":
				type = dataSet.GetInfoText(103);
				break;
			case "dark":
				type = dataSet.GetInfoText(104);
				break;
			}
			// Recovery magic uses info text 107 as its value label instead of 106.
			if(mainCircle != "recoverHP"){
				powerText.text = type+"/"+dataSet.GetInfoText(106)+dataSet.GetMagicPower(nowSlotNum);
			} else {
				powerText.text = type+"/"+dataSet.GetInfoText(107)+dataSet.GetMagicPower(nowSlotNum);
			}
			mpText.text = dataSet.GetInfoText(109)+dataSet.nowNeedMp;
		}
	}

	void CloseWindow(){
		// The close button is disabled first. During a battle, the battle system receives
		// "controllMenu" before the window closes.
		transform.Find(name+"_sub/button_close").GetComponent<Button>().interactable = false;
		if(bs.battleStart){
			bs.PreAct("controllMenu");
		}
		ui.CloseWindow();
	}

	void ShowMagicLevel(){
		ui.ShowGuideInfoWindow("button_magicLevel");
	}

	#region tutorial

	/// <summary>
	/// Each call advances at most one tutorial step. The first pair of switches where the earlier
	/// one is set and the next is not decides the step, and that step then sets the next switch, in
	/// the order 31, 33, 34, 35, 36.
	/// </summary>
	public void CheckTuto(){
		if(dataSet.switchList[30] && !dataSet.switchList[31]){
			// Blocks list dragging while the first tutorial event runs.
			touching = true;
			UnabledButton();
			Destroy(ui.signObj);
			GameObject.Find("18_tuto_book_1").SendMessage("StartEventDirectly");
			dataSet.switchList[31] = true;
		} else if(dataSet.switchList[32] && !dataSet.switchList[33]){
			ui.SetObjSign_UI(transform.Find(name+"_sub/button_customSlot_sub").transform);
			transform.Find(name+"_sub/button_customSlot_sub").GetComponent<Button>().interactable = true;
			dataSet.switchList[33] = true;
		} else if(dataSet.switchList[33] && !dataSet.switchList[34]){
			ui.ShowInfoText(167);
			transform.Find(name+"_sub/guideLine").GetComponent<Image>().enabled = true;
			touching = false;
			// This needs at least one list button to point at.
			ui.SetObjSign_UI(cButtons[0].transform);
			dataSet.switchList[34] = true;
		} else if(dataSet.switchList[34] && !dataSet.switchList[35]){
			ui.SetObjSign_UI(centerSlotImage[0].transform);
			dataSet.switchList[35] = true;
		} else if(dataSet.switchList[35] && !dataSet.switchList[36]){
			Destroy(GameObject.Find("guideLine").gameObject);
			Destroy(ui.signObj);
			dataSet.switchList[36] = true;
			GameObject.Find("19_tuto_book_2").SendMessage("StartEventDirectly");
		}
	}


	/// <summary>
	/// Disables the eight panel buttons so that only the tutorial flow can move things forward.
	/// </summary>
	void UnabledButton(){
		transform.Find(name+"_sub/button_customSlot_main").GetComponent<Button>().interactable = false;		
		transform.Find(name+"_sub/button_customSlot_sub").GetComponent<Button>().interactable = false;
		transform.Find(name+"_sub/button_close").GetComponent<Button>().interactable = false;
		transform.Find(name+"_sub/button_question").GetComponent<Button>().interactable = false;
		transform.Find(name+"_sub/button_levelGuide").GetComponent<Button>().interactable = false;
		transform.Find(name+"_sub/button_right").GetComponent<Button>().interactable = false;
		transform.Find(name+"_sub/button_left").GetComponent<Button>().interactable = false;
		transform.Find(name+"_sub/button_clear").GetComponent<Button>().interactable = false;
	}

	#endregion

	void ShowMagicHelp(){
		ui.MakePanel("tutoWindow_magicGuide");
	}

}

/*
 * Runs a crafting panel: Start finds child widgets under "<object name>_sub", points their
 * ButtonBasic targets back at this object, builds the recipe button row for the current category
 * and selects its first entry. Selecting an entry (ShowItemInfo) sets nowMakingID and resets the
 * batch count, then SetMakingListCount parses the recipe's comma-separated "id" or "id+qty"
 * requirements into itemIds and colours the four slots by whether the inventory covers them, which
 * sets makingEabled. Make reads that shared state, removes the ingredients, adds the product and
 * starts the pot camera sequence. Category switches destroy the row and set a short timer so
 * Update rebuilds it through SetButton. Flags in dataSet.switchList, checked in CheckTuto, decide
 * which buttons are interactable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MakingPanel : MonoBehaviour {
	/// <summary>
	/// Scroll view content that parents the recipe buttons; SetButton resizes and repositions it to
	/// fit the number of entries.
	/// </summary>
	GameObject contentsPanel;

	/// <summary>
	/// Four requirement slots; SetMakingListCount indexes this list, needItemCounts,
	/// needItemButton, bridgeLines and bridgeLines2 together by 0..3, so each must hold at least
	/// four entries.
	/// </summary>
	List<Image> needItemImages = new List<Image>();
	List<GameObject> needItemButton = new List<GameObject>();
	GameObject listButtonStartPos;
	GameObject listButtonStartPos2;
	Image mainImage;
	GameObject makingTypeImage;
	Image needItemImage_0;
	Image needItemImage_1;
	Image needItemImage_2;
	Image needItemImage_3;
	/// <summary>
	/// Requirement strings of the current selection, each "id" or "id+qty"; refilled by
	/// SetMakingListCount and consumed by Make.
	/// </summary>
	List<string> itemIds = new List<string>();
	Text needItemCount_0;
	Text needItemCount_1;
	Text needItemCount_2;
	Text needItemCount_3;
	List<Text> needItemCounts = new List<Text>();
	/// <summary>
	/// Category key of the form "item_..." or "magic_..."; SetButton switches on it, so the first
	/// list built in Start shows normal items.
	/// </summary>
	string nowMakingType = "item_normal";
	UIOperator ui;
	DataSet dataSet;
	List<GameObject> makingListButton = new List<GameObject>();
	/// <summary>
	/// Ids shown as buttons in the row; magic ids contain "m#".
	/// </summary>
	List<string> makingList = new List<string>();
	/// <summary>
	/// Batch size, held in 1..9 by CountNum and reset to 1 by ShowItemInfo; every requirement is
	/// multiplied by it.
	/// </summary>
	int makingCount = 1;
	GameObject buttonSample;
	Text itemExplainText;
	Image itemListOnButton;
	Image magicListOnButton;
	GameObject cButton1;
	GameObject cButton2;
	GameObject cButton3;
	GameObject cButton4;
	GameObject cButton5;
	Sprite normalButtonImage;
	Sprite selectedButtonImage;
	Text infoText_1;
	/// <summary>
	/// Delay before CheckLoading calls SetButton; set to 0.1 s by the category switches.
	/// </summary>
	float loadingTime = 0f;
	bool loading = false;
	Text makingCountText;
	/// <summary>
	/// True only when every displayed requirement is covered at the current batch size; Make
	/// refuses otherwise.
	/// </summary>
	bool makingEabled = false;
	bool magicMode = false;
	string nowMakingID;
	/// <summary>
	/// Extra scale factor applied to each list button in SetButton; Start leaves it at 0.8.
	/// </summary>
	float animationPanelRatio = 0.8f;
	GameObject subInfoPanel;
	bool starting = false;
	public List<Image> bridgeLines = new List<Image>();
	public List<Image> bridgeLines2 = new List<Image>();
    public Sprite cross;
	/// <summary>
	/// Rows of up to this many buttons are centred in a fixed-size panel; longer rows get a wider,
	/// scrollable content area.
	/// </summary>
	int maxCount = 8;

	// Use this for initialization
	void Start () {
		// Requires a scene object named "SystemManager" carrying DataSet and UIOperator; both are
		// read by nearly every method below.
		GameObject sysObj = GameObject.Find("SystemManager");
		dataSet = sysObj.GetComponent<DataSet>();
		ui = sysObj.GetComponent<UIOperator>();

		float ratio = 0.8f;
		// The sub panel's scale is reset to 1 first, so the ratio computed from it is exactly 0.8.
		transform.Find(gameObject.name + "_sub").transform.localScale = new Vector3(1.0f,1.0f,1);
		animationPanelRatio = transform.Find(gameObject.name + "_sub").transform.localScale.x * ratio;

		mainImage = GameObject.Find("mainItemImage").GetComponent<Image>();

		needItemImage_0 = transform.Find(gameObject.name + "_sub/IGpanel/needItemImage_0").GetComponent<Image>();
		needItemImage_1 = transform.Find(gameObject.name + "_sub/IGpanel/needItemImage_1").GetComponent<Image>();
		needItemImage_2 = transform.Find(gameObject.name + "_sub/IGpanel/needItemImage_2").GetComponent<Image>();
		needItemImage_3 = transform.Find(gameObject.name + "_sub/IGpanel/needItemImage_3").GetComponent<Image>();
		needItemImages.Add(needItemImage_0);
		needItemImages.Add(needItemImage_1);
		needItemImages.Add(needItemImage_2);
		needItemImages.Add(needItemImage_3);

		// The same four slot objects route their clicks to this object; stringMessage is filled
		// per selection in SetMakingListCount.
		for(int i = 0;i < 4;i++){
			GameObject t = transform.Find(gameObject.name + "_sub/IGpanel/needItemImage_" + i).gameObject;
			t.GetComponent<ButtonBasic>().targetObj = gameObject;
			needItemButton.Add(t);
		}

		needItemCount_0 = transform.Find(gameObject.name + "_sub/IGpanel/itemCount_0").GetComponent<Text>();
		needItemCount_1 = transform.Find(gameObject.name + "_sub/IGpanel/itemCount_1").GetComponent<Text>();
		needItemCount_2 = transform.Find(gameObject.name + "_sub/IGpanel/itemCount_2").GetComponent<Text>();
		needItemCount_3 = transform.Find(gameObject.name + "_sub/IGpanel/itemCount_3").GetComponent<Text>();
		needItemCounts.Add(needItemCount_0);
		needItemCounts.Add(needItemCount_1);
		needItemCounts.Add(needItemCount_2);
		needItemCounts.Add(needItemCount_3);

		contentsPanel = transform.Find(gameObject.name + "_sub/itemListPanel/Viewport/Content").gameObject;
		listButtonStartPos = transform.Find(gameObject.name + "_sub/startPosition").gameObject;
		listButtonStartPos2 = transform.Find(gameObject.name + "_sub/startPosition_2").gameObject;
		buttonSample = Resources.Load("UI/button_listItem") as GameObject;
		itemExplainText = transform.Find(gameObject.name + "_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>();

		makingTypeImage = transform.Find(gameObject.name + "_sub/makingTypeImage").gameObject;

		cButton1 = transform.Find(gameObject.name + "_sub/button_item").gameObject;
		cButton1.GetComponent<ButtonBasic>().targetObj = gameObject;

		cButton2 = transform.Find(gameObject.name + "_sub/button_item2").gameObject;
		cButton2.GetComponent<ButtonBasic>().targetObj = gameObject;

		cButton3 = transform.Find(gameObject.name + "_sub/button_magic").gameObject;
		cButton3.GetComponent<ButtonBasic>().targetObj = gameObject;

		cButton4 = transform.Find(gameObject.name + "_sub/button_subMagic").gameObject;
		cButton4.GetComponent<ButtonBasic>().targetObj = gameObject;

		normalButtonImage = Resources.Load("UI/button_0",typeof(Sprite)) as Sprite;
		selectedButtonImage = Resources.Load("UI/button_1",typeof(Sprite)) as Sprite;

		infoText_1 = transform.Find(gameObject.name + "_sub/infoText_1").GetComponent<Text>();

		transform.Find(gameObject.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;

		makingCountText = transform.Find(gameObject.name + "_sub/itemCount_main").GetComponent<Text>();

		// SetButton must fill makingList before the first entry is read; with no normal items in
		// the list, makingList[0] throws.
		SetButton();
		ShowItemInfo(makingList[0]);

		// At home the make and count buttons are wired and the text shows owned count plus batch
		// size; elsewhere those buttons are destroyed, only the owned count is shown and the title
		// uses text 77.
		if(dataSet.nowHome){
			transform.Find(gameObject.name + "_sub/button_make").GetComponent<ButtonBasic>().targetObj = gameObject;
			transform.Find(gameObject.name + "_sub/button_countUp").GetComponent<ButtonBasic>().targetObj = gameObject;
			transform.Find(gameObject.name + "_sub/button_countDown").GetComponent<ButtonBasic>().targetObj = gameObject;
			makingCountText.text = dataSet.GetInfoText(471) + dataSet.CountItem(makingList[0]) + "\n" + dataSet.GetInfoText(76) + makingCount;
		}
		else{
			makingCountText.text = dataSet.GetInfoText(471) + dataSet.CountItem(makingList[0]);
			Destroy(transform.Find(gameObject.name + "_sub/button_countUp").gameObject);
			Destroy(transform.Find(gameObject.name + "_sub/button_countDown").gameObject);
			Destroy(transform.Find(gameObject.name + "_sub/button_make").gameObject);

			transform.Find(gameObject.name + "_sub/TitleText").GetComponent<UIText>().infoTextNum = 77;
		}

		animationPanelRatio = ratio;

		// At home while flag 26 is unset, every button is locked and the "16_tuto_making" object,
		// when present, is told to start its event.
		if(dataSet.nowHome && !dataSet.switchList[26]){
			UnabledButton();
			
			if(GameObject.Find("16_tuto_making")){
				GameObject.Find("16_tuto_making").SendMessage("StartEventDirectly");
			}
		}

		transform.Find(gameObject.name + "_sub/button_makingLevel/levelText").GetComponent<Text>().text = dataSet.makingLevel.ToString();
		transform.Find(gameObject.name + "_sub/button_magicLevel/levelText").GetComponent<Text>().text = dataSet.magicLevel.ToString();

		starting = true;
	}

	void CloseCategoryButton(){
		cButton1.GetComponent<Button>().interactable = false;
		cButton2.GetComponent<Button>().interactable = false;
		cButton3.GetComponent<Button>().interactable = false;
		cButton4.GetComponent<Button>().interactable = false;
		cButton5.GetComponent<Button>().interactable = false;
	}

	void OpenCategoryButton(){
		cButton1.GetComponent<Button>().interactable = true;
		cButton2.GetComponent<Button>().interactable = true;
		cButton3.GetComponent<Button>().interactable = true;
		cButton4.GetComponent<Button>().interactable = true;
		cButton5.GetComponent<Button>().interactable = true;
	}
	/// <summary>
	/// Returns false, after showing info text 466, when the part before '+' of any magicList entry
	/// equals nowMakingID; Make then does nothing.
	/// </summary>
	bool CheckMagicList(){
		bool retI = true;
		for(int i = 0;i < dataSet.magicList.Count;i++){
			if(dataSet.magicList[i].Split('+')[0] == nowMakingID){
				ui.ShowInfoWindow(466);
				retI = false;
				break;
			}
		}
		return retI;
	}

	void ShowGuidePanel(string s){
		ui.ShowGuideInfoWindow(s);
	}

	/// <summary>
	/// Only the ids in pts are limited to one copy: for them the result is false if any myItemList
	/// entry has that id before '+'. For example, "wand_2" while owning "wand_2+1" gives false. All
	/// other ids give true.
	/// </summary>
	bool CheckOnlyOneList(string id){
		bool retBool = true;
		string[] pts = new string[]{"soulStone2","soulStone3","soulStone4","soulStone5","soulStone6","wand_1","wand_2","wand_3","wand_4"};
		string targetString = string.Empty;
		for(int i = 0;i < pts.Length;i++){
			if(pts[i] == id){
				targetString = id;
				break;
			}
		}
		if(targetString.Length > 0){
			for(int i = 0;i < dataSet.myItemList.Count;i++){
				if(dataSet.myItemList[i].Split('+')[0] == targetString){
					retBool = false;
					break;
				}
			}
		}

		return retBool;
	}

	/// <summary>
	/// Three checks run in order: the magic is not already known, makingEabled is true, and the
	/// product is not a one-copy item already held. Each failure shows its own info text.
	/// </summary>
	void Make(){
		
		if(CheckMagicList()){
			if(makingEabled){
				bool onceOnly = false;
				// Ids containing "doll" are checked against dollList instead of the one-copy list
				// in CheckOnlyOneList.
				if(nowMakingID.Contains("doll")){
					for(int i = 0;i < dataSet.dollList.Count;i++){
						if(dataSet.dollList[i] == nowMakingID){
							onceOnly = true;
						}
					}
				}
				else{
					onceOnly = !CheckOnlyOneList(nowMakingID);
				}

				if(!onceOnly){
					// Before MakingStart, the pot particle emission is stopped, fog is set and the
					// camera is moved to potCameraPoint with view 13.
					dataSet.eo.cameraFreePostion = true;
					GameObject.Find("potEffectBox/smog").GetComponent<ParticleSystem>().emissionRate = 0;
					GameObject.Find("potEffectBox/particle").GetComponent<ParticleSystem>().emissionRate = 0;
					RenderSettings.fogColor = new Color(0.3f,0.29f,0.36f);
					RenderSettings.fogStartDistance = 15;
					RenderSettings.fogEndDistance = 24;

					dataSet.eo.SetCameraTargetFinal(GameObject.Find("potCameraPoint").gameObject,false,13,false);
					dataSet.eo.SetCameraView(13);

					dataSet.nowMakingTarget = nowMakingID;

					// Each requirement removes qty × makingCount, with qty 1 when there is no '+';
					// "herb+3" at batch 2 removes 6 herb.
					for(int i = 0;i < itemIds.Count;i++){
						string[] t = itemIds[i].Split('+');
						int targetNum = 1;
						if(t.Length > 1){
							targetNum = int.Parse(t[1]);
						}
						dataSet.RemoveItem(t[0],makingCount * targetNum);
					}

					// Ids with "m#" are added as magic and the rest as items, both in makingCount
					// copies.
					if(nowMakingID.Contains("m#")){
						dataSet.AddMagic(nowMakingID,makingCount);
					}
					else{
						dataSet.AddItem(nowMakingID,makingCount);
					}

					dataSet.eo.MakingStart();
					CloseWindow();
				}
				else{
					ui.ShowInfoWindow(78);
				}
			}
			else{
				ui.ShowInfoWindow(79);
			}
		}
	}

	void CloseWindow(){
		ui.CloseWindow();
	}

	/// <summary>
	/// Points ui.nowPanel at the small info panel first, so the following ui.CloseWindow acts on it
	/// and not on this panel.
	/// </summary>
	void CloseSubItemInfo(){
		ui.nowPanel = subInfoPanel;
		ui.CloseWindow();
	}

	void ShowSubItemInfo(string nowTargetID){
		// Skipped while the current UI panel is a talk window; otherwise the new panel is read
		// back from ui.nowPanel right after ui.MakePanel creates it.
		if(!ui.nowPanel.name.Contains("talkWindow")){
			ui.MakePanel("itemInfoPanel_small");
			GameObject targetPanel = ui.nowPanel;
			targetPanel.transform.Find(targetPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
			targetPanel.transform.Find(targetPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().functionName = "CloseSubItemInfo";
			targetPanel.transform.Find(targetPanel.name + "_sub/Image").GetComponent<Image>().sprite = Resources.Load("ItemSprite/" + GetItemImageNameByID(nowTargetID),typeof(Sprite)) as Sprite;
			subInfoPanel = targetPanel;
			// If the id is not in itemNameInfo, num stays 0 and entry 0 is shown.
			int num = 0;
			for(int i = 0;i < dataSet.itemNameInfo.Count;i++){
				if(dataSet.itemNameInfo[i].id == nowTargetID){
					num = i;
					break;
				}
			}

			string areaText = dataSet.GetInfoText(80) + "\n";
			// Uses the itemNameInfo index into itemInfo as well, so both lists must be in the same
			// order.
			itemStat tMT = dataSet.itemInfo[num];
			// Area ids are comma-separated and turned into names joined with ","; if the joined
			// text comes out empty, text 87 is used.
			string[] areas = tMT.area.Split(',');
			if(areas.Length > 0){
				string at = dataSet.GetName(areas[0]);
				for(int i = 1;i < areas.Length;i++){
					at += "," + dataSet.GetName(areas[i]);
				}
				if(at.Length == 0){
					at = dataSet.GetInfoText(87);
				}
				areaText += at;
			}

			targetPanel.transform.Find(targetPanel.name + "_sub/nameText").GetComponent<Text>().text = dataSet.itemNameInfo[num].name;
			targetPanel.transform.Find(targetPanel.name + "_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = dataSet.GetItemExplain(num);
			targetPanel.transform.Find(targetPanel.name + "_sub/areaText").GetComponent<Text>().text = areaText;
		}
	}

	/// <summary>
	/// pNum is added, then the result is clamped: below 1 becomes 1, above 9 shows info text 88 and
	/// becomes 9 (9 + 1 gives 10, then 9). The value is mirrored into dataSet, and the slots are
	/// recomputed.
	/// </summary>
	void CountNum(int pNum){
		makingCount+= pNum;
		if(makingCount < 1){
			makingCount = 1;
		}
		else if(makingCount > 9){
			ui.ShowInfoWindow(88);
			makingCount = 9;
		}
		dataSet.nowMakingCount = makingCount;
		SetMakingListCount();
	}

	/// <summary>
	/// Finds nowMakingID in magicStats or itemInfo, depending on magicMode, and sets the main
	/// sprite from that table; an id that is not found leaves index 0.
	/// </summary>
	void SetMakingListCount(){
		int itemNum = 0;
		string nowID = nowMakingID;
		if(magicMode){
			mainImage.sprite = Resources.Load("MagicPlan/magicCircle_" + nowID,typeof(Sprite)) as Sprite;
			for(int i = 0;i < dataSet.magicStats.Count;i++){
				if(dataSet.magicStats[i].ID == nowID){
					itemNum = i;
					break;
				}
			}
		}
		else{
			mainImage.sprite = Resources.Load("ItemSprite/" + GetItemImageNameByID(nowID),typeof(Sprite)) as Sprite;
			for(int i = 0;i < dataSet.itemInfo.Count;i++){
				if(dataSet.itemInfo[i].id == nowID){
					itemNum = i;
					break;
				}
			}
		}

		string[] re = new string[0];
		if(magicMode){
			re = dataSet.magicStats[itemNum].needItem.Split(',');
		}
		else{
			re = dataSet.itemInfo[itemNum].needItem.Split(',');
		}
		itemIds.Clear();
		for(int i = 0;i < re.Length;i++){
			itemIds.Add(re[i]);
		}
		int retNum = re.Length;
		//ChangeImage
		makingEabled = true;
		// Slots below the requirement count show the ingredient; the rest show the cross sprite,
		// have clicks disabled, and their count text and bridge lines hidden.
		for(int i = 0;i < 4;i++){
			if(i < retNum){
				needItemImages[i].raycastTarget = true;
				needItemImages[i].color = new Color(1,1,1,1);
				needItemCounts[i].enabled = true;
				bridgeLines[i].enabled = true;
				bridgeLines2[i].enabled = true;
				string t = re[i].Split('+')[0];
				needItemImages[i].sprite = Resources.Load("ItemSprite/" + GetItemImageNameByID(t),typeof(Sprite)) as Sprite;
				needItemButton[i].GetComponent<ButtonBasic>().stringMessage = t;
				// Owned amount comes from this class's CountItem, and the needed amount is qty ×
				// makingCount. For example, "ore+2" at batch 3 needs 6; owning 5 shows "5/6" in
				// red and clears makingEabled.
				int nowT = CountItem(re[i].Split('+')[0]);
				int count = 0;
				if(re[i].Contains("+")){
					count = int.Parse(re[i].Split('+')[1]) * makingCount;
				}
				else{
					count = makingCount;
				}

				needItemCounts[i].text = nowT + "/" + count;

				if(nowT >= count){
					needItemCounts[i].color = new Color(1,1,1,1);
				}
				else{
					makingEabled = false;
					needItemCounts[i].color = new Color(1,0,0,1);
				}
			}
			else{
				needItemCounts[i].enabled = false;
				needItemImages[i].sprite = cross;
				needItemImages[i].raycastTarget = false;
				needItemImages[i].color = new Color(1,1,1,1);
				bridgeLines[i].enabled = false;
				bridgeLines2[i].enabled = false;
			}

			if(dataSet.nowHome){
				makingCountText.text = dataSet.GetInfoText(471) + dataSet.CountItem(nowID) + "\n" + dataSet.GetInfoText(76) + makingCount;
			}
			else{
				makingCountText.text = dataSet.GetInfoText(471) + dataSet.CountItem(nowID);
			}
		}
	}

	/// <summary>
	/// Highlights the matching category button, destroys the current row and arms the timer. The
	/// rebuild runs in CheckLoading at least 0.1 s later, after Unity has removed the destroyed
	/// buttons at the end of the frame.
	/// </summary>
	void SetItemList(string type){
		nowMakingType = "item_" + type;
		if(nowMakingType == "item_normal"){
			ShowCategoryButton(cButton1);
		}
		else if(nowMakingType == "item_special"){
			ShowCategoryButton(cButton2);
		}

		RemoveMakingButtons();
		loading = true;
		loadingTime = 0.1f;
	}

	void ShowCategoryButton(GameObject tButton){
		cButton1.GetComponent<Image>().sprite = normalButtonImage;
		cButton2.GetComponent<Image>().sprite = normalButtonImage;
		cButton3.GetComponent<Image>().sprite = normalButtonImage;
		cButton4.GetComponent<Image>().sprite = normalButtonImage;
		tButton.GetComponent<Image>().sprite = selectedButtonImage;
	}

	/// <summary>
	/// Same sequence as SetItemList, for the two magic categories.
	/// </summary>
	void SetMagicList(string magicType){
		nowMakingType = "magic_" + magicType;
		switch(nowMakingType){
			case "magic_main" : 
			ShowCategoryButton(cButton3);
			break;
			case "magic_sub" :
			ShowCategoryButton(cButton4);
			break;
		}
		RemoveMakingButtons();
		loading = true;
		loadingTime = 0.1f;
	}

	/// <summary>
	/// Only destroys the buttons; the list itself is cleared by SetButton before it is refilled.
	/// </summary>
	void RemoveMakingButtons(){
		for(int i = 0;i < makingListButton.Count;i++){
			Destroy(makingListButton[i]);
		}
	}

	/// <summary>
	/// Appends magic ids (containing "m#") whose text contains type, so the order of calls in
	/// SetButton sets the order of the row.
	/// </summary>
	void AddMaigicList(string type){
		for(int i = 0;i < dataSet.makingList.Count;i++){
			string nt = dataSet.makingList[i];
			if(nt.Contains("m#") && nt.Contains(type)){
				makingList.Add(dataSet.makingList[i]);
			}
		}
	}

	/// <summary>
	/// Membership in itemMakingList1 splits non-magic ids into the normal and special categories.
	/// </summary>
	bool CheckingItemListNormal(string id){
		bool retBool = false;
		for(int i = 0;i < dataSet.itemMakingList1.Count;i++){
			if(dataSet.itemMakingList1[i] == id){
				retBool = true;
				break;
			}
		}
		return retBool;
	}

	/// <summary>
	/// Rebuilds makingList for nowMakingType, then creates and positions one button per entry. Each
	/// button's stringMessage carries its id back to this object.
	/// </summary>
	void SetButton(){
		makingList.Clear();
		switch(nowMakingType){
			case "item_normal" :
			for(int i = 0;i < dataSet.makingList.Count;i++){
				if(!dataSet.makingList[i].Contains("m#")){
					if(CheckingItemListNormal(dataSet.makingList[i])){
						makingList.Add(dataSet.makingList[i]);
					}
				}
			}
			break;
			case "item_special" :
			for(int i = 0;i < dataSet.makingList.Count;i++){
				if(!dataSet.makingList[i].Contains("m#")){
					if(!CheckingItemListNormal(dataSet.makingList[i])){
						makingList.Add(dataSet.makingList[i]);
					}
				}
			}
			break;
			case "magic_main" : 
			AddMaigicList("fire");
			AddMaigicList("thunder");
			AddMaigicList("ice");
			AddMaigicList("recover");
			AddMaigicList("normal");
			break;
			case "magic_sub" : 
			AddMaigicList("double");
			AddMaigicList("save");
			break;
		}

		int num = makingList.Count;

		// The info text is shown only when the category has no entries.
		if(num > 0){
			infoText_1.enabled = false;
		}
		else{
			infoText_1.enabled = true;
		}

		float basePosX = 90;

		// Up to 8 entries use fixed 700×110 content; more widen it to 720 + 90 × (count − 5), so
		// 10 entries give 1170.
		if(num <= maxCount){
			contentsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(700,110);
			contentsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,129);
		}
		else{
			contentsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(720 + basePosX * (makingList.Count - 5),110);
		}

		makingListButton.Clear();
		bool centering = false;
		for(int i = 0;i < num;i++){
			GameObject t = null;
			if(num <= maxCount){
				centering = true;
				// Each button spawns at the start marker and is then shifted 90 × i to the right
				// inside the content panel.
				t = Instantiate(buttonSample,listButtonStartPos.transform.position,Quaternion.identity);
				t.transform.SetParent(contentsPanel.transform);
				t.GetComponent<RectTransform>().anchoredPosition = t.GetComponent<RectTransform>().anchoredPosition + new Vector2(basePosX * i,0);
			}
			else{
				t = Instantiate(buttonSample,listButtonStartPos2.transform.position,Quaternion.identity);
				t.transform.SetParent(contentsPanel.transform);
				t.GetComponent<RectTransform>().anchoredPosition = t.GetComponent<RectTransform>().anchoredPosition + new Vector2(basePosX * i,0);
			}
			t.GetComponent<ButtonBasic>().targetObj = gameObject;
			t.GetComponent<ButtonBasic>().stringMessage = makingList[i];

			// "m#inn" buttons are scaled by 1.05 and all others by 0.75, both times ui.multiRatio
			// and animationPanelRatio.
			if(makingList[i].Contains("m#inn")){
				t.transform.localScale *= ui.multiRatio * animationPanelRatio * 1.05f;
			}
			else{
				t.transform.localScale *= ui.multiRatio * animationPanelRatio * 0.75f;
			}
			if(makingList[i].Contains("m#")){
				t.GetComponent<Image>().sprite = Resources.Load("MagicPlan/magicCircle_" + makingList[i],typeof(Sprite)) as Sprite;
			}
			else{
				t.GetComponent<Image>().sprite = Resources.Load("ItemSprite/" + GetItemImageNameByID(makingList[i]),typeof(Sprite)) as Sprite;
			}
			makingListButton.Add(t);
		}

		if(centering){
			// Centring shifts the row left by half its span, (count − 1) × 45; 3 buttons at 0, 90
			// and 180 end at −90, 0 and 90.
			float deltaX = (makingListButton.Count - 1) * (basePosX / 2);
			for(int i = 0;i < makingListButton.Count;i++){
				makingListButton[i].GetComponent<RectTransform>().anchoredPosition -= new Vector2(deltaX,0);
				makingListButton[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(makingListButton[i].GetComponent<RectTransform>().anchoredPosition.x,0);
			}
		}

		if(num > maxCount){
			contentsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,108);
		}

		// All buttons are forced to y = 0 after the horizontal placement, in both layouts.
		for(int i = 0;i < makingListButton.Count;i++){
			makingListButton[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(makingListButton[i].GetComponent<RectTransform>().anchoredPosition.x,0);
		}
		CheckTuto();

		// With flag 29 set, the first entry is selected after every rebuild.
		if(dataSet.switchList[29] && makingList.Count > 0){
			ShowItemInfo(makingList[0]);
		}
	}

	/// <summary>
	/// myItemList entries are "id" or "id+qty". The result is the quantity of the last matching
	/// entry, 1 if it has no '+', and 0 if none match.
	/// </summary>
	int CountItem(string id){
		int num = 0;
		for(int i = 0;i < dataSet.myItemList.Count;i++){
			if(dataSet.myItemList[i].Split('+')[0] == id){
				if(dataSet.myItemList[i].Contains("+")){
					num = int.Parse(dataSet.myItemList[i].Split('+')[1]);
				}
				else{
					num = 1;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Resets the batch size, picks magic or item mode from "m#", refreshes the slots, then builds
	/// the description. The description uses magicNameStats by the same index as magicStats.
	/// </summary>
	void ShowItemInfo(string targetID){
		nowMakingID = targetID;
		makingCount = 1;
		dataSet.nowMakingCount = 1;
		magicMode = false;
		if(targetID.Contains("m#")){
			magicMode = true;
		}	
		
		SetMakingListCount();

		if(magicMode){
			for(int i = 0;i < dataSet.magicStats.Count;i++){
				if(dataSet.magicStats[i].ID == targetID){
					itemExplainText.text = "< " + dataSet.magicNameStats[i].name + " >\n\n" + dataSet.GetMagicExplain(i);
				}
			}
		}
		else{
			for(int i = 0;i < dataSet.itemNameInfo.Count;i++){
				if(dataSet.itemNameInfo[i].id == targetID){
					itemExplainText.text = "< " + dataSet.itemNameInfo[i].name + " >\n\n" + dataSet.GetItemExplain(i);
				}
			}
		}

		if(magicMode){
			makingTypeImage.GetComponent<Image>().sprite = Resources.Load("UI/icon_magic",typeof(Sprite)) as Sprite;
		}
		else{
			makingTypeImage.GetComponent<Image>().sprite = Resources.Load("UI/icon_item",typeof(Sprite)) as Sprite;
		}

		CheckTuto();
	}

	/// <summary>
	/// Returns the sprite name of the last itemInfo entry with this id, or string.Empty when none
	/// matches.
	/// </summary>
	string GetItemImageNameByID(string targetID){
		string retS = string.Empty;
		for(int i = 0;i < dataSet.itemInfo.Count;i++){
			if(targetID == dataSet.itemInfo[i].id){
				retS = dataSet.itemInfo[i].spriteName;
			}
		}
		return retS;
	}

	// Update is called once per frame
	void Update () {
		CheckLoading();
	}

	/// <summary>
	/// Counts the timer down each frame; the first frame it reaches zero or below clears loading
	/// and rebuilds the row once.
	/// </summary>
	void CheckLoading(){
		if(loading){
			if(loadingTime > 0){
				loadingTime -= Time.deltaTime;
			}
			else{
				loading = false;
				SetButton();
			}
		}
	}

	/// <summary>
	/// Acts only at home with flag 27 set, and advances at most one step per call. The steps are:
	/// enable the sub-magic button, then in that category lock every list button but the first,
	/// then enable the make button. Each step sets the next flag in switchList.
	/// </summary>
	void CheckTuto(){
		if(dataSet.nowHome && dataSet.switchList[27]){
			if(dataSet.switchList[23] && !dataSet.switchList[24]){
				transform.Find("potPanel_sub/button_subMagic").GetComponent<Button>().interactable = true;
				ui.SetObjSign_UI(transform.Find("potPanel_sub/button_subMagic").transform);
				dataSet.switchList[24] = true;
			}
			else if(dataSet.switchList[24] && !dataSet.switchList[25]){
				if(nowMakingType == "magic_sub"){
					transform.Find("potPanel_sub/button_subMagic").GetComponent<Button>().interactable = false;
					for(int i = 0;i < makingListButton.Count;i++){
						makingListButton[i].GetComponent<Button>().interactable = false;
					}
					// Needs at least one button in the row; an empty magic_sub list throws here.
					makingListButton[0].GetComponent<Button>().interactable = true;
					
					ui.SetObjSign_UI(makingListButton[0].transform);
					dataSet.switchList[25] = true;
				}
			}
			else if(dataSet.switchList[25] && !dataSet.switchList[26]){
				transform.Find("potPanel_sub/button_make").GetComponent<Button>().interactable = true;
				ui.SetObjSign_UI(transform.Find("potPanel_sub/button_make").transform);
				dataSet.switchList[26] = true;
			}
		}
	}

	void UnabledButton(){
		// Uses the fixed path "potPanel_sub", so it only works on an object named potPanel. It
		// locks only the list buttons that exist at the time of the call.
		Transform targetT = transform.Find("potPanel_sub").transform;
		targetT.Find("button_makingLevel").GetComponent<Button>().interactable = false;
		targetT.Find("button_magicLevel").GetComponent<Button>().interactable = false;
		targetT.Find("button_item").GetComponent<Button>().interactable = false;
		targetT.Find("button_item2").GetComponent<Button>().interactable = false;
		targetT.Find("button_magic").GetComponent<Button>().interactable = false;
		targetT.Find("button_subMagic").GetComponent<Button>().interactable = false;
		targetT.Find("button_countDown").GetComponent<Button>().interactable = false;
		targetT.Find("button_countUp").GetComponent<Button>().interactable = false;
		targetT.Find("button_make").GetComponent<Button>().interactable = false;
		targetT.Find("button_close").GetComponent<Button>().interactable = false;
		for(int i = 0;i < makingListButton.Count;i++){
			makingListButton[i].GetComponent<Button>().interactable = false;
		}
	}
}

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Text;

public class UIOperator : MonoBehaviour {

	public bool nowUIanimating;
	public GameObject nowPanel;
	public List<GameObject> panelList = new List<GameObject>();
    public GameObject nowTalkPanel;
    int nowTalkDirection;
    public GameObject nowEventPoint;
    public Transform canvas;
    EventOperator eo;
    GameObject talkWindowSample;
    public DataSet dataSet;
    public float multiRatio = 1f;
    public Transform backUI;
    public Transform topUI;
    public Transform normalUI;
    public Camera mainCamera;
    AudioClip tickSound;
    AudioSource talkWindowAudio;
    public bool talkTouchLock;
    Text talkText;
    StringBuilder talkString = new StringBuilder();
    string nowTalkCharacters;
    bool talkTextAnimation;
    int talkCharacterStep;

    public PlayController playUI;
    public Text dayText;
    public Text sportTimesText;
    public GameObject instTalkObj;
    GameObject newQuestPanel;
    GameObject redText;
    GameObject redText_fireDamage;
    public bool critical;
    GameObject greenText;
    GameObject fadePanel;
    string questionWindowFunctionTarget = string.Empty;
    string[] questionWindowFunctionList;
    string[] questionWindowValueList;
    int answerNum;
    GameObject getSoulBar;
    GameObject endSimpleQuestBar;
    int soulPart;
    GameObject getSoulBar2;
    GameObject infoPanel;
    List<GameObject> infoPanels = new List<GameObject>();
	bool ilOpening;
	bool ilClosing;
    bool ilClosing2;
	string ilName;
    bool ilOpening2;
    public float talkWindowTime;
    bool subNarating;
    bool watingNextEventFromSubNarating;
    GameObject oldTalkPanel;
    string pastIllust = string.Empty;
    string pastIllustName = string.Empty;
    public Text mapNameText;
    public void SetStart(){

        multiRatio = Screen.height/600f;
        if(Mathf.Floor(Screen.height)/Mathf.Floor(Screen.width)>=0.7f){
            if(Screen.height>=2000){
                multiRatio = multiRatio*0.62f;
            }else if(Screen.height>=1500){
                multiRatio = multiRatio*0.9f;
            }
        }
		canvas = GameObject.Find("Canvas").transform;
        dataSet = GetComponent<DataSet>();
		tickSound = Resources.Load("Sounds/tick") as AudioClip;
        talkWindowSample = Resources.Load("UI/talkWindow") as GameObject;
		eo = GetComponent<EventOperator>();
        backUI = canvas.Find("BackgroundUI").transform;
        topUI = canvas.Find("TopUI").transform;
        normalUI = canvas.Find("NormalUI").transform;
        mainCamera = GameObject.Find("mainCamera/camera").GetComponent<Camera>();

    }
    void FixedUpdate() {
        if (nowTalkPanel && !talkTouchLock && talkTextAnimation)
        {

            if (talkCharacterStep < nowTalkCharacters.Length)
            {
                int st = talkCharacterStep;
                int ed = talkCharacterStep + 1;
                if (ed >= nowTalkCharacters.Length)
                {
                    ed = nowTalkCharacters.Length - 1;
                }
                for (int i = st; i < ed + 1; i++)
                {
                    talkString.Append(nowTalkCharacters[talkCharacterStep]);
                    talkCharacterStep++;
                }
                talkText.text = talkString.ToString();
            }
            else
            {
                talkWindowAudio.Stop();
                talkTextAnimation = false;
            }
        }
        NarrationOperate();
        IllustPanelOperate();
    }

    void NarrationOperate() {
        if (subNarating && !watingNextEventFromSubNarating)
        {
            if (talkCharacterStep < nowTalkCharacters.Length)
            {
                int st = talkCharacterStep;
                int ed = talkCharacterStep + 1;
                if (ed >= nowTalkCharacters.Length)
                {
                    ed = nowTalkCharacters.Length - 1;
                }
                for (int i = st; i < ed + 1; i++)
                {
                    talkString.Append(nowTalkCharacters[talkCharacterStep]);
                    talkCharacterStep++;
                }
                talkText.text = talkString.ToString();
            }
            else
            {
                if (talkWindowAudio)
                {
                    talkWindowAudio.Stop();
                    if (infoPanel.transform.Find(infoPanel.name + "_sub").GetComponent<Vanish>().times == 0f)
                    {
                        watingNextEventFromSubNarating = true;
                    }
                }
                else {
                    subNarating = false;
                }
            }
        }
    }

    public void StopMovingByButtonPressed() {
        playUI.player.StopMoving("idle");
    }

	void LateUpdate(){
        if (nowTalkPanel && !talkTouchLock && talkWindowTime == 0f)
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (!talkTextAnimation)
                {
                    if (nowEventPoint)
                    {
                        nowEventPoint.SendMessage("DoNextEvent");
                    }
                    else if (instTalkObj)
                    {
                        instTalkObj.SendMessage("DoNextEvent");
                    }
                    else
                    {
                        CloseTalkWindow();
                    }
                    dataSet.PlaySound("infoDown_1");
                }
            }
        }

        if (subNarating && watingNextEventFromSubNarating && Input.GetMouseButtonUp(0))
        {

            infoPanel.transform.Find(infoPanel.name + "_sub").SendMessage("Close");
            dataSet.PlaySound("infoDown_1");
            subNarating = false;
            watingNextEventFromSubNarating = false;
            if (nowEventPoint)
            {
                if (nowEventPoint.GetComponent<NarrationEvent>())
                {
                    if (nowEventPoint.GetComponent<NarrationEvent>().end)
                    {
                        nowEventPoint.GetComponent<NarrationEvent>().end = false;
                        nowEventPoint.SendMessage("DoNextEvent");
                    }
                    else {
                        nowEventPoint.SendMessage("DoEventAgain");
                    }
                }
                else
                {
                    nowEventPoint.SendMessage("DoNextEvent");
                }
            }
        }

	}

	public void ShowNewQuest(int[] nums){
		newQuestPanel = MakeInstPanel("newQuestPanel");
		newQuestPanel.GetComponent<RectTransform> ().anchoredPosition += new Vector2 (0,30);
		Text mainT = newQuestPanel.transform.Find (newQuestPanel.name + "/clearText").GetComponent<Text>();
		for (int i = 0; i < nums.Length; i++) {
			if (mainT.text.Length == 0) {
				mainT.text = dataSet.GetStoryText (nums [i]).Split ('\n') [0];
			} else {
				mainT.text = mainT.text + "\n" + dataSet.GetStoryText (nums [i]).Split ('\n') [0];
			}
		}
		Invoke ("DoNextEvent",5.5f);
	}

    public void ShowNewSimpleQuest(int[] nums)
    {
        newQuestPanel = MakeInstPanel("newSimpleQuestPanel");
        newQuestPanel.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 30);
        Text mainT = newQuestPanel.transform.Find(newQuestPanel.name + "/clearText").GetComponent<Text>();
        mainT.text = "+ " + dataSet.GetInfoText(472).Replace("#num", nums.Length.ToString());

        Invoke("DoNextEvent", 5.5f);

    }

	public void ShowClearQuest(int num){
		GameObject tObj = MakeInstPanel("clearQuestPanel");
		Text mainT = tObj.transform.Find ("clearQuestPanel/clearText").GetComponent<Text>();
		Text timT = tObj.transform.Find ("clearQuestPanel/timesText").GetComponent<Text>();
		mainT.text = dataSet.GetStoryText (num).Split ('\n') [0];
		timT.text = dataSet.GetStoryText (270).Replace ("#num","2");
        tObj.transform.localScale *= 1.3f;
        Invoke("DoNextEvent", 5.5f);
	}

    public void ShowStoryLine() {
        GameObject tObj = MakeInstPanel("storyTitlePanel");
        tObj.transform.SetParent(topUI);
        Text mainT = tObj.transform.Find("storyTitlePanel/storyText").GetComponent<Text>();
        mainT.text = dataSet.GetInfoText(221+dataSet.nowStoryLine).Replace("\n", "\n<  ")+"  >";

        tObj.transform.localScale *= 1.3f;
        Invoke("DoNextEvent", 6.5f);
    }

	void DoNextEvent(){
		if (!talkTouchLock) {
			eo.DoNextEvent ();
		}
	}

	public void MakeNewContentsText(string mainText, string spriteName){
		dataSet.PlaySound ("infoSound_3");
		GameObject tObj = null;
		if (!dataSet.nowHome) {
			tObj = MakeInstPanel ("newContentTextPanel");
            tObj.transform.position = playUI.fieldMenuButton.transform.position;
            tObj.transform.SetParent(playUI.fieldMenuButton.transform);
			if (spriteName != "diaryPaper") {
				tObj.transform.Find ("Panel/icon").GetComponent<Image> ().sprite = Resources.Load ("UI/" + spriteName, typeof(Sprite)) as Sprite;
			}
		}else{
            tObj = MakeInstPanel("newContentTextPanel2");
            tObj.transform.position = GameObject.Find("button_history").transform.position;
        }
		tObj.transform.Find ("Panel/Text").GetComponent<Text> ().text = mainText;
	}
    void CheckTextPop(GameObject target, GameObject panel)
    {

        if (!target.GetComponent<TextPopChecker>()){
            target.AddComponent<TextPopChecker>();
        }
        target.GetComponent<TextPopChecker>().CheckRedTextList(panel);

    }
    public void MakeRedText_fireDamage(GameObject target, long num)
    {
        if (!redText_fireDamage)
        {
            redText_fireDamage = Resources.Load("UI/imageText_fireDamage") as GameObject;
        }

        GameObject tObj = Instantiate(redText_fireDamage, transform.position, Quaternion.identity);
        tObj.GetComponent<ImageText>().sizeRate = 0.6f;
        tObj.GetComponent<ImageText>().SetStart(num);
        tObj.transform.localScale *= multiRatio;
        if (critical)
        {
            tObj.transform.Find("cri").GetComponent<CanvasGroup>().alpha = 1;
            critical = false;
        }

        MiniIcon mInfo = tObj.GetComponent<MiniIcon>();
        mInfo.mother = backUI;
        mInfo.master = target.transform;
        mInfo.mainCamera = mainCamera;
        mInfo.spaceY = 2f;
        CheckTextPop(target, tObj);
    }

    public void MakeRedText(GameObject target, long num)
    {
        
        GameObject tObj = null;
        if (num > 0)
        {
            if (!redText)
            {
                redText = Resources.Load("UI/imageText") as GameObject;
            }
            tObj = Instantiate(redText, transform.position, Quaternion.identity);
            tObj.GetComponent<ImageText>().SetStart(num);

        }
        else if (num == -12345)
        {
            tObj = Instantiate(Resources.Load("UI/missText") as GameObject, transform.position, Quaternion.identity);
        }
        else if (num == -1515151515)
        {
            tObj = Instantiate(Resources.Load("UI/defenceText") as GameObject, transform.position, Quaternion.identity);
        }
        else {

            tObj = Instantiate(Resources.Load("UI/hitText") as GameObject, transform.position, Quaternion.identity);
        }

        if (critical)
        {
            tObj.transform.Find("cri").GetComponent<CanvasGroup>().alpha = 1;
            critical = false;
        }
        float ext = 1f- (dataSet.bs.damagedNumList.Count-1)*0.1f;
        tObj.transform.localScale *= multiRatio*ext;
        MiniIcon mInfo = tObj.GetComponent<MiniIcon>();
        mInfo.mother = backUI;
        mInfo.master = target.transform;
        mInfo.mainCamera = mainCamera;
        mInfo.spaceY = 2f;
        CheckTextPop(target, tObj);

    }
    
	public void AgtPop(GameObject target){
		
		GameObject tObj = Instantiate(Resources.Load("UI/agtText") as GameObject, transform.position, Quaternion.identity);

        float ext = 1f - (dataSet.bs.damagedNumList.Count - 1) * 0.1f;
        tObj.transform.localScale *= multiRatio * ext;
		MiniIcon mInfo = tObj.GetComponent<MiniIcon>();
		mInfo.mother=backUI;
		mInfo.master=target.transform;
		mInfo.mainCamera=mainCamera;
		mInfo.spaceY=2f;
        CheckTextPop(target, tObj);
    }
    
	public void MakeRedText(GameObject target,long num,float heightY,float widthX,float sRate){

		GameObject tObj=null;
		if (num > 0) {
            if (!redText)
            {
                redText = Resources.Load("UI/imageText") as GameObject;
			}
			tObj=Instantiate (redText, transform.position, Quaternion.identity);
			tObj.GetComponent<ImageText>().SetStart(num);
		}else if(num==-12345){
			tObj=Instantiate(Resources.Load("UI/missText") as GameObject, transform.position, Quaternion.identity);
		}
        else if (num == -1515151515)
        {
            tObj = Instantiate(Resources.Load("UI/defenceText") as GameObject, transform.position, Quaternion.identity);
        }
        else {

			tObj=Instantiate(Resources.Load("UI/hitText") as GameObject, transform.position, Quaternion.identity);
		}

		if (critical) {
			tObj.transform.Find ("cri").GetComponent<CanvasGroup> ().alpha = 1;
			critical = false;
		}
        float ext = 1f - (dataSet.bs.damagedNumList.Count - 1) * 0.13f;
        tObj.transform.localScale *= multiRatio*ext*sRate;
		MiniIcon mInfo = tObj.GetComponent<MiniIcon>();
		mInfo.mother=backUI;
		mInfo.master=target.transform;
		mInfo.mainCamera=mainCamera;
		mInfo.spaceY=heightY;
		mInfo.spaceX=widthX;
        CheckTextPop(target, tObj);
    }

	public void MakeGreenText(GameObject target,long num,float sizeRate){
        
        if (!greenText) {
            greenText = Resources.Load("UI/imageText_green") as GameObject;
		}

		GameObject tObj = Instantiate(greenText, transform.position, Quaternion.identity);
		tObj.GetComponent<ImageText>().sizeRate=sizeRate;
		tObj.GetComponent<ImageText>().SetStart(num);

		tObj.transform.localScale *= multiRatio;
		MiniIcon mInfo = tObj.GetComponent<MiniIcon>();
		mInfo.mother=backUI;
		mInfo.master=target.transform;
		mInfo.mainCamera=mainCamera;
		mInfo.spaceY=2f;
    }

    
    public void SetFadePanel(GameObject target, string functionName, Color colors, float maxTime, bool outFade)
    {

        if (fadePanel == null)
        {
            fadePanel = Instantiate(Resources.Load("UI/blackFadePanel") as GameObject, canvas.transform.position, Quaternion.identity);
            fadePanel.transform.localScale = fadePanel.transform.localScale * multiRatio;
        }
        fadePanel.name = "blackFadePanel";
        fadePanel.transform.SetParent(topUI);
        fadePanel.GetComponent<Image>().color = colors;

        BlackFadePanel bfp = fadePanel.GetComponent<BlackFadePanel>();
        bfp.maxTime = maxTime;

        if (outFade)
        {
            bfp._color = new Color(colors.r,colors.g,colors.b, 1);
            fadePanel.GetComponent<Image>().color = bfp._color;
            bfp.outStep = true;
            bfp.oneFadeMode = false;
        }
        else
        {
            bfp._color = colors;
            bfp.oneFadeMode = true;
        }

        if (target)
        {
            bfp.target = target;
            bfp.functionName = functionName;
        }
    }
    public void SetFadePanel(GameObject target, string functionName, float maxTime, bool outFade)
    {

        GameObject fp = Instantiate(Resources.Load("UI/blackFadePanel") as GameObject, canvas.transform.position, Quaternion.identity);
        fp.name = "blackFadePanel";
        fp.transform.SetParent(topUI);
        if (outFade) {
            fp.GetComponent<CanvasGroup>().alpha = 1;
        }
        fp.transform.localScale = fp.transform.localScale * multiRatio;

        BlackFadePanel bfp = fp.GetComponent<BlackFadePanel>();
        bfp.maxTime = maxTime;
        bfp._color = new Color(0, 0, 0, 1);
        if (outFade)
        {
            bfp.outStep = true;
            bfp.oneFadeMode = false;
        }
        else {
            bfp.oneFadeMode = true;
        }
        
        if (target) {
            bfp.target = target;
            bfp.functionName = functionName;
        }
    }

    public void SetFadePanel_double(GameObject target, string functionName, float maxTime)
    {

        GameObject fp = Instantiate(Resources.Load("UI/blackFadePanel") as GameObject, canvas.transform.position, Quaternion.identity);
        fp.name = "blackFadePanel";
        fp.transform.SetParent(topUI);


        fp.transform.localScale = fp.transform.localScale * multiRatio;

        BlackFadePanel bfp = fp.GetComponent<BlackFadePanel>();
        bfp.maxTime = maxTime;
        bfp._color = new Color(0, 0, 0, 1);

        bfp.outStep = false;
        bfp.oneFadeMode = false;
        
        if (target)
        {
            bfp.target = target;
            bfp.functionName = functionName;
        }
    }
    void MakeNewMagicPanel(){
		dataSet.PlaySound ("getNewSkill");
		string[] magicList = dataSet.instNewMagicString.Split (',');
		GameObject nPanel = MakeInstPanel("newMagicPanel");
		nPanel.name="newMagicPanel";
		for (int i = 0; i < magicList.Length; i++) {
			nPanel.transform.Find (nPanel.name + "_sub/button_magic_"+(i+1)+"/Image").GetComponent<Image>().sprite = (Sprite)Resources.Load ("MagicPlan/magicCircle_" + magicList [i], typeof(Sprite));
			if (magicList [i].Contains ("double")) {
				nPanel.transform.Find (nPanel.name + "_sub/button_magic_"+(i+1)+"/Image").transform.localScale *= 0.8f;
			}else	if (magicList [i].Contains ("save")) {
				nPanel.transform.Find (nPanel.name + "_sub/button_magic_"+(i+1)+"/Image").transform.localScale *= 0.7f;
			}
			nPanel.transform.Find (nPanel.name + "_sub/button_magic_" + (i + 1)).GetComponent<ButtonBasic> ().stringMessage = magicList [i];
			nPanel.transform.Find (nPanel.name + "_sub/button_magic_" + (i + 1)).GetComponent<ButtonBasic> ().targetObj = gameObject;
		}
		if (magicList.Length == 1) {
			GameObject.Destroy (nPanel.transform.Find (nPanel.name + "_sub/button_magic_2").gameObject);
			GameObject.Destroy (nPanel.transform.Find (nPanel.name + "_sub/button_magic_3").gameObject);
		} else if (magicList.Length == 2) {
			GameObject.Destroy (nPanel.transform.Find (nPanel.name + "_sub/button_magic_3").gameObject);
			nPanel.transform.Find (nPanel.name + "_sub/button_magic_1").GetComponent<RectTransform>().anchoredPosition -= new Vector2(31.75f,0);
			nPanel.transform.Find (nPanel.name + "_sub/button_magic_2").GetComponent<RectTransform>().anchoredPosition -= new Vector2(31.75f,0);
		}
		nPanel.transform.Find (nPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj=gameObject;

        nowPanel = nPanel;
        panelList.Add(nowPanel);
    }
    void MakeNewMagicPanel2()
    {
        dataSet.PlaySound("getNewSkill");
        string[] magicList = dataSet.instNewMagicString.Split(',');
        GameObject nPanel = MakeInstPanel("newMagicPanel2");
        nPanel.name = "newMagicPanel";

        nPanel.transform.Find(nPanel.name + "_sub/button_magic_1/Image").GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_m#innc7normal", typeof(Sprite));
        nPanel.transform.Find(nPanel.name + "_sub/button_magic_1").GetComponent<ButtonBasic>().stringMessage = dataSet.instNewMagicString;
        nPanel.transform.Find(nPanel.name + "_sub/button_magic_1").GetComponent<ButtonBasic>().targetObj = gameObject;


        nPanel.transform.Find(nPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;


        nowPanel = nPanel;
        panelList.Add(nowPanel);

    }
    void MakeMagicSwordPanel(){
		dataSet.PlaySound ("getNewSkill");
		GameObject nPanel = MakeInstPanel("fencingPanel");
		nPanel.name="fencingPanel";
		nPanel.transform.Find (nPanel.name + "_sub/attackImage").GetComponent<Image>().sprite = (Sprite)Resources.Load ("UI/icon_magicSword_"+dataSet.magicSwordLevel, typeof(Sprite));
		nPanel.transform.Find (nPanel.name + "_sub/infoText").GetComponent<Text>().text=dataSet.GetInfoText(337)+"\n\n"+dataSet.GetInfoText(337+dataSet.magicSwordLevel);
		nPanel.transform.Find (nPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj=gameObject;
        nowPanel = nPanel;
		panelList.Add(nowPanel);
	}
    void MakeMagicSwordPanel5() {
		dataSet.PlaySound ("getNewSkill");
		GameObject nPanel = MakeInstPanel("fencingPanel_armedak");
		nPanel.name="fencingPanel_armedak";

		nPanel.transform.Find (nPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj=gameObject;
        for (int i = 0; i < dataSet.magicNameStats.Count; i++)
        {
            if (dataSet.magicNameStats[i].id == "m#innc7normal")
            {
                nPanel.transform.Find(nPanel.name + "_sub/infoText_magic").GetComponent<Text>().text = "*" + dataSet.magicNameStats[i].name + "\n\n" + dataSet.magicNameStats[i].explain;
                break;
            }
        }
        dataSet.switchList [342] = true;
        nowPanel = nPanel;
		panelList.Add(nowPanel);
	}

    public string CheckShowSkill(string s)
    {
        string iconName = string.Empty;
        switch (s)
        {
            case "esteras":
                iconName = "icon_doubleCroche";
                break;
               
            case "armedak":
                if (dataSet.switchList[342])
                {
                    iconName = "icon_magicSword_5";
                }
                break;
            case "armedak2":
                iconName = "icon_magicSword_5";
                break;
            case "dominique2":
                iconName = "icon_dominique2";
                break;
            case "wand_levgato2":
                iconName = "icon_unir";
                break;
        }
        return iconName;
    }

    public void ShowSkill(string s)
    {
        string ext = string.Empty;

        switch (s)
        {
            case "esteras":
                ext = dataSet.GetInfoText(671);
                break;

            case "armedak":
                ext = dataSet.GetInfoText(342);
                break;
            case "armedak2":
                ext = dataSet.GetInfoText(342);
                break;
            case "dominique2":
                ext = dataSet.GetInfoText(553);
                break;
            case "wand_levgato2":
                ext = dataSet.GetInfoText(572);
                break;
        }
        SkillPanel(CheckShowSkill(s), ext);
    }

    public void SkillPanel(string imageID, string ext)
    {
        GameObject nPanel = MakeInstPanel("fencingPanel");
        nPanel.name = "fencingPanel";
        nPanel.transform.Find(nPanel.name + "_sub/attackImage").GetComponent<Image>().sprite = (Sprite)Resources.Load("UI/" + imageID, typeof(Sprite));
        nPanel.transform.Find(nPanel.name + "_sub/infoText").GetComponent<Text>().text = ext;
        nPanel.transform.Find(nPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        nowPanel = nPanel;
        panelList.Add(nowPanel);
    }

    void MakeNewDefencePanel() {
        dataSet.PlaySound("getNewSkill");
        GameObject nPanel = MakeInstPanel("newDefencePanel");
        nPanel.name = "newDefencePanel";
        nPanel.transform.Find(nPanel.name + "_sub/infoText").GetComponent<Text>().text = dataSet.GetInfoText(462).Replace("#step", dataSet.defenceLevel.ToString()) + "\n\n" + dataSet.GetInfoText(460).Replace("#power", (dataSet.defenceRate[dataSet.defenceLevel] * 100f).ToString()).Replace("#rPower", (dataSet.recoverRateByDefence[dataSet.defenceLevel] * 100f).ToString());
        nPanel.transform.Find(nPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        nowPanel = nPanel;
        panelList.Add(nowPanel);
    }

    void MakeFencingPanel()
    {
        dataSet.PlaySound("getNewSkill");
        GameObject nPanel = MakeInstPanel("fencingPanel");
        nPanel.name = "fencingPanel";
        nPanel.transform.Find(nPanel.name + "_sub/attackImage").GetComponent<Image>().sprite = (Sprite)Resources.Load("UI/icon_attack" + dataSet.attackLevel, typeof(Sprite));
        nPanel.transform.Find(nPanel.name + "_sub/infoText").GetComponent<Text>().text = dataSet.GetInfoText(308).Replace("#num", dataSet.attackLevel.ToString());
        nPanel.transform.Find(nPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        nowPanel = nPanel;
        panelList.Add(nowPanel);
    }

    public void ShowInfoWindow_event(int infoTextNum)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/infoPanel") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "infoPanel";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().functionName = "CloseInfoWindow_event";
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(infoTextNum);
        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170 + ext * 16);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }

    public void ShowInfoWindow(string texts)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/infoPanel") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "infoPanel";
        nowPanel.transform.SetParent(topUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().functionName = "CloseInfoWindow_event";
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = texts;
        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170 + ext * 16);
            if (nowPanel.transform.Find("infoPanel_sign_sub/button_ok"))
            {
                nowPanel.transform.Find("infoPanel_sign_sub/button_ok").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);
            }
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }

	void CloseInfoWindow_event(){
		CloseWindow ();
		if(nowEventPoint&&!dataSet.bs.battleStart){
			nowEventPoint.SendMessage("DoNextEvent");
		}
	}

    public void ShowInfoWindow(int infoTextNum)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/infoPanel") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "infoPanel";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().functionName = "CloseInfoWindow_event";
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(infoTextNum);
        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170 + ext * 16);
            if (nowPanel.transform.Find("infoPanel_sign_sub/button_ok"))
            {
                nowPanel.transform.Find("infoPanel_sign_sub/button_ok").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);
            }
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }

    public void ShowInfoWindow(int infoTextNum, string targetString, string replaceString)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/infoPanel") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "infoPanel";
        nowPanel.transform.SetParent(topUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().functionName = "CloseInfoWindow_event";
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(infoTextNum).Replace(targetString, replaceString);
        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170 + ext * 16);
            if (nowPanel.transform.Find("infoPanel_sign_sub/button_ok"))
            {
                nowPanel.transform.Find("infoPanel_sign_sub/button_ok").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);
            }
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }

    public void ShowMagicInfoPanel(string s)
    {
        nowPanel = MakeInstPanel("magicInfoPanel");
        nowPanel.transform.Find(nowPanel.name + "_sub/targetImage").GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + s, typeof(Sprite));
        if (s.Contains("mid"))
        {
            nowPanel.transform.Find(nowPanel.name + "_sub/targetImage").GetComponent<RectTransform>().sizeDelta *= 0.9f;
        }
        else if (s.Contains("out"))
        {
            nowPanel.transform.Find(nowPanel.name + "_sub/targetImage").GetComponent<RectTransform>().sizeDelta *= 0.7f;
        }
        nowPanel.name = "magicInfoPanel";
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = dataSet.GetMagicName(s) + "\n\n" + dataSet.GetMagicFullExplain(s);
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;

    }

    public void ShowAttackInfoPanel(int num)
    {
        nowPanel = MakeInstPanel("magicInfoPanel");
        if (num > 1)
        {
            nowPanel.transform.Find(nowPanel.name + "_sub/targetImage").GetComponent<Image>().sprite = (Sprite)Resources.Load("UI/icon_attack" + num, typeof(Sprite));
        }
        else
        {
            nowPanel.transform.Find(nowPanel.name + "_sub/targetImage").GetComponent<Image>().sprite = (Sprite)Resources.Load("UI/icon_attack", typeof(Sprite));
        }
        nowPanel.transform.Find(nowPanel.name + "_sub/targetImage").transform.localScale *= 0.7f;
        nowPanel.name = "magicInfoPanel";
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = dataSet.GetInfoText(367).Replace("#num", num.ToString());
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
    }

    public void ShowMagicSwordInfoPanel(int num)
    {
        nowPanel = MakeInstPanel("magicInfoPanel");
        nowPanel.transform.Find(nowPanel.name + "_sub/targetImage").GetComponent<Image>().sprite = (Sprite)Resources.Load("UI/icon_magicSword_" + num, typeof(Sprite));
        nowPanel.name = "magicInfoPanel";
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = dataSet.GetInfoText(337 + num);
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;

    }

    public void ShowInfoWindow(int infoTextNum, string targetUIName)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/infoPanel_sign") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "infoPanel_sign";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        nowPanel.transform.position = GameObject.Find(targetUIName).transform.position;
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(infoTextNum);
        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(400, 170 + ext * 16);
            if (nowPanel.transform.Find("infoPanel_sign_sub/button_ok"))
            {
                nowPanel.transform.Find("infoPanel_sign_sub/button_ok").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);
            }
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }
    public void MakeQuestionPanel_multi(int[] infoTextNums, string[] functions, string[] values, int titleText,string functionTarget)
    {
        dataSet.PlaySound("tick_1");
        questionWindowFunctionTarget = functionTarget;
        nowPanel = Instantiate(Resources.Load("UI/questionPanel_multi") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "questionPanel_multi";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;


        questionWindowFunctionList = functions;
        questionWindowValueList = values;

        float ext = 70;
        float totalHeight = 0;
        List<GameObject> buttons = new List<GameObject>();
        for (int i = 0; i < infoTextNums.Length; i++)
        {
            GameObject button = Instantiate(Resources.Load("UI/button_questionList") as GameObject, nowPanel.transform.position, Quaternion.identity);
            button.transform.SetParent(nowPanel.transform.Find(nowPanel.name + "_sub").transform);
            button.transform.localScale *= multiRatio;
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -totalHeight);
            if (i < infoTextNums.Length - 1)
            {
                totalHeight += ext;
            }
            button.GetComponent<ButtonBasic>().targetObj = gameObject;
            button.GetComponent<ButtonBasic>().functionName = "DoAnswer";

            if (i != 0)
            {
                button.GetComponent<ButtonBasic>().intMessage = i;
            }
            else {
                button.GetComponent<ButtonBasic>().intMessage = 1111111111;
            }
			button.transform.Find ("Text").GetComponent<Text> ().text = dataSet.GetInfoText (infoTextNums [i]);
            buttons.Add(button);
        }
        float xs = totalHeight/2;
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, xs - 30);
        }

		GameObject mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").gameObject;
		mainText.GetComponent<Text>().text = dataSet.GetInfoText(titleText);
        mainText.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, xs+35);
		nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, totalHeight + 185);
    }
    

    void DoAnswer(int num)
    {
        answerNum = num;
        CloseWindow();
        Invoke("AnswerIt", 0.5f);
    }

    void AnswerIt() {
        if (answerNum == 1111111111) {
            answerNum = 0;
        }
        if (questionWindowFunctionTarget.Length > 0)
        {
            GameObject.Find(questionWindowFunctionTarget).SendMessage(questionWindowFunctionList[answerNum], questionWindowValueList[answerNum]);
        }
        else
        {
            eo.nowEventPoint.GetComponent<EventLoader>().DoEventByTag(questionWindowValueList[answerNum]);
        }
        questionWindowFunctionList = null;
        questionWindowValueList = null;
        questionWindowFunctionTarget = string.Empty;
    }

    public void MakeQuestionPanel(int infoTextNum, GameObject target, string yesFunctionName)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/questionPanel") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "questionPanel";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        ButtonBasic b1 = nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<ButtonBasic>();
        b1.targetObj = target;
        b1.functionName = yesFunctionName;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(infoTextNum);
        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170 + ext * 16);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }

    public void MakeQuestionPanel_top(int infoTextNum, GameObject target, string yesFunctionName)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/questionPanel") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "questionPanel";
        nowPanel.transform.SetParent(topUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        ButtonBasic b1 = nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<ButtonBasic>();
        b1.targetObj = target;
        b1.functionName = yesFunctionName;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(infoTextNum);
        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170 + ext * 16);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }

    public void MakeQuestionPanel(int infoTextNum, GameObject target, string yesFunctionName, string value1, GameObject target2, string noFunctionName, string value2)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/questionPanel") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "questionPanel";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        ButtonBasic b1 = nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<ButtonBasic>();
        ButtonBasic b2 = nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>();
        b1.targetObj = target;
        b1.functionName = yesFunctionName;
        if (value1.Length > 0)
        {
            b1.stringMessage = value1;
            b1.multiValues = true;
        }
        b2.targetObj = target2;
        b2.functionName = noFunctionName;
        if (value2.Length > 0)
        {
            b2.stringMessage = value2;
            b2.multiValues = true;
        }
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(infoTextNum);
        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170 + ext * 16);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }

    public void MakeQuestionPanel(int infoTextNum, GameObject target, string yesFunctionName, GameObject target2, string noFunctionName)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/questionPanel") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "questionPanel";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        ButtonBasic b1 = nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<ButtonBasic>();
        ButtonBasic b2 = nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>();
        b1.targetObj = target;
        b1.functionName = yesFunctionName;
        b2.targetObj = target2;
        b2.functionName = noFunctionName;
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(infoTextNum);
        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170 + ext * 16);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }

    public void MakeQuestionPanel(int infoTextNum, string targetText, string replaceText, GameObject target, string yesFunctionName, string value1, GameObject target2, string noFunctionName, string value2)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/questionPanel") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "questionPanel";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        ButtonBasic b1 = nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<ButtonBasic>();
        ButtonBasic b2 = nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>();
        b1.targetObj = target;
        b1.functionName = yesFunctionName;
        if (value1.Length > 0)
        {
            b1.stringMessage = value1;
            b1.multiValues = true;
        }
        b2.targetObj = target2;
        b2.functionName = noFunctionName;
        if (value2.Length > 0)
        {
            b2.stringMessage = value2;
            b2.multiValues = true;
        }
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(infoTextNum).Replace(targetText, replaceText);
        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170 + ext * 16);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }

    public void MakeQuestionPanel(int infoTextNum, string targetText, string replaceText, GameObject target, string yesFunctionName)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/questionPanel") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "questionPanel";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        ButtonBasic b1 = nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<ButtonBasic>();
        ButtonBasic b2 = nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>();
        b1.targetObj = target;
        b1.functionName = yesFunctionName;
        b2.targetObj = gameObject;
        b2.functionName = "CloseWindow";
        Text mainText = nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(infoTextNum).Replace(targetText, replaceText);

        if (mainText.preferredHeight > 90f)
        {
            float ext = (mainText.preferredHeight / 31.25f) - 2f;
            nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170 + ext * 16);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 2f * 2 * ext);

        }
    }


    public void MakeQuestionPanel_diary(int infoTextNum, GameObject target, string yesFunctionName, string value1, GameObject target2, string noFunctionName, string value2)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/questionPanel_diary") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "questionPanel_diary";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
        ButtonBasic b1 = nowPanel.transform.Find(nowPanel.name + "_sub/button_ok").GetComponent<ButtonBasic>();
        ButtonBasic b2 = nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>();
        nowPanel.transform.Find(nowPanel.name + "_sub/InputField/Placeholder").GetComponent<Text>().text = dataSet.savedDiaryName;
        b1.targetObj = target;
        b1.functionName = yesFunctionName;
        if (value1.Length > 0)
        {
            b1.stringMessage = value1;
            b1.multiValues = true;
        }
        b2.targetObj = target2;
        b2.functionName = noFunctionName;
        if (value2.Length > 0)
        {
            b2.stringMessage = value2;
            b2.multiValues = true;
        }

    }

    public void ShowBattleQuestionPanel(string ids)
    {
        dataSet.PlaySound("tick_1");
        nowPanel = Instantiate(Resources.Load("UI/questionPanel_battle") as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = "questionPanel_battle";
        nowPanel.transform.SetParent(normalUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;

        nowPanel.transform.Find(nowPanel.name + "_sub/enemyInfoPanel").GetComponent<EnemyInfoPanel>().SetInfo(ids);
        nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().targetObj = nowEventPoint;
        ButtonBasic b = nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>();
        b.targetObj = gameObject;
        b.functionName = "JumpEvent";
        b.stringMessage = "reset";
        b.multiValues = true;

        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = dataSet.GetInfoText(96);
    }

    public void ShowInfoText_top(int num, float times)
    {
        dataSet.PlaySound("infoSound_4");
        if (infoPanel)
        {
            infoPanel.name = "trash";
            Destroy(infoPanel);
        }
        infoPanel = MakePanelObject("infoTextBox", topUI);
        Text mainText = infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(num);
        if (times > 0)
        {
            infoPanel.transform.Find(infoPanel.name + "_sub").GetComponent<Vanish>().times = times;
        }
        else
        {
            infoPanel.transform.Find(infoPanel.name + "_sub").GetComponent<Vanish>().touchClose = true;
        }
        if (mainText.text.Contains("\n"))
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 80);
        }
        else if (mainText.preferredWidth < 950f)
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 50);

        }
        else
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);

        }
        infoPanel.transform.Find("infoTextBox_sub/aPanel/line").GetComponent<RectTransform>().sizeDelta = infoPanel.transform.Find("infoTextBox_sub/back").GetComponent<RectTransform>().sizeDelta;

        infoPanel.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 250);
    }

    public void ShowGetSoulTextInBattle(int power)
    {
        dataSet.PlaySound("infoSound_6");
        if (getSoulBar)
        {
            getSoulBar.name = "trash";
            Destroy(getSoulBar);
        }
        getSoulBar = MakePanelObject("getSoulBar", normalUI);
        Text mainText = getSoulBar.transform.Find(getSoulBar.name + "_sub/Text").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(157).Replace("#power", power.ToString());
        getSoulBar.transform.Find(getSoulBar.name + "_sub").GetComponent<Vanish>().times = 1.65f;
        if (mainText.text.Contains("\n"))
        {
            getSoulBar.transform.Find(getSoulBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            getSoulBar.transform.Find(getSoulBar.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 80);
        }
        else if (mainText.preferredWidth < 950f)
        {
            getSoulBar.transform.Find(getSoulBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 50);
            getSoulBar.transform.Find("getSoulBar_sub/icon").GetComponent<RectTransform>().anchoredPosition -= new Vector2(mainText.preferredWidth / 2, 0);

        }
        else
        {
            getSoulBar.transform.Find(getSoulBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            getSoulBar.transform.Find(getSoulBar.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);
            getSoulBar.transform.Find("getSoulBar_sub/icon").GetComponent<RectTransform>().anchoredPosition = new Vector2(-350, 0);
        }
        getSoulBar.transform.Find("getSoulBar_sub/aPanel/line").GetComponent<RectTransform>().sizeDelta = getSoulBar.transform.Find("getSoulBar_sub/back").GetComponent<RectTransform>().sizeDelta;

        getSoulBar.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 215);
    }

    public void ShowEndSimpleQuestBar(int num,string storyLine)
    {

        dataSet.PlaySound("questClear");
        endSimpleQuestBar = MakePanelObject("endSimpleQuestBar", topUI);
        Text mainText = endSimpleQuestBar.transform.Find(endSimpleQuestBar.name + "_sub/Text").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(493).Replace("#num", storyLine) + "\n" + dataSet.GetStoryText_title(num);
        if (dataSet.homeOutHistoryTime > 59)
        {
            endSimpleQuestBar.transform.Find(endSimpleQuestBar.name + "_sub/infoText").GetComponent<Text>().text = dataSet.GetInfoText(633).Replace("#num", Mathf.FloorToInt(dataSet.homeOutHistoryTime / 150f * 100f).ToString());
        }
        else
        {
            endSimpleQuestBar.transform.Find(endSimpleQuestBar.name + "_sub/infoText").GetComponent<Text>().text = dataSet.GetInfoText(270).Replace("#num", "1");
        }


        endSimpleQuestBar.transform.Find(endSimpleQuestBar.name + "_sub").GetComponent<Vanish>().times = 3f;



        endSimpleQuestBar.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 215);
    }


    public void ShowGetSoulPartTextInBattle(int power)
    {
		soulPart = soulPart + power;
        dataSet.AddItem("soul", power);
        if (!getSoulBar2)
        {
            getSoulBar2 = MakePanelObject("getSoulBar2", normalUI);
        }
        Text mainText = getSoulBar2.transform.Find(getSoulBar2.name + "_sub/Text").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(399).Replace("#num", soulPart.ToString());
        getSoulBar2.transform.Find(getSoulBar2.name + "_sub").GetComponent<Vanish>().times = 1.65f;
        if (mainText.text.Contains("\n"))
        {
            getSoulBar2.transform.Find(getSoulBar2.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            getSoulBar2.transform.Find(getSoulBar2.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 80);
        }
        else if (mainText.preferredWidth < 950f)
        {
            getSoulBar2.transform.Find(getSoulBar2.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 50);
            getSoulBar2.transform.Find("getSoulBar2_sub/icon").GetComponent<RectTransform>().anchoredPosition = new Vector2(-mainText.preferredWidth / 2, 0);
        }
        else
        {
            getSoulBar2.transform.Find(getSoulBar2.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            getSoulBar2.transform.Find(getSoulBar2.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);
            getSoulBar2.transform.Find("getSoulBar2_sub/icon").GetComponent<RectTransform>().anchoredPosition = new Vector2(-350, 0);
        }
        if (getSoulBar2.transform.Find("getSoulBar2_sub/aPanel"))
        {
            getSoulBar2.transform.Find("getSoulBar2_sub/aPanel/line").GetComponent<RectTransform>().sizeDelta = getSoulBar2.transform.Find("getSoulBar2_sub/back").GetComponent<RectTransform>().sizeDelta;
        }
        getSoulBar2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 165);

        Invoke("ResetSoulPart", 2.0f);
    }
    void ResetSoulPart() {
        if (!getSoulBar2) {
            soulPart = 0;
        }
    }
    public void ShowInfoText(int num, float times = 0f)
    {
        string se = "infoSound_4";
        switch (num) {
            case 55:
                se = "readyToHit";
                break;
            case 570:
                se = "readyToHit";
                break;
            case 555:
                se = string.Empty;
                break;
            case 277:
                if (dataSet.switchList[383])
                {
                    num = 660;
                }
                break;

        }
        dataSet.PlaySound(se);
        if (infoPanel)
        {
            infoPanel.name = "trash";
            Destroy(infoPanel);
        }
        infoPanel = MakePanelObject("infoTextBox", normalUI);
        Text mainText = infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(num);
        if (times > 0)
        {
            infoPanel.transform.Find(infoPanel.name + "_sub").GetComponent<Vanish>().times = times;
        }
        else
        {
            infoPanel.transform.Find(infoPanel.name + "_sub").GetComponent<Vanish>().touchClose = true;
        }
        if (mainText.text.Contains("\n"))
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 80);
        }
        else if (mainText.preferredWidth < 950f)
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 50);

        }
        else
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);

        }
        infoPanel.transform.Find("infoTextBox_sub/aPanel/line").GetComponent<RectTransform>().sizeDelta = infoPanel.transform.Find("infoTextBox_sub/back").GetComponent<RectTransform>().sizeDelta;

        infoPanel.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 250);
    }

    public void ShowAutoSaveText()
    {

		GameObject infoBar = MakePanelObject ("autoSaveTextBox", topUI);
		Text mainText = infoBar.transform.Find (infoBar.name + "_sub/Text").GetComponent<Text> ();
		mainText.text = dataSet.GetInfoText (246);
		infoBar.transform.Find ("autoSaveTextBox_sub/aPanel/line").GetComponent<RectTransform> ().sizeDelta = new Vector2 (mainText.GetComponent<Text> ().preferredWidth*0.7f, 30);
		infoBar.transform.Find ("autoSaveTextBox_sub/black").GetComponent<RectTransform> ().sizeDelta = new Vector2 (mainText.GetComponent<Text> ().preferredWidth, 45);
		infoBar.GetComponent<RectTransform> ().anchoredPosition += new Vector2 (0, 250);
		infoBar.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0,canvas.GetComponent<RectTransform> ().sizeDelta.y/2 - 30);
	}


    public void ShowInfoText(int num, string targetString, string replaceString, float times)
    {
        dataSet.PlaySound("infoSound_4");
        if (infoPanel)
        {
            infoPanel.name = "trash";
            Destroy(infoPanel);
        }
        infoPanel = MakePanelObject("infoTextBox", normalUI);
        Text mainText = infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(num).Replace(targetString, replaceString);
        infoPanel.transform.Find(infoPanel.name + "_sub").GetComponent<Vanish>().times = times;

        if (times > 0)
        {
            infoPanel.transform.Find(infoPanel.name + "_sub").GetComponent<Vanish>().times = times;
        }
        else
        {
            infoPanel.transform.Find(infoPanel.name + "_sub").GetComponent<Vanish>().touchClose = true;
        }
        if (mainText.text.Contains("\n"))
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth * 0.8f, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 80);
        }
        else if (mainText.preferredWidth < 950f)
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth * 0.8f, 50);

        }
        else
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);

        }
        mainText.verticalOverflow = VerticalWrapMode.Overflow;
        infoPanel.transform.Find("infoTextBox_sub/aPanel/line").GetComponent<RectTransform>().sizeDelta = infoPanel.transform.Find("infoTextBox_sub/back").GetComponent<RectTransform>().sizeDelta;

        infoPanel.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 250);
    }

    public void ShowInfoText_step(int num, string targetString, string replaceString, float times)
    {
        GameObject infoBar = MakePanelObject("infoTextBox_blue", topUI);
        Text mainText = infoBar.transform.Find(infoBar.name + "_sub/Text").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(num).Replace(targetString, replaceString);
        infoBar.transform.Find(infoBar.name + "_sub").GetComponent<Vanish>().times = times;

        if (mainText.text.Contains("\n"))
        {
            infoBar.transform.Find(infoBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoBar.transform.Find(infoBar.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);
        }
        else if (mainText.preferredWidth < 950f)
        {
            infoBar.transform.Find(infoBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth , 50);

        }
        else
        {
            infoBar.transform.Find(infoBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoBar.transform.Find(infoBar.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);

        }

        for (int i = 0; i < infoPanels.Count; i++)
        {
            if (infoPanels[i] == null)
            {
                infoPanels.RemoveAt(i);
            }
        }
        for (int i = 0; i < infoPanels.Count; i++)
        {
            if (infoPanels[i] != null)
            {
                infoPanels[i].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 45);
            }
        }
        infoPanels.Add(infoBar);
    }

    public void ShowInfoText_step2(int num, string targetString, string replaceString, float times)
    {
        GameObject infoBar = MakePanelObject("infoTextBox_blue2", normalUI);
        infoBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -235);
        Text mainText = infoBar.transform.Find(infoBar.name + "_sub/Text").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(num).Replace(targetString, replaceString);
        infoBar.transform.Find(infoBar.name + "_sub").GetComponent<Vanish>().times = times;

        if (mainText.text.Contains("\n"))
        {
            infoBar.transform.Find(infoBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoBar.transform.Find(infoBar.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);
        }
        else if (mainText.preferredWidth < 950f)
        {
            infoBar.transform.Find(infoBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 50);

        }
        else
        {
            infoBar.transform.Find(infoBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoBar.transform.Find(infoBar.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);

        }

        Invoke("ClearInfoPanels", times);
        for (int i = 0; i < infoPanels.Count; i++)
        {
            if (infoPanels[i] != null)
            {
                infoPanels[i].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 36 + (18 * (infoPanels.Count - 1)));
            }
        }
        infoPanels.Add(infoBar);
        if (infoPanels.Count > 0)
        {
            for (int i = 0; i < infoPanels.Count; i++)
            {
                if (infoPanels[i] != null)
                {
                    infoPanels[i].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, -18 * (infoPanels.Count - 1));
                }
            }
        }
    }
    public void ShowInfoText_step3(int num, string targetString, string replaceString, float times)
    {
        GameObject infoBar = MakePanelObject("infoTextBox_blue2", normalUI);
        infoBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 235);
        Text mainText = infoBar.transform.Find(infoBar.name + "_sub/Text").GetComponent<Text>();
        mainText.text = dataSet.GetInfoText(num).Replace(targetString, replaceString);
        infoBar.transform.Find(infoBar.name + "_sub").GetComponent<Vanish>().times = times;

        if (mainText.text.Contains("\n"))
        {
            infoBar.transform.Find(infoBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoBar.transform.Find(infoBar.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);
        }
        else if (mainText.preferredWidth < 950f)
        {
            infoBar.transform.Find(infoBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth, 50);

        }
        else
        {
            infoBar.transform.Find(infoBar.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoBar.transform.Find(infoBar.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(850, 80);

        }

        Invoke("ClearInfoPanels", times);
        for (int i = 0; i < infoPanels.Count; i++)
        {
            if (infoPanels[i] != null)
            {
                infoPanels[i].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 36 + (18 * (infoPanels.Count - 1)));
            }
        }
        infoPanels.Add(infoBar);
        if (infoPanels.Count > 0)
        {
            for (int i = 0; i < infoPanels.Count; i++)
            {
                if (infoPanels[i] != null)
                {
                    infoPanels[i].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, -18 * (infoPanels.Count - 1));
                }
            }
        }
    }
    void ClearInfoPanels()
    {
        infoPanels.Clear();
    }
    GameObject MakePanelObject(string pName, Transform mother)
    {
        GameObject infoBar = Instantiate(Resources.Load("UI/" + pName) as GameObject, canvas.transform.position, Quaternion.identity);

        infoBar.name = pName;
        infoBar.transform.SetParent(mother);
        infoBar.transform.localScale = infoBar.transform.localScale * multiRatio;
        return infoBar;
    }

    public void MakePanel(string s)
    {
        bool unCreate = false;
        if (s == "creditIllust")
        {
            GameObject cPanel = Instantiate(Resources.Load("UI/creditIllust") as GameObject, canvas.transform.position, Quaternion.identity);
            cPanel.transform.SetParent(normalUI);
            cPanel.transform.localScale = cPanel.transform.localScale * multiRatio;
            unCreate = true;
        }

        if (s == "warpListPanel" && dataSet.switchList[228] && !dataSet.switchList[383])
        {
            ShowInfoText(644, 0);
            unCreate = true;
        }
        if (!unCreate)
        {
            nowPanel = Instantiate(Resources.Load("UI/" + s) as GameObject, canvas.transform.position, Quaternion.identity);
            panelList.Add(nowPanel);
            nowPanel.name = s;
            nowPanel.transform.SetParent(normalUI);
            nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
            if (s.Contains("tutoWindow_") && !s.Contains("sportPreset") && !s.Contains("tutoWindow_magicGuide"))
            {
                ButtonBasic clBt = nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>();
                clBt.targetObj = gameObject;
                clBt.functionName = "CloseInfoWindow_event";
                bool checkList = true;
                for (int i = 0; i < dataSet.tutoWindowList.Count; i++)
                {
                    if (dataSet.tutoWindowList[i] == s)
                    {
                        checkList = false;
                        break;
                    }
                }
                if (checkList)
                {
                    dataSet.tutoWindowList.Add(s);
                }
            }

        }
    }

    public void MakePanel_topUI(string s)
    {
        nowPanel = Instantiate(Resources.Load("UI/" + s) as GameObject, canvas.transform.position, Quaternion.identity);
        panelList.Add(nowPanel);
        nowPanel.name = s;
        nowPanel.transform.SetParent(topUI);
        nowPanel.transform.localScale = nowPanel.transform.localScale * multiRatio;
    }

    public GameObject MakeInstPanel(string s)
    {
        GameObject p = Instantiate(Resources.Load("UI/" + s) as GameObject, canvas.transform.position, Quaternion.identity);
        p.name = s;
        p.transform.SetParent(normalUI);
        p.transform.localScale = p.transform.localScale * multiRatio;
        return p;
    }

    public void ShowSubNarration(int num, float times)
    {
        dataSet.PlaySound("infoSound_2");
        if (infoPanel)
        {
            infoPanel.name = "trash";
            Destroy(infoPanel);
        }
        infoPanel = MakePanelObject("infoTextBox2", topUI);
        Text mainText = infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<Text>();
        talkText = infoPanel.transform.Find("infoTextBox2_sub/Text").GetComponent<Text>();
        talkText.text = string.Empty;
        nowTalkCharacters = dataSet.GetTalkText(num);
        talkString = new StringBuilder(nowTalkCharacters.Length);
        mainText.text = nowTalkCharacters;
        if (mainText.preferredWidth < 950f)
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(mainText.preferredWidth * 0.8f + 35, 50);
        }
        else
        {
            infoPanel.transform.Find(infoPanel.name + "_sub/back").GetComponent<RectTransform>().sizeDelta = new Vector2(700 + 35, 80);
            mainText.horizontalOverflow = HorizontalWrapMode.Overflow;
            infoPanel.transform.Find(infoPanel.name + "_sub/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(870, 80);
        }
        infoPanel.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 250);


        talkWindowAudio = infoPanel.GetComponent<AudioSource>();
        if (dataSet.soundOn)
        {
            talkWindowAudio.PlayOneShot(tickSound);
        }
        mainText.text = string.Empty;

        if (times > 0)
        {
            infoPanel.transform.Find(infoPanel.name + "_sub").GetComponent<Vanish>().times = times;
        }

        talkCharacterStep = 0;
        subNarating = true;
    }

    void HideDirection_1()
    {
        if (nowTalkPanel && !oldTalkPanel)
        {
            nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_1").GetComponent<Image>().enabled = false;
        }
    }

    void HideDirection_2()
    {

        if (nowTalkPanel && !oldTalkPanel)
        {
            nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_-1").GetComponent<Image>().enabled = false;
        }

    }
    void TalkNext()
    {
        if (nowEventPoint)
        {
            nowEventPoint.SendMessage("DoNextEvent");
        }
        else if (instTalkObj)
        {
            instTalkObj.SendMessage("DoNextEvent");
        }
        else
        {
            CloseTalkWindow();
        }

    }
    public void ShowTalkWindow(string characterName, int talkID, string emotion, int direction, bool buttons = true)
    {
        talkCharacterStep = 0;
        bool newPanel = false;
        nowTalkDirection = direction;
        int actDirection = direction;

        if (!nowTalkPanel)
        {

            if (illustPanel)
            {
                nowTalkPanel = Instantiate(Resources.Load("UI/talkWindow2") as GameObject, canvas.transform.position, Quaternion.identity);
                nowTalkPanel.name = "talkWindow2";

            }
            else
            {
                nowTalkPanel = Instantiate(talkWindowSample, canvas.transform.position, Quaternion.identity);
                nowTalkPanel.name = "talkWindow";
            }
            nowTalkPanel.transform.SetParent(topUI);
            nowTalkPanel.transform.localScale = nowTalkPanel.transform.localScale * multiRatio;
            if (talkWindowTime > 0)
            {

                Destroy(nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button").gameObject);
            }
            newPanel = true;

        }

        if (talkWindowTime > 0)
        {
            Invoke("TalkNext", talkWindowTime);
        }

        if (newPanel)
        {
            nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_pre").GetComponent<ButtonBasic>().targetObj = eo.nowEventPoint;
            nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_next").GetComponent<ButtonBasic>().targetObj = eo.nowEventPoint;
            nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_skip").GetComponent<ButtonBasic>().targetObj = eo.nowEventPoint;

            nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_1").GetComponent<SendMess>().target = gameObject;
            nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_-1").GetComponent<SendMess>().target = gameObject;
            talkText = nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/talkText").GetComponent<Text>();
        }
        talkText.text = string.Empty;
        nowTalkCharacters = dataSet.GetTalkText(talkID);
        talkString = new StringBuilder(nowTalkCharacters.Length);

        if (talkWindowTime == 0)
        {
            if (eo.el)
            {
                if (nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_pre"))
                {

                    if (!eo.el.CheckIfPreEventIsTalking())
                    {
                        nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_pre").GetComponent<Button>().interactable = false;
                        nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_pre/Image").GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                    }
                    else
                    {
                        nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_pre").GetComponent<Button>().interactable = true;
                        nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_pre/Image").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    }
                }
            }
            else
            {
                if (nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_pre"))
                {
                    nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_pre").GetComponent<Button>().interactable = true;
                    nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_pre/Image").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                }

            }

        }

        GameObject talkPanel = nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_" + direction).gameObject;
        string illustName = characterName;
        switch (illustName)
        {
            case "AdrianSoldier":
                illustName = "none";
                break;
            case "Adrian":
                if (dataSet.switchList[185] && !dataSet.switchList[240])
                {
                    illustName = "AdrianRed";
                }
                else if (dataSet.switchList[203] && !dataSet.switchList[204])
                {
                    if (dataSet.switchList[355])
                    {
                        illustName = "AdrianSoldier";
                    }
                    else
                    {
                        illustName = "none";
                    }
                }
                break;
            case "BlackKnight":
                illustName = "Monet";
                break;
            case "Logan":
                illustName = "Yohanes";
                break;
            case "Airuddy":
                if (!dataSet.switchList[53])
                {
                    characterName = "NoNamedWitch";
                }
                else if (dataSet.airuddyObjName == "airuddy_1")
                {
                    illustName = "Airuddy_black";
                }
                else if (dataSet.airuddyObjName == "airuddy_2")
                {
                    illustName = "AiruddyHoly";
                }
                else if (dataSet.airuddyObjName == "airuddy_3")
                {
                    illustName = "AiruddyMiniDress";
                }
                else if (dataSet.airuddyObjName == "airuddy_4")
                {
                    illustName = "AiruddyFinelame";
                }
                else if (dataSet.airuddyObjName == "airuddy_5")
                {
                    illustName = "AiruddyLapin";
                }

                break;
            case "NoNamedWitch":
                illustName = "Airuddy";
                break;
            case "Boy":
                illustName = "Adrian";
                break;
        }
        nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/nameText").GetComponent<Text>().text = "<" + dataSet.GetName(characterName) + ">";
        string s = "IllustImage/" + illustName + "_" + emotion;
        if (pastIllust.Length > 0)
        {

            if (pastIllust != s)
            {
                if (pastIllustName == illustName)
                {
                    actDirection += 6;
                }
                talkPanel.GetComponent<Animator>().Play("show_" + actDirection);
            }
            else
            {
                if (newPanel)
                {
                    talkPanel.GetComponent<Animator>().Play("show_" + actDirection);
                }
            }
        }
        else
        {
            if (newPanel)
            {
                talkPanel.GetComponent<Animator>().Play("show_" + actDirection);
            }


        }
        pastIllustName = illustName;
        pastIllust = s;


        if (emotion != "none")
        {
            if (Resources.Load(s, typeof(Sprite)))
            {
                nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_" + -direction).GetComponent<Image>().enabled = false;
                talkPanel.GetComponent<Image>().enabled = true;
                talkPanel.GetComponent<Image>().sprite = (Sprite)Resources.Load(s, typeof(Sprite));
            }
            else
            {
                if (nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_1").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("base.end_1"))
                {
                    nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_1").GetComponent<Animator>().Play("end_1");
                }
                if (nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_-1").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("base.end_-1"))
                {
                    nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_-1").GetComponent<Animator>().Play("end_-1");
                }
            }
        }
        else
        {
            if (talkPanel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("base.end_" + direction))
            {
                talkPanel.GetComponent<Animator>().Play("end_" + direction);
            }
        }
        nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard").GetComponent<Animator>().Play("talkWindow_" + direction);

        if (!buttons && nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button"))
        {
            Destroy(nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button").gameObject);
        }
        talkWindowAudio = nowTalkPanel.GetComponent<AudioSource>();
        if (dataSet.soundOn)
        {
            talkWindowAudio.PlayOneShot(tickSound);
        }
        talkTouchLock = true;
        talkTextAnimation = true;

        if (eo.el && !eo.el.cleared)
        {
            if (nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_skip"))
            {
                Destroy(nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button/button_skip").gameObject);

            }
        }
        Invoke("SetOffTalkTouchLock", 0.2f);
    }

    void SetOffTalkTouchLock()
    {
        talkTouchLock = false;
    }

    public void CloseTalkWindow()
    {
        if (nowTalkPanel)
        {
            nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/illust_" + nowTalkDirection).GetComponent<Animator>().Play("end_" + nowTalkDirection);
            nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard").GetComponent<Animator>().Play("close_" + nowTalkDirection);
        }
        if (nowTalkPanel && nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button"))
        {
            Destroy(nowTalkPanel.transform.Find(nowTalkPanel.name + "_sub/backBoard/button").gameObject);
        }
        if (nowTalkPanel)
        {
            nowTalkPanel.name = "trash";
            oldTalkPanel = nowTalkPanel;
        }
        nowTalkPanel = null;
        talkTouchLock = false;
    }


    public void ShowMiniItemInfo(string itemID)
    {
        GameObject window = Instantiate(Resources.Load("UI/getItemPanel") as GameObject, normalUI.position, Quaternion.identity);
        window.name = "getItemPanel";
        window.transform.SetParent(normalUI);
        window.transform.localScale = window.transform.localScale * multiRatio;

        Destroy(window.transform.Find("getItemPanel_sub/countText").gameObject);
        window.transform.Find("getItemPanel_sub/itemSprite").GetComponent<Image>().sprite = (Sprite)Resources.Load("ItemSprite/" + dataSet.GetItemImageNameByID(itemID), typeof(Sprite));
        int itemNum = dataSet.GetItemNumByID(itemID);
        window.transform.Find("getItemPanel_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = "<" + dataSet.itemNameInfo[itemNum].name + ">" + "\n\n"
            + dataSet.GetItemExplainWithArea(itemNum);
        ButtonBasic b = window.transform.Find("getItemPanel_sub/button_close").GetComponent<ButtonBasic>();
        b.targetObj = gameObject;
		b.functionName = "CloseWindow";

        panelList.Add(window);
        nowPanel = window;
    }

    void ShowItemInfoWindow(string itemID)
    {
        GameObject window = Instantiate(Resources.Load("UI/getItemPanel2") as GameObject, normalUI.position, Quaternion.identity);
        window.name = "getItemPanel";
        window.transform.SetParent(normalUI);
        window.transform.localScale = window.transform.localScale * multiRatio;

        window.transform.Find("getItemPanel_sub/itemSprite").GetComponent<Image>().sprite = (Sprite)Resources.Load("ItemSprite/" + dataSet.GetItemImageNameByID(itemID), typeof(Sprite));
        int itemNum = dataSet.GetItemNumByID(itemID);
        window.transform.Find("getItemPanel_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = "<" + dataSet.itemNameInfo[itemNum].name + ">" + "\n\n"
            + dataSet.GetItemExplain(itemNum);
        for (int i = 0; i < dataSet.itemInfo.Count; i++)
        {
            if (dataSet.itemInfo[i].id == itemID)
            {
                string[] its = dataSet.itemInfo[i].needItem.Split(',');
                for (int k = 0; k < 4; k++)
                {
                    if (k < its.Length)
                    {
                        GameObject iObj = window.transform.Find(window.name + "_sub/button_info_" + k).gameObject;

                        iObj.transform.Find("Image").GetComponent<Image>().sprite = (Sprite)Resources.Load("ItemSprite/" + dataSet.GetItemImageNameByID(its[k].Split('+')[0]), typeof(Sprite));
                        iObj.GetComponent<ButtonBasic>().targetObj = gameObject;
                        iObj.GetComponent<ButtonBasic>().stringMessage = its[k].Split('+')[0];
                        if (its[k].Contains("+"))
                        {
                            iObj.transform.Find("count/Text").GetComponent<Text>().text = its[k].Split('+')[1];
                        }
                        else
                        {
                            iObj.transform.Find("count/Text").GetComponent<Text>().text = "1";
                        }
                    }
                    else
                    {
                        window.transform.Find(window.name + "_sub/button_info_" + k).GetComponent<Button>().interactable = false;
                        Destroy(window.transform.Find(window.name + "_sub/button_info_" + k + "/count").gameObject);
                    }

                }
                break;
            }
        }
        ButtonBasic b = window.transform.Find("getItemPanel_sub/button_close").GetComponent<ButtonBasic>();
        b.targetObj = gameObject;
        b.functionName = "CloseWindow";

        panelList.Add(window);
        nowPanel = window;
    }


    void MakeNewMakingPanel()
    {
        dataSet.PlaySound("getNewSkill");
        string[] magicList = dataSet.instNewMagicString.Split(',');
        GameObject nPanel = MakeInstPanel("newMakingPanel");
        nPanel.name = "newMakingPanel";

        nPanel.transform.Find(nPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
        panelList.Add(nPanel);
        nowPanel = nPanel;


        BasicButtons bb = dataSet.ui.nowPanel.GetComponent<BasicButtons>();

        GameObject listButt = Resources.Load("UI/guideListButton") as GameObject;
        float distance = 60;
        Transform nowStep = nowPanel.transform.Find("newMakingPanel_sub").transform;
        string[] listItem = dataSet.newMakingList[dataSet.makingLevel].Split(',');
        
        for (int i = 0; i < listItem.Length; i++)
        {

            GameObject lButt = Instantiate(listButt, nowStep.Find("center").transform.position, Quaternion.identity);
            lButt.transform.SetParent(nowStep);
            lButt.GetComponent<RectTransform>().anchoredPosition += new Vector2(distance * i - distance * (listItem.Length - 1) * 0.5f, 0);
            lButt.transform.localScale *= multiRatio;
            lButt.transform.Find("Image").GetComponent<Image>().sprite = (Sprite)Resources.Load("ItemSprite/" + dataSet.GetItemImageNameByID(listItem[i]), typeof(Sprite));
            lButt.GetComponent<ButtonBasic>().targetObj = gameObject;
            lButt.GetComponent<ButtonBasic>().functionName = "ShowItemInfoWindow";
            lButt.GetComponent<ButtonBasic>().stringMessage = listItem[i];

        }
        
    }

    public void ShowGuideInfoWindow(string s)
    {
        switch (s)
        {
            case "button_makingLevel":
                dataSet.ui.MakePanel("makingLevelGuidePanel");
                dataSet.ui.nowPanel.transform.Find("makingLevelGuidePanel_sub/button_close").GetComponent<ButtonBasic>().targetObj = dataSet.ui.gameObject;

                Transform stgP = nowPanel.transform.Find("makingLevelGuidePanel_sub/listPanel/Viewport/Content").transform;
                stgP.Find("infoText_1").GetComponent<Text>().text = dataSet.GetInfoText(353).Replace("#num", dataSet.makingLevel.ToString());
                float m_height = stgP.Find("infoText_1").GetComponent<Text>().preferredHeight;
                float allHeight = m_height + 1800f + 100f;
                stgP.GetComponent<RectTransform>().sizeDelta = new Vector2(550, allHeight);
                stgP.Find("sportIcon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 120f);
                stgP.Find("infoText_1").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 50f - m_height / 2f - 100f);
                stgP.Find("listPanel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 50f - m_height - 30f - 100f);
                GameObject listButt = Resources.Load("UI/guideListButton") as GameObject;
                float distance = 60;
                for (int i = 1; i < dataSet.newMakingList.Length; i++)
                {
                    string[] info = dataSet.newMakingList[i].Split(',');
                    int lastNum = -2;
                    for (int j = 0; j < info.Length; j++)
                    {
                        if (info[j].Contains("m#"))
                        {
                            lastNum = j - 1;
                            break;
                        }
                    }
                    if (lastNum == -2)
                    {
                        lastNum = info.Length - 1;
                    }
                    string[] listItem = new string[lastNum + 1];
                    for (int j = 0; j < lastNum + 1; j++)
                    {
                        listItem[j] = info[j];
                    }
                    Transform nowStep = stgP.Find("listPanel/step_" + i).transform;
                    for (int j = 0; j < listItem.Length; j++)
                    {

                        GameObject lButt = Instantiate(listButt, nowStep.Find("center").transform.position, Quaternion.identity);
                        lButt.transform.SetParent(nowStep);
                        lButt.GetComponent<RectTransform>().anchoredPosition += new Vector2(distance * j - distance * (listItem.Length - 1) * 0.5f, 0);
                        lButt.transform.localScale *= multiRatio;
                        lButt.transform.Find("Image").GetComponent<Image>().sprite = (Sprite)Resources.Load("ItemSprite/" + dataSet.GetItemImageNameByID(listItem[j]), typeof(Sprite));
                        lButt.GetComponent<ButtonBasic>().targetObj = gameObject;
                        lButt.GetComponent<ButtonBasic>().functionName = "ShowItemInfoWindow";
                        lButt.GetComponent<ButtonBasic>().stringMessage = listItem[j];
                    }

                }
                for (int i = 1; i < 8; i++)
                {
                    if (i > 1)
                    {
                        stgP.Find("listPanel/step_" + i + "/needText").GetComponent<Text>().text = dataSet.GetInfoText(355) + dataSet.GetInfoText(386).Replace("#power", dataSet.makingLevelAverage[i].ToString());
                    }
                    else
                    {
                        stgP.Find("listPanel/step_" + i + "/needText").GetComponent<Text>().text = string.Empty;
                    }
                }

                break;
            case "button_magicLevel":
                dataSet.ui.MakePanel("magicLevelGuidePanel");
                dataSet.ui.nowPanel.transform.Find("magicLevelGuidePanel_sub/button_close").GetComponent<ButtonBasic>().targetObj = dataSet.ui.gameObject;
                stgP = dataSet.ui.nowPanel.transform.Find("magicLevelGuidePanel_sub/listPanel/Viewport/Content").transform;
                stgP.Find("infoText_1").GetComponent<Text>().text = dataSet.GetInfoText(350).Replace("#num", dataSet.magicLevel.ToString());
                m_height = stgP.Find("infoText_1").GetComponent<Text>().preferredHeight;
                allHeight = m_height + 1800f + 100f;
                stgP.GetComponent<RectTransform>().sizeDelta = new Vector2(550, allHeight);
                stgP.Find("sportIcon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 120f);
                stgP.Find("infoText_1").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 50f - m_height / 2f - 100f);
                stgP.Find("listPanel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 50f - m_height - 30f - 100f);
                BasicButtons bb = dataSet.ui.nowPanel.GetComponent<BasicButtons>();

                bb = dataSet.ui.nowPanel.GetComponent<BasicButtons>();
                for (int i = 0; i < bb.buttons.Length; i++)
                {
                    bb.buttons[i].targetObj = gameObject;
                }

                for (int i = 1; i < 8; i++)
                {
                    if (i > 1)
                    {
                        stgP.Find("listPanel/step_" + i + "/needText").GetComponent<Text>().text = dataSet.GetInfoText(355) + dataSet.GetInfoText(358).Replace("#power", dataSet.magicLevelSp[i].ToString());
                    }
                    else
                    {
                        stgP.Find("listPanel/step_" + i + "/needText").GetComponent<Text>().text = string.Empty;
                    }
                }
                break;
            case "button_defenceLevel":

                dataSet.ui.MakePanel("defLevelGuidePanel");
                dataSet.ui.nowPanel.transform.Find("defLevelGuidePanel_sub/button_close").GetComponent<ButtonBasic>().targetObj = dataSet.ui.gameObject;
                stgP = dataSet.ui.nowPanel.transform.Find("defLevelGuidePanel_sub/listPanel/Viewport/Content").transform;
                stgP.Find("infoText_1").GetComponent<Text>().text = dataSet.GetInfoText(458).Replace("#num", dataSet.defenceLevel.ToString());
                m_height = stgP.Find("infoText_1").GetComponent<Text>().preferredHeight;
                allHeight = m_height + 1860f + 100f;
                stgP.GetComponent<RectTransform>().sizeDelta = new Vector2(550, allHeight);
                stgP.Find("sportIcon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 120f);
                stgP.Find("infoText_1").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 50f - m_height / 2f - 100f);
                stgP.Find("listPanel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 50f - m_height - 30f - 100f);

                for (int i = 1; i < 8; i++)
                {
                    if (i != 1)
                    {
                        stgP.Find("listPanel/step_" + i + "/needText").GetComponent<Text>().text = dataSet.GetInfoText(459).Replace("#power", dataSet.defenceLevelDef[i].ToString()).Replace("#num",i.ToString()) + "\n" + dataSet.GetInfoText(460).Replace("#power", (dataSet.defenceRate[i] * 100f).ToString()).Replace("#rPower", (dataSet.recoverRateByDefence[i] * 100f).ToString());
                    }
                    else
                    {
                        string[] texts = dataSet.GetInfoText(459).Replace("\n\n", "$").Replace("\n", "$").Split('$');
                        stgP.Find("listPanel/step_" + i + "/needText").GetComponent<Text>().text = texts[0].Replace("#num", i.ToString())+"\n\n" + dataSet.GetInfoText(460).Replace("#power", (dataSet.defenceRate[i] * 100f).ToString()).Replace("#rPower", (dataSet.recoverRateByDefence[i] * 100f).ToString());
                    }
                }
                break;
            case "button_attackLevel":
                dataSet.ui.MakePanel("attackLevelGuidePanel");
                dataSet.ui.nowPanel.transform.Find("attackLevelGuidePanel_sub/button_close").GetComponent<ButtonBasic>().targetObj = dataSet.ui.gameObject;
                stgP = dataSet.ui.nowPanel.transform.Find("attackLevelGuidePanel_sub/listPanel/Viewport/Content").transform;
                stgP.Find("infoText_1").GetComponent<Text>().text = dataSet.GetInfoText(351).Replace("#num", dataSet.attackLevel.ToString());
                m_height = stgP.Find("infoText_1").GetComponent<Text>().preferredHeight;
                allHeight = m_height + 1860f + 100f;
                stgP.GetComponent<RectTransform>().sizeDelta = new Vector2(550, allHeight);
                stgP.Find("sportIcon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 120f);
                stgP.Find("infoText_1").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 50f - m_height / 2f - 100f);
                stgP.Find("listPanel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 50f - m_height - 30f - 100f);
                bb = dataSet.ui.nowPanel.GetComponent<BasicButtons>();

                bb = dataSet.ui.nowPanel.GetComponent<BasicButtons>();
                for (int i = 0; i < bb.buttons.Length; i++)
                {
                    bb.buttons[i].targetObj = gameObject;
                }
                for (int i = 1; i < 8; i++)
                {
                    if (i > 2)
                    {
                        stgP.Find("listPanel/step_" + i + "/needText").GetComponent<Text>().text = dataSet.GetInfoText(355) + dataSet.GetInfoText(359).Replace("#power", dataSet.attackLevelHp[i].ToString()) + "\n"+dataSet.GetInfoText(264).Replace("#power",dataSet.GetAttackHP(i).ToString());
                    }
                    else
                    {
                        stgP.Find("listPanel/step_" + i + "/needText").GetComponent<Text>().text = dataSet.GetInfoText(264).Replace("#power", dataSet.GetAttackHP(i).ToString());
                    }
                }
                break;
            case "button_magicSwordLevel":
                dataSet.ui.MakePanel("magicSwordLevelGuidePanel");
                dataSet.ui.nowPanel.transform.Find("magicSwordLevelGuidePanel_sub/button_close").GetComponent<ButtonBasic>().targetObj = dataSet.ui.gameObject;
                stgP = dataSet.ui.nowPanel.transform.Find("magicSwordLevelGuidePanel_sub/listPanel/Viewport/Content").transform;
                stgP.Find("infoText_1").GetComponent<Text>().text = dataSet.GetInfoText(352).Replace("#num", dataSet.magicSwordLevel.ToString());
                m_height = stgP.Find("infoText_1").GetComponent<Text>().preferredHeight;
                allHeight = m_height + 1350f + 100f;
                stgP.GetComponent<RectTransform>().sizeDelta = new Vector2(550, allHeight);
                stgP.Find("sportIcon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 120f);
                stgP.Find("infoText_1").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 50f - m_height / 2f - 100f);
                stgP.Find("listPanel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, allHeight / 2f - 50f - m_height - 30f - 100f);
                bb = dataSet.ui.nowPanel.GetComponent<BasicButtons>();
                bb = dataSet.ui.nowPanel.GetComponent<BasicButtons>();
                for (int i = 0; i < bb.buttons.Length; i++)
                {
                    bb.buttons[i].targetObj = gameObject;
                }
                for (int i = 1; i < 5; i++)
                {
                    if (i != 5)
                    {
                        stgP.Find("listPanel/step_" + i + "/needText").GetComponent<Text>().text = dataSet.GetInfoText(355) + dataSet.GetInfoText(358).Replace("#power", dataSet.magicSwordLevelSp[i].ToString());
                    }
                    else
                    {
                        stgP.Find("listPanel/step_" + i + "/needText").GetComponent<Text>().text = dataSet.GetInfoText(355) + dataSet.GetInfoText(368).Replace("#power", dataSet.magicSwordLevelSp[i].ToString());
                    }
                }
                break;
        }
    }
    public void CloseWindow()
    {
        if (nowPanel)
        {
			nowUIanimating = true;
			if(nowPanel.transform.Find(nowPanel.name+"_sub").GetComponent<Animator>()){
				panelList.Remove (nowPanel);
				nowPanel.transform.Find(nowPanel.name+"_sub").GetComponent<Animator>().Play("panelClose");
			}else{
				panelList.Remove (nowPanel);
				Destroy (nowPanel);
			}
			Invoke ("SetOffnowUIanimating", 0.2f);
            if (panelList.Count == 0)
            {
                nowPanel = null;
            }
            else {
                nowPanel = panelList[panelList.Count - 1];
            }
		}
	}

	void SetOffnowUIanimating(){
		nowUIanimating  = false;
	}

    public void DestroyCloseWindow()
    {
        if (nowPanel)
        {
            imageEffect.Clear();
            panelList.Remove(nowPanel);
            Destroy(nowPanel);
            nowPanel = null;
        }
    }

    List<GameObject> imageEffect = new List<GameObject>();

    void AddImageEffect(string s)
    {
        bool unCreate = false;
        for (int i = 0; i < imageEffect.Count; i++)
        {
            if (imageEffect[i].name == "UIeffect_" + s)
            {
                unCreate = true;
                break;
            }
        }
        if (!unCreate)
        {
            Transform tpos = illustPanel.transform.Find("point_" + s).transform;
            GameObject insObj = Resources.Load("Effect/UIeffect_" + s) as GameObject;
            GameObject eff = Instantiate(insObj, tpos.position, tpos.rotation);
            eff.transform.SetParent(illustPanel.transform);
            eff.transform.localScale = insObj.transform.localScale;
            eff.name = "UIeffect_" + s;
            eff.GetComponent<RectTransform>().anchoredPosition = tpos.GetComponent<RectTransform>().anchoredPosition;
            imageEffect.Add(eff);
        }

    }

    void RemoveImageEffect(string s)
    {
        for (int i = 0; i < imageEffect.Count; i++)
        {
            if (imageEffect[i].name == s)
            {
                GameObject eff = imageEffect[i].gameObject;

                imageEffect.RemoveAt(i);
                Destroy(eff);
                break;
            }
        }

    }

    GameObject illustPanel;
    public void ShowImage(string imageName, string op)
    {
        dataSet.AddIllustList(imageName);
        if (illustPanel == null)
        {

            Transform insT = normalUI;
            if (GameObject.Find("blackFadePanel"))
            {
                insT = topUI;
            }
            illustPanel = MakeInstPanel("illustPanel");
			illustPanel.transform.Find ("illust").GetComponent<Image> ().sprite = (Sprite)Resources.Load ("IllustImage/"+imageName, typeof(Sprite));
            illustPanel.transform.SetParent(insT);
            Screen.orientation = ScreenOrientation.LandscapeLeft;
			#if UNITY_ANDROID
			if(Mathf.Floor(Screen.height)/Mathf.Floor(Screen.width)>=0.7f){
				illustPanel.transform.Find ("illust").transform.localScale = new Vector3 (0.63f, 0.63f, 0.63f);
				illustPanel.transform.Find ("illust2").transform.localScale = new Vector3 (0.63f, 0.63f, 0.63f);
			}
			#endif
            ilOpening = true;
        }
		else {
            if (!ilClosing2)
            {
                ilName = imageName;
                if (op.Contains("flash"))
                {
                    illustPanel.transform.Find("flash").GetComponent<Animator>().Play("flash");
                }
                else
                {
                    ilClosing2 = true;
                }
            }
		}
        string[] effects = { "fog", "pinLight_right", "pinLight_left", "blueLight_right", "blueLight_left", "moonLight", "lampDust", "redNight", "kissLight" };
		for (int i = 0; i < effects.Length; i++) {
			if (op.Contains (effects [i])) {
				if (effects [i] == "lampDust") {
					RenderSettings.fogColor = new Color (0, 0, 0, 1);
				}
				AddImageEffect (effects [i]);
			}else{
				RemoveImageEffect ("UIeffect_" + effects [i]);
			}
		}
	}

    public void ShowImage_vertical(string imageName, string op)
    {
        dataSet.AddIllustList(imageName);
        if (illustPanel == null)
        {

            Transform insT = normalUI;
            if (GameObject.Find("blackFadePanel"))
            {
                insT = topUI;
            }
            illustPanel = MakeInstPanel("illustPanel2");
            GameObject.Find("illustPanel2").gameObject.name = "illustPanel";
            illustPanel.transform.Find("area/Viewport/Content/illust").GetComponent<Image>().sprite = (Sprite)Resources.Load("IllustImage/" + imageName, typeof(Sprite));
            illustPanel.transform.SetParent(insT);
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            ilOpening = true;
            ilOpening2 = true;
        }
        else
        {
            if (!ilClosing2)
            {
                ilName = imageName;
                if (op.Contains("flash"))
                {
                    illustPanel.transform.Find("flash").GetComponent<Animator>().Play("flash");
                }
                else
                {
                    ilClosing2 = true;
                }
            }
        }
        string[] effects = { "fog", "pinLight_right", "pinLight_left", "blueLight_right", "blueLight_left", "moonLight", "lampDust", "redNight", "kissLight" };
        for (int i = 0; i < effects.Length; i++)
        {
            if (op.Contains(effects[i]))
            {
                if (effects[i] == "lampDust")
                {
                    RenderSettings.fogColor = new Color(0, 0, 0, 1);
                }
                AddImageEffect(effects[i]);
            }
            else
            {
                RemoveImageEffect("UIeffect_" + effects[i]);
            }
        }
    }

    void ChangeImage() {
			illustPanel.transform.Find ("illust").GetComponent<Image> ().sprite = (Sprite)Resources.Load ("IllustImage/" + ilName, typeof(Sprite));
			eo.DoNextEvent ();
	}
	public void CloseImage(){
		ilClosing = true;
	}
	void IllustPanelOperate(){
		if (ilOpening) {

			illustPanel.GetComponent<CanvasGroup> ().alpha += 0.04f;
            if (illustPanel.GetComponent<CanvasGroup>().alpha >= 1f)
            {
                if (!ilOpening2)
                {
                    eo.DoNextEvent();
                }
                else
                {
                    ilOpening2 = false;
                    GameObject nBt = GameObject.Find("button_seeOK").gameObject;
                    nBt.GetComponent<Button>().interactable = true;
                    nBt.GetComponent<CanvasGroup>().alpha = 1;
                }
                ilOpening = false;
            }
		} else if (ilClosing) {
			illustPanel.GetComponent<CanvasGroup> ().alpha -= 0.04f;
			if (illustPanel.GetComponent<CanvasGroup> ().alpha <= 0) {
				Destroy (illustPanel);
                eo.DoNextEvent();
                ilClosing = false;
            }
		} else if (ilClosing2) {
			illustPanel.transform.Find ("illust2").GetComponent<Image> ().sprite = (Sprite)Resources.Load ("IllustImage/" + ilName, typeof(Sprite));
			illustPanel.transform.Find ("illust2").GetComponent<CanvasGroup> ().alpha += 0.04f;
			if (illustPanel.transform.Find ("illust2").GetComponent<CanvasGroup> ().alpha >= 1) {
				illustPanel.transform.Find ("illust").GetComponent<Image> ().sprite = illustPanel.transform.Find ("illust2").GetComponent<Image> ().sprite;
				illustPanel.transform.Find ("illust2").GetComponent<CanvasGroup> ().alpha = 0;
				eo.DoNextEvent ();
                ilClosing2 = false;
            }
		}
	}

	public GameObject SetRegenSign(GameObject target, float times, string spriteName){
		GameObject iMP = Instantiate (Resources.Load ("UI/regenSign") as GameObject, canvas.transform.position, Quaternion.identity);
        itemMiniPopSprite mPS = iMP.transform.Find("Image").GetComponent<itemMiniPopSprite>();
		mPS.targetObj = target;
        mPS.ui = GetComponent<UIOperator>();
        mPS.backUI = backUI;
        mPS.playerObj = dataSet.playerObj;
        iMP.transform.Find("Image").GetComponent<CanvasGroup>().interactable = true;
        iMP.transform.Find("Image").GetComponent<CanvasGroup>().blocksRaycasts = true;
		mPS.seeOutEvent = true;
		if (spriteName.Length > 0) {
			iMP.transform.Find ("Image/monsterImage").GetComponent<Image> ().sprite = (Sprite)Resources.Load ("Enemy/sprite_"+spriteName.Split('_')[0], typeof(Sprite));
			iMP.transform.Find ("Image/box/infoText").GetComponent<Text> ().text = dataSet.GetInfoText (187).Replace("#power",Mathf.Floor(times*100).ToString());
		} else {
			iMP.transform.Find ("Image/monsterImage").GetComponent<Image> ().sprite = (Sprite)Resources.Load ("UI/mark_question", typeof(Sprite));
			iMP.transform.Find ("Image/box/infoText").GetComponent<Text> ().text = dataSet.GetInfoText (188).Replace("#power",Mathf.Floor(times*100).ToString());
		}
		iMP.transform.Find ("Image/regenGage").GetComponent<Image> ().fillAmount = times;
		iMP.transform.localScale = iMP.transform.localScale * multiRatio;
        return iMP;
    }


    public GameObject SetSignPost(GameObject target, int textNum)
    {
        GameObject iMP = Instantiate(Resources.Load("UI/postSign") as GameObject, canvas.transform.position, Quaternion.identity);
        itemMiniPopSprite mPS = iMP.transform.Find("Image").GetComponent<itemMiniPopSprite>();
        mPS.targetObj = target;
        mPS.ui = GetComponent<UIOperator>();
        mPS.backUI = backUI;
        mPS.playerObj = dataSet.playerObj;
        iMP.transform.Find("Image/box/infoText").GetComponent<Text>().text = dataSet.GetInfoText(textNum);
        
        iMP.transform.Find("Image/box").GetComponent<RectTransform>().sizeDelta = new Vector2(iMP.transform.Find("Image/box/infoText").GetComponent<Text>().preferredWidth + 40, iMP.transform.Find("Image/box/infoText").GetComponent<Text>().preferredHeight) + new Vector2(40, 80);
        iMP.transform.Find("Image/box").GetComponent<RectTransform>().anchoredPosition += new Vector2(0, iMP.transform.Find("Image/box").GetComponent<RectTransform>().sizeDelta.y / 2 + 50);
        iMP.transform.localScale = iMP.transform.localScale * multiRatio;
        return iMP;
    }

    public void ShowMiniTalk(GameObject target, int talkNum, float times)
    {
        GameObject mtBox = Instantiate(Resources.Load("UI/miniTalkBox") as GameObject, transform.position, Quaternion.identity);
        mtBox.name = "miniTalkBox";
        mtBox.transform.SetParent(backUI);
        mtBox.transform.localScale = mtBox.transform.localScale * multiRatio;
        dataSet.PlaySound("emotion_1");
        if (target.GetComponent<Obj_basic>())
        {
            target.GetComponent<Obj_basic>().CheckEmotionObj(mtBox);
        }
        MiniTalkBox mInfo = mtBox.GetComponent<MiniTalkBox>();
        mInfo.mother = backUI;
        mInfo.talkText = dataSet.GetTalkText(talkNum);
        mInfo.master = target.transform;
        mInfo.times = times;
        mInfo.mainCamera = mainCamera;

    }

    public GameObject SetMiniIcon(string makingTarget, GameObject target)
    {
        GameObject mtBox = Instantiate(Resources.Load("UI/" + makingTarget) as GameObject, transform.position, Quaternion.identity);
        mtBox.name = "miniTalkBox";
        mtBox.transform.SetParent(backUI);
        mtBox.transform.localScale = mtBox.transform.localScale * multiRatio;
        MiniIcon mInfo = mtBox.GetComponent<MiniIcon>();
        mInfo.mother = backUI;
        mInfo.master = target.transform;
        mInfo.mainCamera = mainCamera;
        return mtBox;
    }

    public void SetMapNamePanel()
    {
        GameObject mPanel = Instantiate(Resources.Load("UI/mapNamePanel") as GameObject, topUI.position, Quaternion.identity);
        mPanel.name = "mapNamePanel";
        Text t = mPanel.transform.Find("Text").GetComponent<Text>();
        t.text = dataSet.GetName(dataSet.nowSceneName);
        
        mPanel.transform.SetParent(topUI);
        mPanel.transform.localScale = mPanel.transform.localScale * multiRatio * 0.7f;
        mPanel.transform.Find("Panel").GetComponent<RectTransform>().sizeDelta = new Vector2(t.preferredWidth + 250, 300);
        Invoke("CameraOn", 0.05f);
    }

    void CameraOn()
    {
        mainCamera.enabled = true;
    }
    public void SetPlayUI(){

		GameObject mPanel = Instantiate(Resources.Load("UI/playUI") as GameObject, normalUI.position, Quaternion.identity);
        mPanel.name = "playUI";
        mPanel.transform.SetParent(normalUI);
        mPanel.transform.localScale = mPanel.transform.localScale * multiRatio;
		mPanel.GetComponent<PlayController> ().SetStart ();
        mapNameText = mPanel.transform.Find("TopRight/mapName").GetComponent<Text>();
        mapNameText.text = dataSet.GetName(dataSet.nowSceneName);
        mPanel.transform.Find("TopRight").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		playUI = mPanel.GetComponent<PlayController>();
	}

    public void ShowGetItemWindow(string itemID, int itemCount)
    {

        dataSet.PlaySound("getSound_3");
        switch (itemID) {
            case "snailFresh":
                if (dataSet.spendingBattleTime > 5)
                {
                    itemID = "snailFresh1";
                }
                else if (dataSet.spendingBattleTime > 2)
                {
                    itemID = "snailFresh2";
                }
                else
                {
                    itemID = "snailFresh3";
                }
                break;
        }
        
        GameObject window = Instantiate(Resources.Load("UI/getItemPanel") as GameObject, normalUI.position, Quaternion.identity);
        window.name = "getItemPanel";
        window.transform.SetParent(normalUI);
        window.transform.localScale = window.transform.localScale * multiRatio;
        window.transform.Find("getItemPanel_sub/countText").GetComponent<Text>().text = itemCount.ToString();
        if (itemID.Split('+') [0] == "gold")
        {
            dataSet.AddItem(itemID.Split('+') [0], itemCount);
			window.transform.Find ("getItemPanel_sub/itemSprite").GetComponent<Image> ().sprite = (Sprite)Resources.Load ("ItemSprite/itemSprite_gold", typeof(Sprite));
            window.transform.Find("getItemPanel_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = "<" + dataSet.GetInfoText(384) + ">" + "\n\n" + "+" + itemCount;
        }
        else if (itemID.Contains("m#")) {
            dataSet.AddMagic(itemID.Split('+')[0], itemCount);
            window.transform.Find("getItemPanel_sub/itemSprite").GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + itemID.Split('+')[0], typeof(Sprite));
            int magicNum = dataSet.GetMagicNum(itemID);
            window.transform.Find("getItemPanel_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = "<" + dataSet.magicNameStats[magicNum].name + ">" + "\n\n"
            + dataSet.magicNameStats[magicNum].explain;
        }
        else
        {
            dataSet.AddItem(itemID, itemCount);
			window.transform.Find ("getItemPanel_sub/itemSprite").GetComponent<Image> ().sprite = (Sprite)Resources.Load ("ItemSprite/" + dataSet.GetItemImageNameByID (itemID), typeof(Sprite));
            int itemNum = dataSet.GetItemNumByID(itemID);
            window.transform.Find("getItemPanel_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = "<" + dataSet.itemNameInfo[itemNum].name + ">" + "\n\n"
            + dataSet.GetItemExplain(itemNum);
        }
        window.transform.Find("getItemPanel_sub/button_close").GetComponent<ButtonBasic>().targetObj = eo.nowEventPoint;
        panelList.Add(window);
        nowPanel = window;
        dataSet.spendingBattleTime = 0;
    }


    public void ShowGetItemWindow_noGet(GameObject target, string fName, string values, string itemID, int itemCount)
    {
        dataSet.PlaySound("getSound_3");
        GameObject window = Instantiate(Resources.Load("UI/getItemPanel") as GameObject, normalUI.position, Quaternion.identity);
        window.name = "getItemPanel";
        window.transform.SetParent(normalUI);
        window.transform.localScale = window.transform.localScale * multiRatio;
        window.transform.Find("getItemPanel_sub/countText").GetComponent<Text>().text = itemCount.ToString();
        if (itemID.Contains("m#"))
        {
            window.transform.Find("getItemPanel_sub/itemSprite").GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + itemID.Split('+')[0], typeof(Sprite));
            int magicNum = dataSet.GetMagicNum(itemID);
            window.transform.Find("getItemPanel_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = "<" + dataSet.magicNameStats[magicNum].name + ">" + "\n\n"
            + dataSet.magicNameStats[magicNum].explain;
        }
        else
        {
            window.transform.Find("getItemPanel_sub/itemSprite").GetComponent<Image>().sprite = (Sprite)Resources.Load("ItemSprite/" + dataSet.GetItemImageNameByID(itemID), typeof(Sprite));
            int itemNum = dataSet.GetItemNumByID(itemID);
            window.transform.Find("getItemPanel_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = "<" + dataSet.itemNameInfo[itemNum].name + ">" + "\n\n"
            + dataSet.GetItemExplain(itemNum);
        }
        ButtonBasic b = window.transform.Find("getItemPanel_sub/button_close").GetComponent<ButtonBasic>();
        b.targetObj = target;
        b.functionName = fName;
        if (values.Length > 0)
        {
            b.stringMessage = values;
            b.multiValues = true;
        }

        panelList.Add(window);
        nowPanel = window;
    }

    public void ShowGetItemWindow_noGet2(GameObject target, string fName, string values, string itemID, int itemCount)
    {
        dataSet.PlaySound("getSound_3");
        GameObject window = Instantiate(Resources.Load("UI/getItemPanel3") as GameObject, normalUI.position, Quaternion.identity);
        window.name = "getItemPanel";
        window.transform.SetParent(normalUI);
        window.transform.localScale = window.transform.localScale * multiRatio;
        window.transform.Find("getItemPanel_sub/countText").GetComponent<Text>().text = itemCount.ToString();
        if (itemID.Contains("m#"))
        {
            window.transform.Find("getItemPanel_sub/itemSprite").GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + itemID.Split('+')[0], typeof(Sprite));
            int magicNum = dataSet.GetMagicNum(itemID);
            window.transform.Find("getItemPanel_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = "<" + dataSet.magicNameStats[magicNum].name + ">" + "\n\n"
            + dataSet.magicNameStats[magicNum].explain;
        }
        else
        {
            window.transform.Find("getItemPanel_sub/itemSprite").GetComponent<Image>().sprite = (Sprite)Resources.Load("ItemSprite/" + dataSet.GetItemImageNameByID(itemID), typeof(Sprite));
            int itemNum = dataSet.GetItemNumByID(itemID);
            window.transform.Find("getItemPanel_sub/Scroll View/Viewport/Content/infoText").GetComponent<Text>().text = "<" + dataSet.itemNameInfo[itemNum].name + ">" + "\n\n"
            + dataSet.GetItemExplain(itemNum);
        }
        ButtonBasic b = window.transform.Find("getItemPanel_sub/button_close").GetComponent<ButtonBasic>();
        b.targetObj = target;
        b.functionName = fName;
        if (values.Length > 0)
        {
            b.stringMessage = values;
            b.multiValues = true;
        }

        panelList.Add(window);
        nowPanel = window;
    }

    GameObject roomObjSign;

    public void RoomObjSign(Vector3 point, int ids)
    {
        dataSet.PlaySound("signPop");
        roomObjSign = Instantiate(Resources.Load("UI/roomObjSign") as GameObject, canvas.transform.position, Quaternion.identity);
        roomObjSign.transform.Find("roomObjSign/Text").GetComponent<Text>().text = dataSet.GetInfoText(ids);
        roomObjSign.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(point);
        roomObjSign.transform.SetParent(backUI);
        roomObjSign.transform.localScale = roomObjSign.transform.localScale * multiRatio;
    }

    public void RoomSign(Vector3 point, string s)
    {
        dataSet.PlaySound("signPop");
        roomObjSign = Instantiate(Resources.Load("UI/roomObjSign") as GameObject, canvas.transform.position, Quaternion.identity);
        roomObjSign.transform.Find("roomObjSign/Text").GetComponent<Text>().text = s;
        roomObjSign.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(point);
        roomObjSign.transform.SetParent(backUI);
        roomObjSign.transform.localScale = roomObjSign.transform.localScale * multiRatio;
    }

    public GameObject signObj;
    public void SetObjSign(Transform ts)
    {
        dataSet.PlaySound("infoSound_3");
        if (signObj != null)
        {
            signObj.name = "trash";
            Destroy(signObj);
        }
        signObj = Instantiate(Resources.Load("UI/signObj") as GameObject, canvas.transform.position, Quaternion.identity);
        signObj.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(ts.transform.position);
        signObj.transform.SetParent(backUI);
        signObj.transform.localScale = signObj.transform.localScale * multiRatio;
        signObj.GetComponent<MiniIcon>().master = ts;
        signObj.GetComponent<MiniIcon>().mother = backUI;
        signObj.GetComponent<MiniIcon>().mainCamera = mainCamera;
        signObj.name = "signObj";

    }

    public void SetObjSign_UI(Transform ts)
    {
        dataSet.PlaySound("infoSound_3");
        if (signObj != null)
        {
            signObj.name = "trash";
            Destroy(signObj);
        }
        signObj = Instantiate(Resources.Load("UI/signObj") as GameObject, canvas.transform.position, Quaternion.identity);

        signObj.GetComponent<RectTransform>().anchoredPosition = ts.GetComponent<RectTransform>().anchoredPosition;
        signObj.transform.SetParent(ts);
        signObj.transform.localScale = signObj.transform.localScale * multiRatio;
        signObj.GetComponent<MiniIcon>().master = ts;
        signObj.GetComponent<MiniIcon>().uiMode = true;
        signObj.name = "signObj";

    }


    public void SetObjSign_UI_free(Transform ts,string s)
    {
        dataSet.PlaySound("infoSound_3");
        if (signObj != null)
        {
            signObj.name = "trash";
            Destroy(signObj);
        }
        signObj = Instantiate(Resources.Load("UI/signObj_"+s) as GameObject, canvas.transform.position, Quaternion.identity);

        signObj.GetComponent<RectTransform>().anchoredPosition = ts.GetComponent<RectTransform>().anchoredPosition;
        signObj.transform.SetParent(ts);
        signObj.transform.localScale = signObj.transform.localScale * multiRatio;
        signObj.GetComponent<MiniIcon>().master = ts;
        signObj.GetComponent<MiniIcon>().uiMode = true;
        signObj.name = "signObj";

    }
    public void SetObjSign_UI_big(Transform ts)
    {
        dataSet.PlaySound("infoSound_3");
        if (signObj != null)
        {
            signObj.name = "trash";
            Destroy(signObj);
        }
        signObj = Instantiate(Resources.Load("UI/signObj_big") as GameObject, canvas.transform.position, Quaternion.identity);

        signObj.GetComponent<RectTransform>().anchoredPosition = ts.GetComponent<RectTransform>().anchoredPosition;
        signObj.transform.SetParent(ts);
        signObj.transform.localScale = signObj.transform.localScale * multiRatio;
        signObj.GetComponent<MiniIcon>().master = ts;
        signObj.GetComponent<MiniIcon>().uiMode = true;
        signObj.name = "signObj";
    }

    public void CallEmotion(string tName, string eName)
    {
        Camera cmr = null;
        if (dataSet.switchList[381])
        {
            cmr = GameObject.Find("stage_0/Camera").GetComponent<Camera>();
        }

        dataSet.PlaySound("pop_2");
        GameObject obj = null;
        if (tName == "playerObj")
        {
            obj = dataSet.playerObj;

        }
        else if (GameObject.Find(tName))
        {
            obj = GameObject.Find(tName).gameObject;
        }

        if (obj)
        {
            if (cmr == null)
            {
                cmr = GameObject.Find("mainCamera/camera").GetComponent<Camera>();
            }


            GameObject es = Instantiate(Resources.Load("UI/sign_emotion") as GameObject, canvas.transform.position, Quaternion.identity);
            es.name = "emotionSign";
            es.transform.Find("Image").GetComponent<EmotionSprite>().basicName = eName;
            es.transform.Find("Image").GetComponent<EmotionSprite>().backUI = backUI;
            es.transform.Find("Image").GetComponent<EmotionSprite>().ui = GetComponent<UIOperator>();
            es.transform.Find("Image").GetComponent<EmotionSprite>().targetObj = obj;
            es.transform.Find("Image").GetComponent<EmotionSprite>().myCamera = cmr;
            switch (eName)
            {
                case "Silent":
                    es.transform.Find("Image").GetComponent<EmotionSprite>().speed = 0.5f;
                    break;
            }

            Vector3 atj = new Vector3(0, 0, 0);
            if (obj == dataSet.playerObj)
            {
                atj = obj.GetComponent<Player>().head.transform.position;
                es.transform.Find("Image").GetComponent<EmotionSprite>().playerMode = true;
            }
            else if (obj.GetComponent<Obj_basic>())
            {
                atj = obj.GetComponent<Obj_basic>().talkPoint.transform.position;
            }
            else
            {
                atj = obj.transform.position;
                es.transform.Find("Image").GetComponent<EmotionSprite>().noTalkPoint = true;
            }
            if (obj.GetComponent<Obj_basic>())
            {
                obj.GetComponent<Obj_basic>().CheckEmotionObj(es);
            }


            if (cmr == null)
            {
                cmr = GameObject.Find("mainCamera/camera").GetComponent<Camera>();
            }
            es.GetComponent<RectTransform>().anchoredPosition = cmr.WorldToScreenPoint(atj);
            es.transform.SetParent(backUI);
            es.transform.localScale = es.transform.localScale * multiRatio * 0.85f;

        }


    }


    public void ItemMiniPop(GameObject tObj, string eName)
    {


        GameObject obj = tObj;
        eName = eName.Split('+')[0];
        if (obj)
        {
            if (mainCamera == null)
            {
                mainCamera = GameObject.Find("mainCamera/camera").GetComponent<Camera>();
            }
            GameObject es = Instantiate(Resources.Load("UI/itemMiniPop") as GameObject, canvas.transform.position, Quaternion.identity);
            es.name = "emotionSign";
            es.transform.Find("Image").GetComponent<itemMiniPopSprite>().backUI = backUI;
            es.transform.Find("Image").GetComponent<itemMiniPopSprite>().ui = GetComponent<UIOperator>();
            if (obj == dataSet.playerObj)
            {
                obj = dataSet.playerObj.GetComponent<Player>().head;
            }
            es.transform.Find("Image").GetComponent<itemMiniPopSprite>().targetObj = obj;
            es.transform.Find("Image").GetComponent<Animator>().Play("itemMiniPop");

            es.transform.localScale = es.transform.localScale * multiRatio;
            if (eName.Contains("m#"))
            {
                es.transform.Find("Image").GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + eName, typeof(Sprite));
            }
            else {
                es.transform.Find("Image").GetComponent<Image>().sprite = (Sprite)Resources.Load("ItemSprite/" + dataSet.GetItemImageNameByID(eName), typeof(Sprite));
            }
        }
    }
}

/*
 * Runs the home scene: it turns mouse releases into walks to room objects or dolls, and opens the
 * matching panel or question once the player arrives. Start caches scene positions and the
 * references held by SystemManager. Update raycasts on release and polls the NavMeshAgent for
 * arrival, but only after a flag that Invoke sets 0.2 s after the click. Many steps chain through
 * method names passed as strings (Invoke, SendMessage, question panels, fade panels, Player's
 * moving-end target), so those names must stay in sync with the methods here. Flags on dataSet
 * (eventOperating, nowUnderFloor, switchList) gate input and drive the tutorial steps in
 * CheckTuto.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class HomeController : MonoBehaviour{
    //基礎オブジェクト
    Camera mainCamera;
    GameObject playerObj;
    NavMeshAgent playerNav;
    UIOperator ui;
    Ray ray;
    RaycastHit hit;
    bool climbing;
    GameObject nowLadder;//今使ってるはしご

    /// <summary>
    /// Layer mask for layer 13 only. A raycast with this mask ignores colliders on every other
    /// layer, so a room object on layer 13 is hit even when something else sits in front of it.
    /// </summary>
    int bitLayer = 1 << 13;
    DataSet dataSet;
    Player player;

    Vector3 makingPoint;
    Vector3 makingPoint2;
    Vector3 doorPoint;
    Vector3 centerPoint;
    Vector3 diaryPoint;
    Vector3 sleepPoint;
    Vector3 bookPoint;
    Vector3 boxPoint;
    Vector3 underPoint;
    Vector3 underStart;
    Vector3 darkDoorPoint;
    Image soulStone;
    Image fullEffect;
    Vector3 startPoint;
    bool infoLock;
    public Image sportPercent;

    Vector3 climbStartPoint_1;//はしご上部についたら出てくるポイント
    Vector3 climbStartPoint_2;//はしご下部についたら出てくるポイント

    /// <summary>
    /// fillAmount takes 0..1, so the percent is divided by 100; for example 45 gives a fill of
    /// 0.45.
    /// </summary>
    public void PlusHistoryAndSprotTime(int num){
        dataSet.PlusHistoryTime(num);
        sportPercent.fillAmount=dataSet.GetSportTimePercent()/100f;
    }

    /// <summary>
    /// infoLock makes repeated calls do nothing for 2 seconds, until the invoked ReleaseInfoLock
    /// clears it.
    /// </summary>
    void ShowSportTimeInfo(){
        if(infoLock==false){
            dataSet.PlaySound("infoSound_3");
            GameObject nowPanel=ui.MakeInstPanel("newContentTextPanel2");
            nowPanel.transform.position=GameObject.Find("button_sportTime").transform.position;
            // Newlines are mapped to '$' and the text is split on it, so [1] takes the second line
            // of info text 500. The text must contain at least one line break, or the index
            // throws. "#num" is then replaced with the current sport percent.
            nowPanel.transform.Find("Panel/Text").GetComponent<Text>().text=(dataSet.GetInfoText(500)).Replace("\n","$").Split('$')[1].Replace("#num",dataSet.GetSportTimePercent().ToString());

            sportPercent.fillAmount=dataSet.GetSportTimePercent()/100f;

            infoLock=true;
            Invoke("ReleaseInfoLock",2f);
        }
    }

    void ReleaseInfoLock(){
        infoLock=false;
    }

    GameObject cMenuPanel;
    /// <summary>
    /// Every Find here looks up an object by its exact name. A missing object makes Find return
    /// null, and the following .transform throws. signPosition slots 0..8 filled here are the sign
    /// anchors that RoomOperate passes to RoomObjSign.
    /// </summary>
    void Start(){
        mainCamera=GameObject.Find("mainCamera/camera").GetComponent<Camera>();
        playerObj=GameObject.Find("playerObj").gameObject;
        playerNav=playerObj.GetComponent<NavMeshAgent>();

        GameObject sManager=GameObject.Find("SystemManager").gameObject;
        ui=sManager.GetComponent<UIOperator>();
        dataSet=sManager.GetComponent<DataSet>();
        player=playerObj.GetComponent<Player>();

        // Marks the player as being at home. SetFailure and ChangeScene clear this flag when
        // leaving.
        dataSet.nowHome=true;

        makingPoint=GameObject.Find("makingPoint").transform.position;
        makingPoint2=GameObject.Find("makingPoint2").transform.position;
        doorPoint=GameObject.Find("doorPoint").transform.position;
        sleepPoint=GameObject.Find("sleepPoint").transform.position;
        centerPoint=GameObject.Find("centerPoint").transform.position;
        diaryPoint=GameObject.Find("diaryPoint").transform.position;
        darkDoorPoint=GameObject.Find("darkDoorPoint").transform.position;
        bookPoint=GameObject.Find("bookPoint").transform.position;
        boxPoint=GameObject.Find("boxPoint").transform.position;
        underPoint=GameObject.Find("underPoint").transform.position;
        underStart=GameObject.Find("underStart").transform.position;
        signPosition[0]=GameObject.Find("sign_door").transform.position;
        signPosition[1]=GameObject.Find("potPoint").transform.position;
        signPosition[2]=GameObject.Find("sign_box").transform.position;
        signPosition[3]=GameObject.Find("sleepPoint").transform.position;
        signPosition[4]=GameObject.Find("magicBook").transform.position;
        signPosition[5]=GameObject.Find("underPointTop").transform.position;
        signPosition[6]=GameObject.Find("underStartPoint").transform.position;
        signPosition[7]=GameObject.Find("diary").transform.position;
        signPosition[8]=GameObject.Find("darkDoor").transform.position;
        diaryObjectPoint=GameObject.Find("diaryCameraPoint").transform.position;

        // SetHPMPBar, like the soulStone, fullEffect and text lookups, uses transform.Find on this
        // object's children, so this component must sit on the UI object that holds hpBar, mpBar,
        // soulStone, fullEffect, sportText and soulText.
        SetHPMPBar();
        soulStone=transform.Find("soulStone/fillImage").GetComponent<Image>();
        fullEffect=transform.Find("fullEffect").GetComponent<Image>();
        startPoint=GameObject.Find("startPoint").transform.position;
        climbStartPoint_1=GameObject.Find("ladderPoint_top").transform.position;
        climbStartPoint_2=GameObject.Find("ladderPoint_floor").transform.position;
        ui.sportTimesText=transform.Find("sportText").GetComponent<Text>();
        ui.sportTimesText.text=dataSet.sportTimes.ToString();
        transform.Find("soulText").GetComponent<Text>().text=dataSet.soul+"/"+dataSet.maxSoul;
        SetSoulStone();
        sportPercent.fillAmount=dataSet.GetSportTimePercent()/100f;

        // Each load of the home scene sets switch 453 whenever switch 408 is already on.
        if(dataSet.switchList[408]==true){
            dataSet.switchList[453]=true;
        }
    }

    /// <summary>
    /// num must be an integer string; int.Parse throws on anything else. The stone is redrawn at
    /// once, without the eased fill that PlusSoul uses.
    /// </summary>
    void UseSoul(string num){
        dataSet.soul=dataSet.soul-int.Parse(num);
        SetSoulStone();
    }

    /// <summary>
    /// Sets the gauge immediately from the floored soul value. The full effect shows only once soul
    /// has reached maxSoul.
    /// </summary>
    void SetSoulStone(){
        soulStone.GetComponent<SubSlider>().SetValue(Mathf.FloorToInt(dataSet.soul),dataSet.maxSoul);
        if(dataSet.soul>=dataSet.maxSoul){
            fullEffect.enabled=true;
        }else{
            fullEffect.enabled=false;
        }
    }

    /// <summary>
    /// A press only prepares the click. All selection happens on release, and only while no climb,
    /// event, talk panel or camera move is running.
    /// </summary>
    void Update(){
        //左クリック押されたら
        if(Input.GetMouseButtonDown(0)) {

            // Below the floor the player's capsule is switched off between press and release, so
            // the release raycast can pass through the player to the dolls behind it. It is
            // switched back on after the raycast branch runs.
            if(dataSet.nowUnderFloor==true){
                playerObj.GetComponent<CapsuleCollider>().enabled=false;
            }

        }else if(Input.GetMouseButtonUp(0)) {
            //開いてるパネルたたむ
            if(cMenuPanel){
                // When the character menu is open, a release only closes it and returns the camera
                // to startPoint. No raycast is made for that click.
                dataSet.eo.CameraMove(startPoint);
                Destroy(cMenuPanel);
            }else if(climbing==false&&dataSet.eo.eventOperating==false&&!ui.nowTalkPanel&&dataSet.eo.cameraMoving==false){

                ray=mainCamera.ScreenPointToRay(Input.mousePosition);
                //はしごレイヤーだけ判定とるように
                if(Physics.Raycast(ray.origin,ray.direction,out hit,1000f,bitLayer)&&ui.panelList.Count==0&&!ui.nowUIanimating){

                    if(hit.collider.tag=="roomObject"){
                        if(dataSet.ui.panelList.Count==0){
                            RoomOperate(hit.collider.gameObject);
                        }
                    }

                    //それ以外のレイヤーの処理
                }else if(Physics.Raycast(ray.origin,ray.direction,out hit,1000f)&&ui.panelList.Count==0&&!ui.nowUIanimating){

                    // Dolls show an emotion, except the one named "failure". For that one,
                    // Random.Range(27,29) with int arguments excludes the maximum, so its mini
                    // talk picks 27 or 28.
                    if(hit.collider.gameObject.tag=="doll"){
                        dataSet.silentOneTime=true;
                        if(hit.collider.gameObject.name!="failure"){
                        ui.CallEmotion(hit.collider.gameObject.name,"Silent");
                        }else{
                            ui.ShowMiniTalk(hit.collider.gameObject.GetComponent<Obj_basic>().talkPoint,Random.Range(27,29),2f);
                        }

                        GoToDoll(hit.collider.gameObject);

                    }else if(hit.collider.gameObject.tag=="talkBoxEvent"){
                        hit.collider.gameObject.SendMessage("DoTalk");
                    }

                }
                playerObj.GetComponent<CapsuleCollider>().enabled=true;
            }
            

        }

        // Arrival check. The flag is only set 0.2 s after SetDestination, through CheckDistance,
        // which gives the agent time to compute its path before the distance below 0.1 is trusted.
        if(toRoomObject==true&&player.nav.remainingDistance<0.1f){
            RoomObjectEventCheck();
        }
        if(toDollObject==true&&player.nav.remainingDistance<0.1f){
            DollObjectCheck();
        }
        // Eases the fill toward ds by 3.3*deltaTime of the remaining gap each frame. For example,
        // fill 0.5, ds 1.0 and deltaTime 0.016 add about 0.026. Within 0.02 of ds it snaps,
        // refreshes the text, plays the sound and sets the full effect.
        if(stoneFillStart==true){
            if(Mathf.Abs(soulStone.fillAmount-ds)>0.02f){
            soulStone.fillAmount+=((ds)-soulStone.fillAmount)*Time.deltaTime*3.3f;
            }else{

            if(ds>=1){
                fullEffect.enabled=true;
            }else{
            fullEffect.enabled=false;
            }

            dataSet.PlaySound("magic_4");

            transform.Find("soulText").GetComponent<Text>().text=dataSet.soul+"/"+dataSet.maxSoul;

            soulStone.fillAmount=ds;
            stoneFillStart=false;
            }
        }
    }



    /// <summary>
    /// Set by CheckDistance and cleared at the end of RoomObjectEventCheck. While it is true,
    /// Update keeps polling the remaining distance.
    /// </summary>
    bool toRoomObject;
    /// <summary>
    /// The room object last walked to. Clicking it again once the walk is done fires its event
    /// straight away.
    /// </summary>
    public string nowRoomObjectName;
    Vector3[] signPosition=new Vector3[9];
    /// <summary>
    /// 1 or 2, recording which making point the player walked to, so arrival can face the pot from
    /// the correct side.
    /// </summary>
    int potPointNum;
    public Material closeEye;
    Vector3 diaryObjectPoint;
    /// <summary>
    /// True from a room-object click until CheckDistance runs 0.2 s later. RoomOperate ignores new
    /// clicks during this window.
    /// </summary>
    bool toRoomStarting;
    public GameObject[] homeButtons;


    void MakeOptionPanel(){
        dataSet.ui.MakePanel("optionPanel");
    }

    void MakeHistoryPanel(){
        dataSet.ui.MakePanel("historyPanel");
    }

    void HideUI(){
        GetComponent<CanvasGroup>().alpha=0;
    }





    public GameObject[] dollObject;
    GameObject nowTargetDoll;
    GameObject turnCircle;

    /// <summary>
    /// Moves the camera to 1.3 units below the doll and spawns a turn circle. The circle keeps
    /// circle_0 when the doll already appears as the first '+' field of a dollList entry (for
    /// example "dollA+3" matches dollA), and keeps circle_1 otherwise.
    /// </summary>
    void GoToDoll(GameObject targetDoll){
        nowTargetDoll=targetDoll;

        dataSet.eo.CameraMove(targetDoll.transform.position+new Vector3(0,-1.3f,0),3.9f,false);
        dataSet.PlaySound("signPop");
        if(!turnCircle){
            turnCircle=Resources.Load("Effect/turnCircleObj") as GameObject;
        }
        GameObject g=Instantiate(turnCircle,targetDoll.transform.position+new Vector3(0,0.2f,0),Quaternion.identity);
        g.name="turnCircle";
        bool isCompleted=false;
            for(int i0=0;i0<dataSet.dollList.Count;i0++){
                if(dataSet.dollList[i0].Split('+')[0]==targetDoll.name){
                    isCompleted=true;
                    Destroy(g.transform.Find("circle_1").gameObject);
                    break;
                }
            }

            if(isCompleted==false){
                Destroy(g.transform.Find("circle_0").gameObject);
            }

        // Touching the same doll as last time opens its panel without walking. Otherwise the
        // player runs to the scene object named "point_<doll name>" while eventOperating blocks
        // further clicks.
        if(dataSet.nowTouchedDollName!=targetDoll.name){
            player.MoveToPoint(GameObject.Find("point_"+targetDoll.name).transform.position,"run","idle");
            dataSet.eo.eventOperating=true;
            Invoke("CheckDollDistance",0.2f);
        }else{
            DollObjectCheck();
        }

        // Updated after the comparison, so the check above always compares against the previous
        // doll. GoToTopFloor clears it, so the first doll touched after climbing up always
        // triggers a walk.
        dataSet.nowTouchedDollName=targetDoll.name;
    }

    bool toDollObject;

    void CheckDollDistance(){
            toDollObject=true;    
    }


    /// <summary>
    /// Faces the doll using yaw only (pitch and roll are zeroed), then opens dollPanel and hands it
    /// the doll's name and object. It runs CheckTuto last because the tutorial steps expect
    /// ui.nowPanel to be this panel.
    /// </summary>
    void DollObjectCheck(){
        toDollObject=false;
        playerObj.transform.LookAt(nowTargetDoll.transform.position);
        playerObj.transform.rotation=Quaternion.Euler(0,playerObj.transform.rotation.eulerAngles.y,0);
        ui.MakePanel("dollPanel");
        ui.nowPanel.SendMessage("SetDollInfo",dataSet.nowTouchedDollName);
        ui.nowPanel.GetComponent<DollInfoPanel>().targetDoll=nowTargetDoll;
        CheckTuto();
    }

    /// <summary>
    /// Clamps soul to maxSoul and starts the eased fill in Update. For example, soul 80, max 100
    /// and power 30 clamp to 100, so ds is 1 and the full effect turns on when the fill finishes.
    /// Below the maximum the effect is hidden at once.
    /// </summary>
    void PlusSoul(float power){
        dataSet.PlaySound("magic_2");
        dataSet.soul=dataSet.soul+power;
        if(dataSet.soul>dataSet.maxSoul){
            dataSet.soul=dataSet.maxSoul;
        }
        ds=dataSet.soul/dataSet.maxSoul;
        if(dataSet.soul<dataSet.maxSoul){
            fullEffect.enabled=false;
        }
        stoneFillStart=true;
    }
    /// <summary>
    /// Same as the float overload, with the amount parsed from a string; float.Parse throws on text
    /// that is not a number.
    /// </summary>
    void PlusSoul(string power){
        dataSet.PlaySound("magic_2");
        dataSet.soul=dataSet.soul+float.Parse(power);
        if(dataSet.soul>dataSet.maxSoul){
            dataSet.soul=dataSet.maxSoul;
        }
        if(dataSet.soul<dataSet.maxSoul){
            fullEffect.enabled=false;
        }
        ds=dataSet.soul/dataSet.maxSoul;
        stoneFillStart=true;
    }
    float ds;
    bool stoneFillStart;

    void RoomObjSign(Vector3 point,int num){
        ui.RoomObjSign(point,num);
    }

    /// <summary>
    /// The destination depends on switch 50 (outPoint or enterPoint). When the move ends, Player
    /// calls ChangeSceneToForest on this object by name. The window is closed and input is blocked
    /// meanwhile.
    /// </summary>
    void GoOut(){
        if(dataSet.switchList[50]==true){
            player.MoveToPoint_ab(GameObject.Find("outPoint").transform.position,"run","idle");
        }else{
            player.MoveToPoint_ab(GameObject.Find("enterPoint").transform.position,"run","idle");
        }
        player.SetMovingEndSignTarget(gameObject,"ChangeSceneToForest");
        dataSet.ui.CloseWindow();
        dataSet.eo.eventOperating=true;
    }

    /// <summary>
    /// The first time (switch 50 off) the door opens but the scene does not change: the switch is
    /// set and the failure character is spawned instead. Later calls fade to black and call
    /// ChangeScene.
    /// </summary>
    void ChangeSceneToForest(){
        GameObject.Find("door").GetComponent<Animator>().Play("openDoor");
        dataSet.PlaySound("woodDoorOpen");
        if(dataSet.switchList[50]==true){
        ui.SetFadePanel(gameObject,"ChangeScene",new Color(0,0,0,1),2,false);
        }else{
        dataSet.switchList[50]=true;
        Invoke("MakeFailure",1);
        }
    }

    /// <summary>
    /// Named "failureObj" so that SetFailure can find it 1.1 s later, after the jump animation has
    /// played.
    /// </summary>
    void MakeFailure(){
        GameObject g=Instantiate(Resources.Load("Character/failureObj") as GameObject,GameObject.Find("failurePoint").transform.position,Quaternion.Euler(0,0,0));
        g.name="failureObj";
        g.GetComponent<Animation>().Play("jump");
        dataSet.PlaySound("swing");
        g.GetComponent<Animator>().Play("GotoHead");
        Invoke("SetFailure",1.1f);
    }

    /// <summary>
    /// Parents the failure object to the player's head child so it moves with the player, then
    /// starts the tutorial event through SendMessage.
    /// </summary>
    void SetFailure(){
        GameObject g=GameObject.Find("failureObj").gameObject;
        g.GetComponent<Animation>().Play("idle");
        g.GetComponent<Animator>().enabled=false;
        g.transform.SetParent(playerObj.transform.Find("head").transform);

        GameObject.Find("23_tuto_failure").SendMessage("StartEventDirectly");

        dataSet.nowHome=false;
    }

    void MakePanel(string s){
        ui.MakePanel(s);
    }

    /// <summary>
    /// CheckTuto runs before the scene change so any pending tutorial step is taken while the home
    /// objects still exist.
    /// </summary>
    void ChangeScene(){
        dataSet.nowHome=false;
        CheckTuto();

        dataSet.ChangeScene("DampWood","warpOut_0",180);
    }


    /// <summary>
    /// If the clicked object is the current one and no walk is pending, its event fires at once. If
    /// a walk to it is still pending, nothing is done and the Update poll fires it. Any other
    /// object restarts the walk, shows its sign and schedules CheckDistance.
    /// </summary>
    void RoomOperate(GameObject target){
        if(toRoomStarting==false){
        string s=target.name;

        if(s==nowRoomObjectName){
            if(!toRoomObject){
                RoomObjectEventCheck();
            }
        }else{

        player.nav.enabled=true;
        player.nav.speed=dataSet.GetWalkSpeed();
        toRoomStarting=true;

        nowRoomObjectName=s;

        Invoke("CheckDistance",0.2f);

        switch(nowRoomObjectName){
            case "darkDoor":
                RoomObjSign(signPosition[8],393);
                player.nav.SetDestination(darkDoorPoint);
                player.Animate("run",0.1f);
                break;
            case "diary":
                RoomObjSign(signPosition[7],376);
                player.nav.SetDestination(diaryPoint);
                player.Animate("run",0.1f);
                break;
            case "centerPoint":
                player.nav.SetDestination(centerPoint);
                player.Animate("run",0.1f);
                break;
            case "door":
                CheckTuto();
                RoomObjSign(signPosition[0],91);
                player.nav.SetDestination(doorPoint);
                player.Animate("run",0.1f);
                break;
            case "pillow":
                RoomObjSign(signPosition[3],94);
                player.nav.SetDestination(sleepPoint);
                player.Animate("run",0.1f);
                break;
            case "magicPot":
            RoomObjSign(signPosition[1],92);
            // Picks whichever of the two making points is nearer to the player.
            if(Vector3.Distance(playerObj.transform.position,makingPoint)>Vector3.Distance(playerObj.transform.position,makingPoint2)){
                potPointNum=2;
                player.nav.SetDestination(makingPoint2);
            }else{
                potPointNum=1;
                player.nav.SetDestination(makingPoint);
            }
            player.Animate("run",0.1f);
            break;
            case "magicBook":
            RoomObjSign(signPosition[4],93);
            player.nav.SetDestination(bookPoint);
            player.Animate("run",0.1f);
            break;
            case "box":
            RoomObjSign(signPosition[2],95);
            player.nav.SetDestination(boxPoint);
            player.Animate("run",0.1f);
            break;
            case "underPointTop":
            playerObj.transform.rotation=Quaternion.Euler(0,0,0);
            RoomObjSign(signPosition[5],125);
            player.nav.SetDestination(underPoint);
            player.Animate("run",0.1f);
            break;
            case "underStartPoint":
            playerObj.transform.rotation=Quaternion.Euler(0,0,0);
            RoomObjSign(signPosition[6],134);
            player.nav.SetDestination(underStart);
            player.Animate("run",0.1f);
            break;
            
        }

        }

        }
    }

    /// <summary>
    /// On the first sleep after switch 256 (while 260 is off), the tutorial sign is removed and 260
    /// is set. The player is then hidden and replaced by a sleeping model, white by default or
    /// black when airuddyObjName is "airuddy_1".
    /// </summary>
    void GoSleep(){
        if(dataSet.switchList[256]==true){
            if(dataSet.switchList[260]==false){
            Destroy(ui.signObj);
            dataSet.switchList[260]=true;
            }
        }
        ui.CloseWindow();

        dataSet.eo.eventOperating=true;
        dataSet.BGMVolumeDown(1f);
        dataSet.eo.CameraMove(playerObj,3.9f,false);
        player.SendMessage("Hide");

        string pName="airuddy_sleepWhite";
        if(dataSet.airuddyObjName=="airuddy_1"){
            pName="airuddy_sleepBlack";
        }

        Instantiate(Resources.Load("Character/"+pName) as GameObject,player.transform.position,Quaternion.Euler(0,194,0));
        dataSet.PlaySound("foot");

        Invoke("SleepMessage",2.8f);
    }

    /// <summary>
    /// The more HP or MP is missing, the more its maximum grows: over 70% missing gives +3%, over
    /// 40% gives +2%, over 20% gives +1%, otherwise nothing. Both are then refilled. For example,
    /// maxHp 1000 and hp 250 (750 missing) give 1030.
    /// </summary>
    void SleepMessage(){
        // Requires the spawned sleeping model to contain a child named head_sleep.
        GameObject.Find("head_sleep").GetComponent<SkinnedMeshRenderer>().material=closeEye;
        float hp_Times=1;
        float mp_Times=1;
        if(dataSet.maxHp[0]-dataSet.hp[0]>dataSet.maxHp[0]*0.7f){
            hp_Times=1.03f;
        }else if(dataSet.maxHp[0]-dataSet.hp[0]>dataSet.maxHp[0]*0.4f){
            hp_Times=1.02f;
        }else if(dataSet.maxHp[0]-dataSet.hp[0]>dataSet.maxHp[0]*0.2f){
            hp_Times=1.01f;
        }
        if(dataSet.maxMp[0]-dataSet.mp[0]>dataSet.maxMp[0]*0.7f){
            mp_Times=1.03f;
        }else if(dataSet.maxMp[0]-dataSet.mp[0]>dataSet.maxMp[0]*0.4f){
            mp_Times=1.02f;
        }else if(dataSet.maxMp[0]-dataSet.mp[0]>dataSet.maxMp[0]*0.2f){
            mp_Times=1.01f;
        }

        // The cast to long truncates; for example, 150 * 1.01 = 151.5 becomes 151.
        dataSet.maxHp[0]=(long)(dataSet.maxHp[0]*hp_Times);
        dataSet.maxMp[0]=(long)(dataSet.maxMp[0]*mp_Times);
        dataSet.hp[0]=dataSet.maxHp[0];
        dataSet.mp[0]=dataSet.maxMp[0];

        ui.ShowMiniTalk(playerObj,0,2f);
        dataSet.PlaySound("sleep");
        SetHPMPBar();
        Invoke("SleepOk",4f);
    }

    /// <summary>
    /// nowBGM is emptied before the fade. ChangeSceneToHome then reloads the current home scene
    /// with afterSleep set.
    /// </summary>
    void SleepOk(){
        dataSet.nowBGM=string.Empty;
        ui.SetFadePanel(gameObject,"ChangeSceneToHome",1,false);//特定のパネルをフェードイン
    }

    void ChangeSceneToHome(){
        dataSet.afterSleep=true;
        dataSet.ChangeScene(dataSet.nowHomeName);
    }

    /// <summary>
    /// Runs on arrival, from the Update poll or from a repeat click, and opens the interaction for
    /// nowRoomObjectName. The player's facing is set per object. Clearing toRoomObject at the end
    /// stops the poll.
    /// </summary>
    void RoomObjectEventCheck(){
        player.Animate("idle",0.2f);
        switch(nowRoomObjectName){
            case "darkDoor":
                GameObject g=GameObject.Find("darkDoorEvent").gameObject;
                g.GetComponent<EventLoader>().blockEvent=false;
                g.SendMessage("StartEventDirectly");
                break;

            case "diary":
                playerObj.transform.rotation=Quaternion.Euler(0,180,0);
                ui.MakePanel("diaryPanel");
                dataSet.PlaySound("signPop");
                break;
            case "centerPoint":
                playerObj.transform.rotation=Quaternion.Euler(0,180,0);
                dataSet.PlaySound("signPop");
                cMenuPanel=ui.MakeInstPanel("homeCharacterMenu");
                // The warp button is removed when fewer than two warp entries exist.
                if(dataSet.warpList.Count<2){
                Destroy(cMenuPanel.transform.Find(cMenuPanel.name+"_sub/button_warp").gameObject);
                }
                CheckTuto();
                break;
            case "door":
                playerObj.transform.rotation=Quaternion.Euler(0,180,0);
                ui.MakeQuestionPanel(31,gameObject,"GoOut");
                CheckTuto();
                break;
            case "pillow":
            // The sleep question is only offered when no other panel is open.
            if(ui.nowPanel==null){
                ui.MakeQuestionPanel(34,gameObject,"GoSleep");
            }
            playerObj.transform.rotation=Quaternion.Euler(0,142,0);
            break;
            case "magicPot":
                if(potPointNum==1){
                    playerObj.transform.rotation=Quaternion.Euler(0,180,0);
                }else{
                    playerObj.transform.rotation=Quaternion.Euler(0,0,0);
                }
                ui.MakePanel("potPanel");
                break;
            case "magicBook":
                playerObj.transform.rotation=Quaternion.Euler(0,0,0);
                ui.MakePanel("magicBookPanel");
                break;
            case "box":
                ui.MakePanel("itemBoxPanel");
                playerObj.transform.rotation=Quaternion.Euler(0,90,0);
                break;
            case "underPointTop":
            ui.MakeQuestionPanel(126,gameObject,"GoToUnderFloor");
            break;
            case "underStartPoint":
            ui.MakeQuestionPanel(133,gameObject,"GoToTopFloor");
            break;
            
        }
        toRoomObject=false;
    }

    /// <summary>
    /// Places the player at the top of the ladder with the NavMeshAgent off, so Player's direct
    /// transform movement (tDir down, tSpeed 1) plays the climb. After 1 s the fade starts and
    /// calls CameraToUnderFloor by name.
    /// </summary>
    void GoToUnderFloor(){
        playerObj.transform.rotation=Quaternion.Euler(0,0,0);
        playerObj.transform.position=climbStartPoint_1;
        player.Animate("climbDown",0.05f);
        player.tDir=new Vector3(0,-1,0);
        player.tSpeed=1;
        player.transformMovingMode=true;
        player.nav.enabled=false;
        ui.CloseWindow();
        dataSet.nowUnderFloor=true;
        dataSet.eo.eventOperating=true;
        Invoke("FadeToUnderFloor",1f);
    }

    /// <summary>
    /// Mirror of GoToUnderFloor, moving up at speed 0.7. It also clears the last touched doll and
    /// the under-floor flag, and restores the player collider that Update turns off below the
    /// floor.
    /// </summary>
    void GoToTopFloor(){
        playerObj.transform.rotation=Quaternion.Euler(0,0,0);
        playerObj.transform.position=climbStartPoint_2;
        player.Animate("climbUp",0.05f);
        player.tDir=new Vector3(0,1,0);
        player.tSpeed=0.7f;
        player.transformMovingMode=true;
        player.nav.enabled=false;
        dataSet.nowTouchedDollName=string.Empty;
        dataSet.nowUnderFloor=false;
        playerObj.GetComponent<CapsuleCollider>().enabled=true;
        ui.CloseWindow();
        dataSet.eo.eventOperating=true;
        Invoke("FadeToTopFloor",1f);
    }    

    void FadeToUnderFloor(){
        dataSet.BGMVolumeDown(1f);
        ui.SetFadePanel_double(gameObject,"CameraToUnderFloor",1);
    }

    void FadeToTopFloor(){
        dataSet.BGMVolumeDown(1f);
        ui.SetFadePanel_double(gameObject,"CameraToTopFloor",1);
    }

    /// <summary>
    /// Returns the player from the climbing transform mode to normal NavMeshAgent control.
    /// </summary>
    void SetIniCharacterPose(){
        playerObj.transform.rotation=Quaternion.Euler(0,0,0);
        player.nav.enabled=true;
        player.Animate("idle",0);
        player.transformMovingMode=false;

    }

    /// <summary>
    /// The agent is switched off while the player is teleported to underStart and switched back on
    /// afterwards, so it starts from the new position. Input stays blocked for one more second.
    /// </summary>
    void CameraToUnderFloor(){
        SetIniCharacterPose();
        dataSet.SetBGM(dataSet.nowHomeName,"BGM_DollRoom");
        dataSet.PlayBGM("BGM_DollRoom");
        player.nav.enabled=false;
        playerObj.transform.position=underStart;
        dataSet.eo.CameraMove(playerObj,false);
        playerObj.transform.rotation=Quaternion.Euler(0,180,0);
        player.nav.enabled=true;
        Invoke("SetOffEventOperating",1f);
    }

    /// <summary>
    /// The house BGM is set unless switch 160 is on. Switch 205 or 240 overrides that and sets it
    /// anyway. For example, with 160 on and 205 off the current map BGM plays unchanged.
    /// </summary>
    void CameraToTopFloor(){
        SetIniCharacterPose();
        bool bgmGimmickCheck=true;
        if(dataSet.switchList[160]==true){
            bgmGimmickCheck=false;
        }
        if(dataSet.switchList[205]==true||dataSet.switchList[240]==true){
            bgmGimmickCheck=true;
        }
        if(bgmGimmickCheck){
        dataSet.SetBGM(dataSet.nowHomeName,"BGM_AiruddyHouse");
        }
        dataSet.PlayNowMapBGM();
        player.nav.enabled=false;
        playerObj.transform.position=underPoint;
        playerObj.transform.rotation=Quaternion.Euler(0,180,0);
        dataSet.eo.CameraMove(GameObject.Find("startPoint").gameObject,false);
        player.nav.enabled=true;
        Invoke("SetOffEventOperating",1f);
    }

    /// <summary>
    /// Ends the input block set by the floor changes, then lets CheckTuto take the next tutorial
    /// step.
    /// </summary>
    void SetOffEventOperating(){
        dataSet.eo.eventOperating=false;
        CheckTuto();
        dataSet.triggerStaying=false;
    }

    /// <summary>
    /// Moves from the starting state to the polling state. Only from here does Update check the
    /// remaining distance.
    /// </summary>
    void CheckDistance(){
        toRoomStarting=false;
        toRoomObject=true;
    }

    /// <summary>
    /// nowLadder comes from the hit stored by the most recent raycast, so this relies on that field
    /// still holding the ladder. While climbing is true, Update makes no raycasts.
    /// </summary>
    void StartClimb(){
        nowLadder=hit.collider.gameObject;
        playerNav.enabled=false;
        climbing=true;
    }

    void EndClimb(){
        playerNav.enabled=true;
        climbing=false;
    }




 
    public void PlayerAnimate(string s,float times){
        player.Animate(s,times);
    }













    /// <summary>
    /// Only the first entry of the hp and mp arrays is shown.
    /// </summary>
    public void SetHPMPBar(){
        transform.Find("hpBar").GetComponent<SubSlider>().SetValue(dataSet.hp[0],Mathf.Floor(dataSet.maxHp[0]));
        transform.Find("mpBar").GetComponent<SubSlider>().SetValue(dataSet.mp[0],Mathf.Floor(dataSet.maxMp[0]));
    }

    /// <summary>
    /// Undoes DollColliderOneOn: it re-enables the underStartPoint collider and every doll capsule,
    /// skipping empty slots.
    /// </summary>
    void DollColliderOnAll(){
        GameObject.Find("underStartPoint").GetComponent<SphereCollider>().enabled=true;
            for(int i0=0;i0<dollObject.Length;i0++){
            if(dollObject[i0]){
                dollObject[i0].GetComponent<CapsuleCollider>().enabled=true;
            }
            }
    }
    //exc以外は非アクティブ
    public void DollColliderOneOn(string exc){
        // The ladder-up point is also disabled, so it cannot be clicked while a single doll is
        // selectable.
        GameObject.Find("underStartPoint").GetComponent<SphereCollider>().enabled=false;
        for(int i0=0;i0<dollObject.Length;i0++){
            if(dollObject[i0]&&dollObject[i0].name!=exc){
                dollObject[i0].GetComponent<CapsuleCollider>().enabled=false;
            }
        }
    }


    /// <summary>
    /// For each of the nine named home objects that exist, the one named exc gets its collider
    /// enabled and all others are disabled. A SphereCollider is used if present, otherwise the
    /// CapsuleCollider. Every home button is also made non-interactable.
    /// </summary>
    public void UnabledObject(string exc){
        string[] objListHome={"magicPot","magicBook","pillow","underPointTop","door","box","playerObj","centerPoint","diary"};
        for(int i0=0;i0<objListHome.Length;i0++){
            GameObject g=null;
            if(GameObject.Find(objListHome[i0])){
            g=GameObject.Find(objListHome[i0]).gameObject;
            }
            if(g){
                if(objListHome[i0]!=exc){
                    if(g.GetComponent<SphereCollider>()){
                    g.GetComponent<SphereCollider>().enabled=false;
                    }else{
                    g.GetComponent<CapsuleCollider>().enabled=false;
                    }
                }else{
                    if(g.GetComponent<SphereCollider>()){
                    g.GetComponent<SphereCollider>().enabled=true;
                    }else{
                    g.GetComponent<CapsuleCollider>().enabled=true;
                    }
                }
            }
        }

        for(int i0=0;i0<homeButtons.Length;i0++){
            homeButtons[i0].GetComponent<Button>().interactable=false;
        }
    }
    /// <summary>
    /// Inverse of UnabledObject: exc is disabled, the others are enabled and the home buttons
    /// become interactable again.
    /// </summary>
    public void EnabledObject(string exc){
        
        string[] objListHome={"magicPot","magicBook","pillow","underPointTop","door","box","playerObj","centerPoint","diary"};
        for(int i0=0;i0<objListHome.Length;i0++){
            GameObject g=null;
            if(GameObject.Find(objListHome[i0])){
            g=GameObject.Find(objListHome[i0]).gameObject;
            }
            if(g){
                if(objListHome[i0]!=exc){
                    if(g.GetComponent<SphereCollider>()){
                    g.GetComponent<SphereCollider>().enabled=true;
                    }else{
                    g.GetComponent<CapsuleCollider>().enabled=true;
                    }
                }else{
                    if(g.GetComponent<SphereCollider>()){
                    g.GetComponent<SphereCollider>().enabled=false;
                    }else{
                    g.GetComponent<CapsuleCollider>().enabled=false;
                    }
                }
            }
        }

        for(int i0=0;i0<homeButtons.Length;i0++){
            homeButtons[i0].GetComponent<Button>().interactable=true;
        }
        
    }
    /// <summary>
    /// A tutorial state machine over switchList. Each call runs only the first branch whose
    /// condition holds. Most branches set the switch that makes the next branch apply, but the
    /// 11/12, 21/23 and 41/42 branches set nothing and repeat on every call until other code sets
    /// the later switch.
    /// </summary>
    public void CheckTuto(){
        //UI非表示
        if(dataSet.switchList[1]==false){
            UnabledObject("door");
            GetComponent<CanvasGroup>().alpha=0;
            GetComponent<CanvasGroup>().interactable=false;
        //扉をタップして外へ
        }else if(dataSet.switchList[1]==true&&dataSet.switchList[2]==false){
            if(GameObject.Find("signObj")){
            GameObject g=GameObject.Find("signObj").gameObject;
            // Renamed before Destroy because Destroy takes effect at the end of the frame, and
            // Find("signObj") later in the same frame would otherwise still return it.
            g.name="trash";
            Destroy(g);
            }
            dataSet.switchList[2]=true;
        //扉に逃げられた。
        }else if(dataSet.switchList[2]==true&&dataSet.switchList[3]==false){
            if(GameObject.Find("button_close")){//たたれてたらスルー
            GameObject.Find("button_close").GetComponent<Button>().interactable=false;
            ui.SetObjSign_UI(GameObject.Find("button_ok").transform);
            dataSet.switchList[3]=true;
            }

        //解説おわったよ
        }else if(dataSet.switchList[4]==false){
            dataSet.switchList[4]=true;
        //地下フロアの入口出現
        }else if(dataSet.switchList[11]==true&&dataSet.switchList[12]==false){
            UnabledObject("underPointTop");
        //地下フロア到着時
        }else if(dataSet.switchList[13]==true&&dataSet.switchList[14]==false){
            DollColliderOnAll();
            // Assumes ui.nowPanel is the doll panel; DollObjectCheck makes that panel just before
            // calling CheckTuto.
            ui.nowPanel.transform.Find("dollPanel_sub/button_close").GetComponent<Button>().interactable=false;
            ui.nowPanel.transform.Find("dollPanel_sub/infoTextPanel/button_make").GetComponent<Button>().interactable=false;
            dataSet.switchList[14]=true;
            GameObject.Find("tuto_dollPanel").SendMessage("StartEventDirectly");
        //dollPanel,interacttable開放
        }else if(dataSet.switchList[14]==true&&dataSet.switchList[252]==false){
            ui.nowPanel.transform.Find("dollPanel_sub/infoTextPanel/button_make").GetComponent<Button>().interactable=true;
            dataSet.switchList[252]=true;
        //魔法の鍋が出現
        }else if(dataSet.switchList[21]==true&&dataSet.switchList[23]==false){
            UnabledObject("magicPot");
        //掲示板に行った
        }else if(dataSet.switchList[41]==true&&dataSet.switchList[42]==false){
            UnabledObject("centerPoint");
        //掲示板終わった
        }else if(dataSet.switchList[42]==true&&dataSet.switchList[43]==false){
            // Assumes the character menu is open; the centerPoint event creates it just before
            // calling CheckTuto.
            ui.SetObjSign_UI(GameObject.Find("homeCharacterMenu/homeCharacterMenu_sub/button_schedule").transform);
            GameObject.Find("homeCharacterMenu/homeCharacterMenu_sub/button_stat").GetComponent<Button>().interactable=false;
            dataSet.switchList[43]=true;
        //食備終了で外出先の用意
        }else if(dataSet.switchList[51]==true&&dataSet.switchList[17]==true&&dataSet.switchList[47]==false){
            // Needs both switch 51 and switch 17. It hides and locks the UI and leaves only the
            // door clickable.
            ui.ShowInfoText(182,0f);
            UnabledObject("door");
            GetComponent<CanvasGroup>().alpha=0;
            GetComponent<CanvasGroup>().interactable=false;
            ui.SetObjSign(GameObject.Find("sign_door").transform);
            dataSet.switchList[47]=true;


        }else if(dataSet.switchList[47]==true&&dataSet.switchList[48]==false){
            // Advances only while a panel is open; otherwise the step stays pending for a later
            // call.
            if(ui.nowPanel){
                GameObject.Find("button_close").GetComponent<Button>().interactable=false;
                ui.SetObjSign_UI(GameObject.Find("button_ok").transform);
                dataSet.switchList[48]=true;
            }
        }
    }
}

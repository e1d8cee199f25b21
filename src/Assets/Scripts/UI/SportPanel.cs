/*
 * Runs a five-day training screen: the player puts one of eight sports into each of five day
 * slots, the panel previews the stat gains, and a start action plays each sport in turn and then
 * applies level-ups. SetSport and PresetOn fill slots, and each fill recomputes that day's gains
 * through SetSportResult. StartTraining snapshots the stats and calls DoSport, which chains itself
 * through DoNextSport with Invoke every 5 seconds for slots 0 to 4, while SetTodayStat commits the
 * current slot's gains to DataSet at most once per sport. After the last slot, CloseSportPanel,
 * CloseBlack and DestroyPanel run one second apart, and CheckEndEvent then starts follow-up
 * events. The six stats share one index order throughout: 0 max HP, 1 max MP, 2 SP, 3 STR, 4 AGT,
 * 5 DEF.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SportPanel : MonoBehaviour {
    public bool touching;
    public DataSet dataSet;
    /// <summary>
    /// Index of the day slot (0 to 4) that SetSport writes into; it is set from outside this class
    /// and must be valid before SetSport runs.
    /// </summary>
    public int nowPressingSlotNum;
    /// <summary>
    /// Index of the day slot being played; it starts at 0, DoNextSport raises it up to 4, and it
    /// selects the plusStat entry that SetTodayStat applies.
    /// </summary>
    int sportStep;
    public Transform iniParent, topPanel;
    public Text statNewText_0;
    public Text statNewText_1;
    public Text statNewText_2;
    public Text statNewText_3;
    public Text statNewText_4;
    public Text statNewText_5;
    public bool operating, starting;
    public long newStat_0, newStat_1, newStat_2, newStat_3, newStat_4, newStat_5;
    GameObject playerObj;
    /// <summary>
    /// Sport number (0 to 7) per day slot. PresetOn writes -1 to mark a slot empty, and
    /// StartTraining counts only values above -1 as filled.
    /// </summary>
    public int[] slots = new int[5];
    Transform statPanelOld;
    Transform statPanelNew;
    Transform trainingPanel;

    Slider statNew_0;
    Slider statNew_1;
    Slider statNew_2;
    Slider statNew_3;
    Slider statNew_4;
    Slider statNew_5;
    public Image newStatSliderImage_0, newStatSliderImage_1, newStatSliderImage_2, newStatSliderImage_3, newStatSliderImage_4, newStatSliderImage_5;
    /// <summary>
    /// settingTodyStat makes SetTodayStat apply gains once per sport and is cleared by DoSport; end
    /// starts the panel slide-out in Update.
    /// </summary>
    bool settingTodyStat, end;
    /// <summary>
    /// speedX is the slide speed of the stat panels and speedXX its per-frame increment, which
    /// itself grows by 10% each frame.
    /// </summary>
    float speedX = 0, speedXX = 0.5f;
    public List<GameObject> slotObjList = new List<GameObject>();
    public List<Text> dayText = new List<Text>();
    public List<GameObject> putSportIcons = new List<GameObject>();
    public List<Text> statOldTexts = new List<Text>();
    public List<Slider> statOlds = new List<Slider>();
    /// <summary>
    /// Planned gain per day slot, one list per stat in the shared index order; each list is indexed
    /// by day slot, so it needs at least five entries.
    /// </summary>
    public List<long> plusStat_0 = new List<long>();
    public List<long> plusStat_1 = new List<long>();
    public List<long> plusStat_2 = new List<long>();
    public List<long> plusStat_3 = new List<long>();
    public List<long> plusStat_4 = new List<long>();
    public List<long> plusStat_5 = new List<long>();
    public List<Transform> cameraPoint = new List<Transform>();
    public List<GameObject> sportPoints = new List<GameObject>();
    /// <summary>
    /// Running stat values used as start points for the progress icons; StartTraining seeds it, and
    /// PutProgressIcon raises each entry by that sport's gain.
    /// </summary>
    public List<long> instStatList = new List<long>();
    public List<Animator> statLine = new List<Animator>();
    public List<Animator> statLine_now = new List<Animator>();
    HomeController homeEvent;
    bool faceToNormal, dollIdle;
    Animation rabbitAnim;
    bool running;
    List<Image> circleImage = new List<Image>();
    /// <summary>
    /// Waypoints for the running sport, visited in a cycle by Update.
    /// </summary>
    List<Vector3> runningPoints = new List<Vector3>();
    Player player;
    int runningStep;
    public List<Vector2> iniPositions = new List<Vector2>();
    public List<SportButton> sportButtonList = new List<SportButton>();
    GameObject fastButton;
    int sportTalkNum;
    public GameObject[] putObj = new GameObject[5];
    GameObject spoon, book, glasses;
    /// <summary>
    /// Set by sports that can lead to a level-up; DestroyPanel reads them to decide which level
    /// checks to run.
    /// </summary>
    bool checkFencing, checkMagicSword, checkMaking, checkMagicMaking, checkingDefence;
    public GameObject[] presetButtons;
    public Sprite normalButton, specialButton;
    /// <summary>
    /// Index (0 to 4) of the active preset; its five slot values sit at sportSetting[presetNum * 5]
    /// to sportSetting[presetNum * 5 + 4].
    /// </summary>
    public int presetNum;
    public bool presetOn;
    EventOperator eo;
    /// <summary>
    /// Set when sport 3 is planned; SetSportEnd then refills HP and MP to their maximum and clears
    /// it.
    /// </summary>
    bool rested;

    void Start()
    {
        // Caches scene objects by name; Find returns null if an object is missing, so each lookup
        // needs that object to exist in the loaded scene.
        var systemManager = GameObject.Find("SystemManager").gameObject;

        // Stores the anchored positions of the eight sport buttons, one per sport number.
        for (var i = 0; i < 8; i++)
        {
            iniPositions.Add(iniParent.Find("button_" + i).GetComponent<RectTransform>().anchoredPosition);
        }

        dataSet = systemManager.GetComponent<DataSet>();
        eo = systemManager.GetComponent<EventOperator>();

        for (var i = 0; i < 8; i++)
        {
            cameraPoint.Add(GameObject.Find("sportCamera_" + i).transform);
        }

        // Preview values start at the current stats; SetNewStatSlider later replaces them with
        // stat plus planned gains.
        newStat_0 = dataSet.maxHp[0];
        newStat_1 = dataSet.maxMp[0];
        newStat_2 = dataSet.sp[0];
        newStat_3 = dataSet.str[0];
        newStat_4 = dataSet.agt[0];
        newStat_5 = dataSet.def[0];

        playerObj = dataSet.playerObj;
        player = playerObj.GetComponent<Player>();

        trainingPanel = transform.Find(gameObject.name+"_sub/trainingPanel").transform;
        for (var i = 0; i < 5; i++)
        {
            circleImage.Add(transform.Find(gameObject.name + "_sub/putPanel/circle_" + i).GetComponent<Image>());
        }
        homeEvent = GameObject.Find("homeUI").GetComponent<HomeController>();
        rabbitAnim = GameObject.Find("rabbitDoll").GetComponent<Animation>();

        for (var i = 0; i < 4; i++)
        {
            runningPoints.Add(GameObject.Find("runPoint_" + i).transform.position);
        }
        // SetUI is delayed by 0.15 seconds, and it assigns the statNew sliders that
        // SetNewStatSlider uses, so no slot change may reach SetNewStatSlider before then.
        Invoke("SetUI",0.15f);

        // When no training is left today, the talk window opens as soon as the panel starts.
        if (!CheckSportTimes())
        {
            dataSet.ui.ShowTalkWindow("Airuddy", 167, "normal", 1, true);
        }
        fastButton = transform.Find("sportPanel_sub/button_fast").gameObject;
        // Builds the sprite name from the attack level: level 1 keeps "attack", while level 3
        // gives "attack3" and loads "UI/icon_attack3".
        var attackTexName = "attack";
        if (dataSet.attackLevel > 1)attackTexName += dataSet.attackLevel;
        transform.Find(gameObject.name + "_sub/sportListPanel/button_attackLevelGuide/Image").GetComponent<Image>().sprite = Resources.Load("UI/icon_" + attackTexName, typeof(Sprite)) as Sprite;

        if (dataSet.magicSwordLevel > 0)
            transform.Find(gameObject.name + "_sub/sportListPanel/button_magicSwordLevelGuide/Image").GetComponent<Image>().sprite = Resources.Load("UI/icon_magicSword_"+dataSet.magicSwordLevel, typeof(Sprite)) as Sprite;

        // The "now" sliders show the current stats as a fraction of each stat's limit, next to the
        // preview sliders that SetNewStatSlider fills.
        transform.Find(gameObject.name + "_sub/statPanel_new/stat_0_now").GetComponent<Slider>().value = dataSet.maxHp[0] / dataSet.limitHP;
        transform.Find(gameObject.name + "_sub/statPanel_new/stat_1_now").GetComponent<Slider>().value = dataSet.maxMp[0] / dataSet.limitMP;
        transform.Find(gameObject.name + "_sub/statPanel_new/stat_2_now").GetComponent<Slider>().value = dataSet.sp[0] / dataSet.limitSP;
        transform.Find(gameObject.name + "_sub/statPanel_new/stat_3_now").GetComponent<Slider>().value = dataSet.str[0] / dataSet.limitSTR;
        transform.Find(gameObject.name + "_sub/statPanel_new/stat_4_now").GetComponent<Slider>().value = dataSet.agt[0] / dataSet.limitAGT;
        transform.Find(gameObject.name + "_sub/statPanel_new/stat_5_now").GetComponent<Slider>().value = dataSet.def[0] / dataSet.limitDEF;

        // Until switch 45 is set, the old stat panel stays non-interactive.
        if (!dataSet.switchList[45])
        {
            transform.Find(gameObject.name + "_sub/statPanel_old").GetComponent<CanvasGroup>().interactable = false;
        }
    }

    /// <summary>
    /// Training is always allowed on day 0; on any other day it needs sportTimes to be nonzero.
    /// </summary>
    bool CheckSportTimes() {
        var isEnable = true;
        if (dataSet.days != 0 && dataSet.sportTimes == 0)
        {
            isEnable = false;
        }
        return isEnable;
    }

    /// <summary>
    /// Shows one stat's progress icon from startStat with plusStat added, then stores the resulting
    /// total in instStatList. A second sport on the same stat therefore starts where the first
    /// ended: STR 100 gaining 3 shows 100 to 103, and the next STR sport starts at 103.
    /// </summary>
    void PutProgressIcon(int sportNum, long startStat, long plusStat, int statTypeNum)
    {
        var progressSportIconScript = statOlds[statTypeNum].GetComponent<ProgressSportIcon>();
        progressSportIconScript.startStat = startStat;
        progressSportIconScript.plusStat = plusStat;
        progressSportIconScript.StartView();
        instStatList[statTypeNum] = startStat + plusStat;
    }

    /// <summary>
    /// During the close sequence the two stat panels slide apart with speed that grows faster every
    /// frame; once speedX passes 237800 both panels are destroyed and end is cleared.
    /// </summary>
    void Update() {
        if (end)
        {
            if (speedX < 237800)
            {
                statPanelNew.position += new Vector3(speedX, 0, 0) * Time.deltaTime;
                statPanelOld.position += new Vector3(-speedX, 0, 0) * Time.deltaTime;
                speedX += speedXX;
                speedXX *= 1.1f;
            }
            else
            {
                // This check skips the Destroy calls once the panels are gone, so later frames
                // past the threshold do nothing.
                if (statPanelNew)
                {
                    Destroy(statPanelNew.gameObject);
                    Destroy(statPanelOld.gameObject);
                    end = false;
                }
            }
        }

        // While running, each time the agent reaches its destination the next waypoint is set and
        // the index wraps to 0 after the last, so the player loops over the four run points.
        if (running && player.nav.remainingDistance == 0)
        {
            player.nav.SetDestination(runningPoints[runningStep]);
            runningStep++;
            if (runningStep == runningPoints.Count)
                runningStep = 0;
        }
    }

    /// <summary>
    /// While training plays, the current slot spins one degree per physics step and its circle
    /// fills 0.011 per step, so about 91 steps reach full.
    /// </summary>
    void FixedUpdate()
    {
        if (starting && !end)
        {
            if (slotObjList[sportStep])
            {
                slotObjList[sportStep].transform.Rotate(0, 0, -1);
                circleImage[sportStep].fillAmount += 0.011f;
            }
        }
    }

    /// <summary>
    /// Undoes what the previous sport left behind (HP/MP refill if a rest was planned, weapon,
    /// face, doll animation) and is called at the start of each sport and on close.
    /// </summary>
    void SetSportEnd()
    {
        if (rested)
        {
            dataSet.hp[0] = dataSet.maxHp[0];
            dataSet.mp[0] = dataSet.maxMp[0];
            GameObject.Find("homeUI").GetComponent<HomeController>().SetHPMPBar();
            rested = false;
        }
        player.DestroyWeapon();
        if (faceToNormal) player.ChangeFace("normal");
        if (dollIdle)
        {
            rabbitAnim.CrossFade("idle", 0.2f);
            dollIdle = false;
        }
    }

    void SportTalk()
    {
        dataSet.ui.ShowMiniTalk(playerObj.GetComponent<Player>().head, sportTalkNum, 2.2f);
    }

    /// <summary>
    /// Plays sport num for day slot dayNum: it resets the player state, moves the player to that
    /// sport's point, hides props left from earlier sports, runs the sport's camera, animation and
    /// effects, then schedules the talk and the next sport.
    /// </summary>
    void DoSport(int num, int dayNum)
    {
        // The progress text names the current sport through info text 23 + num.
        transform.Find(gameObject.name + "_sub/prTextPanel/prText").GetComponent<Text>().text = dataSet.GetInfoText(21).Replace("#name",dataSet.GetInfoText(23 + num));

        player.skipMovingCheck = false;
        slotObjList[sportStep].GetComponent<Animator>().enabled = false;
        // Clearing this lets SetTodayStat apply the gains of this new sport.
        settingTodyStat = false;
        player.nav.enabled = false;

        player.runningMode_ab = false;
        dataSet.eo.cameraFreePostion = true;

        // Only sport 2 keeps running active, so a run carried over from the previous slot
        // continues from where the player stands.
        if (num != 2)
            running = false;

        // Non-running sports teleport the player to the sport point; the running sport leaves the
        // player in place and navigates.
        if (!running)
        { 
            playerObj.transform.position = sportPoints[num].transform.position;
        }

        if (spoon)
            spoon.transform.Find("spoon").GetComponent<MeshRenderer>().enabled = false;
        if (book)
            book.transform.Find("bookObj").GetComponent<MeshRenderer>().enabled = false;
        if (glasses)
            glasses.transform.Find("glasses").GetComponent<MeshRenderer>().enabled = false;

        // Clean-up of the previous sport runs after the props are hidden and before the new sport
        // sets its own state.
        SetSportEnd();
        // The mini talk for sport num uses talk number num + 2.
        sportTalkNum = num + 2;

        // Delay before the mini talk; sports 4 and 5 set it to 0, so they get no talk.
        var sportTalkingTerm = 0.25f;
        switch (num)
        {
            case 0:
                dataSet.eo.SetCameraTargetFinal(cameraPoint[0].gameObject, false, 45, false);
                dataSet.eo.SetCameraView(45);
                checkingDefence = true;
                player.Animate("pushup", 0);
                playerObj.transform.rotation = Quaternion.Euler(0, 180, 0);
                // Sport 0 raises STR and DEF, so two progress icons are shown, each fed by that
                // day slot's planned gain.
                PutProgressIcon(num, instStatList[3], plusStat_3[dayNum], 3);
                PutProgressIcon(num, instStatList[5], plusStat_5[dayNum], 5);
                break;
            case 1:
                dataSet.eo.SetCameraTargetFinal(cameraPoint[1].gameObject, false, 30, false);
                dataSet.eo.SetCameraView(30);
                player.Animate("punch", 0);
                rabbitAnim.CrossFade("hit", 0.2f);
                dollIdle = true;
                playerObj.transform.rotation = Quaternion.Euler(0, 270, 0);
                PutProgressIcon(num, instStatList[3], plusStat_3[dayNum], 3);
                PutProgressIcon(num, instStatList[4], plusStat_4[dayNum], 4);
                break;
            case 2:
                dataSet.eo.SetCameraTargetFinal(cameraPoint[3].gameObject, false, 35, false);
                dataSet.eo.SetCameraView(16);
                running = true;
                player.nav.enabled = true;
                player.SetRunMotionMode();
                player.skipMovingCheck = true;
                // Starts navigation to the current waypoint; Update then moves on to the next one
                // each time the agent arrives.
                player.MoveToPoint_ab(runningPoints[runningStep], "run","run");
                PutProgressIcon(num, instStatList[0], plusStat_0[dayNum], 0);
                break;
            case 3:
                dataSet.eo.SetCameraTargetFinal(cameraPoint[3].gameObject, false, 13, false);
                dataSet.eo.SetCameraView(13);
                player.SetWeapon_onlyObject("wand_1");
                checkFencing = true;
                player.Animate("attack4", 0);
                playerObj.transform.rotation = Quaternion.Euler(0, 180, 0);
                PutProgressIcon(num, instStatList[0], plusStat_0[dayNum], 0);
                PutProgressIcon(num, instStatList[4], plusStat_4[dayNum], 4);
                break;
            case 4:
                sportTalkingTerm = 0;
                checkMagicMaking = true;
                dataSet.eo.SetCameraTargetFinal(cameraPoint[4].gameObject, false, 30, false);
                dataSet.eo.SetCameraView(30);
                // Props are created on the first reading session and only shown again later; the
                // book and glasses created here are reused by later sports.
                if (glasses)
                {
                    book.transform.Find("bookObj").GetComponent<MeshRenderer>().enabled = true;
                    glasses.transform.Find("glasses").GetComponent<MeshRenderer>().enabled = true;
                }
                else
                {
                    glasses = Instantiate(Resources.Load("Weapon/glasses") as GameObject, player.head.transform.position, player.head.transform.rotation);
                    glasses.transform.SetParent(player.head.transform);
                    book = Instantiate(Resources.Load("Weapon/book") as GameObject, player.hand.position, player.hand.rotation);
                    book.transform.SetParent(player.hand);
                }
                player.Animate("read", 0);
                playerObj.transform.rotation = Quaternion.Euler(0, 180, 0);
                PutProgressIcon(num, instStatList[2], plusStat_2[dayNum], 2);
                break;
            case 5:
                sportTalkingTerm = 0;
                checkMaking = true;
                player.Animate("makingAct", 0);
                checkMaking = true;
                dataSet.eo.SetCameraTargetFinal(cameraPoint[5].gameObject, false, 30, false);
                dataSet.eo.SetCameraView(30);
                // A spoon exists only once sport 5 has run before, and then book and glasses do
                // too, so all three are shown again.
                if (spoon)
                {
                    spoon.transform.Find("spoon").GetComponent<MeshRenderer>().enabled = true;
                    book.transform.Find("bookObj").GetComponent<MeshRenderer>().enabled = true;
                    glasses.transform.Find("glasses").GetComponent<MeshRenderer>().enabled = true;
                }
                else
                {
                    // On the first run any existing book and glasses are replaced, so the three
                    // props are created together.
                    if (book) Destroy(book);
                    if (glasses) Destroy(glasses);
                    spoon = Instantiate(Resources.Load("Weapon/spoon") as GameObject, player.rightHand.position, player.rightHand.rotation);
                    spoon.transform.SetParent(player.rightHand);
                    book = Instantiate(Resources.Load("Weapon/book") as GameObject, player.hand.position, player.hand.rotation);
                    book.transform.SetParent(player.hand);
                    glasses = Instantiate(Resources.Load("Weapon/glasses") as GameObject, player.head.transform.position, player.head.transform.rotation);
                    glasses.transform.SetParent(player.head.transform);
                }
 
                playerObj.transform.rotation = Quaternion.Euler(0, 180, 0);
                PutProgressIcon(num, instStatList[1], plusStat_1[dayNum], 1);
                break;
            case 6:
                dataSet.eo.SetCameraTargetFinal(cameraPoint[6].gameObject, false, 30, false);
                dataSet.eo.SetCameraView(30);
                checkMagicSword = true;
                player.Animate("magic_1", 0);
                // The spawned effect is named so it can be found by that name.
                var sportMagicSigh = Instantiate(Resources.Load("Effect/magicSportShape") as GameObject, GameObject.Find("sportPoint_magic_1").transform.position, Quaternion.identity);
                sportMagicSigh.name = "sportEffect";
                playerObj.transform.rotation = Quaternion.Euler(0, 180, 0);
                PutProgressIcon(num, instStatList[2], plusStat_2[dayNum], 2);
                break;
            case 7:
                dataSet.eo.SetCameraTargetFinal(cameraPoint[7].gameObject, false, 30, false);
                dataSet.eo.SetCameraView(30);
                player.Animate("magic_2", 0);
                var sportMagicBall = Instantiate(Resources.Load("Effect/magicSportBall") as GameObject, GameObject.Find("sportPoint_magic_2").transform.position, Quaternion.identity);
                sportMagicBall.name = "sportEffect2";
                playerObj.transform.rotation = Quaternion.Euler(0, 180, 0);
                PutProgressIcon(num, instStatList[1], plusStat_1[dayNum], 1);
                break;
        }

        // The talk is scheduled only when the delay is positive, so sports 4 and 5 skip it.
        if (sportTalkingTerm > 0)Invoke("SportTalk", sportTalkingTerm);

        // Each sport lasts 5 seconds of scaled time, so the fast button's 3x time scale shortens
        // it.
        Invoke("DoNextSport", 5f);
    }

    /// <summary>
    /// Advances to the next of the five slots, or, after slot 4, resets the time scale, removes the
    /// fast button, shows the finish text and closes after 1 second.
    /// </summary>
    void DoNextSport()
    {
        if (sportStep < 4)
        {
            sportStep++;
            DoSport(slots[sportStep], sportStep);
            // Stops the running loop again when the new slot is not the running sport.
            if (slots[sportStep] != 2)
                running = false;
        }
        else
        {
            // The time scale goes back to 1 here, because SetFast may have left it at 3.
            Time.timeScale = 1;
            Destroy(fastButton);
            running = false;
            transform.Find(gameObject.name + "_sub/prTextPanel").GetComponent<Animator>().Play("progressBarScaleAnimation");
            transform.Find(gameObject.name + "_sub/prTextPanel/prText").GetComponent<Text>().text = dataSet.GetInfoText(22);
            Invoke("CloseSportPanel", 1);
        }
    }

    /// <summary>
    /// Returns the camera and player to normal, removes the props, walks the player back to
    /// sportPoints[0], and starts the panel slide-out by setting end.
    /// </summary>
    void CloseSportPanel()
    {
        player.skipMovingCheck = false;
        dataSet.eo.HomeCameraReset();
        player.runningMode_ab = false;
        GameObject.Find("homeUI").GetComponent<HomeController>().nowRoomObjectName = "centerPoint";
        SetSportEnd();
        homeEvent.PlayerAnimate("run0", 0.2f);
        // The NavMeshAgent is re-enabled here, since sports other than running turn it off.
        playerObj.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        player.ShowRobe();
        if(spoon)Destroy(spoon);
        if (glasses) Destroy(glasses);
        if (book) Destroy(book);
        player.MoveToPoint(sportPoints[0].transform.position, "run", "run");
        end = true;
        transform.Find(gameObject.name + "_sub/putPanel").GetComponent<Animator>().Play("slotRight");
        transform.Find(gameObject.name + "_sub/prTextPanel").GetComponent<Animator>().Play("bottomLineDown");
        Invoke("CloseBlack", 1);
    }

    /// <summary>
    /// Plays the closing animation on both black bars, then destroys the panel one second later.
    /// </summary>
    void CloseBlack()
    {
        transform.Find(gameObject.name + "_sub/black_0").GetComponent<Animator>().Play("close");
        transform.Find(gameObject.name + "_sub/black_1").GetComponent<Animator>().Play("close");
        Invoke("DestroyPanel",1f);
    }

    /// <summary>
    /// Runs the level-up checks for the sports that were played, then refills HP and MP, advances
    /// five days and starts end events. Each check compares against the threshold of the next level
    /// only, so a level rises by at most one per session; levels stop at 7, and magic sword at 4.
    /// </summary>
    void DestroyPanel()
    { 
        dataSet.sporting = false;
        // Defence rises when DEF reaches the next level's threshold. From level 2 on,
        // "defence_old" in the action pattern is replaced by "defence".
        if(checkingDefence && dataSet.defenceLevel < 7)
        {
            if (dataSet.def[0] >= dataSet.defenceLevelDef[dataSet.defenceLevel + 1])
            {
                dataSet.switchList[271] = true;
                dataSet.defenceLevel++;
                if(dataSet.defenceLevel >= 2)
                    dataSet.actPattern[0] = dataSet.actPattern[0].Replace("defence_old", "defence");
            }
            checkingDefence = false;
        }
            
        if(checkFencing && dataSet.attackLevel < 7)
        {
            if (dataSet.maxHp[0] >= dataSet.attackLevelHp[dataSet.attackLevel + 1])
            {
                dataSet.switchList[114] = true;
                dataSet.attackLevel++;
            }
            checkFencing = false;
        }

        // The making level compares DataSet.GetAverage against the next threshold. A level-up adds
        // that level's comma-separated items to makingList, so "a,b" adds two entries.
        if (checkMaking && dataSet.makingLevel < 7)
        {
            if (dataSet.GetAverage() >= dataSet.makingLevelAverage[dataSet.makingLevel + 1])
            {
                dataSet.switchList[156] = true;
                dataSet.makingLevel++;
                var newMakingItems = dataSet.newMakingList[dataSet.makingLevel].Split(new char[] { ',' });
                for (var i = 0; i < newMakingItems.Length; i++)
                {
                    dataSet.makingList.Add(newMakingItems[i]);
                }
            }
            checkMaking = false;
        }

        if (checkMagicMaking && dataSet.magicLevel < 7)
        {
            // Magic level uses a strict greater-than on SP, unlike the other checks, and also adds
            // the new level's comma-separated entries to makingList.
            if (dataSet.sp[0] > dataSet.magicLevelSp[dataSet.magicLevel + 1])
            {
                dataSet.switchList[144] = true;
                dataSet.magicLevel++;
                dataSet.instNewMagicString = dataSet.newMagicList[dataSet.magicLevel];
                var newMagicItems = dataSet.newMagicList[dataSet.magicLevel].Split(new char[] { ','});
                for(var i = 0; i < newMagicItems.Length; i++)
                {
                    dataSet.makingList.Add(newMagicItems[i]);
                }
            }
        }

        if (checkMagicSword && dataSet.magicSwordLevel < 4)
        {
            if (dataSet.sp[0] >= dataSet.magicSwordLevelSp[dataSet.magicSwordLevel + 1])
            {
                dataSet.switchList[143] = true;
                dataSet.magicSwordLevel++;
                // Reaching magic sword level 1 inserts "magicSword" after every "attack" in the
                // action pattern.
                if (dataSet.magicSwordLevel == 1)
                {
                    dataSet.actPattern[0] = dataSet.actPattern[0].Replace("attack", "attack,magicSword");
                }
            }
            checkMagicSword = false;
        }


        dataSet.playerObj.transform.rotation = Quaternion.Euler(0, 180, 0);
        dataSet.hp[0] = dataSet.maxHp[0];
        dataSet.mp[0] = dataSet.maxMp[0];
        dataSet.homeController.SetHPMPBar();
        // The session always counts as five days, one per slot.
        dataSet.AddDays(5);
        dataSet.ui.DestroyCloseWindow();

        CheckEndEvent();
    }

    /// <summary>
    /// Always starts event_0, then at most one follow-up, chosen by switch flags in order: event_77
    /// once, setting switch 124, or event_89.
    /// </summary>
    void CheckEndEvent()
    {
        eo.MakeAndStartEvent("event_0");

        if (dataSet.switchList[110] && !dataSet.switchList[111] && dataSet.switchList[393])
        {
            dataSet.switchList[111] = true;
            eo.MakeAndStartEvent("event_77");
        }
        else if (dataSet.switchList[123] && !dataSet.switchList[124])
        {
            dataSet.switchList[124] = true;
        }
        else if (dataSet.switchList[124] && !dataSet.switchList[125])
        {
            eo.MakeAndStartEvent("event_89");
        }
    }

    void ShowGuide(string s) {
        dataSet.ui.ShowGuideInfoWindow(s);
    }

    /// <summary>
    /// Returns the index of the slot nearest to obj in world space. On equal distances the lower
    /// index wins, and slotObjList must not be empty.
    /// </summary>
    public int SelectedSlot(GameObject obj)
    {
        var startDistance = Vector3.Distance(obj.transform.position, slotObjList[0].transform.position);
        var selectedNum = 0;
        for (var i = 1; i < slotObjList.Count; i++)
        {
            var newDistance = Vector3.Distance(obj.transform.position, slotObjList[i].transform.position);
            if (startDistance > newDistance)
            {
                startDistance = newDistance;
                selectedNum = i;
            }    
        }
        return selectedNum;
    }

    /// <summary>
    /// Toggles preset s (a digit string 0 to 4). Turning a preset on highlights its button, empties
    /// all five slots, removes placed icons and refills from sportSetting. Pressing the active
    /// preset only turns it off and keeps the slots. Pressing another preset turns the flag off and
    /// calls this again to load it.
    /// </summary>
    void PresetOn(string s)
    {
        // The preset tutorial window is shown only the first time, guarded by switch 344.
        if (!dataSet.switchList[344])
        {
            dataSet.ui.MakePanel("tutoWindow_sportPreset");
            dataSet.switchList[344] = true;
        }

        if (!presetOn) //on!
        {
            var num = int.Parse(s);
            for (var i = 0; i < 5; i++)
            {
                if (i != num)
                    presetButtons[i].GetComponent<Image>().sprite = normalButton;
                else
                {
                    presetButtons[i].GetComponent<Image>().sprite = specialButton;
                    dataSet.ui.ShowInfoText(561, "#num", (i+1).ToString(), 0f);
                    presetNum = i;
                }
            }
            for (var j = 0; j < 5; j++)
            {
                ClearDaySlot(j);
                slots[j] = -1;
                if (putObj[j])
                    Destroy(putObj[j].gameObject);
            }
            // Preset 2 reads sportSetting[10] to [14]; a value of -1 leaves that slot empty, and
            // any other value has its sport button place itself in slot k.
            for(var k = 0; k < 5; k++)
            {
                if(dataSet.sportSetting[presetNum * 5 + k] > -1 && sportButtonList[dataSet.sportSetting[presetNum * 5 + k]])
                    sportButtonList[dataSet.sportSetting[presetNum * 5 + k]].SetIt(k, slotObjList[k]);
            }
            presetOn = true;
        }
        else if (presetNum == int.Parse(s)) //off!
        {
            for (var i = 0; i < 5; i++)
            {
                presetButtons[i].GetComponent<Image>().sprite = normalButton;
            }
            dataSet.ui.ShowInfoText(562, 0f);
            presetOn = false;
        }
        else
        {
            presetOn = false; PresetOn(s);
        }
    }
    
    /// <summary>
    /// Puts sportNum into the slot being pressed. The slot's old gains are cleared first, so
    /// SetSportResult's totals count only the other slots.
    /// </summary>
    public void SetSport(int sportNum)
    {
        if (!dataSet.switchList[58])
        {
            // Before switch 58, choosing sport 3 removes the tutorial sign.
            if (sportNum == 3 && dataSet.ui.signObj)Destroy(dataSet.ui.signObj);
        }
        ClearDaySlot(nowPressingSlotNum);
        slots[nowPressingSlotNum] = sportNum;
        slotObjList[nowPressingSlotNum].GetComponent<Animator>().Play("slotParking");
        dayText[nowPressingSlotNum].color = new Color(1, 1, 1, 1);
        SetSportResult(sportNum, nowPressingSlotNum);
    }

    void CloseWindow()
    {
        if (!operating)
            dataSet.ui.CloseWindow();
    }

    /// <summary>
    /// Starts the five-day session if today allows it, all five slots are filled and the sport
    /// tutorial is done; otherwise it shows info window 35 for empty slots or 206 when no training
    /// is left.
    /// </summary>
    void StartTraining() {
        player.HideRobe();
        dataSet.sporting = true;
        if (CheckSportTimes())
        {
            // Before switch 58, CheckTuto decides whether training may start, and it calls back
            // here once a slot holds sport 3.
            if (!dataSet.switchList[58])
                CheckTuto();
            else
            {
                var checkSlotEmpty = 0;
                for (var i = 0; i < slots.Length; i++)
                {
                    if (slots[i] > -1)
                        checkSlotEmpty++;
                }

                if (checkSlotEmpty < 5)
                    dataSet.ui.ShowInfoWindow(35);
                else
                {
                    transform.Find(gameObject.name + "_sub/statPanel_old").GetComponent<CanvasGroup>().interactable = false;

                    transform.Find(gameObject.name + "_sub/sportListPanel").GetComponent<Animator>().Play("sportListButtonAllVanish");
                    transform.Find(gameObject.name + "_sub/black_0").GetComponent<Animator>().Play("open");
                    transform.Find(gameObject.name + "_sub/black_1").GetComponent<Animator>().Play("open");
                    transform.Find(gameObject.name + "_sub/putPanel").GetComponent<Animator>().Play("sportSlotUp");
                    transform.Find(gameObject.name + "_sub/blackAlphaPanel").GetComponent<Animator>().Play("blackAlpha_0");
                    transform.Find(gameObject.name + "_sub/sportListPanel/button_start").GetComponent<Button>().interactable = false;
                    Destroy(transform.Find(gameObject.name + "_sub/button_close").gameObject);
                    starting = true;
                    transform.Find(gameObject.name + "_sub/prTextPanel").GetComponent<Animator>().Play("progressBarScaleAnimationWakeUp");

                    // Snapshots the current stats so the progress icons start from them;
                    // PutProgressIcon then adds each sport's gain in turn.
                    instStatList[0] = dataSet.maxHp[0];
                    instStatList[1] = dataSet.maxMp[0];
                    instStatList[2] = dataSet.sp[0];
                    instStatList[3] = dataSet.str[0];
                    instStatList[4] = dataSet.agt[0];
                    instStatList[5] = dataSet.def[0];

                    DoSport(slots[sportStep], 0);
                    fastButton.GetComponent<CanvasGroup>().alpha = 1;
                    fastButton.GetComponent<CanvasGroup>().interactable = true;

                    // One training is used up only once the session has actually started.
                    dataSet.sportTimes--;
                    dataSet.ui.sportTimesText.text = dataSet.sportTimes.ToString();
                }
            }
        }
        else 
            dataSet.ui.ShowInfoWindow(206);
    }

    /// <summary>
    /// Zeroes every stat gain planned for this day slot and refreshes the preview.
    /// </summary>
    public void ClearDaySlot(int dayNum)
    {
        plusStat_0[dayNum] = 0;
        plusStat_1[dayNum] = 0;
        plusStat_2[dayNum] = 0;
        plusStat_3[dayNum] = 0;
        plusStat_4[dayNum] = 0;
        plusStat_5[dayNum] = 0;
        SetNewStatSlider();
    }

    /// <summary>
    /// The gain is the stat times percent, cut to a long and then held between min and 50. With
    /// 0.03 and min 2: stat 1000 gives 30, stat 3000 gives 90 and is capped to 50, and stat 20
    /// gives 0 and is raised to 2.
    /// </summary>
    long GetResult(long targetStat, float percent, int min)
    {
        var result = (long)(Mathf.Floor(targetStat) * percent);
        if (result < min) result = min;
        else if (result > 50) result = 50;
        return result;
    }

    /// <summary>
    /// Adds the current slot's planned gains to DataSet, shows a message for each stat that grows,
    /// and pops its line. The flag stops a second call during the same sport.
    /// </summary>
    public void SetTodayStat()
    {
        if (!settingTodyStat)
        {
            dataSet.PlaySound("infoSound_7");
            if (plusStat_0[sportStep] > 0)
            {
                dataSet.maxHp[0] += plusStat_0[sportStep];
                // Adding a gain can overflow past the long range into a negative value; the stat
                // is then set to int.MaxValue.
                if (dataSet.maxHp[0] < 0)
                    dataSet.maxHp[0] = int.MaxValue;
                dataSet.ui.ShowInfoText_step2(63, "#power", plusStat_0[sportStep].ToString(), 1.8f);
                statLine[0].Play("squareLinePop");
            }

            if (plusStat_1[sportStep] > 0)
            {
                dataSet.maxMp[0] += plusStat_1[sportStep];
                if (dataSet.maxMp[0] < 0)
                    dataSet.maxMp[0] = int.MaxValue;
                dataSet.ui.ShowInfoText_step2(65, "#power", plusStat_1[sportStep].ToString(), 1.8f);
                statLine[1].Play("squareLinePop");
            }

            if (plusStat_2[sportStep] > 0)
            {
                dataSet.sp[0] += plusStat_2[sportStep];
                if (dataSet.sp[0] < 0)
                    dataSet.sp[0] = int.MaxValue;
                dataSet.ui.ShowInfoText_step2(64, "#power", plusStat_2[sportStep].ToString(), 1.8f);
                statLine[2].Play("squareLinePop");
            }

            if (plusStat_3[sportStep] > 0)
            {
                dataSet.str[0] += plusStat_3[sportStep];
                if (dataSet.str[0] < 0)
                    dataSet.str[0] = int.MaxValue;
                dataSet.ui.ShowInfoText_step2(66, "#power", plusStat_3[sportStep].ToString(), 1.8f);
                statLine[3].Play("squareLinePop");
            }

            if (plusStat_4[sportStep] > 0)
            {
                dataSet.agt[0] += plusStat_4[sportStep];
                if (dataSet.agt[0] < 0)
                    dataSet.agt[0] = int.MaxValue;
                dataSet.ui.ShowInfoText_step2(68, "#power", plusStat_4[sportStep].ToString(), 1.8f);
                statLine[4].Play("squareLinePop");
            }

            if (plusStat_5[sportStep] > 0)
            {
                dataSet.def[0] += plusStat_5[sportStep];
                if (dataSet.def[0] < 0)
                    dataSet.def[0] = int.MaxValue;
                dataSet.ui.ShowInfoText_step2(67, "#power", plusStat_5[sportStep].ToString(), 1.8f);
                statLine[5].Play("squareLinePop");
            }

            SetOldStatSlider();
            settingTodyStat = true;
        }
    }

    /// <summary>
    /// Computes each stat gain that sport sportNum brings to day slot dayNum. Each gain is based on
    /// the current stat plus the gains already planned in every slot. Planning sport 2 twice on HP
    /// 100 therefore gives 3, then 3 again on a base of 103.
    /// </summary>
    public void SetSportResult(int sportNum,int dayNum)
    {
        switch (sportNum)
        {
            case 0:
                plusStat_3[dayNum] = GetResult(dataSet.str[0] + IntListSum(plusStat_3), 0.03f, 2);
                plusStat_5[dayNum] = GetResult(dataSet.def[0] + IntListSum(plusStat_5), 0.01f, 1);
                statLine[3].Play("squareLinePop");
                statLine[5].Play("squareLinePop");
                break;
            case 1:
                plusStat_3[dayNum] = GetResult(dataSet.str[0] + IntListSum(plusStat_3), 0.02f, 1);
                plusStat_4[dayNum] = GetResult(dataSet.agt[0] + IntListSum(plusStat_4), 0.01f, 1);
                statLine[3].Play("squareLinePop");
                statLine[4].Play("squareLinePop");
                break;
            case 2:
                plusStat_0[dayNum] = GetResult(dataSet.maxHp[0] + IntListSum(plusStat_0), 0.03f, 3);
                statLine[0].Play("squareLinePop");
                break;
            case 3:
                plusStat_0[dayNum] = GetResult(dataSet.maxHp[0] + IntListSum(plusStat_0), 0.01f, 1);
                plusStat_4[dayNum] = GetResult(dataSet.agt[0] + IntListSum(plusStat_4), 0.02f, 1);
                statLine[0].Play("squareLinePop");
                statLine[4].Play("squareLinePop");
                // Planning sport 3 marks a rest, so SetSportEnd refills HP and MP.
                rested = true;
                break;
            case 4:
                plusStat_2[dayNum] = GetResult(dataSet.sp[0] + IntListSum(plusStat_2), 0.01f, 1);
                plusStat_1[dayNum] = GetResult(dataSet.maxMp[0] + IntListSum(plusStat_1), 0.02f, 2);
                statLine[2].Play("squareLinePop");
                break;
            case 5:
                plusStat_1[dayNum] = GetResult(dataSet.maxMp[0] + IntListSum(plusStat_1), 0.03f, 3);
                statLine[1].Play("squareLinePop");
                break;
            case 6:
                plusStat_2[dayNum] = GetResult(dataSet.sp[0] + IntListSum(plusStat_2), 0.02f, 2);
                plusStat_1[dayNum] = GetResult(dataSet.maxMp[0] + IntListSum(plusStat_1), 0.01f, 1);
                statLine[2].Play("squareLinePop");
                break;
            case 7:
                plusStat_0[dayNum] = GetResult(dataSet.maxHp[0] + IntListSum(plusStat_0), 0.01f, 1);
                plusStat_2[dayNum] = GetResult(dataSet.sp[0] + IntListSum(plusStat_2), 0.01f, 1);
                plusStat_1[dayNum] = GetResult(dataSet.maxMp[0] + IntListSum(plusStat_1), 0.01f, 1);
                statLine[1].Play("squareLinePop");
                break;
        }
        SetNewStatSlider();
    }

    /// <summary>
    /// Preview stat = DataSet stat + all planned gains; each slider shows the preview as a fraction
    /// of the stat limit. Text shows "total(+gain)" when a gain exists, for example HP 120 with 30
    /// planned gives "150(+30)", and otherwise only the total.
    /// </summary>
    void SetNewStatSlider()
    {
        var plus_0 = IntListSum(plusStat_0);
        var plus_1 = IntListSum(plusStat_1);
        var plus_2 = IntListSum(plusStat_2);
        var plus_3 = IntListSum(plusStat_3);
        var plus_4 = IntListSum(plusStat_4);
        var plus_5 = IntListSum(plusStat_5);

        newStat_0 = dataSet.maxHp[0] + plus_0;
        newStat_1 = dataSet.maxMp[0] + plus_1;
        newStat_2 = dataSet.sp[0] + plus_2;
        newStat_3 = dataSet.str[0] + plus_3;
        newStat_4 = dataSet.agt[0] + plus_4;
        newStat_5 = dataSet.def[0] + plus_5;

        statNew_0.value = Mathf.Floor(newStat_0) / dataSet.limitHP;
        statNew_1.value = Mathf.Floor(newStat_1) / dataSet.limitMP;
        statNew_2.value = Mathf.Floor(newStat_2) / dataSet.limitSP;
        statNew_3.value = Mathf.Floor(newStat_3) / dataSet.limitSTR;
        statNew_4.value = Mathf.Floor(newStat_4) / dataSet.limitAGT;
        statNew_5.value = Mathf.Floor(newStat_5) / dataSet.limitDEF;

        if (plus_0 > 0) statNewText_0.text = (dataSet.maxHp[0] + plus_0) + "(+" + plus_0 + ")";
        else statNewText_0.text = newStat_0.ToString();
        if (plus_1 > 0) statNewText_1.text = (dataSet.maxMp[0] + plus_1) + "(+" + plus_1 + ")";
        else statNewText_1.text = newStat_1.ToString();
        if (plus_2 > 0) statNewText_2.text = (dataSet.sp[0] + plus_2) + "(+" + plus_2 + ")";
        else statNewText_2.text = newStat_2.ToString();
        if (plus_3 > 0) statNewText_3.text = (dataSet.str[0] + plus_3) + "(+" + plus_3 + ")";
        else statNewText_3.text = newStat_3.ToString();
        if (plus_4 > 0) statNewText_4.text = (dataSet.agt[0] + plus_4) + "(+" + plus_4 + ")";
        else statNewText_4.text = newStat_4.ToString();
        if (plus_5 > 0) statNewText_5.text = (dataSet.def[0] + plus_5) + "(+" + plus_5 + ")";
        else statNewText_5.text = newStat_5.ToString();
    }

    /// <summary>
    /// Sums every planned gain in the list, starting from 0, so an empty list gives 0.
    /// </summary>
    long IntListSum(List<long> targetList)
    {
        long result = 0;
        for (var i = 0; i < targetList.Count; i++)
        {
            result += targetList[i];
        }
        return result;
    }

    /// <summary>
    /// Delayed setup from Start: it writes the day labels dimmed to half alpha, caches the stat
    /// panels and preview sliders, draws the preview, and then runs the tutorial check.
    /// </summary>
    void SetUI()
    {
        for (var i = 0; i < dayText.Count; i++)
        {
            dayText[i].text = dataSet.GetInfoText(9).Replace("#num", (i + 1).ToString());
            dayText[i].color = new Color(1, 1, 1, 0.5f);
        }

        statPanelOld = transform.Find("sportPanel_sub/statPanel_old").transform;
        statPanelNew = transform.Find("sportPanel_sub/statPanel_new").transform;

        statNew_0 = statPanelNew.Find("stat_0").GetComponent<Slider>();
        statNew_1 = statPanelNew.Find("stat_1").GetComponent<Slider>();
        statNew_2 = statPanelNew.Find("stat_2").GetComponent<Slider>();
        statNew_3 = statPanelNew.Find("stat_3").GetComponent<Slider>();
        statNew_4 = statPanelNew.Find("stat_4").GetComponent<Slider>();
        statNew_5 = statPanelNew.Find("stat_5").GetComponent<Slider>();

        SetNewStatSlider();

        // These texts are set again to the base stats without the "(+gain)" part that
        // SetNewStatSlider may have written.
        statNewText_0.text = dataSet.maxHp[0].ToString();
        statNewText_1.text = dataSet.maxMp[0].ToString();
        statNewText_2.text = dataSet.sp[0].ToString();
        statNewText_3.text = dataSet.str[0].ToString();
        statNewText_4.text = dataSet.agt[0].ToString();
        statNewText_5.text = dataSet.def[0].ToString();

        // sportPoints must already hold eight entries, since they are assigned by index. Sports 0,
        // 2 and 3 share one point, and so do sports 6 and 7.
        sportPoints[0] = GameObject.Find("sportPoint_0,2").gameObject;
        sportPoints[1] = GameObject.Find("sportPoint_1").gameObject;
        sportPoints[2] = GameObject.Find("sportPoint_0,2").gameObject;
        sportPoints[3] = GameObject.Find("sportPoint_0,2").gameObject;
        sportPoints[4] = GameObject.Find("sportPoint_4").gameObject;
        sportPoints[5] = GameObject.Find("sportPoint_5").gameObject;
        sportPoints[6] = GameObject.Find("sportPoint_6,7").gameObject;
        sportPoints[7] = GameObject.Find("sportPoint_6,7").gameObject;

        CheckTuto();
    }

    void SetOldStatSlider()
    {
    }

    /// <summary>
    /// Switches the time scale between 1 and 3 and shows the blue highlight while fast; DoNextSport
    /// resets it to 1 at the end.
    /// </summary>
    void SetFast()
    {
        if (Time.timeScale < 3)
        {
            fastButton.transform.Find("blue").GetComponent<Image>().enabled = true;
            Time.timeScale = 3;
        }
        else
        {
            fastButton.transform.Find("blue").GetComponent<Image>().enabled = false;
            Time.timeScale = 1;
        }
    }

    void UnabledSportButtons()
    {
        for (var i = 0; i < 8; i++)
        {
            transform.Find("sportPanel_sub/sportListPanel/button_" + i).GetComponent<SportButton>().enabled = false;
        }
    }

    void EnabledSportButtons()
    {
        for (var i = 0; i < 8; i++)
        {
            transform.Find("sportPanel_sub/sportListPanel/button_" + i).GetComponent<SportButton>().enabled = true;
        }
    }

    /// <summary>
    /// Runs the two tutorial stages in order. The first (switch 43 without 44) locks the sport
    /// buttons and close button and starts the sport tutorial event. The second (45 without 58)
    /// requires some slot to hold sport 3 and otherwise shows info window 179. Once sport 3 is set,
    /// it removes the sign, sets 58 and starts training.
    /// </summary>
    void CheckTuto()
    {
        if (dataSet.switchList[43] && !dataSet.switchList[44])
        {
            UnabledSportButtons();
            GameObject.Find("button_close").GetComponent<Button>().interactable = false;
            GameObject.Find("21_tuto_sport_1").SendMessage("StartEventDirectly");
            dataSet.switchList[44] = true;
        }
        else if (dataSet.switchList[45] && !dataSet.switchList[58])
        {
            var checkSport = false;
            for (var i = 0; i < slots.Length; i++)
            {
                if (slots[i] == 3)
                {
                    checkSport = true;
                }
            }
            if (!checkSport)
                dataSet.ui.ShowInfoWindow(179);
            else
            {
                Destroy(dataSet.ui.signObj);
                dataSet.switchList[58] = true;
                StartTraining();
            }
        }
    }
}

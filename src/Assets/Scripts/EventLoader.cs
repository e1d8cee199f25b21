/*
 * Turns a map object into a scripted event point. On its first LateUpdate, or when
 * SetEvent(string) is called, it fetches EventOperator, UIOperator and DataSet from the
 * SystemManager object. It then decides from switches, the current doll name, day or night, owned
 * items and regen history whether to destroy or hold back the object, spawns its visual, enemy and
 * map-marker objects, and loads a '|'-separated text resource into eventList. A layer-12 collider
 * touching its trigger calls StartEvent, which runs eventList[eventStep] through EventOperator.
 * Later steps go through DoNextEvent, DoEvent, DoEventByTag or CloseWindowAndNextEvent, and every
 * ending passes through EndEventBasic.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Xml.Serialization;

public class EventLoader : MonoBehaviour
{


    /// <summary>
    /// Found by name in SetEvent, and the three components below are taken from it, so every method
    /// that touches them needs SetEvent to have run first.
    /// </summary>
    GameObject SystemManager;
    EventOperator eventOperator;
    UIOperator ui;
    DataSet dataSet;
    /// <summary>
    /// DestroyCheck removes the object when destroyAfterEnding is set and switch 228 is on, when
    /// destroyAfterEndingFinal is set and switch 383 is on, or when onlyAfterEnding is set and
    /// switch 383 is off.
    /// </summary>
    public bool onlyAfterEnding;
    public bool destroyAfterEndingFinal;
    public bool destroyAfterEnding;
    /// <summary>
    /// Resources path of a prefab that SetEvent instantiates at this position with Y rotation
    /// iniAngle, when the path is non-empty.
    /// </summary>
    public string basicObject;
    public string basicObjectName;
    /// <summary>
    /// Compared with dataSet.nowDollName in DestroyCheck; a "#noDestroy" marker keeps the object
    /// and moves the comparison into AnytimeChecking through checkingPat and noCheckingPat.
    /// </summary>
    public string startPat;
    public string noStartPat;
    public string eventName;
    /// <summary>
    /// Multiplied by 4 when there is a BoxCollider or no collider at all, and replaced by the
    /// radius of an existing SphereCollider; the result sizes a newly added sphere trigger and the
    /// range ring.
    /// </summary>
    public float meetingRange;
    /// <summary>
    /// Set true at the end of SetEvent; OnTriggerStay starts nothing until then.
    /// </summary>
    bool triggerStay;
    /// <summary>
    /// Y rotation for spawned objects; the exact value 360 makes the enemy spawn at a random angle
    /// from 0 to 359.
    /// </summary>
    public float iniAngle;
    public GameObject enemyObj;
    public GameObject basicObj;

    public float soulPower;
    public bool noBGMChange;
    public bool noCameraMovingBattle;
    public bool noEscape;



    /// <summary>
    /// Read by SwitchChecking in priority order: a nonzero startSwitch wins, then a non-empty
    /// startSwitchsIfAllOn, then startSwitchsIfOneOn.
    /// </summary>
    public int startSwitch;
    public int[] startSwitchsIfAllOn;
    public int[] startSwitchsIfOneOn;
    /// <summary>
    /// The two single destroy switches treat 0 as unset; the four arrays are evaluated in
    /// DestroyCheck only when non-empty.
    /// </summary>
    public int destroySingleSwitchIfOn;
    public int destroySingleSwitchIfOff;
    public int[] destroySwitchsIfAllOn;
    public int[] destroySwitchsIfOneOn;
    public int[] destroySwitchsIfAllOff;
    public int[] destroySwitchsIfOneOff;

    /// <summary>
    /// One entry per segment after the first '|' of the event file. Each entry goes whole to
    /// EventOperator.DoEvent; its first ':' field names the command and its last ':' field serves
    /// as a tag for DoEventByTag.
    /// </summary>
    public string[] eventList;
    TextAsset textAsset;
    /// <summary>
    /// Shared cursor into eventList, moved by the DoEvent family and reset to 0 by ResetEvent and
    /// StartEventDirectly.
    /// </summary>
    public int eventStep;
    /// <summary>
    /// Once true, no event starts. It is also set for an already opened treasure box, which is kept
    /// rather than destroyed.
    /// </summary>
    bool destroying;

    /// <summary>
    /// After setup this points at the ring's "circle" child, whose MeshRenderer is shown and hidden
    /// along with the sphere trigger.
    /// </summary>
    GameObject rangeLine;
    /// <summary>
    /// True once SetEvent has run; both trigger handlers ignore contacts before that.
    /// </summary>
    bool setting;
    public bool itemObj;
    public string itemID=string.Empty;
    public string enemyID = string.Empty;
    public string enemyObjID = string.Empty;
    public int battleBGMnum;
    public string startItem = string.Empty;
    /// <summary>
    /// When above 0, ending the event registers the object in dataSet's regen list, and
    /// DestroyCheck later keeps it disabled while that list reports a pending regen time.
    /// </summary>
    public int regenTime;

    public bool nightEvent;
    public bool onlyDay;
    public int spendingTime;
    /// <summary>
    /// True when a BoxCollider exists; then no SphereCollider is added, and the start-switch result
    /// does not disable any collider.
    /// </summary>
    bool boxColldier;
    /// <summary>
    /// Filled only from "#noDestroy" patterns and tested each time in AnytimeChecking.
    /// </summary>
    string checkingPat=string.Empty;
    string noCheckingPat = string.Empty;
    /// <summary>
    /// 0 means no blocking switch; otherwise the event cannot start while this switch is on.
    /// </summary>
    public int noStartSwitchNum;

    public string achievementID_start = string.Empty;
    public string achievementID = string.Empty;
    bool checkingTriggerIn;
    public bool blockEvent;
    public float delayTime;
    /// <summary>
    /// True for delayTime seconds after Start, blocking both trigger handlers until DelayOK clears
    /// it.
    /// </summary>
    bool delay;
    /// <summary>
    /// Applied right after the first entry runs in StartEvent, and only for values above 0.
    /// </summary>
    public int switchOnEnterEvent;
    public int switchOffEnterEvent;
    /// <summary>
    /// When set, ResetEvent skips the after-event switches that EndEvent and EndEventAndDestroy
    /// always apply.
    /// </summary>
    public bool noEndSwitchCheckIfReset;
    public int switchOnAfterEvent;
    public int switchOffAfterEvent;
    /// <summary>
    /// When set, LateUpdate does no setup, so the point stays inactive until SetEvent(string) is
    /// called.
    /// </summary>
    public bool emptyEventObject;
    public float cameraView;
    /// <summary>
    /// Chooses OnTriggerEnter as the start route instead of OnTriggerStay.
    /// </summary>
    public bool enterTriggerMode;
    public string leaderName = string.Empty;
    /// <summary>
    /// Set when DestroyCheck finds a pending regen; OnTriggerStay then ignores contacts.
    /// </summary>
    bool disabled;
    /// <summary>
    /// Parallel to colliderSize: each switch index pairs with the radius at the same position.
    /// </summary>
    public int[] colliderSizeSwitch;
    public float[] colliderSize;
    /// <summary>
    /// True when this event's number already appeared in the "eventNum" PlayerPrefs string before
    /// the current run.
    /// </summary>
    public bool cleared;
    public string simpleQuestID = string.Empty;

    /// <summary>
    /// Counts DoEvent(int) calls since the event started; EndEventBasic turns it into elapsed
    /// history time.
    /// </summary>
    int eventCount;
    /// <summary>
    /// Resources path of a prefab spawned at this position when the event ends.
    /// </summary>
    public string makingEventNameAfterEnd = string.Empty;

    /// <summary>
    /// True when the point is kept but waiting to regenerate; SetEvent then skips every spawn and
    /// the event list.
    /// </summary>
    bool regenDestroy;

    public Player player;

    /// <summary>
    /// Sets the sphere trigger radius from text. A SphereCollider must exist, and float.Parse
    /// throws on text that is not a number.
    /// </summary>
    void SetColliderSize(string s) {
        GetComponent<SphereCollider>().radius = float.Parse(s);    
    }

    /// <summary>
    /// Tags the object so it can be told apart as an event point. A positive delayTime starts the
    /// delay window that DelayOK closes.
    /// </summary>
    void Start()
    {
        gameObject.tag = "eventPoint";

        if (delayTime > 0)
        {
            delay = true;
            Invoke("DelayOK", delayTime);
        }
    }

    void DelayOK()
    {
        delay = false;
    }
    /// <summary>
    /// Prefixes the folder, runs setup and then sets setting, so LateUpdate will not run setup a
    /// second time.
    /// </summary>
    public void SetEvent(string eName)
    {
        eventName = "EventFiles/" + eName;
        SetEvent();
        setting = true;
    }

    /// <summary>
    /// Runs the one-time setup lazily, unless emptyEventObject leaves the point waiting for
    /// SetEvent(string).
    /// </summary>
    void LateUpdate()
    {

        if (!setting)
        {
            if (!emptyEventObject)
            {
                SetEvent();
                setting = true;
            }
        }

    }

    /// <summary>
    /// DestroyCheck runs first because the destroying and regenDestroy flags it sets decide
    /// everything below. Destroy only takes effect at the end of the frame, so this method still
    /// completes, but with those flags set it skips spawning and list loading.
    /// </summary>
    void SetEvent()
    {
        SystemManager = GameObject.Find("SystemManager").gameObject;
        eventOperator = SystemManager.GetComponent<EventOperator>();
        ui = SystemManager.GetComponent<UIOperator>();
        dataSet = SystemManager.GetComponent<DataSet>();
        gameObject.layer = 14;
        player = dataSet.playerObj.GetComponent<Player>();

        // A box trigger keeps its own size, so meetingRange only matters for the ring. An existing
        // sphere's radius overrides the inspector range.
        if (GetComponent<BoxCollider>())
        {
            GetComponent<BoxCollider>().isTrigger = true;
            boxColldier = true;
            meetingRange *= 4;
        }
        else if (GetComponent<SphereCollider>())
        {
            meetingRange = GetComponent<SphereCollider>().radius;
        }
        else
        {
            meetingRange *= 4;
        }


        DestroyCheck();
        // event_1 points get the "something" pickup visual and change to layer 11 with tag "item".
        // The map marker sits 45 units above and is named after itemID.
        if (eventName == "EventFiles/event_1")
        {
            if (!regenDestroy)
            {
                basicObj = Instantiate(Resources.Load("Map/something") as GameObject, transform.position, Quaternion.identity);
                basicObj.name = "something";
                basicObj.transform.SetParent(transform);
                gameObject.layer = 11;
                gameObject.tag = "item";



                GameObject mapItem = Instantiate(Resources.Load("Map/mapPoint_item") as GameObject, transform.position + new Vector3(0, 45, 0), Quaternion.identity);
                mapItem.name = "mapPoint_item_" + itemID;
                mapItem.transform.SetParent(basicObj.transform);
            }
            triggerStay = true;
        }
        // ItemCheck can still set destroying here without destroying the object, which stops the
        // spawns below.
        if (!destroying)
        {
            ItemCheck();
            
        }
        if (!destroying && !regenDestroy)
        {
            
            if (basicObject != null && basicObject.Length > 0)
            {
                GameObject ob = Instantiate(Resources.Load(basicObject) as GameObject, transform.position, Quaternion.Euler(0, iniAngle, 0));
                if (basicObjectName != null)
                {
                    ob.name = basicObjectName;
                }
                basicObj = ob;
            }
            
            // Without a box, a sphere trigger is added when missing and sized from
            // colliderSizeSwitch or meetingRange.
            if (!boxColldier)
            {
                if (!GetComponent<SphereCollider>())
                {
                    gameObject.AddComponent<SphereCollider>();

                    bool oneColliderSize = false;
                    // Takes the last size whose switch and all earlier switches are on. With
                    // switches [10,20,30], sizes [2,4,6], 10 and 20 on and 30 off, the loop stops
                    // at i=2, so radius is 4. If 10 is off the result is -1 and meetingRange is
                    // used. colliderSize must be at least as long as colliderSizeSwitch.
                    if (colliderSizeSwitch != null && colliderSizeSwitch.Length > 0)
                    {
                        int selectedSize = colliderSizeSwitch.Length - 1;
                        for(int i = 0; i < colliderSizeSwitch.Length; i++)
                        {
                            if(!dataSet.switchList[colliderSizeSwitch[i]])
                            {
                                selectedSize = i-1;
                                break;
                            }
                        }
                        if(selectedSize>=0)
                        {
                            GetComponent<SphereCollider>().radius = colliderSize[selectedSize];
                            oneColliderSize = true;
                        }
                    }
                    if (!oneColliderSize)
                    {
                        GetComponent<SphereCollider>().radius = meetingRange;
                    }

                    GetComponent<SphereCollider>().center = new Vector3(0, 0, 0);
                    
                }

                GetComponent<SphereCollider>().isTrigger = true;
            }

            SetEventList();

            // Failing start switches disable the sphere, so no trigger messages arrive until
            // SetColliderOn enables it again.
            bool go = SwitchChecking();

            if (!go && !boxColldier)
            {
                GetComponent<SphereCollider>().enabled = false;
            }



            // The enemy and its range ring are spawned only when the start switches pass. The ring
            // is scaled to meetingRange * 2.03, so radius 5 gives scale 10.15.
            if (enemyObjID.Length > 0 && go)
            {
                if (iniAngle == 360)
                {
                    iniAngle = Random.Range(0, 360);
                }
                enemyObj = Instantiate(Resources.Load("Enemy/" + enemyObjID) as GameObject, transform.position, Quaternion.Euler(0, iniAngle, 0));

                rangeLine = Instantiate(Resources.Load("Map/eventRange") as GameObject, transform.position + new Vector3(0, 0.5f, 0), Quaternion.Euler(0, 0, 0));
                GameObject mapEnemyPoint = Instantiate(Resources.Load("Map/mapPoint_enemy") as GameObject, transform.position + new Vector3(0, 2, 0), Quaternion.identity);
                mapEnemyPoint.transform.SetParent(rangeLine.transform);

                mapEnemyPoint.name = "mapPoint_battle";
                rangeLine.transform.localScale = new Vector3(1, 1, 1) * meetingRange * 2.03f;
                rangeLine.transform.SetParent(transform);
                // From here on rangeLine is the "circle" child, which is what the collider on/off
                // methods toggle.
                rangeLine = rangeLine.transform.Find("circle").gameObject;

                enemyObj.name = enemyID;

            }
            // event_8 points with an itemID get an "itemObj" child, and itemObj is set to mark it.
            if (itemID.Length > 0 && eventName == "EventFiles/event_8")
            {
                GameObject obje = Instantiate(Resources.Load("UI/itemObj") as GameObject, transform.position, Quaternion.identity);
                obje.transform.SetParent(transform);
                obje.name = "itemObj";



                itemObj = true;
            }
            triggerStay = true;



        }
    }

    /// <summary>
    /// True when the previous entry contains "CharacterTalk" anywhere in its text; always false at
    /// step 0.
    /// </summary>
    public bool CheckIfPreEventIsTalking()
    {
        bool talking = false;
        if (eventStep > 0)
        {
            if (eventList[eventStep - 1].Contains("CharacterTalk"))
            {
                talking = true;
            }
        }
        return talking;
    }

    /// <summary>
    /// Jumps to the first later entry whose text lacks "CharacterTalk" and runs it through DoEvent,
    /// which also counts it. It then deletes the current talk panel's button at "&lt;panel
    /// name&gt;_sub/backBoard/button" and clears ui.nowTalkPanel. If every later entry is talk,
    /// nothing happens.
    /// </summary>
    void SkipTalk()
    {
        for (int i = eventStep + 1; i < eventList.Length; i++)
        {
            if (i < eventList.Length && !eventList[i].Contains("CharacterTalk"))
            {
                eventStep = i;

                DoEvent(eventStep);

                if (!eventList[eventStep].Contains("CharacterTalk"))
                {
                    if (ui.nowTalkPanel && ui.nowTalkPanel.transform.Find(ui.nowTalkPanel.name + "_sub/backBoard/button"))
                    {
                        Destroy(ui.nowTalkPanel.transform.Find(ui.nowTalkPanel.name + "_sub/backBoard/button").gameObject);
                    }
                    ui.nowTalkPanel = null;
                }
                break;
            }
        }
    }
    /// <summary>
    /// Passes when startItem is empty, or when an owned item's text before its first '+' equals
    /// startItem. For example, "potion+3" matches startItem "potion". Failing sets destroying but
    /// does not remove the object.
    /// </summary>
    void ItemCheck()
    {



        bool ok = false;
        if (startItem.Length > 0)
        {
            for (int i = 0; i < dataSet.myItemList.Count; i++)
            {
                if (dataSet.myItemList[i].Split('+')[0] == startItem)
                {
                    ok = true;
                    break;
                }
            }
        }
        else
        {
            ok = true;
        }

        if (!ok)
        {
            destroying = true;
        }
    }


    /// <summary>
    /// A chain of removal rules. Each is guarded by !destroying, so the first match wins. The regen
    /// time is read before any rule runs because the regen step at the end needs it.
    /// </summary>
    void DestroyCheck()
    {
        regenDestroy = false;
        float historyReplaceTime = dataSet.CheckRegenList(this.gameObject);


        if (destroyAfterEnding && dataSet.switchList[228])
        {
            destroying = true;
            Destroy(this.gameObject);
        }

        if (!destroying && destroyAfterEndingFinal && dataSet.switchList[383])
        {
            destroying = true;
            Destroy(this.gameObject);
        }

        if (!destroying && onlyAfterEnding && !dataSet.switchList[383])
        {
            destroying = true;
            Destroy(this.gameObject);
        }

        // With "abc#noDestroy", checkingPat becomes "abc" and the object survives. Without the
        // marker, any pattern longer than one character removes the object when nowDollName
        // differs from it.
        if (!destroying && startPat != null)
        {

            bool noDestroy = false;
            if (startPat.Contains("#noDestroy"))
            {
                noDestroy = true;
                checkingPat = startPat.Replace("#noDestroy", string.Empty);
            }
            if (startPat.Length > 1)
            {
                if (dataSet.nowDollName != startPat.Replace("#noDestroy", string.Empty) && !noDestroy)
                {
                    destroying = true;
                    Destroy(this.gameObject);
                }

            }
        }

        // Mirror of startPat: without the marker the object is removed when nowDollName equals the
        // pattern; with it, noCheckingPat blocks starting instead.
        if (!destroying && noStartPat != null)
        {

            bool noDestroy = false;
            if (noStartPat.Contains("#noDestroy"))
            {
                noDestroy = true;
                noCheckingPat = noStartPat.Replace("#noDestroy", string.Empty);
            }
            if (noStartPat.Length > 1)
            {
                if (dataSet.nowDollName == noStartPat.Replace("#noDestroy", string.Empty) && !noDestroy)
                {
                    destroying = true;
                    Destroy(this.gameObject);
                }

            }
        }
        if (!destroying)
        {
            // nightEvent points exist only in night mode and onlyDay points only outside it.
            if (nightEvent)
            {
                if (!dataSet.nightMode)
                {
                    destroying = true;
                    Destroy(this.gameObject);
                }
            }
        }
        if (!destroying)
        {
            if (onlyDay)
            {
                if (dataSet.nightMode)
                {
                    destroying = true;
                    Destroy(this.gameObject);
                }
            }
        }

        if (!destroying)
        {



            // A treasure box already recorded as scene name plus object name is kept, but plays
            // "opened" and can no longer start.
            if (gameObject.name.Contains("treasureBox"))
            {

                string nowSceneName = dataSet.GetNowSceneName();

                for (int i = 0; i < dataSet.tresureBoxList.Count; i++)
                {
                    if (dataSet.tresureBoxList[i] == nowSceneName + gameObject.name)
                    {
                        destroying = true;
                        GetComponent<Animator>().Play("opened");
                    }
                }
            }
            else if (enemyObjID.Contains("pat"))
            {
                for (int i = 0; i < dataSet.dollList.Count; i++)
                {
                    if (dataSet.dollList[i] == enemyObjID)
                    {
                        destroying = true;
                        Destroy(this.gameObject);
                    }
                }
            }

            if (!destroying)
            {
                // AllOn destroys only when every listed switch is on, OneOn when any one is on,
                // AllOff when every one is off and OneOff when any one is off.
                if (destroySingleSwitchIfOn != 0 && dataSet.switchList[destroySingleSwitchIfOn])
                {
                    destroying = true;
                    Destroy(this.gameObject);
                }
                if (destroySingleSwitchIfOff != 0 && !destroying && !dataSet.switchList[destroySingleSwitchIfOff])
                {
                    destroying = true;
                    Destroy(this.gameObject);
                }
                if (destroySwitchsIfAllOn.Length > 0 && !destroying)
                {
                    destroying = true;
                    for (int i = 0; i < destroySwitchsIfAllOn.Length; i++)
                    {
                        if (!dataSet.switchList[destroySwitchsIfAllOn[i]])
                        {
                            destroying = false;
                        }
                    }
                    if (destroying)
                    {
                        Destroy(this.gameObject);
                    }
                }
                if (destroySwitchsIfOneOn.Length > 0 && !destroying)
                {
                    destroying = false;
                    for (int i = 0; i < destroySwitchsIfOneOn.Length; i++)
                    {
                        if (dataSet.switchList[destroySwitchsIfOneOn[i]])
                        {
                            destroying = true;
                        }
                    }
                    if (destroying)
                    {
                        Destroy(this.gameObject);
                    }
                }
                if (destroySwitchsIfAllOff.Length > 0 && !destroying)
                {
                    destroying = true;
                    for (int i = 0; i < destroySwitchsIfAllOff.Length; i++)
                    {
                        if (dataSet.switchList[destroySwitchsIfAllOff[i]])
                        {
                            destroying = false;
                        }
                    }
                    if (destroying)
                    {
                        Destroy(this.gameObject);
                    }
                }
                if (destroySwitchsIfOneOff.Length > 0 && !destroying)
                {
                    destroying = false;
                    for (int i = 0; i < destroySwitchsIfOneOff.Length; i++)
                    {
                        if (!dataSet.switchList[destroySwitchsIfOneOff[i]])
                        {
                            destroying = true;
                        }
                    }
                    if (destroying)
                    {
                        Destroy(this.gameObject);
                    }
                }
            }
        }

        // A regenerating point with a positive regen time on record is kept disabled instead of
        // destroyed.
        if(!destroying && regenTime > 0)
        {

            if (!destroying && historyReplaceTime > 0)
            {
                regenDestroy = true;
            }
        }

        if (regenDestroy && enemyID!=null)
        {
            // Fill fraction is (regenTime - (historyReplaceTime - historyTime)) / regenTime. With
            // regenTime 10, historyReplaceTime 30 and historyTime 26, that is (10 - 4) / 10 = 0.6.
            GameObject regenObj = ui.SetRegenSign(gameObject, (regenTime - (historyReplaceTime - dataSet.historyTime)) / regenTime, enemyID);
            GameObject regenObjBasis = Instantiate(Resources.Load("Map/regenEvent") as GameObject, transform.position, Quaternion.identity);
            regenObjBasis.GetComponent<RegenInfoEvent>().box = regenObj.transform.Find("Image/box").GetComponent<CanvasGroup>();

            disabled = true;
        }
    }

    /// <summary>
    /// Strips "tag_", "tag-" and then every remaining "tag" from the argument, and runs the first
    /// entry whose last ':' field equals the rest. For example, "tag_boss" matches "X:boss".
    /// Returns false while talkTouchLock is on or when nothing matches.
    /// </summary>
    public bool DoEventByTag(string tag)
    {
        if (!ui.talkTouchLock)
        {
            int tarNum = -1;
            string tagEdit = tag.Replace("tag_", string.Empty).Replace("tag-", string.Empty).Replace("tag", string.Empty);

            string tagInEvent = string.Empty;
            for (int i = 0; i < eventList.Length; i++)
            {
                var splitTags = eventList[i].Split(':');
                tagInEvent = splitTags[splitTags.Length - 1];
                if (tagInEvent == tagEdit)
                {
                    tarNum = i;
                    break;
                }
            }
            if (tarNum != -1)
            {
                DoEvent(tarNum);
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Any entry whose command is not CharacterTalk closes an open talk panel first, so consecutive
    /// talk entries share one panel. An index past the end still moves eventStep but runs nothing.
    /// </summary>
    public void DoEvent(int num)
    {
        eventCount += 1;

        eventStep = num;
        if (eventStep < eventList.Length)
        {

            if (eventList[eventStep].Split(':')[0] != "CharacterTalk")
            {
                if (ui.nowTalkPanel)
                {
                    ui.CloseTalkWindow();
                }
            }
            eventOperator.DoEvent(eventList[eventStep]);
        }
    }

    /// <summary>
    /// Steps back one entry and replays it, but only when that entry is talk.
    /// </summary>
    void GoToPastTalk()
    {
        if (CheckIfPreEventIsTalking())
        {
            eventStep--;
            eventOperator.DoEvent(eventList[eventStep]);
        }
    }
    /// <summary>
    /// Also registers this point as the current one on dataSet.eo. Stepping past the end runs
    /// nothing and does not end the event; an ending method must be called.
    /// </summary>
    public void DoNextEvent()
    {
        if (!ui.talkTouchLock)
        {
            eventStep += 1;
            dataSet.eo.nowEventPoint = gameObject;
            dataSet.eo.el = this;
            if (eventStep < eventList.Length)
            {
                if (eventList[eventStep].Split(':')[0] != "CharacterTalk")
                {
                    if (ui.nowTalkPanel)
                    {
                        ui.CloseTalkWindow();
                    }
                }
                eventOperator.DoEvent(eventList[eventStep]);
            }
        }
    }



    /// <summary>
    /// Replays the current entry, for example after a window closes.
    /// </summary>
    void DoEventAgain()
    {
        if (!ui.talkTouchLock)
        {
            if (eventStep < eventList.Length)
            {

                if (eventList[eventStep].Split(':')[0] != "CharacterTalk")
                {
                    if (ui.nowTalkPanel)
                    {
                        ui.CloseTalkWindow();
                    }
                }

                eventOperator.DoEvent(eventList[eventStep]);
            }
        }
    }

    /// <summary>
    /// Unlike DoNextEvent, this advances even while talkTouchLock is on.
    /// </summary>
    public void CloseWindowAndNextEvent()
    {
        ui.CloseWindow();
        eventStep += 1;
        if (eventStep < eventList.Length)
        {
            if (eventList[eventStep].Split(':')[0] != "CharacterTalk")
            {
                if (ui.nowTalkPanel)
                {
                    ui.CloseTalkWindow();
                }
            }
            eventOperator.DoEvent(eventList[eventStep]);
        }
    }


    /// <summary>
    /// Runs the entry at eventStep without a bounds check, so eventList must not be empty.
    /// StartEvent keeps the current eventStep, which is 0 unless something moved it.
    /// </summary>
    public void DoFirstEvent()
    {
        if (!ui.talkTouchLock)
        {
            eventOperator.DoEvent(eventList[eventStep]);
        }
    }



    /// <summary>
    /// A blocking switch wins over everything. With startSwitch 0, AllOn [5,6], 5 on and 6 off, the
    /// result is false, and OneOn is not consulted because AllOn is non-empty. With nothing
    /// configured the result is true.
    /// </summary>
    bool SwitchChecking()
    {
    
        bool switchCheck = false;


        bool noStartSwitch = false;
        if(dataSet.switchList[noStartSwitchNum] && noStartSwitchNum != 0)
        {
            noStartSwitch = true;
        }

        if(!noStartSwitch)
        {
            if (startSwitch != 0)
            {

                if (dataSet.switchList[startSwitch])
                {
                    switchCheck = true;
                }
            }
            else if (startSwitchsIfAllOn.Length > 0)
            {
                switchCheck = true;
                for (int i = 0; i < startSwitchsIfAllOn.Length; i++)
                {
                    if (!dataSet.switchList[startSwitchsIfAllOn[i]])
                    {
                        switchCheck = false;
                    }
                }
            }
            else
            if (startSwitchsIfOneOn.Length > 0)
            {
                for (int i = 0; i < startSwitchsIfOneOn.Length; i++)
                {
                    if (dataSet.switchList[startSwitchsIfOneOn[i]])
                    {
                        switchCheck = true;
                    }
                }
            }
            else
            {
                switchCheck = true;
            }
        }

        return switchCheck;
    }

    /// <summary>
    /// Every configured condition must hold: nowDollName equals checkingPat, nowDollName differs
    /// from noCheckingPat, and the party leader object's name equals leaderName.
    /// </summary>
    bool AnytimeChecking()
    {
        bool ok = true;

        if(checkingPat.Length>0)
        {
            if(dataSet.nowDollName!=checkingPat)
            {
                ok = false;
            }
        }
        if (noCheckingPat.Length > 0)
        {
            if (dataSet.nowDollName == noCheckingPat)
            {
                ok = false;
            }
        }

        if (leaderName.Length>0)
        {
            if (dataSet.leaderObjName != leaderName)
            {
                ok = false;
            }
        }


        return ok;
    }
    /// <summary>
    /// This route skips the dataSet.triggerStaying and disabled flags that OnTriggerStay checks.
    /// </summary>
    void OnTriggerEnter(Collider hit)
    {
        if (setting && enterTriggerMode)
        {
            if (hit.gameObject.layer == 12)
            {
                if (!delay && !blockEvent)
                {
                    if (ui.panelList.Count == 0 && !destroying && !eventOperator.eventOperating)
                    {
                        if (SwitchChecking() && AnytimeChecking())
                        {
                            StartEvent();
                        }
                    }
                }
            }

        }



    }

    /// <summary>
    /// Fires each physics step while a layer-12 collider is inside. dataSet.triggerStaying lets
    /// only one point start at a time.
    /// </summary>
    void OnTriggerStay(Collider hit)
    {

        if (setting && !dataSet.triggerStaying && !disabled)
        {
            if (hit.gameObject.layer == 12 && !enterTriggerMode)
            {
                if (!dataSet.eo.eventOperating)
                {
                    if (!delay && !blockEvent && setting)
                    {
                        if (ui.panelList.Count == 0 && !destroying && triggerStay)
                        {
                            if (SwitchChecking() && AnytimeChecking())
                            {
                                
                                StartEvent();
                            }
                        }
                    }
                    // checkingTriggerIn, set by ResetEvent, is cleared once "playerObj" is seen
                    // inside while no event runs.
                    if (checkingTriggerIn == true)
                    {
                        if (!eventOperator.eventOperating)
                        {
                            if (hit.gameObject.name == "playerObj")
                            {
                                checkingTriggerIn = false;
                            }
                        }
                    }

                }
            }
        }


    }

    /// <summary>
    /// Drops the segment before the first '|': "head|A|B" yields ["A","B"]. The resource at
    /// eventName must exist and be a TextAsset.
    /// </summary>
    void SetEventList()
    {
        textAsset = Resources.Load(eventName) as TextAsset;
        string[] sArray = textAsset.ToString().Split('|');

        eventList = new string[sArray.Length - 1];

        for (int i = 0; i < eventList.Length; i++)
        {
            eventList[i] = sArray[i + 1];
        }
    }

    void SetColliderOn()
    {
        if (GetComponent<SphereCollider>())
        {
            GetComponent<SphereCollider>().enabled = true;
            if (rangeLine)
            {
                rangeLine.GetComponent<MeshRenderer>().enabled = true;
            }
        }
    }
    void SetColliderOff()
    {
        if (GetComponent<SphereCollider>())
        {
            GetComponent<SphereCollider>().enabled = false;
            if (rangeLine)
            {
                rangeLine.GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }
    /// <summary>
    /// Takes the number after "event_" and looks for it with commas on both sides, so "1" does not
    /// match ",12,". cleared reflects state before this run; the first run records the number
    /// through AddClearEventNum.
    /// </summary>
    void CheckCleared()
    {
        cleared = false;
        string eNumStr = eventName.Replace("EventFiles/event_", string.Empty);

        if (PlayerPrefs.HasKey("eventNum"))
        {
            string clearedEvents = PlayerPrefs.GetString("eventNum");
            if(clearedEvents.Contains(","+eNumStr+","))
            {
                cleared = true;
            }
        }

        if(!cleared)
        {
            dataSet.AddClearEventNum(","+eNumStr+",");
        }
    }
    /// <summary>
    /// Marks the event cleared and resets the counters, then recheck the state because the trigger
    /// checks ran a step earlier. Before running the first entry it hands control to EventOperator
    /// and hides field UI. Enter switches change only after the first entry has run, and the
    /// enemy's NavMeshAgent is enabled after 0.2 seconds.
    /// </summary>
    void StartEvent()
    {
        CheckCleared();
        eventCount = 0;

        dataSet.triggerStaying = true;
        if (ui.panelList.Count == 0 && !destroying && !eventOperator.eventOperating )
        {
            if (SwitchChecking())
            {
            
                eventOperator.ignoreCheckingNextEvent = false;
                
                if(ui.playUI)
                {
                    ui.playUI.soulStone.gameObject.GetComponent<Animator>().CrossFade("level_1", 0.3f);
                    ui.playUI.SetLeft();
                }
                dataSet.lastEventObj = this.gameObject;
                player.MiniMapOff();
                if(ui.playUI)
                {
                    ui.playUI.HideFieldMenuButton();

                    
                    player.StopMoving("idle");
                }
                

                // Recording the box here lets DestroyCheck show it opened next time the scene
                // loads.
                if (gameObject.name.Contains("treasureBox"))
                {
                    string nowSceneName = dataSet.GetNowSceneName();
                    dataSet.tresureBoxList.Add(nowSceneName + this.gameObject.name);
                }
                if (GetComponent<SphereCollider>())
                {
                    GetComponent<SphereCollider>().enabled = false;
                }
                if (rangeLine)
                {
                    rangeLine.GetComponent<MeshRenderer>().enabled = false;
                }

                eventOperator.nowEventPoint = this.gameObject;
                ui.nowEventPoint = this.gameObject;
                eventOperator.el = this.GetComponent<EventLoader>();
                eventOperator.SetStarting();
                CheckAchievement_start();

                DoFirstEvent();
                if(switchOnEnterEvent>0)
                {
                    dataSet.switchList[switchOnEnterEvent] = true;
                }
                if (switchOffEnterEvent > 0)
                {
                    dataSet.switchList[switchOffEnterEvent] = false;
                }

                Invoke("EnemyNavCheck", 0.2f);

                if(dataSet.playerObj)
                {
                    dataSet.playerObj.SendMessage("HideMiniMap");
                }
            }
        }
    }

    void EnemyNavCheck()
    {
        if (enemyObj && enemyObj.GetComponent<NavMeshAgent>())
        {
            enemyObj.GetComponent<NavMeshAgent>().enabled = true;
        }
    }

    /// <summary>
    /// Starts without the switch, pattern, panel and operating checks, always from entry 0.
    /// CancelInvoke drops every pending Invoke on this component, DelayOK included. ui.playUI must
    /// exist whenever dataSet.nowHome is false.
    /// </summary>
    public void StartEventDirectly()
    {
        if (!blockEvent)
        {
            if (setting)
            {
                CheckCleared();
                eventCount = 0;

                dataSet.triggerStaying = true;

                if (!dataSet.nowHome)
                {
                    ui.playUI.HideFieldMenuButton();
                }
                player.StopMoving("idle");

                

                CancelInvoke();
                eventStep = 0;

                if (gameObject.name.Contains("treasureBox"))
                {
                    string nowSceneName = dataSet.GetNowSceneName();
                    dataSet.tresureBoxList.Add(nowSceneName + this.gameObject.name);
                }

                if (rangeLine)
                {
                    rangeLine.GetComponent<MeshRenderer>().enabled = false;
                }


                eventOperator.nowEventPoint = this.gameObject;
                ui.nowEventPoint = this.gameObject;
                eventOperator.el = this.GetComponent<EventLoader>();
                if (enemyObj && enemyObj.GetComponent<NavMeshAgent>())
                {
                    enemyObj.GetComponent<NavMeshAgent>().enabled = true;
                }
                if (GetComponent<SphereCollider>())
                {
                    GetComponent<SphereCollider>().enabled = false;
                }
                eventOperator.SetStarting();

                DoFirstEvent();
                if (dataSet.playerObj)
                {
                    dataSet.playerObj.SendMessage("HideMiniMap");
                }
            }
        }
    }


    /// <summary>
    /// A value of 0 means no switch change.
    /// </summary>
    void EndSwitchCheck()
    {
        if(switchOnAfterEvent!=0)
        {
            dataSet.switchList[switchOnAfterEvent] = true;
        }
        if (switchOffAfterEvent != 0)
        {
            dataSet.switchList[switchOffAfterEvent] = false;
        }

    }


    public void CheckAchievement()
    {
        if(achievementID.Length > 0)
        {
        }
    }

    void CheckAchievement_start()
    {
        if (achievementID_start.Length > 0)
        {
        }
    }

    /// <summary>
    /// Ends the event and keeps the object, but turns off both triggers and this component, so the
    /// point cannot fire again in this scene.
    /// </summary>
    public void EndEvent()
    {
        if (GetComponent<SphereCollider>())
        {
            GetComponent<SphereCollider>().enabled = false;
        }
        if (GetComponent<BoxCollider>())
        {
            GetComponent<BoxCollider>().enabled = false;
        }

        if (regenTime > 0)
        {
            dataSet.AddRegenList(gameObject, regenTime);
        }

        GetComponent<EventLoader>().enabled = false;
        dataSet.triggerStaying = false;


        EndSwitchCheck();
        EndEventBasic();
    }

    /// <summary>
    /// Returns the point to entry 0, re-arms its trigger and ring, and freezes the enemy's
    /// navigation. blockEvent stays set, so neither trigger handler restarts the event.
    /// </summary>
    public void ResetEvent()
    {

        blockEvent = true;

        checkingTriggerIn = true;

        if (rangeLine)
        {
            rangeLine.GetComponent<MeshRenderer>().enabled = true;
        }
        if (GetComponent<SphereCollider>())
        {
            GetComponent<SphereCollider>().enabled = true;
        }

        eventStep = 0;
        if (enemyObj && enemyObj.GetComponent<NavMeshAgent>())
        {
            enemyObj.GetComponent<NavMeshAgent>().enabled = false;
        }

        if(!noEndSwitchCheckIfReset)
        {
            EndSwitchCheck();
        }
        EndEventBasic();


        if(GetComponent<NarrationEvent>())
        {
            GetComponent<NarrationEvent>().BackStep();
        }

        if(dataSet.ui.playUI)
        {
            dataSet.ui.playUI.player.lookPointAfterEvent = true;
        }
    }


    /// <summary>
    /// Same ending as EndEvent, followed by removal of the object at the end of the frame.
    /// </summary>
    public void EndEventAndDestroy()
    {
        if (GetComponent<SphereCollider>())
        {
            GetComponent<SphereCollider>().enabled = false;
        }
        GetComponent<EventLoader>().enabled = false;
        dataSet.triggerStaying = false;

        if (regenTime > 0)
        {
            dataSet.AddRegenList(gameObject, regenTime);
        }


        EndSwitchCheck();
        EndEventBasic();

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Shared teardown: it clears battle and current-point state, restores the camera unless it is
    /// free, music, minimap, walk speed and field UI, and credits quest progress of 1.
    /// </summary>
    void EndEventBasic()
    {
        dataSet.bs.battleStart = false;
        ui.nowEventPoint = null;
        eventOperator.nowEventPoint = null;
        eventOperator.ignoreCheckingNextEvent = false;
        if (!dataSet.nowHome && ui.playUI)
        {
            ui.playUI.ShowFieldMenuButton();
        }
        eventOperator.eventOperating = false;
        if (!dataSet.eo.cameraFreePostion)
        {
            dataSet.eo.SetCameraView(dataSet.nowMapBasicView);
        }
        dataSet.PlayNowMapBGM();

        if(dataSet.playerObj)
        {
            dataSet.playerObj.SendMessage("ShowMiniMap");
        }
        player.nav.speed = dataSet.GetWalkSpeed();

        if(ui.playUI)
        {
            ui.playUI.SetRight();
        }



        // Adds half the DoEvent(int) count, rounded down, to history time: 7 calls add 3.
        dataSet.historyTime += Mathf.FloorToInt(eventCount * 0.5f);
        eventCount = 0;

        dataSet.lastEvent = this;

        if(simpleQuestID.Length>0)
        {
            eventOperator.CheckSimpleQuest(simpleQuestID,1);
        }



        if (makingEventNameAfterEnd.Length > 0)
        {
            Instantiate(Resources.Load(makingEventNameAfterEnd) as GameObject, transform.position, Quaternion.identity);
        }
    }
}

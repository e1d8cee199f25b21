/*
 * Drives the field play screen: it turns mouse clicks or an on-screen joystick into player
 * movement, and keeps the HP, MP and soul displays in step with the shared DataSet. SetStart must
 * run first because it looks up the camera, player, UI nodes and press checkers that every other
 * method uses. FixedUpdate reads held input and, after a short Invoke delay, MovingOperate picks a
 * destination through raycasts and NavMesh sampling. Tent rest and the return-home warp are timed
 * chains of Invoke calls. The eventOperating flag on the shared event object blocks movement while
 * menus, events or those chains are running.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class PlayController : MonoBehaviour
{
    //————下列项目一次性获取——
    //——————————————————基础——————————————————
    Camera mainCamera;
    /// <summary>
    /// Cached reference to the player scene object; tent rest and the home warp destroy it.
    /// </summary>
    GameObject playerObj;
    UIOperator ui;
    public DataSet dataSet;
    public Player player;

    Ray ray;
    RaycastHit hit;

    public FieldMenu fm;

    public GameObject fieldMenuButton;
    SubSlider playerHpBar;
    SubSlider playerMpBar;
    public Image soulStone;
    Image fullEffect;
    Text soulText;
    GameObject movingPointEffect;

    public Transform playUIParent;
    public CanvasGroup menuTitle;

    /// <summary>
    /// Press checkers on the field menu, mini map and world map buttons; while any reports a press,
    /// FixedUpdate schedules no movement, so tapping a button does not also move the player.
    /// </summary>
    PressChecker fChecker;
    PressChecker fChecker2;
    PressChecker fChecker3;

    /// <summary>
    /// While true, FixedUpdate ignores clicks and skips the soul stone animation; CheckTuto clears
    /// it in one tutorial step.
    /// </summary>
    public bool noControl;


    public Text titleText;
    public CanvasGroup storyTextPanel;
    public Transform rightPanel;

    public CanvasGroup topRight;
    public CanvasGroup cgf;
    public Text joystickText;
    /// <summary>
    /// Copied from the UI operator in SetStart; JoystickMoving multiplies the joystick's anchored
    /// position by it to get screen pixels.
    /// </summary>
    float multiRatio;
    /// <summary>
    /// Set for two seconds after the small sport info window opens, so repeated taps do not stack
    /// windows.
    /// </summary>
    bool infoLock;

    /// <summary>
    /// Bit mask for layer 11 only; every floor raycast here ignores all other layers.
    /// </summary>
    int bitLayer = 1 << 11;

    //——————————————————帐篷——————————————————
    public bool tenting;
    /// <summary>
    /// The camping object spawned by SetTent; SleepTalk reads its talkPoint child.
    /// </summary>
    GameObject tentObj;

    //——————————————————移动方式——————————————————
    public bool joystickMode;
    public CanvasGroup joystickPanel;
    /// <summary>
    /// Filled in SetStart with integer division, so a 1081-pixel height gives 540. NonNavmeshMoving
    /// measures the mouse direction from this screen centre.
    /// </summary>
    float halfScreenWidth;
    float halfScreenHeight;
    Vector3 mouseVector;

    public RectTransform joystickCenter;
    /// <summary>
    /// Refers to the same RectTransform as joystickCenter, so a position loaded from PlayerPrefs is
    /// also the centre JoystickMoving measures from.
    /// </summary>
    RectTransform jPos;
    public Image hisRate;
    public Text hisRateText;

    private void NoControl()
    {
        noControl = true;
    }

    private void YesControl()
    {
        noControl = false;
    }

    /// <summary>
    /// One-time setup that every other method depends on. A saved joystick position is read as text
    /// in "x,y" form and parsed as two floats. The story panel text takes the info text at 221 plus
    /// the current story line and turns each line break into a dash prefix, so "A\nB" becomes "A\n-
    /// B -". It ends by drawing the bars and moving the story panel under cgf.
    /// </summary>
    public void SetStart()
    {
        mainCamera = GameObject.Find("mainCamera/camera").GetComponent<Camera>();
        playerObj = GameObject.Find("playerObj").gameObject;

        GameObject systemManager = GameObject.Find("SystemManager");
        ui = systemManager.GetComponent<UIOperator>();
        dataSet = systemManager.GetComponent<DataSet>();
        multiRatio = ui.multiRatio;


        jPos = joystickCenter;
        if (PlayerPrefs.HasKey("joystickPos"))
        {
            string[] temp = PlayerPrefs.GetString("joystickPos").Split(',');
            joystickCenter.anchoredPosition = new Vector2(float.Parse(temp[0]), float.Parse(temp[1]));
            Debug.Log("joy pos");
        }

        SetMovingMode(PlayerPrefs.GetInt("movingMode"));
        // Sizes this UI root to match the canvas so its anchored children line up with the rest of
        // the UI.
        GetComponent<RectTransform>().sizeDelta = ui.canvas.GetComponent<RectTransform>().sizeDelta;

        player = playerObj.GetComponent<Player>();

        playUIParent = transform.Find("TopLeft");

        fm = playUIParent.Find("FieldMenu").GetComponent<FieldMenu>();
        fm.transform.Find("closeBlack").GetComponent<Image>().enabled = false;
        soulText = playUIParent.Find("soulText").GetComponent<Text>();

        playerHpBar = playUIParent.Find("hpmpTextPanel/hpBar").GetComponent<SubSlider>();
        playerMpBar = playUIParent.Find("hpmpTextPanel/mpBar").GetComponent<SubSlider>();
        soulStone = playUIParent.Find("stoneIcon/fillImage").GetComponent<Image>();
        fullEffect = playUIParent.Find("fullEffect").GetComponent<Image>();
        ui.dayText = playUIParent.Find("dayText").GetComponent<Text>();

        topRight = transform.Find("TopRight").GetComponent<CanvasGroup>();
        // Both corner groups are reset to a zero anchored position when the scene starts.
        transform.Find("TopRight").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        transform.Find("TopLeft").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        movingPointEffect = Resources.Load("Effect/movingPointEffect") as GameObject;
        halfScreenHeight = Screen.height / 2;
        halfScreenWidth = Screen.width / 2;

        ui.sportTimesText = playUIParent.Find("sportText").GetComponent<Text>();
        ui.sportTimesText.text = dataSet.sportTimes.ToString();

        menuTitle = playUIParent.Find("menuTitle").GetComponent<CanvasGroup>();
        storyTextPanel.transform.Find("text").GetComponent<Text>().text = dataSet.GetInfoText(221 + dataSet.nowStoryLine).Replace("\n", "\n- ")+" -";
        fChecker = fieldMenuButton.GetComponent<PressChecker>();

        fChecker2 = transform.Find("TopRight/fieldMenu_miniMap").GetComponent<PressChecker>();
        fChecker3 = transform.Find("TopRight/fieldMenu_worldMap").GetComponent<PressChecker>();
        SetHpBar();

        storyTextPanel.transform.SetParent(cgf.transform);
    }


    /// <summary>
    /// Shows a small info window at the sport button with the sport count inserted for "#num", then
    /// sets infoLock; ReleaseInfoLock clears it two seconds later.
    /// </summary>
    private void ShowSportTimeInfo_mini()
    {
        if (infoLock == false)
        {
            dataSet.PlaySound("infoSound_3");
            GameObject newWindow = ui.MakeInstPanel("newContentTextPanel3");
            newWindow.transform.position = GameObject.Find("button_sportTime").transform.position;
            newWindow.transform.Find("Panel/Text").GetComponent<Text>().text = dataSet.GetInfoText(255).Replace("#num", dataSet.sportTimes.ToString());
            infoLock = true;
            Invoke("ReleaseInfoLock", 2);
        }
    }

    void ReleaseInfoLock()
    {
        infoLock = false;
    }

    private void CloseWindow()
    {
        dataSet.ui.CloseWindow();
    }



    /// <summary>
    /// Starts tent rest. It hides and disables this UI, dismounts if riding, and restores HP and MP
    /// to full. It then swaps the player for a tent object and, through Invoke, runs SleepTalk,
    /// SleepSound, a 4-second fade and then OpenDiary.
    /// </summary>
    public void SetTent()
    {
        GetComponent<CanvasGroup>().alpha = 0;
        GetComponent<CanvasGroup>().interactable = false;

        if (dataSet.ridingMode)
        {
            player.SetOffRidingDoll();
        }

        float hpRestore = 1;
        float mpRestore = 1;

        // The more HP is missing, the larger the growth of max HP: over 70% missing gives 3%, over
        // 40% gives 2%, over 20% gives 1%, otherwise none. With maxHp 100 and hp 25, 75 is
        // missing, so maxHp becomes 103 and hp is then filled to 103.
        if ((dataSet.maxHp[0] - dataSet.hp[0]) > dataSet.maxHp[0] * 0.7f)
        {
            hpRestore = 1.03f;
        }
        else if ((dataSet.maxHp[0] - dataSet.hp[0]) > dataSet.maxHp[0] * 0.4f)
        {
            hpRestore = 1.02f;
        }
        else if ((dataSet.maxHp[0] - dataSet.hp[0]) > dataSet.maxHp[0] * 0.2f)
        {
            hpRestore = 1.01f;
        }


        if ((dataSet.maxMp[0] - dataSet.mp[0]) > dataSet.maxMp[0] * 0.7f)
        {
            mpRestore = 1.03f;
        }
        else if ((dataSet.maxMp[0] - dataSet.mp[0]) > dataSet.maxMp[0] * 0.4f)
        {
            mpRestore = 1.02f;
        }
        else if ((dataSet.maxMp[0] - dataSet.mp[0]) > dataSet.maxMp[0] * 0.2f)
        {
            mpRestore = 1.01f;
        }

        // Growth is applied before the refill, so the refill reaches the new maximum; RoundToInt
        // keeps the values whole.
        dataSet.maxHp[0] = Mathf.RoundToInt(dataSet.maxHp[0] * hpRestore);
        dataSet.maxMp[0] = Mathf.RoundToInt(dataSet.maxMp[0] * mpRestore);

        dataSet.hp[0] = dataSet.maxHp[0];
        dataSet.mp[0] = dataSet.maxMp[0];

        SetHpBar();

        // The current facing and position are stored before the player object is destroyed, since
        // they can no longer be read afterwards.
        dataSet.startAngle = playerObj.transform.rotation.eulerAngles.y;
        dataSet.startPoint = playerObj.transform.position;
        fm.Close();

        tentObj = Instantiate(Resources.Load("Character/camping"), playerObj.transform.position, Quaternion.Euler(-13, 178.3f, 10.8f)) as GameObject;
        // The tent takes the player's object name, so later lookups of "playerObj" by name find
        // the tent.
        tentObj.name = "playerObj";
        tenting = true;

        Destroy(playerObj);

        dataSet.BGMVolumeDown(1);
        // Marks an event as running so MovingOperate and the field menu stay blocked during the
        // sleep sequence.
        dataSet.eo.eventOperating = true;
        Invoke("SleepTalk", 1);
    }

    /// <summary>
    /// Hides the top-right buttons and the joystick, and tells the top-left group to take its left
    /// state.
    /// </summary>
    public void SetLeft()
    {
        dataSet.ui.playUI.topRight.alpha = 0;
        dataSet.ui.playUI.topRight.interactable = false;
        HideJoystick();
        transform.Find("TopLeft").GetComponent<AlphaControll>().SetLeft();
    }

    /// <summary>
    /// Restores the UI unless play UI is turned off; the top-right buttons stay hidden during a
    /// battle. The joystick comes back after 0.2 seconds, and only if no event has started by then.
    /// </summary>
    public void SetRight()
    {
        if (!dataSet.noPlayUI)
        {
            if (!dataSet.bs.battleStart)
            {
                dataSet.ui.playUI.topRight.alpha = 1;
                dataSet.ui.playUI.topRight.interactable = true;
            }
            transform.Find("TopLeft").GetComponent<AlphaControll>().SetRight();
        }

        Invoke("JoystickOn", 0.2f);
    }

    void JoystickOn()
    {
        if (!dataSet.eo.eventOperating)
        {
            ShowJoystick();
        }
    }

    void SleepTalk()
    {
        ui.ShowMiniTalk(tentObj.transform.Find("talkPoint").gameObject, 0, 2f);
        Invoke("SleepSound", 1);
    }

    void SleepSound()
    {
        dataSet.PlaySound("sleep");
        // Fades for 4 seconds and then calls OpenDiary on this object by name, ending the tent
        // chain.
        dataSet.ui.SetFadePanel(gameObject, "OpenDiary", 4, false);
    }

    void OpenDiary()
    {
        ui.MakePanel_topUI("diaryPanel");
    }

    private void MakePanel(string pName)
    {
        ui.MakePanel(pName);
    }

    /// <summary>
    /// Opens the world map only when the player is standing still, no event is running and no panel
    /// is open.
    /// </summary>
    void ShowWorldMap()
    {
        if (!player.moving && !dataSet.eo.eventOperating && dataSet.ui.panelList.Count == 0)
        {
            ui.MakePanel("mapPanel");
        }
    }

    /// <summary>
    /// Mode 0 is tap-to-move and hides the joystick; any other value shows it. SetStart passes the
    /// saved setting, which is 0 when no key exists.
    /// </summary>
    public void SetMovingMode(int num)
    {
        if (num == 0)
        {
            joystickMode = false;
            joystickPanel.alpha = 0;
            joystickPanel.interactable = false;
            joystickPanel.blocksRaycasts = false;
        }
        else
        {
            joystickMode = true;
            joystickPanel.alpha = 1;
            joystickPanel.interactable = true;
            joystickPanel.blocksRaycasts = true;
        }
    }

    /// <summary>
    /// Toggles the mini map and its flag in DataSet. eventOperating stays true for 0.1 seconds, and
    /// MovingOperate is gated on it, so the same tap does not also move the player.
    /// </summary>
    void ShowMiniMap()
    {
        if (!dataSet.eo.eventOperating)
        {
            dataSet.eo.eventOperating = true;
            player.StopMoving("idle");
            if (dataSet.miniMapOn)
            {
                player.MiniMapOff();
                dataSet.miniMapOn = false;
            }
            else
            {
                player.MiniMapOn();
                dataSet.miniMapOn = true;
            }

            Invoke("MiniMapTouchOff", 0.1f);
        }
    }

    void MiniMapTouchOff()
    {
        dataSet.eo.eventOperating = false;
    }

    bool blockFieldMenuClose;
    public bool blockMoving;
    public bool warping;
    /// <summary>
    /// Toggles the field menu, but not while blockFieldMenuClose is set by a tutorial step or while
    /// a warp is running. Opening stops the player, marks an event as running and refreshes the
    /// gold text. Closing only stops the player and closes the menu.
    /// </summary>
    public void ShowFieldMenu()
    {
        if (!blockFieldMenuClose && !warping)
        {
            if (fm.opened == false)
            {
                if(dataSet.switchList[53] == false)
                    CheckTuto();

                transform.Find("TopLeft/menuTitle/goldPanel/goldText").GetComponent<Text>().text = dataSet.gold.ToString();
                dataSet.ui.playUI.topRight.alpha = 0;
                dataSet.ui.playUI.topRight.interactable = false;
                fm.transform.Find("closeBlack").GetComponent<Image>().enabled = true;

                dataSet.eo.eventOperating = true;
                player.StopMoving("idle");
                fm.Open();
            }
            else
            {
                fm.transform.Find("closeBlack").GetComponent<Image>().enabled = false;
                player.StopMoving("idle");
                fm.Close();
            }
        }
    }

    /// <summary>
    /// Freezes the player by setting nav speed to zero and marking an event; BlockRelease runs
    /// after the given number of seconds.
    /// </summary>
    public void BlockAndRelease(float times)
    {
        dataSet.eo.eventOperating = true;
        player.nav.speed = 0;
        blockMoving = true;
        Invoke("BlockRelease", times);
    }

    /// <summary>
    /// While the field menu is still closing, it checks again every second. After that,
    /// eventOperating stays true only if an event point is active. Nav speed is not restored here.
    /// </summary>
    void BlockRelease()
    {
        if(fm.closing)
        {
            Invoke("BlockRelease", 1);
        }
        else
        {
            blockMoving = false;
            dataSet.eo.eventOperating = dataSet.eo.nowEventPoint != null;
        }

    }

    private void ShowSportTimeInfo()
    {
        ui.ShowInfoWindow(500, "#num", dataSet.GetSportTimePercent().ToString());
    }


    public void HideFieldMenuButton()
    {
        fieldMenuButton.GetComponent<Button>().interactable = false;
    }

    public void ShowFieldMenuButton()
    {
        fieldMenuButton.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Returns the unsigned angle from fwd to targetDir, or 360 minus it when AngleDir reports -1.
    /// The callers pass screen vectors in the XY plane, so the cross product lies on Z, its dot
    /// with up is zero and the plain 0–180 angle comes back; the callers add the sign themselves
    /// from the x component.
    /// </summary>
    float AngleBetweenTwoVectors(Vector3 fwd, Vector3 targetDir)
    {
        float angle = Vector3.Angle(fwd, targetDir);

        if (AngleDir(fwd, targetDir, Vector3.up) == -1)
        {
            angle = (360 - angle);

            if (angle > 359.999)
                angle = -360;

            return angle;
        }
        else
        {
            return angle;
        }
    }


    /// <summary>
    /// Tells which side of fwd targetDir lies on around the up axis: 1 for one side, -1 for the
    /// other, 0 when the cross product has no component along up.
    /// </summary>
    int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (dir > 0.0)
        {
            return 1;
        }
        else if (dir < 0.0)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    void HideJoystick()
    {
        if (joystickMode)
        {
            joystickPanel.alpha = 0;
            joystickPanel.interactable = false;
            joystickPanel.blocksRaycasts = false;
        }
    }

    void ShowJoystick()
    {
        if (joystickMode)
        {
            joystickPanel.alpha = 1;
            joystickPanel.interactable = true;
            joystickPanel.blocksRaycasts = true;
        }
    }

    /// <summary>
    /// Steers with the on-screen joystick. Only touches below and left of 2.6 times the joystick
    /// centre in screen pixels count. With anchoredPosition (100,100) and multiRatio 1, the centre
    /// is at (100,100) and the accepted area is x and y below 260. A touch at (100,200) gives
    /// vector (0,100), angle 0, and a facing of -25 degrees.
    /// </summary>
    void JoystickMoving()
    {
        if (Input.mousePosition.x < jPos.anchoredPosition.x * multiRatio * 2.6f)
        {
            if (Input.mousePosition.y < jPos.anchoredPosition.y * multiRatio * 2.6f)
            {
                mouseVector = new Vector3(Input.mousePosition.x - jPos.anchoredPosition.x * multiRatio, Input.mousePosition.y - jPos.anchoredPosition.y * multiRatio, 0);
                float mouseAngle = AngleBetweenTwoVectors(new Vector3(0, 1, 0), mouseVector);

                // Gives left-of-centre touches a negative angle, so a touch straight right gives
                // 90 and straight left gives -90.
                if (mouseVector.x < 0)
                {
                    mouseAngle = -mouseAngle;
                }

                // Steers the party leader when there is one, otherwise the player object. The
                // target is 3.5 units ahead and 3 units up, then dropped to the floor by
                // GetBottomPoint.
                if (dataSet.leaderObj)
                {
                    dataSet.leaderObj.transform.rotation = Quaternion.Euler(0, mouseAngle - 25, 0);
                    Vector3 mPoint = GetBottomPoint(dataSet.leaderObj.transform.position + dataSet.leaderObj.transform.forward * 3.5f + new Vector3(0, 3, 0));
                    player.MoveToPoint(mPoint, "run", "idle");
                }
                else
                {
                    playerObj.transform.rotation = Quaternion.Euler(0, mouseAngle - 25, 0);
                    Vector3 mPoint = GetBottomPoint(playerObj.transform.position + playerObj.transform.forward * 3.5f + new Vector3(0, 3, 0));
                    player.MoveToPoint(mPoint, "run", "idle");
                }
            }
        }
    }

    /// <summary>
    /// Fallback used when the click does not hit a walkable tag. It steers toward the mouse
    /// direction measured from the screen centre, using the same angle and look-ahead as
    /// JoystickMoving.
    /// </summary>
    void NonNavmeshMoving()
    {
        mouseVector = new Vector3(Input.mousePosition.x - halfScreenWidth, Input.mousePosition.y - halfScreenHeight, 0);
        float mouseAngle = AngleBetweenTwoVectors(new Vector3(0, 1, 0), mouseVector);

        if (mouseVector.x < 0)
        {
            mouseAngle = -mouseAngle;
        }

        if (dataSet.leaderObj)
        {
            dataSet.leaderObj.transform.rotation = Quaternion.Euler(0, mouseAngle - 25, 0);
            Vector3 mPoint = GetBottomPoint(dataSet.leaderObj.transform.position + dataSet.leaderObj.transform.forward * 3.5f + new Vector3(0, 3, 0));
            player.MoveToPoint(mPoint, "run", "idle");
        }
        else
        {
            playerObj.transform.rotation = Quaternion.Euler(0, mouseAngle - 25, 0);
            Vector3 mPoint = GetBottomPoint(playerObj.transform.position + playerObj.transform.forward * 3.5f + new Vector3(0, 3, 0));
            player.MoveToPoint(mPoint, "run", "idle");
        }
    }

    bool wallSoundOff;

    void SetOffFootWithWall()
    {
        wallSoundOff = false;
    }

    /// <summary>
    /// Finds a reachable point below or near the given point. It first tries a downward ray on
    /// layer 11 that must hit a "walkFloor" collider. Otherwise it drops the point to the player's
    /// height and samples the NavMesh within 8 units. If both fail, it plays a foot sound at most
    /// once per second and returns a point one unit in front of the player. This method also writes
    /// the shared hit field.
    /// </summary>
    public Vector3 GetBottomPoint(Vector3 point)
    {
        bool walkOnFloor = false;

        if (Physics.Raycast(point, new Vector3(0,-1,0), out hit, 2000, bitLayer))
        {
            if(hit.collider.gameObject.tag == "walkFloor")
            {
                point = hit.point;
                walkOnFloor = true;
            }
        }

        NavMeshHit hitPoint;
        if (walkOnFloor == false)
        {
            bool closePoint = false;
            point = new Vector3(point.x, player.transform.position.y, point.z);
            if (NavMesh.SamplePosition(point, out hitPoint, 8f, NavMesh.AllAreas))
            {
                point = hitPoint.position;
                closePoint = true;
            }

            if (closePoint == false)
            {
                if (wallSoundOff == false)
                {
                    wallSoundOff = true;
                    dataSet.PlaySound("foot");
                    Invoke("SetOffFootWithWall", 1);
                }

                point = player.transform.position + player.transform.forward;
            }
        }

        return point;
    }

    /// <summary>
    /// Snaps the point down to a "walkFloor" hit if there is one, with no NavMesh fallback;
    /// otherwise the point comes back unchanged.
    /// </summary>
    public Vector3 GetBottomPoint_simple(Vector3 point)
    {
        RaycastHit floorHit;
        if (Physics.Raycast(point, new Vector3(0, -1, 0), out floorHit, 2000, bitLayer))
        {
            if (floorHit.collider.gameObject.tag == "walkFloor")
            {
                point = floorHit.point;
            }
        }
       

        return point;
    }

    /// <summary>
    /// Runs 0.1 seconds after a held click, and only when data is ready and no event, talk, panel,
    /// menu or UI animation is active. In tap mode it raycasts from the camera. Floor hits go to
    /// the hit point, items and map gates go to a NavMesh destination from the event object, and
    /// any other result falls back to direction steering. In joystick mode it calls JoystickMoving
    /// instead.
    /// </summary>
    void MovingOperate()
    {
        if (dataSet.dataSetSetting && !dataSet.eo.eventOperating && !ui.nowTalkPanel && !fieldMenuButton.GetComponent<PressChecker>().Check() &&
            !fm.opened && !ui.nowPanel && ui.panelList.Count == 0 && !ui.nowUIanimating)
        {
            if (!joystickMode)
            {
                ray = mainCamera.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray.origin, ray.direction, out hit, 2000, bitLayer))
                {
                    string hitTag = hit.collider.gameObject.tag;
                    if (hitTag == "walkFloor" || hitTag == "mapGate" || hitTag == "item")
                    {
                        Vector3 targetPoint = hit.point;
                        if (hitTag == "item")
                        {
                            
                            targetPoint = dataSet.eo.NavDestination(hit.collider.gameObject.transform.position);
                        }
                        else if (hitTag == "mapGate")
                        {

                            targetPoint = dataSet.eo.NavDestination(hit.point);

                        }

                        // While the player stands in an event trigger, clicking within the event's
                        // meeting range, scaled by its x scale, starts that event at once.
                        // Clicking farther away walks to the raw hit point and forgets the event.
                        // With no event object, the player moves and the trigger flag is cleared.
                        if (dataSet.triggerStaying)
                        {
                            if (dataSet.lastEventObj)
                            {
                                if (Vector3.Distance(dataSet.lastEventObj.transform.position, hit.point) <= dataSet.lastEventObj.GetComponent<EventLoader>().meetingRange * dataSet.lastEventObj.transform.localScale.x)
                                {
                                    dataSet.lastEventObj.SendMessage("StartEventDirectly");
                                }
                                else
                                {
                                    playerObj.transform.LookAt(hit.point);
                                    // Keeps only the yaw from LookAt, so the player does not tilt
                                    // toward a lower or higher hit point.
                                    playerObj.transform.rotation = Quaternion.Euler(0, playerObj.transform.rotation.eulerAngles.y, 0);
                                    player.MoveToPoint(hit.point, "run", "idle");
                                    Instantiate(movingPointEffect, hit.point, Quaternion.identity);
                                    dataSet.lastEventObj = null;
                                }
                            }
                            else
                            {
                                player.MoveToPoint(targetPoint, "run", "idle");
                                Instantiate(movingPointEffect, hit.point, Quaternion.identity);
                                dataSet.triggerStaying = false;
                            }
                        }
                        else
                        {
                            player.MoveToPoint(targetPoint, "run", "idle");
                            Instantiate(movingPointEffect, hit.point, Quaternion.identity);
                        }
                    }
                    else
                    {
                        NonNavmeshMoving();
                    }
                }
                else
                {
                    NonNavmeshMoving();
                }
            }
            else
            {
                JoystickMoving();
            }
        }
    }
    
    /// <summary>
    /// Each frame with the button held and no menu button pressed schedules MovingOperate, so a
    /// held click keeps re-aiming. It also eases the soul stone fill toward ds. For example, with
    /// fill 0.5, ds 0.8 and deltaTime 0.02, the fill grows by about 0.0198. Within 0.02 of ds it
    /// snaps, updates the text and the full effect, and stops.
    /// </summary>
    private void FixedUpdate()
    {
        if (noControl == false && !tenting && !warping)
        {
            if (Input.GetMouseButton(0) && !fChecker.Check() && !fChecker2.Check() && !fChecker3.Check())
            {
                Invoke("MovingOperate", 0.1f);
            }

            if (stoneFillStart)
            {
                if (Mathf.Abs(soulStone.fillAmount - ds) > 0.02)
                {
                    soulStone.fillAmount += (ds - soulStone.fillAmount) * Time.deltaTime * 3.3f;
                }
                else
                {
                    if (ds >= 1)
                    {
                        fullEffect.enabled = true;
                    }
                    else
                    {
                        fullEffect.enabled = false;
                    }
                    soulText.text = dataSet.soul + "/" + dataSet.maxSoul;
                    soulStone.fillAmount = ds;
                    stoneFillStart = false;
                }
            }
        }
    }


    /// <summary>
    /// Returns false, and shows a talk window and closes the menu, when one of the listed switch
    /// pairs has its first switch on and its second off. Only the first matching pair is handled;
    /// if none match, the home warp is allowed.
    /// </summary>
    bool HomeMagicCheck()
    {
        bool canUse = true;
        if (dataSet.switchList[76] && !dataSet.switchList[77])
        {
            canUse = false;
            ui.ShowTalkWindow("Airuddy", 1255, "normal", 1, false);
            fm.Close();
        }
        else if (dataSet.switchList[120] && !dataSet.switchList[118])
        {
            canUse = false;
            ui.ShowTalkWindow("Airuddy", 1359, "normal", 1, false);
            fm.Close();
        }
        else if (dataSet.switchList[118] && !dataSet.switchList[122])
        {
            canUse = false;
            ui.ShowTalkWindow("Airuddy", 1352, "normal", 1, false);
            fm.Close();
        }
        else if (dataSet.switchList[127] && !dataSet.switchList[132])
        {
            canUse = false;
            ui.ShowTalkWindow("Adrian", 1557, "normal", 1, false);
            fm.Close();
        }
        else if (dataSet.switchList[137] && !dataSet.switchList[138])
        {
            canUse = false;
            ui.ShowTalkWindow("Airuddy", 1790, "normal", 1, false);
            fm.Close();
        }

        else if (dataSet.switchList[225] && !dataSet.switchList[226])
        {
            canUse = false;
            ui.ShowTalkWindow("Airuddy", 3798, "normal", 1, false);
            fm.Close();
        }

        return canUse;
    }

    

    /// <summary>
    /// Plays the warp pose and effect and sets warping, which stops FixedUpdate input and
    /// ShowFieldMenu. The warp sound follows at 2.2 seconds and the player is removed at 2.5
    /// seconds. It also runs the next tutorial step.
    /// </summary>
    void WarpAnimation()
    {
        player.Animate("warp", 0.14f);
        warping = true;
        dataSet.eo.eventOperating = true;
        playerObj.transform.rotation = Quaternion.Euler(0, 156, 0);
        blockFieldMenuClose = false;
        Instantiate(Resources.Load("Effect/warpEffect3") as GameObject, playerObj.transform.position, Quaternion.identity);
        Invoke("DestroyPlayerObj", 2.5f);
        Invoke("WarpSound", 2.2f);
        CheckTuto();
    }

    /// <summary>
    /// Warps home if HomeMagicCheck allows it. In the one named room, the house music plays unless
    /// switch 160 is on without 205 or 240. It removes the field menu and its buttons, then starts
    /// WarpAnimation: after 0.5 seconds when dismounting was needed, at once with a sound
    /// otherwise.
    /// </summary>
    public void GoHomeMagic()
    {
        if (HomeMagicCheck())
        {
            if (dataSet.nowSceneName == "Room_Vernic")
            {
                bool backToOriginBGM = true;
                if (dataSet.switchList[160])
                {
                    backToOriginBGM = false;
                }

                if (dataSet.switchList[205] || dataSet.switchList[240])
                {
                    backToOriginBGM = true;
                }

                if (backToOriginBGM)
                {
                    dataSet.ChangeBGM("WitchHouse", "BGM_AiruddyHouse");
                }
            }

            dataSet.eo.eventOperating = true;
            // Unity's object test is false once fm has been destroyed, so a second call does not
            // try to destroy the menu again.
            if (fm)
            {
                Destroy(fm.gameObject);
                Destroy(transform.Find("TopLeft/menuTitle").gameObject);
                Destroy(transform.Find("TopLeft/button_fieldMenu").gameObject);
            }

            if (player.SetOffRidingDoll())
            {
                Invoke("WarpAnimation", 0.5f);
            }
            else
            {
                dataSet.PlaySound("magic_1");
                WarpAnimation();
            }
        }
    }

    void WarpSound()
    {
        dataSet.PlaySound("magic_3");
    }

    void DestroyPlayerObj()
    {
        Destroy(playerObj);
        // One second after the player disappears, FadeForGoHome fades and then calls
        // ChangeSceneToHome by name.
        Invoke("FadeForGoHome", 1);
    }

    void FadeForGoHome()
    {
        dataSet.eo.eventOperating = false;
        ui.SetFadePanel(gameObject, "ChangeSceneToHome", 1, false);
    }

    void ChangeSceneToHome()
    {
        // Sets warped in DataSet before loading the home scene named in DataSet.
        dataSet.warped = true;
        dataSet.eo.eventOperating = false;
        dataSet.ChangeScene(dataSet.nowHomeName);
    }

    public void PlayerAnimate(string s, float times)
    {
        player.Animate(s, times);
    }

    /// <summary>
    /// After a battle, reads life from the enemy object, or else from the basic object if it has
    /// Obj_basic. A positive value is added to soul and the next event runs; zero or no object
    /// jumps to the event tagged "gt".
    /// </summary>
    private void SetSoulAfterBattle()
    {
        float life = 0;
        if (dataSet.eo.el.enemyObj)
        {
            life = dataSet.eo.el.enemyObj.GetComponent<Obj_basic>().life;
        }
        else if (dataSet.eo.el.basicObj && dataSet.eo.el.basicObj.GetComponent<Obj_basic>())
        {
            life = dataSet.eo.el.basicObj.GetComponent<Obj_basic>().life;
        }

        if (life > 0)
        {
            PlusSoul(life);
            dataSet.eo.el.DoNextEvent();
        }
        else
        {
            dataSet.eo.el.DoEventByTag("gt");
        }
    }

    /// <summary>
    /// Adds to soul, caps it at maxSoul and stores the target fill ratio. FixedUpdate then animates
    /// the stone toward it. With soul 8 of 10 and power 5, soul becomes 10 and ds becomes 1, so the
    /// full effect turns on.
    /// </summary>
    public void PlusSoul(float power)
    {
        dataSet.soul += power;
        if (dataSet.soul > dataSet.maxSoul)
        {
            dataSet.soul = dataSet.maxSoul;
        }
        ds = dataSet.soul / dataSet.maxSoul;
        stoneFillStart = true;
    }

    /// <summary>
    /// String overload that parses the amount with float.Parse, which throws on text that is not a
    /// number; it then applies the same cap and animation.
    /// </summary>
    void PlusSoul(string power)
    {
        dataSet.soul += float.Parse(power);
        if (dataSet.soul > dataSet.maxSoul)
        {
            dataSet.soul = dataSet.maxSoul;
        }
        ds = dataSet.soul / dataSet.maxSoul;
        stoneFillStart = true;
    }

    /// <summary>
    /// Set by PlusSoul and cleared by FixedUpdate once the stone fill reaches ds, the target fill
    /// ratio from 0 to 1.
    /// </summary>
    bool stoneFillStart;
    float ds;
    /// <summary>
    /// Redraws soul, HP and MP at once, without the eased stone animation; max values are floored
    /// before they reach the bars.
    /// </summary>
    public void SetHpBar()
    {
        soulStone.fillAmount = dataSet.soul / dataSet.maxSoul;
        soulText.text = dataSet.soul + "/" + dataSet.maxSoul;
        playerHpBar.SetValue(dataSet.hp[0], Mathf.Floor(dataSet.maxHp[0]));
        playerMpBar.SetValue(dataSet.mp[0], Mathf.Floor(dataSet.maxMp[0]));
        if (dataSet.maxSoul == dataSet.soul)
        {
            fullEffect.enabled = true;
        }
        else
        {
            fullEffect.enabled = false;
        }
    }

    /// <summary>
    /// Advances the tutorial by at most one step per call. Only the first matching branch runs, and
    /// each branch sets its own switch, so no step repeats. The else-if order decides which step
    /// runs when several conditions are true.
    /// </summary>
    void CheckTuto()
    {
        if (dataSet.switchList[11] && !dataSet.switchList[22])
        {
            playUIParent.Find("button_fieldMenu").GetComponent<Button>().interactable = true;
            ui.SetObjSign_UI(playUIParent.Find("button_fieldMenu"));

            dataSet.switchList[22] = true;
        }
        else if (dataSet.switchList[22] && !dataSet.switchList[251])
        {
            // This step limits the field menu to its home button, points a sign at it, and blocks
            // both closing the menu and moving until the warp.
            noControl = false;
            UnabledFieldMenu();
            playUIParent.Find("FieldMenu/button_home").GetComponent<Button>().interactable = true;
            ui.SetObjSign_UI(GameObject.Find("button_home").transform);

            blockFieldMenuClose = true;
            blockMoving = true;

            dataSet.switchList[251] = true;
        }
        else if (dataSet.switchList[22] && !dataSet.switchList[17])
        {
            if (ui.signObj)
            {
                Destroy(ui.signObj);
            }
        }
        else if (dataSet.switchList[53] && !dataSet.switchList[63])
        {
            // Opens the menu before disabling it, so only the home button can be used.
            ShowFieldMenu();
            UnabledFieldMenu();
            playUIParent.Find("FieldMenu/button_home").GetComponent<Button>().interactable = true;
            ui.SetObjSign_UI(GameObject.Find("button_home").transform);

            blockFieldMenuClose = true;
            blockMoving = true;
            dataSet.eo.eventOperating = true;

            dataSet.switchList[63] = true;
        }
        else if (dataSet.switchList[63] && !dataSet.switchList[64])
        {
            if (ui.signObj)
            {
                Destroy(ui.signObj);
            }

            dataSet.eo.eventOperating = true;

            dataSet.switchList[64] = true;
        }
        else if (dataSet.switchList[52] && !dataSet.switchList[254])
        {
            playUIParent.Find("button_fieldMenu").GetComponent<Button>().interactable = true;
            ui.SetObjSign_UI(playUIParent.Find("button_fieldMenu"));

            dataSet.switchList[254] = true;
        }
        else if (dataSet.switchList[254] && !dataSet.switchList[255])
        {
            
            UnabledFieldMenu();
            playUIParent.Find("FieldMenu/button_home").GetComponent<Button>().interactable = true;
            ui.SetObjSign_UI(GameObject.Find("button_home").transform);

            blockFieldMenuClose = true;
            blockMoving = true;
            
            dataSet.switchList[255] = true;
        }
    }

    /// <summary>
    /// Called when an event ends; it toggles the field menu and redraws the bars.
    /// </summary>
    public void EndEvent()
    {
        ShowFieldMenu();
        SetHpBar();
    }

    void UnabledFieldMenu()
    {
        fm.SetInteractableFalse();
    }

}

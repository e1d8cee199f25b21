/*
 * Plays a scripted conversation when a layer-12 collider enters this trigger, choosing one
 * talkList entry based on the switches in switchNums. StartEvent turns the two parties toward each
 * other, hides field UI, parses the chosen entry, and shows its first line through UIOperator.
 * DoNextEvent advances one line per call and closes the window after the last one. EndEvent can
 * first run the player back to backPoint; EventReset then restores camera, music, speed and UI,
 * turns on the openSwitch switches, and clears eventOperating.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalkEvent : MonoBehaviour {
    private DataSet dataSet;

    private UIOperator ui;

    private string[] talkIDs;
    private int[] talkNums;
    private int step;

    private Player player;
    private GameObject playerObj;

    private bool setting;

    public List<int> switchNums = new List<int>();
    public List<string> talkList = new List<string>();

    public int illustDirection = 1;
    public string basicEmotion = "normal";

    public GameObject backPoint;

    public bool playerToTargetSee = true;
    public bool targetToPlayerSee = true;
    public bool setIniAngleAfterTalk = true;

    public int[] openSwitch;

    private bool blockEvent;

    private float iniAngle;
	// Use this for initialization
	void Start () {
        // Captured before any LookAt so that EventReset can restore the original facing.
        iniAngle = transform.rotation.eulerAngles.y;
        // References are fetched 0.2 s after Start, and setting keeps the trigger inactive until
        // then.
        Invoke("SetIt", 0.2f);
    }

    void SetIt()
    {
        dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
        ui = dataSet.ui;
        playerObj = dataSet.playerObj;
        player = playerObj.GetComponent<Player>();
        setting = true;
    }

    void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject.layer == 12)
        {
            if (setting && !blockEvent)
            {
                if (ui.panelList.Count == 0 && !dataSet.eo.eventOperating)
                {
                    StartEvent();
                }
            }
        }
    }

    void StartEvent()
    {
        if (playerToTargetSee)
        {
            playerObj.transform.LookAt(gameObject.transform.position);
            playerObj.transform.rotation = Quaternion.Euler(0, playerObj.transform.rotation.eulerAngles.y, 0);
        }

        if (targetToPlayerSee)
        {
            gameObject.transform.LookAt(playerObj.transform.position);
            gameObject.transform.rotation = Quaternion.Euler(0, gameObject.transform.rotation.eulerAngles.y, 0);
        }

        if(ui.playUI)
        {
            ui.playUI.soulStone.gameObject.GetComponent<Animator>().CrossFade("level_1", 0.3f);
            ui.playUI.SetLeft();
        }
        
        player.MiniMapOff();
        if (ui.playUI)
        {
            ui.playUI.HideFieldMenuButton();
            player.StopMoving("idle");
        }

        string[] tmp = new string[0];

        // Walks the entries from last to first and takes the first one whose switch is set; index
        // 0 is always taken as the fallback, so switchNums[0] is never read. For example, with
        // switchNums [0, 50, 80], switch 80 off and switch 50 on, talkList[1] is picked.
        for (int i = 0; i < switchNums.Count; i++)
        {
            int tmpNum = switchNums.Count - 1 - i;

            if (tmpNum == 0 || dataSet.switchList[switchNums[tmpNum]])
            {
                tmp = talkList[tmpNum].Split(',');
                break;
            }
        }

        talkIDs = new string[tmp.Length];
        talkNums = new int[tmp.Length];
        // Each entry is a comma-separated list of id:number pairs; for example, "a:12,b:13" gives
        // talkIDs [a, b] and talkNums [12, 13]. A pair without a colon, or with a non-integer
        // number, makes the indexing or int.Parse throw.
        for (int i = 0; i < tmp.Length; i++)
        {
            talkIDs[i] = tmp[i].Split(':')[0];
            talkNums[i] = int.Parse(tmp[i].Split(':')[1]);
        }
        ui.instTalkObj = gameObject;
        dataSet.eo.eventOperating = true;
        step = 0;
        ui.ShowTalkWindow(talkIDs[step], talkNums[step], basicEmotion, illustDirection);
    }

    void DoNextEvent()
    {
        // talkIDs is null only if StartEvent has not yet run on this object; in that case the
        // window is simply closed.
        if (talkIDs == null)
        {
            step = 0;
            ui.instTalkObj = null;
            ui.CloseTalkWindow();
            Invoke("EndEvent", 0.2f);
        }
        else
        {
            // step moves one line per call. After the last index it resets to 0 so the next talk
            // starts from the beginning.
            if (step < talkIDs.Length - 1)
            {
                step += 1;
                ui.ShowTalkWindow(talkIDs[step], talkNums[step], basicEmotion, illustDirection);
            }
            else
            {
                step = 0;

                ui.instTalkObj = null;
                ui.CloseTalkWindow();
                Invoke("EndEvent", 0.2f);
            }
        }
    }

    void EndEvent()
    {
        if (backPoint)
        {
            // eventOperating stays true during the 1 s run back, so other event triggers remain
            // gated until EventReset clears it.
            dataSet.eo.eventOperating = true;
            Player player = dataSet.ui.playUI.player;
            // This is the run speed for the return; EventReset later restores the walk speed from
            // DataSet.
            player.nav.speed = 9;

            player.MoveToPoint_ab(dataSet.ui.playUI.GetBottomPoint(backPoint.transform.position), "run", "idle");
            Invoke("EventReset", 1f);
        }
        else
        {
            EventReset();
        }

        // Set on both paths and cleared by ColliderOn 0.1 s after EventReset, so the talk can
        // start again on a later trigger entry.
        blockEvent = true;
    }

    void EventReset()
    {
        ui.nowEventPoint = null;
        dataSet.eo.nowEventPoint = null;
        dataSet.eo.ignoreCheckingNextEvent = false;
        if (!dataSet.nowHome)
        {
            ui.playUI.ShowFieldMenuButton();
        }
        dataSet.eo.CameraViewSetIni();
        dataSet.PlayNowMapBGM();
        if (dataSet.playerObj)
        {
            playerObj.SendMessage("ShowMiniMap");
        }
        player.nav.speed = dataSet.GetWalkSpeed();
        if (ui.playUI)
        {
            ui.playUI.SetRight();
        }
        if (setIniAngleAfterTalk)
        {
            transform.rotation = Quaternion.Euler(0, iniAngle, 0);
        }

        if (openSwitch.Length > 0)
        {
            for (int i = 0; i < openSwitch.Length; i++ )
            {
                // Each listed switch is turned on when the talk finishes, which can change which
                // talkList entry a later talk picks.
                dataSet.switchList[openSwitch[i]] = true;
            }
        }
        dataSet.eo.eventOperating = false;

        Invoke("ColliderOn", 0.1f);
    }

    void ColliderOn()
    {
        blockEvent = false;
    }
}

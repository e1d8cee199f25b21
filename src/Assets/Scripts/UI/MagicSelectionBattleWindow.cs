/*
 * Runs the battle screen's magic selection window. The player builds a spell from a main slot (0)
 * and two sub slots (1, 2), stored in dataSet.centerSlot, and then casts it. Start finds child
 * objects by path, builds the three preset buttons and the first candidate list, and restores any
 * spell already set. Every slot change passes through SetCenterSlot, which refreshes names,
 * element, power, MP and effects through ShowCenterResult. MagicListButton instances call back
 * into this window and share its touching, nowPreSet and nowSlotNum fields. CheckTuto advances a
 * tutorial kept in dataSet.switchList flags one step per call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

/// <summary>戦闘画面魔法選択窓の機能操作とボタンの機能定義</summary>
public class MagicSelectionBattleWindow : MonoBehaviour
{
    /// <summary>データセットのfile名</summary>
    public DataSet dataSet;

    /// <summary>バトルシステムのfile名</summary>
    BattleSystem bs;

    /// <summary>UIオペレーターのfile名</summary>
    UIOperator ui;

    /// <summary>イベントオペレーターのfile名</summary>
    EventOperator eo;

    /// <summary>魔法スロット番号</summary>
    int slotNum;

    /// <summary>準備中</summary>
    bool setting;

    /// <summary>上ボタンパネル</summary>
    public Transform topPanel;

    /// <summary>いずれかのボタンに触れたか</summary>
    public bool touching;

    /// <summary>メイン魔法名</summary>
    Text mainCircleNameText;

    /// <summary>サブ魔法名</summary>
    Text subCircleNameText;

    /// <summary>魔法MP</summary>
    Text mpText;

    /// <summary>魔法威力</summary>
    Text powerText;

    /// <summary>センターの円の角度を指定するためのrectTransform</summary>
    RectTransform innerCircleRect;

    /// <summary>新しい魔法が現れる位置を指定するためのTransform</summary>
    Transform centerPos;

    /// <summary>魔法一覧が収められている</summary>
    Transform listBoxTrans;

    /// <summary>上記の円しようのrectTransform</summary> 
    RectTransform circle;

    /// <summary>魔法スロットに装着された魔法のImage</summary>
    Image[] centerSlotImage = new Image[3];

    /// <summary>背景ボタンImageを格納するリスト</summary>
    public List<Image> underButton = new List<Image>();

    /// <summary>チェックされた時に使うスプライト</summary>
    public Sprite checkedSprtie;

    /// <summary>通常時のスプライト</summary>
    public Sprite idleSprite;

    /// <summary>今プリセット状態か</summary>
    public bool nowPreSet;

    /// <summary>魔法のエフェクトを表示するためのカメラ</summary>
    public Camera psCamera;

    /// <summary>今発生させている魔法エフェクトのオブジェクト</summary>
    GameObject centerSlotEffect;

    /// <summary>発生位置</summary>
    public Transform centerEffectPos;

    /// <summary>正中線に魔法エフェクトを表示させる</summary>
    public List<GameObject> centerSlotEffectList = new List<GameObject>();

    /// <summary>リセット演出アニメションリスト</summary>
    public List<Animator> dirList = new List<Animator>();

    /// <summary>インフォ窓のリスト</summary>
    public List<CanvasGroup> infoTextList = new List<CanvasGroup>();

    /// <summary>アニメーション用の大きさ比較ratio</summary>
    float animationRatio;

    /// <summary>くるくる回転してるやつのスピード</summary>
    float innerAnimationAngleSpeed;

    /// <summary>くるくる発動中</summary>
    bool innerAnimation;

    /// <summary>背景ボタンListを格納するリスト</summary>
    public List<GameObject> cButtons = new List<GameObject>();

    /// <summary>今表示している背景ボタン群の種別</summary>
    string nowUnderType = string.Empty;

    /// <summary>今選択している魔法スロットの番号</summary>
    public int nowSlotNum;

    /// <summary>使用魔法の魔法種別</summary>
    string type = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        //データセットに触れる
        GameObject systemObj = GameObject.Find("SystemManager");
        dataSet = systemObj.GetComponent<DataSet>();
        ui = systemObj.GetComponent<UIOperator>();
        bs = systemObj.GetComponent<BattleSystem>();
        eo = systemObj.GetComponent<EventOperator>();
        // The window's x scale is read here but replaced by 1 later in Start.
        animationRatio = transform.localScale.x;

        //テキストオブジェクト、原点オブジェクトを特定先コード内で指定する
        mainCircleNameText = transform.Find(gameObject.name + "_sub/centerText_0").GetComponent<Text>();
        subCircleNameText = transform.Find(gameObject.name + "_sub/centerText_1").GetComponent<Text>();
        mpText = transform.Find(gameObject.name + "_sub/centerText_3").GetComponent<Text>();
        powerText = transform.Find(gameObject.name + "_sub/centerText_2").GetComponent<Text>();
        centerPos = transform.Find(gameObject.name + "_sub/underCenterPos").transform;
        listBoxTrans = transform.Find(gameObject.name + "_sub/Circle/mask").transform;
        circle = transform.Find(gameObject.name + "_sub/Circle").GetComponent<RectTransform>();
        // These paths begin with this object's own name plus "_sub". The tutorial methods below
        // instead hard-code "magicSelectionPanel_sub".
        topPanel = transform.Find(gameObject.name + "_sub/TopPanel").transform;

        for (int i = 0; i < 3; i++)
        {
            centerSlotImage[i] = transform.Find(gameObject.name + "_sub/centerSlot/Image_" + i).GetComponent<Image>();
        }

        // infoTextList needs at least three entries. All start hidden, and SetPresetSlot shows
        // those whose preset holds a magic.
        for(int i=0;i < 3;i++)
        {
            infoTextList[i].alpha = 0;
        }

        //閉じるボタンにも自分を登録しておく。Mainスロット選択後、くらませるため。
        GameObject b = transform.Find(gameObject.name + "_sub/button_close").gameObject;
        // The close button gets this object as its target, so the window can be reached from that
        // button.
        b.GetComponent<ButtonBasic>().targetObj = this.gameObject;

        innerCircleRect = transform.Find(gameObject.name + "_sub/centerSlot/innerCircle").GetComponent<RectTransform>();

        psCamera.orthographicSize = 380f;
        // The effect camera is scaled by the UI ratio, and MakeCenterEffectPos applies the same
        // ratio to each effect's children.
        psCamera.gameObject.transform.localScale *= ui.multiRatio;

        // Hides all four preset/center highlight animators 0.2 s after opening.
        Invoke("SetAnimation", 0.2f);

        // Flag 55 makes info text 105 appear only once, and only when a battle has started.
        if(dataSet.switchList[55] == false)
        {
            if(dataSet.bs.battleStart == true)
            {
                ui.ShowInfoText(105, 0f);
                dataSet.switchList[55] = true;
            }
        }

        SetPresetSlot();
        ShowCustomButtonList("innc");   //カスタムボタン一覧をセンターカスタムから指す
        // MakeUnderLine runs 0.05 s later through Invoke, so it reads this value of 1 rather than
        // the scale read above.
        animationRatio = 1;

        //もし何かのスロットに魔法が仕込まれているなら、演出無しで直接魔法スロットに装着
        if (dataSet.centerSlot[0].Length > 0)
        {
            // nowSlotNum is taken from bs, where ShowCenterResult saved it last time. Power is
            // then recomputed for the same slot.
            nowSlotNum = bs.nowMagicSlotNum;
            // While setting is true, CheckTuto does nothing, so restoring slots does not advance
            // the tutorial. Slot 0 is restored first so that SetCenterSlot accepts slots 1 and 2.
            setting = true;
            SetCenterSlot(0, dataSet.centerSlot[0]);
            SetCenterSlot(1, dataSet.centerSlot[1]);
            SetCenterSlot(2, dataSet.centerSlot[2]);
            setting = false;
        }

        CheckTuto();
    }

    /// <summary>クリアボタンが押された時</summary>
    void ClearCenterSlot()
    {
        // Clearing runs 2, 1, 0 because SetCenterSlot rejects slots 1 and 2 once slot 0 is empty.
        // Clearing slot 0 first would leave the sub slots filled and show message 112 twice.
        SetCenterSlot(2, string.Empty);
        SetCenterSlot(1, string.Empty);
        SetCenterSlot(0, string.Empty);
        ui.ShowInfoText(189, 0f);
    }

    /// <summary>スロットのリセット演出及び、次魔法セット用パレットのリセット演出</summary>
    void SetAnimation()
    {
        for(int i=0;i < 4;i++)
        {
            dirList[i].Play("hiding");
        }
    }

    /// <summary>可能なスロットの魔法一覧をボタンにして表示する</summary>
    void ShowCustomButtonList(string type)
    {
        //今表示している魔法一覧が依頼されたものと違うなら
        if (nowUnderType != type)
        {
            //ボタン背景円を押されたカテゴリに応じてチェック
            for (int i = 0; i < 3; i++)
            {
                if (underButton[i].name.Contains(type))
                {
                    underButton[i].sprite = checkedSprtie;
                }
                else
                {
                    underButton[i].sprite = idleSprite;
                }
            }

            //もし過去のボタンが残っているなら、削除しておく
            for (int i = 0; i < cButtons.Count; i++)
            {
                if (cButtons[i])
                {
                    // The old button is renamed before Destroy, which only takes effect at the end
                    // of the frame.
                    cButtons[i].name = "trash";
                    Destroy(cButtons[i].gameObject);
                }
            }

            //リストをかっぽじってます
            cButtons.Clear();

            nowUnderType = type;
            // Cancelling a pending build means fast switching creates one list only. MakeUnderLine
            // reads nowUnderType when it runs, so that list is for the latest type.
            CancelInvoke("MakeUnderLine");
            Invoke("MakeUnderLine", 0.05f);
        }
    }

    /// <summary>表示中の種別に合う魔法のボタンを円状に生成する</summary>
    void MakeUnderLine()
    {
        string style = nowUnderType;

        List<string> ls = new List<string>();

        //もらった情報と魔法スタイルが一致するもののリストを作る
        for (int i = 0; i < dataSet.magicList.Count; i++)
        {
            // The match is a substring test on the magic ID, so "innc" selects every ID that
            // contains it.
            if (dataSet.magicList[i].Contains(style))
            {
                ls.Add(dataSet.magicList[i]);
            }
        }

        //生成するオブジェクトプレハブのロード
        GameObject underCircle = (GameObject)Resources.Load("UI/button_customMagicList");
        //一つ当たり何度ずつずらすのか？10の場合、36度生成時点で10度ずれる
        float shiftPower = 25;

        // Worked example: with shift 25 and three magics, the loop turns the Circle by 0, +25 and
        // -50. Buttons made earlier ride those later turns because they are parented under
        // Circle/mask. The reset at the end then adds +25. Buttons 0, 1 and 2 end at 0, -25 and
        // +25 degrees, a fan spreading alternately around centerPos, assuming the Circle starts
        // unrotated. Four or more magics use 20 for a tighter fan.
        if (ls.Count > 3)
        {
            shiftPower = 20;
        }

        for (int i = 0; i < ls.Count; i++)
        {
            //一つずらす度数を生成順で足し合わせる
            float shiftPower_fin = shiftPower * i;
            if (i % 2 == 0)
            {
                shiftPower_fin = -shiftPower_fin;
            }

            //正中心の円を魔法が一つ増えるたびu度回転させる
            circle.Rotate(0, 0, shiftPower_fin);

            //原点から円ボタンを生成
            var cButton = Instantiate(underCircle, centerPos.transform.position, Quaternion.identity);
            // SetParent keeps the world position, so each button starts at centerPos and is moved
            // only by the rotations that follow.
            cButton.transform.SetParent(listBoxTrans);
            cButton.transform.localScale *= ui.multiRatio * animationRatio;

            //ボタンに魔法画像をセットする
            cButton.transform.Find("Image").GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + ls[i], typeof(Sprite));

            //ボタンに親とmagicIDを落とし込む
            cButton.GetComponent<MagicListButton>().mother = this.GetComponent<MagicSelectionBattleWindow>();
            cButton.GetComponent<MagicListButton>().myID = ls[i];

            //押されたカテゴリ毎に格納させる魔法スロット番号を変更、ボタンに格納する
            switch (style)
            {
                case "innc":
                    cButton.GetComponent<MagicListButton>().mySlotNum = 0;
                    break;

                case "midc":
                    cButton.GetComponent<MagicListButton>().mySlotNum = 1;
                    break;

                case "outc":
                    cButton.GetComponent<MagicListButton>().mySlotNum = 2;
                    break;
            }

            //親のリストに作ったボタンを格納
            cButtons.Add(cButton);
        }

        //すぐ親を戻しとかないとUI変更による変形の際にポンコツ化するぞマジで！！ばーか！！
        circle.rotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>設定した魔法を使う</summary>
    void UseMagic()
    {
        // Called before the checks, and its return value is not used here. The checks below read
        // dataSet.nowNeedMp and dataSet.nowMagicPower.
        dataSet.GetMagicPower(nowSlotNum);

        // In battle: an empty main slot shows 105, too little MP shows 108, and a full HP heal
        // shows 57. Otherwise the spell is cast, the close button is locked and the window closes.
        if (bs.battleStart == true)
        {
            if (dataSet.centerSlot[0].Length == 0)
            {
                ui.ShowInfoText(105, 0);
            }
            else
            {
                if (dataSet.nowNeedMp > dataSet.mp[0])
                {
                    ui.ShowInfoText(108, 1.2f);
                }
                else
                {
                    if (type == "recoverHP")
                    {
                        if (dataSet.hp[0] >= dataSet.maxHp[0])
                        {
                            ui.ShowInfoText(57, 1.5f);
                        }
                        else
                        {
                            ui.ShowInfoText(58, "#power", dataSet.nowMagicPower.ToString(), 1.5f);
                            // MP is spent only after the full-HP check, so a refused heal costs
                            // nothing.
                            dataSet.mp[0] -= dataSet.nowNeedMp;

                            if (bs.battleStart == true)
                            {
                                bs.RecoverPlayerHP(dataSet.nowMagicPower);
                                bs.SetPlayerMpBar();
                            }
                            else
                            {
                                dataSet.RecoverHP(0, dataSet.nowMagicPower);
                            }

                            dataSet.PlaySound("recover");
                            GameObject recover = (GameObject)Resources.Load("MagicPlan/magic_recover_1");
                            Instantiate(recover, dataSet.playerObj.transform.position, Quaternion.identity);
                            bs.SetAgt();
                            // A heal uses up the player's action here. Other spells are handed to
                            // bs.UsePlayerMagic with all three slots.
                            bs.EndActStep();
                            ui.playUI.SetHpBar();

                            transform.Find(gameObject.name + "_sub/button_close").GetComponent<Button>().interactable = false;
                            ui.CloseWindow();
                        }
                    }
                    else
                    {
                        bs.UsePlayerMagic(dataSet.centerSlot);
                        transform.Find(gameObject.name + "_sub/button_close").GetComponent<Button>().interactable = false;
                        ui.CloseWindow();
                    }
                }
            }
        }
        else
        {
            // Outside battle only healing can be used. It heals without closing the window, and
            // any other element shows 119.
            if (dataSet.nowNeedMp > dataSet.mp[0])
            {
                ui.ShowInfoText(108, 1.2f);
            }
            else
            {
                if (type == "recoverHP")
                {
                    if (dataSet.hp[0] >= dataSet.maxHp[0])
                    {
                        ui.ShowInfoText(57, 1.5f);
                    }
                    else
                    {
                        ui.ShowInfoText(58, "#power", dataSet.nowMagicPower.ToString(), 1.5f);
                        dataSet.mp[0] -= dataSet.nowNeedMp;
                        dataSet.RecoverHP(0, dataSet.nowMagicPower);
                        dataSet.PlaySound("recover");
                        ui.playUI.SetHpBar();
                    }
                }
                else
                {
                    ui.ShowInfoText(119, 1.2f);
                }
            }
        }
    }

    /// <summary>プリセットスロットの設定を取得して魔法スロットを作る</summary>
    void SetPresetSlot()
    {
        //プリセットスロットの0.1.2から魔法設定をロードして3つの魔法スロットを作る 
        for (int i = 0; i < 3; i++)
        {
            // Each preset string needs at least three comma-separated entries, and only the part
            // before '+' is kept. For example "x+2,y," gives the IDs "x", "y" and "". The empty ID
            // gets the basic sprite for its position.
            string[] content = dataSet.magicSlot[i].Split(',');
            GameObject pb = transform.Find(gameObject.name + "_sub/button_magicSlot_" + i).gameObject;

            for (int j = 0; j < 3; j++)
            {
                string mID = content[j].Split('+')[0];
                if (mID.Length > 0)
                {
                    pb.transform.Find("Image_" + j).GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + mID, typeof(Sprite));
                    // The preset's info text is shown once any of its three IDs is non-empty.
                    infoTextList[i].alpha = 1f;
                }
                else
                {
                    pb.transform.Find("Image_" + j).GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_basic_" + j, typeof(Sprite));
                }

                // Appends to myIDs without clearing it. SetPresetSlot is called only from Start.
                pb.GetComponent<MagicListButton>().myIDs.Add(mID);
            }
        }
    }

    /// <summary>指定したスロットに魔法を登録する</summary>
    /// <param name="num">置く魔法スロットの番号</param>
    /// <param name="magicID">置く魔法ID</param>
    public void SetCenterSlot(int num, string magicID)
    {
        // Anything after '+' is dropped before the ID is stored or looked up.
        magicID = magicID.Split('+')[0];
        //メインスロットが空なのにサブスロットをセットしてみた、じゃねぇよぉ！！
        if (num > 0)
        {
            // A sub slot is refused with message 112 while the main slot is empty. Nothing is
            // stored, but CheckTuto still runs.
            if (dataSet.centerSlot[0].Length == 0)
            {
                ui.ShowInfoText(112, 0);
            }
            else
            {
                dataSet.centerSlot[num] = magicID;

                if (magicID.Length > 0)
                {
                    centerSlotImage[num].sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + magicID, typeof(Sprite));
                }
                else
                {
                    string pStr = num.ToString();
                    centerSlotImage[num].sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_basic_" + pStr, typeof(Sprite));
                }

                ShowCenterResult();
                innerAnimation = true;
                // Starts the inner circle spin. Update lowers the speed by 0.2 each frame, so it
                // turns for about 40 frames and roughly 164 degrees in total.
                innerAnimationAngleSpeed = 8;
                centerSlotImage[num].GetComponent<Animator>().Play("reShow");
            }
        }
        else
        {
            dataSet.centerSlot[num] = magicID;

            if (magicID.Length > 0)
            {
                centerSlotImage[num].sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + magicID, typeof(Sprite));
            }
            else
            {
                string pStr = num.ToString();
                centerSlotImage[num].sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_basic_" + pStr, typeof(Sprite));
            }

            ShowCenterResult();
            innerAnimation = true;
            innerAnimationAngleSpeed = 8;
            centerSlotImage[num].GetComponent<Animator>().Play("reShow");
        }

        CheckTuto();
    }

    /// <summary>正中線の円を回転させます</summary>
    private void Update()
    {
        if (innerAnimation == true)
        {
            if(innerAnimationAngleSpeed > 0)
            {
                innerCircleRect.Rotate(0, 0, innerAnimationAngleSpeed);
                // The decrease is per frame, not per second, so the spin's length depends on frame
                // rate.
                innerAnimationAngleSpeed -= 0.2f;
            }
            else
            {
                innerAnimation = false;
            }
        }
    }

    /// <summary>中心線に魔法エフェクトを表示させるプレハブ生成関数</summary>
    /// <param name="num">エフェクトの番号</param>
    void MakeCenterEffectPos(int num)
    {
        centerSlotEffect = Instantiate(centerSlotEffectList[num], centerEffectPos.position, Quaternion.identity);
        // The effect is parented to the effect camera. Its children named "0" to "4" are scaled by
        // the UI ratio, and scaling stops at the first missing name.
        centerSlotEffect.transform.SetParent(psCamera.gameObject.transform);

        for (int i = 0; i < 5; i++)
        {
            if (centerSlotEffect.transform.Find(i.ToString()))
            {
                centerSlotEffect.transform.Find(i.ToString()).transform.localScale *= ui.multiRatio;
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>正中線に展開している魔法スロット内の魔法の名前を表示し、その魔法の種別等をストアする</summary>
    void ShowCenterResult()
    {
        string pName = string.Empty;
        mainCircleNameText.text = string.Empty;
        subCircleNameText.text = string.Empty;

        // magicNameStats is indexed in parallel with magicStats, so both lists must have the same
        // order and at least magicStats.Count entries. Only the main slot's entry sets the
        // element.
        for (int i = 0; i < dataSet.magicStats.Count; i++)
        {
            if (dataSet.magicNameStats[i].id == dataSet.centerSlot[0].Split('+')[0])
            {
                mainCircleNameText.text = dataSet.magicNameStats[i].name;
                pName = dataSet.magicStats[i].prop;
            }
            else if (dataSet.magicNameStats[i].id == dataSet.centerSlot[1].Split('+')[0])
            {
                subCircleNameText.text = "+" + dataSet.magicNameStats[i].name + subCircleNameText.text;
            }
            else if (dataSet.magicNameStats[i].id == dataSet.centerSlot[2].Split('+')[0])
            {
                if (subCircleNameText.text.Contains("+"))
                {
                    subCircleNameText.text = subCircleNameText.text + "\n+" + dataSet.magicNameStats[i].name;
                }
                else
                {
                    subCircleNameText.text = "+" + dataSet.magicNameStats[i].name + subCircleNameText.text;
                }
            }
        }

        if (centerSlotEffect)
        {
            centerSlotEffect.name = "trash";
            // Any previous effect is removed before the element switch may create a new one. Only
            // fire, thunder and ice have effects.
            Destroy(centerSlotEffect);
        }

        // If no main magic is found, pName stays empty, so the attack type becomes empty and the
        // element label is blank.
        bs.nowAttackType = pName;
        type = pName;
        string word = string.Empty;

        switch (pName)
        {
            case "fire":
                word = dataSet.GetInfoText(99);
                MakeCenterEffectPos(0);
                break;

            case "thunder":
                word = dataSet.GetInfoText(100);
                MakeCenterEffectPos(1);
                break;

            case "ice":
                word = dataSet.GetInfoText(101);
                MakeCenterEffectPos(2);
                break;

            case "normal":
                word = dataSet.GetInfoText(102);
                break;

            case "recoverHP":
                word = dataSet.GetInfoText(103);
                break;

            case "dark":
                word = dataSet.GetInfoText(104);
                break;
        }

        if (pName != "recoverHP")
        {
            // Label 106 is used for attack power and 107 for the healing amount, each followed by
            // the power for the current slot.
            powerText.text = word + "/" + dataSet.GetInfoText(106) + dataSet.GetMagicPower(nowSlotNum).ToString();
        }
        else
        {
            powerText.text = word + "/" + dataSet.GetInfoText(107) + dataSet.GetMagicPower(nowSlotNum).ToString();
        }

        mpText.text = dataSet.GetInfoText(109) + dataSet.nowNeedMp.ToString();
        // Saving the slot number lets the next Start restore the same selection.
        bs.nowMagicSlotNum = nowSlotNum;
    }

    /// <summary>閉じる</summary>
    void CloseWindow()
    {
        // Clears the attack type and locks the close button before closing. In battle, control
        // returns to the action menu first.
        bs.nowAttackType = "none";
        transform.Find(gameObject.name + "_sub/button_close").GetComponent<Button>().interactable = false;

        if (bs.battleStart == true)
        {
            bs.PreAct("controllMenu");
        }

        ui.CloseWindow();
    }

    /// <summary>魔法スロットへの最初のタッチを制御する</summary>
    void CheckTuto()
    {
        // Flags 7, 8 and 9 are tutorial steps done in order, and each call advances at most one
        // step. When flag 264 is set and 265 is not, flags 8 and 9 are reset so the steps after
        // the first sign run again.
        if(dataSet.bs.battleStart == true && setting == false)
        {
            if (dataSet.switchList[7] == false)
            {
                UnabledButtons();
                Invoke("ShowMainSlotSign", 0.4f);
                dataSet.switchList[7] = true;
            }
            else if (dataSet.switchList[7] == true && dataSet.switchList[8] == false)
            {
                // Step 2 is reached from MagicListButton.GetTouched or SetCenterSlot. It replaces
                // the first sign object with a sign on the center slot.
                GameObject a = GameObject.Find("signObj").gameObject;
                a.name = "trash";
                Destroy(a);
                ui.SetObjSign_UI(transform.Find("magicSelectionPanel_sub/centerSlot"));
                dataSet.switchList[8] = true;
            }
            else if (dataSet.switchList[8] == true && dataSet.switchList[9] == false)
            {
                //センタースロットを触れるようにする
                GameObject pObj = GameObject.Find("magicSelectionPanel_sub").transform.Find("centerSlot").gameObject;
                pObj.GetComponent<Button>().interactable = true;

                //線消す
                GameObject cv = GameObject.Find("blueCurveLine").gameObject;
                Destroy(cv);
                dataSet.switchList[9] = true;
            }
            else if (dataSet.switchList[264] == true && dataSet.switchList[265] == false)
            {
                UnabledButtons();
                Invoke("ShowMainSlotSign", 0.4f);
                dataSet.switchList[8] = false;
                dataSet.switchList[9] = false;
                dataSet.switchList[265] = true;
            }
        }
    }

    /// <summary>サインを表示する</summary>
    void ShowMainSlotSign()
    {
        // Only preset button 0 is re-enabled, leaving it as the one thing the player can drag.
        transform.Find("magicSelectionPanel_sub/button_magicSlot_0").GetComponent<MagicListButton>().enabled = true;

        if (transform.Find("magicSelectionPanel_sub/blueCurveLine"))
        {
            transform.Find("magicSelectionPanel_sub/blueCurveLine").GetComponent<Image>().enabled = true;
        }

        ui.SetObjSign_UI(GameObject.Find("magicSelectionPanel_sub/button_magicSlot_0").transform);
    }

    /// <summary>下記のボタンを無効化する</summary>
    void UnabledButtons()
    {
        Transform pObj = GameObject.Find("magicSelectionPanel_sub").transform;

        pObj.Find("button_close").GetComponent<Button>().interactable = false;
        pObj.Find("button_magicSlot_0").GetComponent<MagicListButton>().enabled = false;
        pObj.Find("button_magicSlot_1").GetComponent<MagicListButton>().enabled = false;
        pObj.Find("button_magicSlot_2").GetComponent<MagicListButton>().enabled = false;
        pObj.Find("button_clear").GetComponent<Button>().interactable = false;
        pObj.Find("button_customSlot_midc").GetComponent<Button>().interactable = false;
        pObj.Find("button_customSlot_outc").GetComponent<Button>().interactable = false;
        pObj.Find("button_customSlot_innc").GetComponent<Button>().interactable = false;
        pObj.Find("centerSlot").GetComponent<Button>().interactable = false;

        // List buttons are disabled 0.1 s later. On the first open, MakeUnderLine builds them 0.05
        // s after Start's ShowCustomButtonList, so they exist by then.
        Invoke("UnabledUnderLine", 0.1f);
    }

    /// <summary>魔法一覧のボタンを無効化する</summary>
    void UnabledUnderLine()
    {
        for (int i = 0; i < cButtons.Count; i++)
        {
            // A disabled MagicListButton skips Update, and GetTouched ignores it, so it can no
            // longer be dragged.
            cButtons[i].GetComponent<MagicListButton>().enabled = false;
        }
    }
}

/*
 * Builds the history window's two paged text views, one for story log entries and one for quest
 * entries, both read from the shared DataSet on the SystemManager object. Start formats every
 * entry into storyList and questList and removes page bars and placeholder text that the entry
 * counts make unneeded. It then calls SetStoryList and SetQuestList, which size each slider at two
 * entries per page and show the highest page first. The slider callbacks redraw only when the
 * rounded page changes, and Update snaps both sliders to whole values after the mouse is released.
 * DataSet switches 248 and 1 drive a tutorial event and a one-time follow-up on close.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class HistoryPanel : MonoBehaviour {

    private DataSet dataSet;

    private GameObject closeButton;

    public Text storyPageText;
    public Slider storySlider;
    private int nowPage_story;

    public Text questPageText;
    public Slider questSlider;
    private int nowPage_quest;

    public Text titleText;

    /// <summary>
    /// Added to each slider's maxValue on top of the page count.
    /// </summary>
    private float rightSpace;

    private int storyPageCount;
    List<string> storyList = new List<string>();

    /// <summary>
    /// Set by either page-change callback so that Update snaps the sliders to whole pages on the
    /// next mouse release.
    /// </summary>
    private bool refresh;

    private int questPageCount;
    List<string> questList = new List<string>();

    void Start()
    {
        dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();

        transform.Find(gameObject.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;

        #region ストーリー関連
        // Field 0 of each comma-split entry is the day put into #day of info text 202, and field 1
        // is the story text number; every "\n\nn" in that text becomes " ]\n\n", closing the
        // opening "[ ".
        for (int i = 0; i < dataSet.storyList.Count; i++)
        {
            //0は日 1はセリフ番号
            string[] cutData = dataSet.storyList[i].Split(',');

            storyList.Add("- " + dataSet.GetInfoText(202).Replace("#day", cutData[0]) + " - \n"
                + "[ " +dataSet.GetStoryText(int.Parse(cutData[1])).Replace("\n\nn"," ]\n\n"));
           }
        #endregion

#region Storyページアンカー消し
        // With fewer than three entries there is only one page, so the page bar is removed.
        if (dataSet.storyList.Count < 3)
            {
                Destroy(transform.Find(gameObject.name + "_sub/storyPanel/pageBar").gameObject);
            }
#endregion

#region クエスト関連

            // An entry containing "questOK" counts as finished, and any other entry as unfinished;
            // e.g. "4,questOK120end" strips field 1 to 120 and shows day 4 under label 205.
            // Unfinished entries are tinted and use label 204.
            List<string> unfinishedOld = new List<string>();
            List<string> finishedOld = new List<string>();
            for (int i = 0; i < dataSet.questList.Count; i++)
            {
                string data = string.Empty;

                string[] cutData = dataSet.questList[i].Split(',');

                if (dataSet.questList[i].Contains("questOK"))
                {
                    data = "- " + dataSet.GetInfoText(202).Replace("#day", cutData[0]) + "  " + dataSet.GetInfoText(205) + "-\n\n"//完了
                   + "[ " + dataSet.GetStoryText(int.Parse(cutData[1].Replace("questOK", string.Empty).Replace("end", string.Empty))).Replace("\n\nn", " ]\n\n");
                    finishedOld.Add(data);
                }
                else
                {
                    data = "<color=#93fff6>- " + dataSet.GetInfoText(202).Replace("#day", cutData[0]) + "  " + dataSet.GetInfoText(204) + "-</color>\n\n"//未完了
                 + "[ " + dataSet.GetStoryText(int.Parse(cutData[1].Replace("quest", string.Empty).Replace("end", string.Empty))).Replace("\n\nn", " ]\n\n");
                    unfinishedOld.Add(data);
                }
            }
#endregion

            List<string> unfinishedNow = new List<string>();
            List<string> finishedNew = new List<string>();
            List<string> finishedOld2 = new List<string>();


#region 新クエスト関連
            // Field 0 is compared with nowStoryLine. Finished quests get label 495 on any line,
            // with slightly different spacing; unfinished ones on the current line get the tinted
            // label 494, and unfinished ones from other lines get label 496.
            for (int i = 0; i < dataSet.simpleQuestList.Count; i++)
            {
                string data = string.Empty;

                string[] cutData = dataSet.simpleQuestList[i].Split(',');

                if (dataSet.simpleQuestList[i].Contains("questOK"))
                {
                    if (int.Parse(cutData[0]) == dataSet.nowStoryLine)
                    {
                        data = "- " + dataSet.GetInfoText(495) + " -\n\n"//完了
                           + "[ " + dataSet.GetStoryText(int.Parse(cutData[1].Replace("questOK", string.Empty).Replace("end", string.Empty))).Replace("\n\nn", " ]\n\n");
                    }
                    else
                    {
                        data = "-" + dataSet.GetInfoText(495) + "-\n\n"//完了
                          + "[ " + dataSet.GetStoryText(int.Parse(cutData[1].Replace("questOK", string.Empty).Replace("end", string.Empty))).Replace("\n\nn", "  ]\n\n");
                    }
                    finishedOld2.Add(data);
                }
                else if (int.Parse(cutData[0]) == dataSet.nowStoryLine)
                {
                    data = "<color=#93fff6>-" + dataSet.GetInfoText(494) + "-</color>\n\n"//未完了
                  + "[ " + dataSet.GetStoryText(int.Parse(cutData[1].Replace("quest", string.Empty).Replace("end", string.Empty))).Replace("\n\nn", " ]\n");
                    unfinishedNow.Add(data);
                }
                else
                {
                    data = "< " + dataSet.GetInfoText(496) + " >\n\n"//前の編
                    + "[ " + dataSet.GetStoryText(int.Parse(cutData[1].Replace("quest", string.Empty).Replace("end", string.Empty))).Replace("\n\nn", " ]\n\n");
                    finishedNew.Add(data);
                }

            }
#endregion

            #region 新しい順に登録
            // The order matters because the slider opens on the last page: unfinished quests of
            // the current line come last, so the player sees them first.
            for (int i = 0; i < finishedNew.Count; i++)
            {
                questList.Add(finishedNew[i]);
            }
            for (int i = 0; i < finishedOld.Count; i++)
            {
                questList.Add(finishedOld[i]);
            }
            for (int i = 0; i < finishedOld2.Count; i++)
            {
                questList.Add(finishedOld2[i]);
            }
            for (int i = 0; i < unfinishedOld.Count; i++)
            {
                questList.Add(unfinishedOld[i]);
            }
            for (int i = 0; i < unfinishedNow.Count; i++)
            {
                questList.Add(unfinishedNow[i]);
            }
#endregion

            #region クエストページアンカー消し
            // With no quests the placeholder infoText_1 stays and the bar goes; otherwise the
            // placeholder goes and the bar stays only from three entries up.
            if (questList.Count == 0)
            {
                Destroy(transform.Find(gameObject.name + "_sub/questPanel/pageBar").gameObject);
            }
            else
            {
                if (questList.Count < 3)
                {
                    Destroy(transform.Find(gameObject.name + "_sub/questPanel/pageBar").gameObject);
                }
                Destroy(transform.Find(gameObject.name + "_sub/questPanel/infoText_1").gameObject);
            }
        #endregion

        // Resolved here, before CheckTuto, which uses it.
        closeButton = transform.Find(gameObject.name + "_sub/button_close").gameObject;

        SetStoryList();
        SetQuestList();

        //チュートリアル
        if (!dataSet.switchList[248])
        {
            CheckTuto();
        }

            // The title is info text 221 offset by nowStoryLine, with line breaks flattened to two
            // spaces.
            transform.Find("historyPanel_sub/Image/TitleText").GetComponent<Text>().text = dataSet.GetInfoText(221 + dataSet.nowStoryLine).Replace("\n","  ");
    }

    #region ストーリーページ変更時
    /// <summary>
    /// refresh is set on every call, but the sound and redraw run only when the rounded value lands
    /// on a different page.
    /// </summary>
    public void SetStoryPage()
    {
        refresh = true;
        if (nowPage_story != Mathf.RoundToInt(storySlider.value))
        {
            dataSet.PlaySound("click_2");
            nowPage_story = Mathf.RoundToInt(storySlider.value);
            storyPageText.text = nowPage_story + " / " + storyPageCount;
            ShowStoryPage();
        }
    }
    #endregion

    void Update()
    {
        if (refresh && Input.GetMouseButtonUp(0))
        {
            storySlider.value = Mathf.Round(storySlider.value);
            questSlider.value = Mathf.Round(questSlider.value);
            refresh = false;
        }
    }

    #region ストーリー初期化
    void SetStoryList()
    {
        // Two entries per page, rounded up: 5 entries give CeilToInt(2.5) = 3 pages.
        storyPageCount = Mathf.CeilToInt(dataSet.storyList.Count / 2f);//2件ずつ

        storySlider.minValue = 1;
        storySlider.maxValue = storyPageCount + rightSpace;
        storySlider.value = storySlider.maxValue;//ページ番号の大きい方を最初に表示
        nowPage_story = storyPageCount;
        storyPageText.text = storyPageCount + " / " + storyPageCount;

        ShowStoryPage();
    }
    #endregion

    #region ストーリー表示
    /// <summary>
    /// With an odd count the pairs are aligned from the end. With 3 entries, page 2 starts at
    /// (2-1)*2-1 = 1 and shows entries 1 and 2; page 1 starts at -1, clears textPanel_0 and puts
    /// entry 0 into textPanel_1.
    /// </summary>
    void ShowStoryPage()
    {
        bool idd = true;
        if((storyList.Count % 2) == 0)//2件のとき
        {
            idd = false;
        }

        int startNum = 0;
        if (!idd)
        {
            startNum = (nowPage_story - 1) * 2;
        }
        else
        {
            startNum = (nowPage_story - 1) * 2 - 1;
        }

        // The first index of the pair fills textPanel_0 and the second fills textPanel_1, each
        // scrolled back to the same anchored position.
        for (int i = startNum; i < startNum + 2; i++)
        {
            if (i < storyList.Count)
            {
                int openNum = 0;
                if (i != startNum)
                {
                    openNum = 1;
                }

                if (i >= 0)
                {
                    Transform target = transform.Find( gameObject.name + "_sub/storyPanel/textPanel_" + openNum + "/Viewport/Content").transform;

                    target.Find("infoText").GetComponent<Text>().text = storyList[i];
                    target.GetComponent<RectTransform>().anchoredPosition = new Vector2(-140f, 95f);
                }
                else
                {
                    Transform target = transform.Find(gameObject.name + "_sub/storyPanel/textPanel_0/Viewport/Content").transform;

                    target.Find("infoText").GetComponent<Text>().text = string.Empty;
                    target.GetComponent<RectTransform>().anchoredPosition = new Vector2(-140f, 95f);
                }
            }
        }
    }
    #endregion

    #region クエストページ変更時
    /// <summary>
    /// Same rule as SetStoryPage, applied to the quest slider.
    /// </summary>
    public void SetQuestPage()
    {
        refresh = true;
        if (nowPage_quest != Mathf.RoundToInt(questSlider.value))
        {
            dataSet.PlaySound("click_2");
            nowPage_quest = Mathf.RoundToInt(questSlider.value);
            questPageText.text = nowPage_quest + " / " + questPageCount;
            ShowQuestPage();
        }
    }
    #endregion

    #region クエスト初期化
    void SetQuestList()
    {
        questPageCount = Mathf.CeilToInt(questList.Count / 2f);//2件ずつ

        questSlider.minValue = 1;
        questSlider.maxValue = questPageCount + rightSpace;
        questSlider.value = questSlider.maxValue;//ページ番号の大きい方を最初に表示
        nowPage_quest = questPageCount;
        questPageText.text = questPageCount + " / " + questPageCount;

        ShowQuestPage();
    }
    #endregion

    #region クエスト情報初期化
    /// <summary>
    /// Uses the same page alignment as ShowStoryPage, and draws nothing when the quest list is
    /// empty.
    /// </summary>
    void ShowQuestPage()
    {
        bool idd = true;
        if ((questList.Count % 2) == 0)//2件のとき
        {
            idd = false;
        }

        int startNum = 0;
        if (!idd)
        {
            startNum = (nowPage_quest - 1) * 2;
        }
        else
        {
            startNum = (nowPage_quest - 1) * 2 - 1;
        }

        if (questList.Count > 0)
        {
            for (int i = startNum; i < startNum + 2; i++)
            {
                if (i <= questList.Count)
                {
                    int openNum = 0;
                    if (i != startNum)
                    {
                        openNum = 1;
                    }

                    if (i >= 0)
                    {
                        Transform target = transform.Find(gameObject.name + "_sub/questPanel/textPanel_" + openNum + "/Viewport/Content").transform;
                        target.Find("infoText").GetComponent<Text>().text = questList[i];
                        target.GetComponent<RectTransform>().anchoredPosition = new Vector2(-140f, 95f);
                    }
                    else
                    {
                        Transform target = transform.Find(gameObject.name + "_sub/questPanel/textPanel_0/Viewport/Content").transform;
                        target.Find("infoText").GetComponent<Text>().text = string.Empty;
                        target.GetComponent<RectTransform>().anchoredPosition = new Vector2(-140f, 95f);
                    }
                }
            }
        }
    }
#endregion

    #region アニメーション関連
    #region チュートリアル
    /// <summary>
    /// While switch 248 is off, the sign object is destroyed, the close button is disabled and the
    /// tutorial object is started; once it is on, the button is restored after one second.
    /// </summary>
    void CheckTuto()
    {
        if (!dataSet.switchList[248])
        {
            Destroy(GameObject.Find("signObj").gameObject);
            closeButton.GetComponent<Button>().interactable = false;

            GameObject.Find("189_tuto_historyPanel").SendMessage("StartEventDirectly");
        }
        else if (dataSet.switchList[248])
        {
            Invoke("CheckTuto_close",1f);
        }
    }

    void CheckTuto_close()
        {
            closeButton.GetComponent<Button>().interactable = true;
            dataSet.ui.SetObjSign_UI(closeButton.transform);
        }
    #endregion
    #endregion

    /// <summary>
    /// The follow-up runs only while switch 1 is off and switch 248 is on: home UI input is
    /// blocked, the door is disabled and event_pro_0 advances. Setting switch 1 afterward stops it
    /// from running again.
    /// </summary>
    void CloseWindow()
    {
        dataSet.ui.CloseWindow();

        if (!dataSet.switchList[1] && dataSet.switchList[248])
        {
            GameObject target = GameObject.Find("homeUI").gameObject;
            target.GetComponent<CanvasGroup>().interactable = false;
            target.GetComponent<HomeController>().UnabledObject("door");
            GameObject.Find("event_pro_0").SendMessage("DoNextEvent");
        }

        dataSet.switchList[1] = true;
    }
}

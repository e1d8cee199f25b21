/*
 * Shows the player's unlocked illustrations one at a time, with a full-screen view that fades in.
 * Start reads the comma-separated names in the PlayerPrefs key "illust", removes either the
 * placeholder text or the image, hides the arrow buttons for one image or none, and shows the last
 * name. NextImage and PreImage move the index with wraparound and play the "show" animation, while
 * ChangeImage loads the sprite at the current index into both images. CheckRatio rescales both
 * images after each sprite change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class IllustPanel : MonoBehaviour {

    public List<string> ilList = new List<string>();
    private int nowNum;
    public Image mainImage;
    public Animator imageAnim;

    DataSet dataSet;

    public CanvasGroup fullImage;
    bool fullMode;
    bool fullImageOn;

    void Start()
    {
        dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();

        // An empty string or "none" means nothing is unlocked, so the image is removed and the
        // info text stays.
        string data = PlayerPrefs.GetString("illust");

        if (data.Length > 0 && data != "none")
        {
            string[] cutData = data.Split(',');

            for (int i = 0; i < cutData.Length; i++)
            {
                ilList.Add(cutData[i]);
            }

            Destroy(transform.Find(gameObject.name + "_sub/infoText").gameObject);
        }
        else
        {
            Destroy(mainImage.gameObject);
        }

        if (ilList.Count <= 1)
        {
            Destroy(transform.Find(gameObject.name + "_sub/buttonPanel").gameObject);
        }

        if (ilList.Count > 0)
        {
            nowNum = ilList.Count - 1;
            mainImage.sprite = Resources.Load("IllustImage/" + ilList[nowNum], typeof(Sprite)) as Sprite;
            fullImage.gameObject.GetComponent<Image>().sprite = mainImage.sprite;

            CheckRatio();
        }
    }

    /// <summary>
    /// Sprites named in caseArray get a narrower horizontal scale, and all others get a uniform
    /// scale.
    /// </summary>
    void CheckRatio()
    {
        bool _isIconCase = false;

        string[] caseArray = new string[] {"s_0","s_1","s_2","s_3","s_4","s_6","s_7","s_8",
        "o_0","o_1","o_2","o_3","o_4","o_5","o_6","o_7","o_8","o_9","o_10","ss_0"
        };

        for (int i = 0; i < caseArray.Length; i++)
            {
            if (mainImage.sprite.name == caseArray[i])
                {
                _isIconCase = true;
                    break;
                }
            }

        if (_isIconCase)
        {
            mainImage.transform.localScale = new Vector3(0.26f, 0.624f, 0.624f);
            fullImage.transform.localScale = new Vector3(0.336f, 0.841f, 0.448f);
        }
        else
        {
            mainImage.transform.localScale = new Vector3(0.624f, 0.624f, 0.624f);
            fullImage.transform.localScale = new Vector3(0.841f, 0.841f, 0.841f);
        }
    }

    /// <summary>
    /// Checks 31 diary save keys, diary_0 to diary_29 plus diary_1000. In each, field 19 of the
    /// '|'-split data is parsed into a bool list and index 228 is read. If any key has it set, the
    /// credit illustration is shown, scaled by the UI ratio and parented to the canvas; otherwise
    /// info window 645 is shown.
    /// </summary>
    void ShowEndingIllust()
    {
        bool show = false;

        #region データ参照
            List<int> allList = new List<int>();
            for (int i = 0; i < 30; i++)
            {
                allList.Add(i);
            }

            allList.Add(1000);

            for (int i = 0; i < 31; i++)
            {
                if (PlayerPrefs.HasKey("diary_" + allList[i]))
                {
                    string[] cutData = PlayerPrefs.GetString("diary_" + allList[i]).Split('|');

                    if (dataSet.ParseToBoolList(cutData[19])[228])//幸福な最期
                    {
                        show = true;
                    }
                }
            }
        #endregion

        if (show)
        {
            GameObject obj = Instantiate(Resources.Load("UI/creditIllust") as GameObject,
             dataSet.ui.canvas.transform.position, Quaternion.identity);

            obj.name = "creditIllust";

            obj.transform.localScale = obj.transform.localScale * dataSet.ui.multiRatio;

            obj.GetComponent<creditPanel>().times = 8.5f;
            obj.GetComponent<creditPanel>().CustomSet();

            obj.transform.SetParent(dataSet.ui.canvas.transform);
        }
        else
        {
            dataSet.ui.ShowInfoWindow(645);//まだこのイラストは見られないようです
        }
    }

    /// <summary>
    /// During a transition, alpha moves 0.1 per frame; at full opacity the full view starts taking
    /// input, at zero it stops, and either end ends the transition.
    /// </summary>
    void Update()
    {
        if (fullImageOn)
        {
            if (fullMode)
            {
                if (fullImage.alpha < 1f)
                {
                    fullImage.alpha += 0.1f; 
                }
                else
                {
                    fullImage.interactable = true; 
                    fullImage.blocksRaycasts = true;
                    fullImageOn = false;
                }
            }
            else
            {
                if(fullImage.alpha > 0f)
                {
                    fullImage.alpha -= 0.1f;
                }
                else
                {
                    fullImage.interactable = false;
                    fullImage.blocksRaycasts = false;
                    fullImageOn = false;
                }
            }
        }
    }

    /// <summary>
    /// Entering full mode swaps the enabled Image and starts the fade-in in Update; leaving resets
    /// alpha and input at once, with no fade. A call made during a fade-in only rescales.
    /// </summary>
    void SetFull()//フルスクリーンモード
    {
        if (!fullImageOn)
        {
            fullImageOn = true;
            if (!fullMode)
            {
                mainImage.enabled = false;
                fullImage.gameObject.GetComponent<Image>().enabled = true;

                fullMode = true;
            }
            else
            {
                fullImage.alpha = 0f;

                fullImageOn = false;
                    fullImage.interactable = false;
                    fullImage.blocksRaycasts = false;

                mainImage.enabled = true;
                fullImage.gameObject.GetComponent<Image>().enabled = false;

                fullMode = false;
            }
        }

        CheckRatio();
    }

    /// <summary>
    /// Only the index moves here; with 3 images, index 2 wraps to 0.
    /// </summary>
    void NextImage()
    {
        #region 画像データ読み込み
        nowNum++;

        if (nowNum > ilList.Count - 1)
        {
            nowNum = 0;
        }
        #endregion

        imageAnim.Play("show");
    }

    void ChangeImage()
    {
        mainImage.sprite = Resources.Load("IllustImage/" + ilList[nowNum], typeof(Sprite)) as Sprite;
        fullImage.gameObject.GetComponent<Image>().sprite = mainImage.sprite;

        CheckRatio();
    }

    /// <summary>
    /// Index 0 wraps to the last image.
    /// </summary>
    void PreImage()
    {
        #region 画像データ読み込み
        nowNum--;

        if (nowNum < 0)
        {
            nowNum = ilList.Count - 1;
        }
        #endregion

        imageAnim.Play("show");
    }
}

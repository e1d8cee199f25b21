/*
 * Fades in a credits panel whose character illustrations and doll portraits are lit according to
 * progress, holds it for times seconds, then fades it out and destroys it. Start reads the live
 * DataSet switches and doll list. CustomSet instead scans saved diary slots in PlayerPrefs and
 * must run before Start, since it sets custom so that Start skips its own setup. Update then fades
 * in each allList CanvasGroup in list order, only where its Image was set to opaque white, while
 * the whole panel fades in and later out.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class creditPanel : MonoBehaviour {

    DataSet dataSet;

    /// <summary>
    /// Illustrations are looked up by GameObject name in OnImage.
    /// </summary>
    public List<Image> ilList = new List<Image>();
    /// <summary>
    /// Doll portraits are matched by name against doll list entries, and Update reveals them in
    /// list order.
    /// </summary>
    public List<CanvasGroup> allList = new List<CanvasGroup>();
    public float times;

    CanvasGroup cg;

    bool custom;

    public void CustomSet()
    {
        custom = true;
        GameObject systemObject = GameObject.Find("SystemManager").gameObject;
        cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        dataSet = systemObject.GetComponent<DataSet>();

        List<bool> tmpSwitchList = new List<bool>();
        List<string> tmpDollList = new List<string>();
        // Slots 0 to 29 plus slot 1000 make 31 keys, matching the loop bound below.
        List<int> dataNums = new List<int>();
        for (int i = 0; i < 30; i++)
        {
            dataNums.Add(i);
        }
        dataNums.Add(1000);

        for (int i = 0; i < 31; i++)
        {
            if (PlayerPrefs.HasKey("diary_" + dataNums[i]))
            {
                string tmpString = PlayerPrefs.GetString("diary_" + dataNums[i]);
                string[] tmp = new string[0];
                // An empty saved string leaves tmp empty, so the length check skips that slot.
                if (tmpString.Length > 0)
                {
                    tmp = tmpString.Split('|');
                }

                // Only saves split into more than 50 fields are read, and switch 228 must be set
                // in that save. Field 19 is parsed as the switch list and field 23 as the doll
                // list.
                if (tmp.Length > 50)
                {
                    if (dataSet.ParseToBoolList(tmp[19])[228])
                    {
                        // Lighting accumulates across every qualifying slot, so an image lit by
                        // any one save stays lit.
                        tmpDollList = dataSet.ParseToStringList(tmp[23]);
                        tmpSwitchList = dataSet.ParseToBoolList(tmp[19]);

                        if (tmpSwitchList[360])
                        {
                            OnImage("philia");
                        }

                        if (tmpSwitchList[357])
                        {
                            OnImage("raymond");
                        }

                        if (tmpSwitchList[370])
                        {
                            OnImage("bread");
                        }

                        if (tmpSwitchList[370])
                        {
                            OnImage("bread");
                        }

                        if (tmpSwitchList[324])
                        {
                            OnImage("weaponMaker");
                        }

                        if (tmpSwitchList[363])
                        {
                            OnImage("ghost");
                        }

                        if (tmpSwitchList[395])
                        {
                            OnImage("judith");
                        }

                        if (tmpSwitchList[394])
                        {
                            OnImage("hector");
                        }

                        for (int j = 0; j < tmpDollList.Count; j++)
                        {
                            // Only the part of a doll entry before the first '+' is compared with
                            // portrait names.
                            string tmpDollName = tmpDollList[j].Split('+')[0];

                            for (int k = 0; k < allList.Count; k++)
                            {
                                if (allList[k].name == tmpDollName)
                                {
                                    // Opaque white is the marker Update checks when deciding
                                    // whether a portrait fades in.
                                    allList[k].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    void Start()
    {
        // Skipped after CustomSet, so that setup is not repeated from live data.
        if (!custom)
        {
            GameObject systemObject = GameObject.Find("SystemManager").gameObject;
            cg = GetComponent<CanvasGroup>();
            cg.alpha = 0;
            dataSet = systemObject.GetComponent<DataSet>();

            if (dataSet.switchList[360])
            {
                OnImage("philia");
            }

            if (dataSet.switchList[357])
            {
                OnImage("raymond");
            }

            if (dataSet.switchList[370])
            {
                OnImage("bread");
            }

            if (dataSet.switchList[370])
            {
                OnImage("bread");
            }

            if (dataSet.switchList[324])
            {
                OnImage("weaponMaker");
            }

            if (dataSet.switchList[363])
            {
                OnImage("ghost");
            }

            if (dataSet.switchList[395])
            {
                OnImage("judith");
            }

            if (dataSet.switchList[394])
            {
                OnImage("hector");
            }

            for (int i = 0; i < dataSet.dollList.Count; i++)
            {
                string tmpName = dataSet.dollList[i].Split('+')[0];
                for (int j = 0; j < allList.Count; j++)
                {
                    if (allList[j].name == tmpName)
                    {
                        allList[j].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        break;
                    }
                }
            }
        }
    }

    void OutStart()
    {
        outroStart = true;
    }

    private bool outroStart;
    private bool outro;
    private bool end;

    private int okNum;
    void Update()
    {
        // Handles at most one allList entry per frame. An opaque-white entry gains 0.1 alpha per
        // frame, about 10 frames to full, while any other colour is skipped at once with its alpha
        // unchanged.
        if (okNum < allList.Count)
        {
            if (allList[okNum].alpha < 1)
            {
                if (allList[okNum].GetComponent<Image>().color == new Color(1, 1, 1, 1))
                {
                    allList[okNum].alpha += 0.1f;
                }
                else
                {
                    okNum++;
                }
            }
            else
            {
                okNum++;
            }
        }

        if (!outroStart)
        {
            // The fade-in adds 0.01 per frame, so it takes about 100 frames whatever the frame
            // rate.
            if (!outro && cg.alpha < 1)
            {
                cg.alpha += 0.01f;
            }
            else if (!outro && cg.alpha >= 1)
            {
                // outro ensures OutStart is scheduled only once, times seconds after the panel
                // reaches full alpha.
                outro = true;
                Invoke("OutStart", times);
            }
        }
        else
        {
            if (cg.alpha > 0)
            {
                // The fade-out is time-based at 0.3 per second, so it takes about 3.3 s from full
                // opacity before the panel is destroyed.
                cg.alpha -= 0.3f * Time.deltaTime;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    void OnImage(string s)
    {
        // Lights only the first illustration with exactly this name; a name with no match does
        // nothing.
        for (int i = 0; i < ilList.Count; i++)
        {
            if (ilList[i].gameObject.name == s)
            {
                ilList[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                break;
            }
        }
    }
}

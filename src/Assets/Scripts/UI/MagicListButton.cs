/*
 * A draggable magic button for the battle magic selection window. A grab through GetTouched lifts
 * it onto the window's top panel, and Update then makes it follow the mouse. A release near the
 * center slot applies it there; a release anywhere else returns it to its place. The window's
 * shared touching flag is held for the whole drag, so only one button can be carried at a time. A
 * button either carries one magic for a single slot (myID, mySlotNum) or a preset of three IDs
 * (preSlot, myIDs).
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicListButton : MonoBehaviour
{
    /// <summary>ボタンを持っているか</summary>
    bool touching;

    /// <summary>母親スクリプト</summary>
    public MagicSelectionBattleWindow mother;

    /// <summary>元の座標</summary>
    Vector3 iniPosition;

    /// <summary>元の親</summary>
    Transform iniParent;

    /// <summary>このボタンのID</summary>
    public string myID;

    /// <summary>このボタンの装着番号</summary>
    public int mySlotNum;

    /// <summary>アンカード座標</summary>
    RectTransform rec;

    /// <summary>プリセットスロットか</summary>
    public bool preSlot;

    /// <summary>プリセットスロットAIDs</summary>
    public List<string> myIDs = new List<string>();

    /// <summary>装着座標</summary>
    Vector2 centerPos = new Vector2(0,16.6f);


    private void Start()
    {
        GetComponent<Animator>().Play("idle");

        // List buttons built by MagicSelectionBattleWindow.MakeUnderLine have mother assigned
        // right after Instantiate, before Start runs. Only buttons placed in the scene fall back
        // to the window found three parents up.
        if (mother == null)
        {
            mother = transform.parent.parent.parent.gameObject.GetComponent<MagicSelectionBattleWindow>();
        }

        // The parent at Start is the home that every failed drop and MakeNew return the button to.
        iniParent = transform.parent;
        rec = GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (touching == true)
        {
            transform.position = Input.mousePosition;

            if (Input.GetMouseButtonUp(0))
            {
                // anchoredPosition is measured in the top panel the button was moved under at grab
                // time. A drop within 50 units of (0, 16.6) counts as a hit on the center slot.
                if (Vector3.Distance(centerPos, rec.anchoredPosition) < 50)
                {
                    SetThisOnCenterSlot();
                }
                else
                {
                    transform.position = iniPosition;
                    transform.SetParent(iniParent);
                    PutButton();
                }
            }
        }
    }

    /// <summary>クリアボタンが押された時</summary>
    void ClearCenterSlot()
    {
        mother.dataSet.centerSlot[0] = string.Empty;
        mother.dataSet.centerSlot[1] = string.Empty;
        mother.dataSet.centerSlot[2] = string.Empty;
    }

    /// <summary>これをセンタースロットにセットする</summary>
    void SetThisOnCenterSlot()
    {
        // A single magic goes into its own slot and marks the selection with slot number 4. A
        // preset instead loads all three slots and uses its own index 0 to 2 for nowSlotNum,
        // dirList and infoTextList.
        if (preSlot == false)
        {
            mother.nowSlotNum = 4;

            if (mother.nowPreSet == true)
            {
                // While a preset is shown, dropping a main (slot 0) magic empties all three stored
                // slots directly, so the old preset's sub magics do not stay with the new main.
                if (mySlotNum == 0)
                {
                    ClearCenterSlot();
                }
                mother.SetCenterSlot(mySlotNum, myID);
                mother.nowPreSet = false;

                for(int i=0;i < 3;i++)
                {
                    mother.dirList[i].Play("hiding");
                }
                mother.dirList[3].Play("reShow");

                for(int i = 0;i < 3; i++)
                {
                    mother.infoTextList[i].alpha = 0f;
                }
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    mother.dirList[i].Play("hiding");
                }
                mother.dirList[3].Play("reShow");

                mother.SetCenterSlot(mySlotNum, myID);
            }
        }
        else
        {
            mother.nowSlotNum = mySlotNum;

            for (int i = 0; i < 4; i++)
            {
                mother.dirList[i].Play("hiding");
            }
            mother.dirList[mySlotNum].Play("reShow");

            mother.nowPreSet = true;

            // Slots are filled in order 0, 1, 2 because SetCenterSlot refuses slot 1 or 2 while
            // slot 0 is empty. myIDs must therefore hold at least three entries, as SetPresetSlot
            // adds.
            for(int i=0;i < 3;i++)
            {
                mother.SetCenterSlot(i, myIDs[i]);
            }

            for (int i = 0; i < 3; i++)
            {
                if (mySlotNum == i)
                {
                    mother.infoTextList[i].alpha = 1f;
                }
                else
                {
                    mother.infoTextList[i].alpha = 0f;
                }
            }
        }

        // Flag 54 makes info text 120 appear only on the first successful drop.
        if(mother.dataSet.switchList[54] == false)
        {
            mother.dataSet.ui.ShowInfoText(120, 0f);
            mother.dataSet.switchList[54] = true;
        }
        mother.dataSet.PlaySound("magic_3");
        mother.dataSet.PlaySound("watershot");
        MakeNew();
        PutButton();
    }

    /// <summary>元に戻す</summary>
    void MakeNew()
    {
        GetComponent<Animator>().Play("sportListButtonPopAgain");
        transform.position = iniPosition;
        transform.SetParent(iniParent);
    }

    /// <summary>ボタンを放す</summary>
    void PutButton()
    {
        touching = false;
        mother.touching = false;
    }

    /// <summary>ボタンが触られた時</summary>
    public void GetTouched()
    {
        if(enabled == true)
        {
            // A preset button whose first ID is empty cannot be picked up, because
            // emptyCenterButton becomes false. Single-magic buttons have an empty myIDs and always
            // pass.
            bool emptyCenterButton = true;
            iniPosition = transform.position;

            if(myIDs.Count > 0)
            {
                if(myIDs[0].Length == 0)
                {
                    emptyCenterButton = false;
                }

                if(mother.dataSet.switchList[8] == false)
                {
                    mother.SendMessage("CheckTuto");
                }
            }

            // The window's touching flag blocks a second grab until PutButton releases it.
            if (mother.touching == false && emptyCenterButton == true)
            {
                transform.SetParent(mother.topPanel);

                mother.dataSet.PlaySound("vanish");
                mother.touching = true;
                touching = true;
            }
        }
    }
}

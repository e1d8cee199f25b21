/*
 * Fills a stat window from the SystemManager's DataSet. Start writes stats with bonuses, combat
 * style, skill levels, equipped weapon and pendant, and a costume illustration into named children
 * of a "<name>_sub" root. FixedUpdate then animates six sliders upward toward the stat values.
 * Private handlers open item, skill and info panels through dataSet.ui, and they point the new
 * panels' buttons back at this object through ButtonBasic.targetObj.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class StatWindow : MonoBehaviour
{
  private DataSet dataSet;
  private Transform root;
  /// <summary>
  /// Only the max HP and MP texts index by this. Every other stat and every bar reads index 0.
  /// </summary>
  private int nowCharacterNum;
  /// <summary>
  /// This is the fraction of the remaining gap that each FixedUpdate step closes.
  /// </summary>
  private float fillSpeed = 0.2f;
  private List<Slider> bar = new List<Slider>();
  /// <summary>
  /// These are the displayed values for HP, MP, SP, STR, AGT and DEF. Each starts at 0 and rises
  /// toward the real value.
  /// </summary>
  private long stat_0;
  private long stat_1;
  private long stat_2;
  private long stat_3;
  private long stat_4;
  private long stat_5;
  private bool statValue;
  private long plusStat_0;
  private long plusStat_1;
  private long plusStat_2;
  private long plusStat_3;
  private long plusStat_4;
  private long plusStat_5;

  private void Start()
  {
    GameObject systemManager = GameObject.Find("SystemManager").gameObject;
    this.dataSet = systemManager.GetComponent<DataSet>();
    // Every later lookup is relative to the child named after this object plus "_sub".
    this.root = this.transform.Find(this.gameObject.name + "_sub");
    // The close button targets SystemManager, not this window.
    this.root.Find("button_close").GetComponent<ButtonBasic>().targetObj = systemManager;
    this.root.Find("statPanel/statText_0").GetComponent<Text>().text = this.dataSet.maxHp[this.nowCharacterNum].ToString();
    this.root.Find("statPanel/statText_1").GetComponent<Text>().text = this.dataSet.maxMp[this.nowCharacterNum].ToString();
    // The bonus is the Get value minus the base array entry. For example, GetSP 120 against sp[0]
    // 100 shows "120(+20)", while a zero or negative bonus shows only the base.
    long spDiff = this.dataSet.GetSP() - this.dataSet.sp[0];
    if (spDiff > 0)
      this.root.Find("statPanel/statText_2").GetComponent<Text>().text = this.dataSet.GetSP().ToString() + "(+" + spDiff + ")";
    else
      this.root.Find("statPanel/statText_2").GetComponent<Text>().text = this.dataSet.sp[0].ToString();
    long strDiff = this.dataSet.GetSTR() - this.dataSet.str[0];
    if (strDiff > 0)
      this.root.Find("statPanel/statText_3").GetComponent<Text>().text = this.dataSet.GetSTR().ToString() + "(+" + strDiff + ")";
    else
      this.root.Find("statPanel/statText_3").GetComponent<Text>().text = this.dataSet.str[0].ToString();
    // Unlike the other getters, GetAgt takes an index, and 0 is passed here.
    long agtDiff = this.dataSet.GetAgt(0) - this.dataSet.agt[0];
    if (agtDiff > 0)
      this.root.Find("statPanel/statText_4").GetComponent<Text>().text = this.dataSet.GetAgt(0).ToString() + "(+" + agtDiff + ")";
    else
      this.root.Find("statPanel/statText_4").GetComponent<Text>().text = this.dataSet.agt[0].ToString();
    long defDiff = this.dataSet.GetDef() - this.dataSet.def[0];
    if (defDiff > 0)
      this.root.Find("statPanel/statText_5").GetComponent<Text>().text = this.dataSet.GetDef().ToString() + "(+" + defDiff + ")";
    else
      this.root.Find("statPanel/statText_5").GetComponent<Text>().text = this.dataSet.def[0].ToString();
    // The bar starts at 0.5, and each magic use lowers it by 0.017 while each attack raises it by
    // 0.017. For example, magicCount 10 and attackCount 4 gives 0.5 - 0.17 + 0.068 = 0.398, and
    // the Scrollbar clamps the result to 0–1.
    this.root.Find("statPanel/Scrollbar").GetComponent<Scrollbar>().value = 0.5f - this.dataSet.magicCount * 0.017f + this.dataSet.attackCount * 0.017f;
    // The "#power" value is count times 0.6. For example, 10 gives about 6.
    this.root.Find("statPanel/styleText_magic").GetComponent<Text>().text = this.dataSet.GetInfoText(260).Replace("#power", (0.006 * this.dataSet.magicCount * 100.0).ToString());
    this.root.Find("statPanel/styleText_sword").GetComponent<Text>().text = this.dataSet.GetInfoText(261).Replace("#power", (0.006 * this.dataSet.attackCount * 100.0).ToString());
    string magicStep;
    // Levels below 7 print as numbers. Level 7 and above print info text 348 in single quotes, and
    // the defence, attack and making texts follow the same rule.
    if (this.dataSet.magicLevel < 7)
      magicStep = this.dataSet.magicLevel.ToString();
    else
      magicStep = "'" + this.dataSet.GetInfoText(348) + "'";
    this.root.Find("statPanel/levelText_magic").GetComponent<Text>().text = this.dataSet.GetInfoText(345).Replace("#step", magicStep);
    string defenceStep;
    if (this.dataSet.defenceLevel < 7)
      defenceStep = this.dataSet.defenceLevel.ToString();
    else
      defenceStep = "'" + this.dataSet.GetInfoText(348) + "'";
    this.root.Find("statPanel/levelText_defence").GetComponent<Text>().text = this.dataSet.GetInfoText(461).Replace("#step", defenceStep);
    string attackStep;
    if (this.dataSet.attackLevel < 7)
      attackStep = this.dataSet.attackLevel.ToString();
    else
      attackStep = "'" + this.dataSet.GetInfoText(348) + "'";
    this.root.Find("statPanel/levelText_attack").GetComponent<Text>().text = this.dataSet.GetInfoText(344).Replace("#step", attackStep);
    // The sprite path is "UI/icon_attack" followed by the raw level, with no separator.
    this.root.Find("statPanel/image_attack").GetComponent<Image>().sprite = (Sprite) Resources.Load("UI/icon_attack" + this.dataSet.attackLevel, typeof (Sprite));
    string magicSwordStep;
    // Level 0 shows text 349 and leaves the image as authored. Levels 1–3 show the number and
    // icon_magicSword_N, and level 4 or above shows the quoted text 348 with icon_magicSword_4.
    if (this.dataSet.magicSwordLevel < 4)
    {
      if (this.dataSet.magicSwordLevel == 0)
      {
        this.root.Find("statPanel/levelText_magicSword").GetComponent<Text>().text = this.dataSet.GetInfoText(349);
      }
      else
      {
        magicSwordStep = this.dataSet.magicSwordLevel.ToString();
        this.root.Find("statPanel/levelText_magicSword").GetComponent<Text>().text = this.dataSet.GetInfoText(343).Replace("#step", magicSwordStep);
        this.root.Find("statPanel/image_magicSword").GetComponent<Image>().sprite = (Sprite) Resources.Load("UI/icon_magicSword_" + this.dataSet.magicSwordLevel, typeof (Sprite));
      }
    }
    else
    {
      magicSwordStep = "'" + this.dataSet.GetInfoText(348) + "'";
      this.root.Find("statPanel/levelText_magicSword").GetComponent<Text>().text = this.dataSet.GetInfoText(343).Replace("#step", magicSwordStep);
      this.root.Find("statPanel/image_magicSword").GetComponent<Image>().sprite = (Sprite) Resources.Load("UI/icon_magicSword_4", typeof (Sprite));
    }
    string makingStep;
    if (this.dataSet.makingLevel < 7)
      makingStep = this.dataSet.makingLevel.ToString();
    else
      makingStep = "'" + this.dataSet.GetInfoText(348) + "'";
    this.root.Find("statPanel/levelText_making").GetComponent<Text>().text = this.dataSet.GetInfoText(346).Replace("#step", makingStep);
    // Linear search for the equipped weapon ID. If no entry matches, the weapon text and image
    // stay as authored.
    for (int index = 0; index < this.dataSet.itemNameInfo.Count; ++index)
    {
      if (this.dataSet.itemNameInfo[index].id == this.dataSet.weapon)
      {
        this.root.Find("statPanel/weaponText").GetComponent<Text>().text = this.dataSet.GetInfoText(347).Replace("#weapon", this.dataSet.itemNameInfo[index].name);
        this.root.Find("statPanel/weaponImage").GetComponent<Image>().sprite = (Sprite) Resources.Load("ItemSprite/" + this.dataSet.GetItemImageNameByID(this.dataSet.weapon), typeof (Sprite));
        break;
      }
    }
    this.root.Find("statPanel/averageText").GetComponent<Text>().text = this.dataSet.GetInfoText(387) + " : " + this.dataSet.GetAverage().ToString();
    // Bar indices 0–5 line up with stat_0 to stat_5, and FixedUpdate indexes this list after Start
    // fills it.
    for (int index = 0; index < 6; ++index)
      this.bar.Add(this.root.Find("statPanel/stat_" + index).GetComponent<Slider>());
    string illustName = "Airuddy_normal";
    // Maps the costume object name to an illustration. Any unlisted name keeps Airuddy_normal.
    switch (this.dataSet.airuddyObjName)
    {
      case "airuddy_1":
        illustName = "Airuddy_black_normal";
        break;
      case "airuddy_2":
        illustName = "AiruddyHoly_normal";
        break;
      case "airuddy_3":
        illustName = "AiruddyMiniDress_normal";
        break;
      case "airuddy_4":
        illustName = "AiruddyFinelame_normal";
        break;
      case "airuddy_5":
        illustName = "AiruddyLapin_normal";
        break;
    }
    // The pendant reuses template 347 and indexes itemNameInfo directly with the position from
    // GetItemNumByID.
    this.root.Find("statPanel/pendantText").GetComponent<Text>().text = this.dataSet.GetInfoText(347).Replace("#weapon", this.dataSet.itemNameInfo[this.dataSet.GetItemNumByID(this.dataSet.pendant)].name);
    this.root.Find("statPanel/button_pendant/Image").GetComponent<Image>().sprite = (Sprite) Resources.Load("ItemSprite/" + this.dataSet.GetItemImageNameByID(this.dataSet.pendant), typeof (Sprite));
    this.root.Find("illust").GetComponent<Image>().sprite = (Sprite) Resources.Load("IllustImage/" + illustName, typeof (Sprite));
  }

  /// <summary>
  /// Creates the item info panel through MakePanel, reads it back from ui.nowPanel, and points its
  /// close button at this object.
  /// </summary>
  private void ShowPendantInfo()
  {
    string pendant = this.dataSet.pendant;
    this.dataSet.ui.MakePanel("itemInfoPanel_forStatWindow");
    GameObject nowPanel = this.dataSet.ui.nowPanel;
    nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = this.gameObject;
    GameObject content = nowPanel.transform.Find(nowPanel.name + "_sub/Scroll View/Viewport/Content").gameObject;
    content.transform.Find("infoText").GetComponent<Text>().text = this.dataSet.GetItemExplainWithName(this.dataSet.pendant);
    nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<Image>().sprite = (Sprite) Resources.Load("ItemSprite/" + this.dataSet.GetItemImageNameByID(pendant), typeof (Sprite));
  }

  /// <summary>
  /// Like ShowPendantInfo, but it also reveals a skill button when the weapon has a skill.
  /// </summary>
  private void ShowWeaponInfo()
  {
    string weapon = this.dataSet.weapon;
    this.dataSet.ui.MakePanel("itemInfoPanel_forStatWindow");
    GameObject nowPanel = this.dataSet.ui.nowPanel;
    nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = this.gameObject;
    nowPanel.transform.Find(nowPanel.name + "_sub/Image").GetComponent<Image>().sprite = (Sprite) Resources.Load("ItemSprite/" + this.dataSet.GetItemImageNameByID(weapon), typeof (Sprite));
    GameObject content = nowPanel.transform.Find(nowPanel.name + "_sub/Scroll View/Viewport/Content").gameObject;
    content.transform.Find("infoText").GetComponent<Text>().text = this.dataSet.GetItemExplainWithName(this.dataSet.weapon);
    nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = this.gameObject;
    // The returned skill name is also the sprite name loaded from "UI/".
    string skillName = this.dataSet.ui.CheckShowSkill(this.dataSet.weapon);
    // An empty skill name leaves skillPanel in its authored state.
    if (skillName.Length <= 0)
      return;
    // Setting the alpha, interactable and blocksRaycasts together makes the panel both visible and
    // clickable.
    CanvasGroup skillPanel = nowPanel.transform.Find(nowPanel.name + "_sub/skillPanel").GetComponent<CanvasGroup>();
    skillPanel.alpha = 1f;
    skillPanel.interactable = true;
    skillPanel.blocksRaycasts = true;
    nowPanel.transform.Find(nowPanel.name + "_sub/skillPanel/button").GetComponent<Image>().sprite = (Sprite) Resources.Load("UI/" + skillName, typeof (Sprite));
    nowPanel.transform.Find(nowPanel.name + "_sub/skillPanel/button").GetComponent<ButtonBasic>().targetObj = this.gameObject;
  }

  /// <summary>
  /// This method and those below it only forward to the matching method on dataSet.ui.
  /// </summary>
  private void ShowSkill()
  {
    this.dataSet.ui.ShowSkill(this.dataSet.weapon);
  }

  private void CloseItemInfoWindow()
  {
    this.dataSet.ui.CloseWindow();
  }

  private void ShowInfoWindow(string s)
  {
    this.dataSet.ui.ShowGuideInfoWindow(s);
  }

  private void ShowMagicInfoPanel(string s)
  {
    this.dataSet.ui.ShowMagicInfoPanel(s);
  }

  private void ShowMagicSwordInfoPanel(int num)
  {
    this.dataSet.ui.ShowMagicSwordInfoPanel(num);
  }

  private void ShowAttackInfoPanel(int num)
  {
    this.dataSet.ui.ShowAttackInfoPanel(num);
  }

  private void ShowStyle()
  {
    this.dataSet.ui.ShowInfoWindow(186, "button_showStyle");
  }

  /// <summary>
  /// Each stat climbs from 0 only while it is below both its limit and its current value. Each step
  /// adds 20% of the remaining gap, truncated to a whole number, and snaps once the gap is under 2.
  /// For example, maxHp[0] of 500 gives 100, then 180, then 244, then 295.
  /// </summary>
  private void FixedUpdate()
  {
    if (this.stat_0 < this.dataSet.limitHP && this.stat_0 < this.dataSet.maxHp[0])
    {
      this.stat_0 += (long) ((this.dataSet.maxHp[0] - this.stat_0) * this.fillSpeed);
      if (this.dataSet.maxHp[0] - this.stat_0 < 2)
        this.stat_0 = this.dataSet.maxHp[0];
      this.bar[0].value = this.stat_0 / this.dataSet.limitHP;
    }
    if (this.stat_1 < this.dataSet.limitMP && this.stat_1 < this.dataSet.maxMp[0])
    {
      this.stat_1 += (long) ((this.dataSet.maxMp[0] - this.stat_1) * this.fillSpeed);
      if (this.dataSet.maxMp[0] - this.stat_1 < 2)
        this.stat_1 = this.dataSet.maxMp[0];
      this.bar[1].value = this.stat_1 / this.dataSet.limitMP;
    }
    if (this.stat_2 < this.dataSet.limitSP && this.stat_2 < this.dataSet.sp[0])
    {
      this.stat_2 += (long) ((this.dataSet.sp[0] - this.stat_2) * this.fillSpeed);
      if (this.dataSet.sp[0] - this.stat_2 < 2)
        this.stat_2 = this.dataSet.sp[0];
      this.bar[2].value = this.stat_2 / this.dataSet.limitSP;
    }
    if (this.stat_3 < this.dataSet.limitSTR && this.stat_3 < this.dataSet.str[0])
    {
      this.stat_3 += (long) ((this.dataSet.str[0] - this.stat_3) * this.fillSpeed);
      if (this.dataSet.str[0] - this.stat_3 < 2)
        this.stat_3 = this.dataSet.str[0];
      this.bar[3].value = this.stat_3 / this.dataSet.limitSTR;
    }
    if (this.stat_4 < this.dataSet.limitAGT && this.stat_4 < this.dataSet.agt[0])
    {
      this.stat_4 += (long) ((this.dataSet.agt[0] - this.stat_4) * this.fillSpeed);
      if (this.dataSet.agt[0] - this.stat_4 < 2)
        this.stat_4 = this.dataSet.agt[0];
      this.bar[4].value = this.stat_4 / this.dataSet.limitAGT;
    }
    // Same test as above, inverted into an early return. Nothing follows it, so the return only
    // skips the DEF update.
    if (this.stat_5 >= this.dataSet.limitDEF || this.stat_5 >= this.dataSet.def[0])
      return;
    this.stat_5 += (long) ((this.dataSet.def[0] - this.stat_5) * this.fillSpeed);
    if (this.dataSet.def[0] - this.stat_5 < 2)
      this.stat_5 = this.dataSet.def[0];
    this.bar[5].value = this.stat_5 / this.dataSet.limitDEF;
  }
}

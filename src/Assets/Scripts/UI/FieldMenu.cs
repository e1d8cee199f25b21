/*
 * Animates a field menu of icon buttons. On start, each icon's layout position is recorded, the
 * icon is parked at a shared origin point, and the group is hidden. Open and Close update the play
 * UI's title and menu button and set a flag. Update then runs the animation each frame: it fades
 * the CanvasGroup by 0.2 and moves each icon a fraction of its remaining distance. The opening and
 * closing flags exclude each other, so Open or Close calls made mid-animation are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class FieldMenu : MonoBehaviour {
	public List<RectTransform> icons = new List<RectTransform>();
	public List<Vector2> iconPositions = new List<Vector2>();
	private bool opening = false;
	public bool closing = false;
	private CanvasGroup cg;
	private DataSet dataSet;
	private Vector2 oriPoint;
	public bool opened = false;

	void Start () {
		oriPoint = new Vector2(-266.5f, 498.8f);

		dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();

		for(int i = 0 ; i < icons.Count ; i++){
			// Layout positions must be read before icons are moved to oriPoint. Entries are
			// appended, so they pair with icons by index only if iconPositions starts empty.
			iconPositions.Add(icons[i].GetComponent<RectTransform>().anchoredPosition);
			icons[i].anchoredPosition = oriPoint;
		}

		cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
	}

	public void SetInteractableTrue(){
		for(int i = 0 ; i < icons.Count ; i++){
			icons[i].GetComponent<Button>().interactable = true;
		}
	}

	public void SetInteractableFalse(){
		for(int i = 0 ; i < icons.Count ; i++){
			if(icons[i]){
				icons[i].GetComponent<Button>().interactable = false;
			}
		}
	}

	public void Open(){
		if(!opening && !closing){
			//玩家标题进入菜单模式
			dataSet.ui.playUI.menuTitle.alpha = 1;
			dataSet.ui.playUI.titleText.color = new Color(1f, 1f, 1f, 1f);
			dataSet.ui.playUI.fieldMenuButton.transform.Find("fieldMenuImage").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.3f);

			//玩家计时
			dataSet.ui.playUI.hisRate.fillAmount = dataSet.homeOutHistoryTime/150f;
			// homeOutHistoryTime is shown as a share of 150, e.g. 75 gives fill 0.5 and text
			// "50%".
			dataSet.ui.playUI.hisRateText.text = Mathf.FloorToInt(dataSet.homeOutHistoryTime/150f*100).ToString() + "%";

			cg.alpha = 0;
			cg.interactable = false;
			dataSet.PlaySound("signPop");
			opening = true;
			closing = false;
		}
	}

	public void Close(){
		if(!opening && !closing){
			opened = false;

			//玩家标题退出菜单模式
			dataSet.ui.playUI.menuTitle.alpha = 0;
			dataSet.ui.playUI.titleText.color = new Color(1f, 1f, 1f, 0);
			dataSet.ui.playUI.fieldMenuButton.transform.Find("fieldMenuImage").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

			cg.interactable = false;


			dataSet.PlaySound("signPop");
			closing = true;
			opening = false;
		}
	}
	
	void Update () {
		//非动画中键入Close指令
		if(opened && Input.GetKeyUp(KeyCode.Escape) && dataSet.ui.signObj == null && !dataSet.ui.nowPanel && !dataSet.ui.nowTalkPanel && !dataSet.eo.waitBegin){
			// Escape closes only when the menu is fully open and no sign, panel, talk panel or
			// waiting event is active.
			Close();
		}

		//打开菜单时
		if(opening && !closing){
			int num = 0;
			cg.alpha += 0.2f;
			if(cg.alpha > 0.7f){
				cg.interactable = true;
			}
			
			for(int i = 0 ; i < icons.Count ; i++){
				if(Vector2.Distance(icons[i].anchoredPosition, iconPositions[i]) > 0.5f){
					// Each frame covers 80% of the gap: 100 units leaves 20, then 4, then 0.8,
					// then 0.16, which counts as arrived.
					icons[i].anchoredPosition += ((iconPositions[i] - icons[i].anchoredPosition)*0.8f);
				}else{
				     num++;
				}
			}

			if(num == icons.Count){
				opened = true;
				cg.interactable = true;
				opening = false;
			}
		}

		//退出菜单时
		if(closing && !opening){
			int num = 0;
			cg.alpha -= 0.2f;
			for(int i = 0 ; i < icons.Count ; i++){
				if(Vector2.Distance(icons[i].anchoredPosition, oriPoint) > 0.5f){
					icons[i].anchoredPosition += ((oriPoint - icons[i].anchoredPosition)*0.7f);
				}else{
					num++;
				}
			}

			// Once every icon is back at the origin, the top-right status bar is restored.
			// eventOperating is cleared unless blockMoving holds.
			if(num == icons.Count){
				//关闭菜单后恢复右上角的状态栏
				dataSet.ui.playUI.topRight.alpha = 1;
				dataSet.ui.playUI.topRight.interactable = true;
				if(!dataSet.ui.playUI.blockMoving){
					dataSet.eo.eventOperating = false;
				}
				
				cg.alpha = 0f;
				closing = false;
			}
		}
	}
}

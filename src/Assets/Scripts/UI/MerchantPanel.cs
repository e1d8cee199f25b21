/*
 * Drives the shop screen for the merchant attached to the current event point, switching between a
 * buy list and a sell list. SetList rebuilds one row per item from the sample button, and each
 * row's button is pointed at this object with its item ID as the message. The quantity popup
 * opened by ShowItemPop adjusts targetCount through SetCount, SetIt asks for confirmation, and
 * SetItFinal moves items and gold and then refreshes that row's count and the gold label. Prices
 * come from ItemCost, which reads the current mode, so mode has to be set before any price is
 * read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Xml.Serialization;

using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class MerchantPanel : MonoBehaviour {

	public Image btn1;
	public Image btn2;

	public GameObject sampleButton;
	public Sprite normalImage;
	public Sprite clickedImage;

	public Transform showPanel;
	public Transform startPoint;

	private DataSet dataSet;
	/// <summary>
	/// Vertical distance between rows; it also sizes the scroll content height in SetList.
	/// </summary>
	private float spacing;

	private MerchantInfo mi;

	/// <summary>
	/// Item IDs shown in the current list, rebuilt on every SetList call.
	/// </summary>
	private List<string> itemList = new List<string>();

	/// <summary>
	/// "buy" selects buying; any other value is treated as selling throughout.
	/// </summary>
	private string mode=string.Empty;

	/// <summary>
	/// Item chosen in the popup; SetCount, SetIt and SetItFinal all read it.
	/// </summary>
	private string nowTargetID;

	/// <summary>
	/// Unit price of nowTargetID in the current mode, parsed once when the popup opens.
	/// </summary>
	private int cost;
	private int targetCount;

	public Text myGoldText;

	private Transform panel;

	/// <summary>
	/// Rows made by SetList, destroyed on the next rebuild.
	/// </summary>
	private List<GameObject> buttons = new List<GameObject>();
	/// <summary>
	/// Prefix for the popup's count label, set per mode in ShowItemPop and reused by SetCount.
	/// </summary>
	private string modeText_deal;

	/// <summary>
	/// The sell price is the list price times this, floored: a list cost of 25 sells for 15.
	/// </summary>
	private float saleRate=0.6f;
	// Use this for initialization
	void Start(){
		dataSet = GameObject.Find ("SystemManager").GetComponent<DataSet> ();

		spacing = 260f;

		myGoldText.text = dataSet.gold.ToString ();

		// The panel always opens on the buy list.
		SetList ("buy");
	}
	void SetList(string md){
		mode = md;

		// Old rows are renamed before Destroy, which takes effect only at the end of the frame, so
		// a search by their old names finds nothing while it is pending.
		for (int i = 0; i < buttons.Count; i++) {
			buttons [i].name = "trash";
			Destroy (buttons[i].gameObject);
		}
		buttons.Clear ();


		itemList.Clear ();

		// The merchant is read from the current event point on every rebuild, so the list follows
		// whichever merchant opened the panel.
		mi = dataSet.eo.nowEventPoint.GetComponent<MerchantInfo> ();

		string buttonText = string.Empty;

		if (mode == "buy") {
			btn1.sprite = clickedImage;
			btn2.sprite = normalImage;
			buttonText = dataSet.GetInfoText (468);

			for (int i = 0; i < mi.itemList.Count; i++){
				itemList.Add (mi.itemList [i]);
			}
		} else {
			btn1.sprite = normalImage;
			btn2.sprite = clickedImage;
			buttonText = dataSet.GetInfoText (469);

			// Only the part of each held entry before '+' is used as the ID, and items whose sell
			// price is "0" (for example a list cost of 1, floored from 0.6) are moved to the end.
			// Two entries with the same ID give two rows.
			List<string> unSalable = new List<string> ();

			for (int i = 0; i < dataSet.myItemList.Count; i++) {
				string code = dataSet.myItemList [i].Split ('+') [0];

				if (ItemCost (code) == "0") {
					unSalable.Add (code);
				} else {
					
					itemList.Add (code);
				}
			}
			for (int i = 0; i < unSalable.Count; i++) {
				itemList.Add (unSalable [i]);
			}
		}

		// The content is reset to its top and sized to fit every row plus 60 of padding: 5 items
		// give 5 × 260 + 60 = 1360.
		showPanel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 489f);
		showPanel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (600f, spacing * itemList.Count + 60f);

		for (int i = 0; i < itemList.Count; i++) {
			var sample = Instantiate (sampleButton, startPoint.position, Quaternion.identity);
			sample.name = "button_" + i;
			sample.transform.localScale *= dataSet.ui.multiRatio;

			sample.transform.SetParent (showPanel);

			// Each row is shifted down from the start point by spacing times its index.
			sample.GetComponent<RectTransform> ().anchoredPosition -= new Vector2 (0f, spacing * i);

			sample.transform.Find ("targetImage").GetComponent<Image> ().sprite = Resources.Load ("ItemSprite/" + dataSet.GetItemImageNameByID (itemList[i]), typeof(Sprite)) as Sprite;
			sample.transform.Find ("titleText").GetComponent<Text> ().text = "< " + ItemName(itemList[i]) + " >";

			sample.transform.Find ("costText").GetComponent<Text> ().text = ItemCost(itemList[i]);
			sample.transform.Find ("countText").GetComponent<Text> ().text = dataSet.GetInfoText(471) + dataSet.CountItem(itemList[i]);

			sample.transform.Find ("exText").GetComponent<Text> ().text = dataSet.GetItemExplain (itemList[i]);

			sample.transform.Find ("button_buy").GetComponent<ButtonBasic> ().targetObj = gameObject;
			// The item ID travels as the button's message; SetItFinal matches this same value to
			// find the row again.
			sample.transform.Find ("button_buy").GetComponent<ButtonBasic> ().stringMessage = itemList[i];

			sample.transform.Find ("button_buy/text").GetComponent<Text> ().text = buttonText;

			buttons.Add (sample);
		}
	}

	/// <summary>
	/// Adds num to targetCount, clamps the result to 1..100 with a notice, and in sell mode caps it
	/// at the amount held when the sum falls inside that range. A +10 press from 1 gives 10 rather
	/// than 11. Both labels are redrawn from cost on every call.
	/// </summary>
	void SetCount(int num){
		targetCount += num;
		if (targetCount < 1) {
			targetCount = 1;
			dataSet.ui.ShowInfoText (474, 1.5f);
		} else if (targetCount > 100) {
			targetCount = 100;
			dataSet.ui.ShowInfoText (475, 1.5f);
		} else {
			if (num == 10 && targetCount == 11) {
				targetCount = 10;
			}
			if (mode != "buy") {
				int num2 = dataSet.CountItem (nowTargetID);
				if (num2 < targetCount) {
					dataSet.ui.ShowInfoText (483, 1.5f);
					targetCount = num2;
				}
			}
		}
		panel.Find ("countText").GetComponent<Text> ().text = modeText_deal+targetCount;
		panel.Find ("costText").GetComponent<Text> ().text = (targetCount * cost).ToString();
	}
	/// <summary>
	/// In sell mode an item no longer held shows a notice and opens nothing. Otherwise the count
	/// resets to 1, and cost is parsed from ItemCost, so an ID missing from itemInfo yields an
	/// empty string and int.Parse throws.
	/// </summary>
	void ShowItemPop(string id){
		var noPop = false;

		if (mode != "buy" && dataSet.CountItem (id) == 0) {
			dataSet.ui.ShowInfoText (569, 0f);
			noPop = true;
		}

		if (!noPop) {

			targetCount = 1;
			cost = int.Parse (ItemCost (id));

			nowTargetID = id;

			dataSet.ui.MakePanel ("itemInfoPanel_merchant");

			// The sub-panel is looked up under dataSet.ui.nowPanel right after MakePanel has
			// created the popup.
			panel = dataSet.ui.nowPanel.transform.Find
				("itemInfoPanel_merchant_sub").transform;

			for (int i = 0; i < dataSet.itemNameInfo.Count; i++) {
				if (dataSet.itemNameInfo [i].id == nowTargetID) {
					panel.Find ("nameText").GetComponent<Text> ().text = dataSet.itemNameInfo [i].name;
					break;
				}
			}

			// Every popup button reports back to this object.
			panel.Find ("button_close").GetComponent<ButtonBasic> ().targetObj = gameObject;
			panel.Find ("button_countUp").GetComponent<ButtonBasic> ().targetObj = gameObject;
			panel.Find ("button_countUp2").GetComponent<ButtonBasic> ().targetObj = gameObject;
			panel.Find ("button_countDown").GetComponent<ButtonBasic> ().targetObj = gameObject;
			panel.Find ("button_countDown2").GetComponent<ButtonBasic> ().targetObj = gameObject;
			panel.Find ("button_set").GetComponent<ButtonBasic> ().targetObj = gameObject;


			panel.Find ("myCountText").GetComponent<Text> ().text = dataSet.GetInfoText(471)+
				dataSet.CountItem (id);


			panel.Find ("targetImage").GetComponent<Image> ().sprite = Resources.Load ("ItemSprite/" + 
				dataSet.GetItemImageNameByID(id), typeof(Sprite)) as Sprite;

			panel.Find ("costText").GetComponent<Text> ().text = (targetCount * cost).ToString();


			// The count prefix and the confirm button label depend on the mode.
			if (mode == "buy") {

				modeText_deal=dataSet.GetInfoText(473);
				panel.Find ("countText").GetComponent<Text> ().text = modeText_deal + targetCount;
				panel.Find ("button_set/text").GetComponent<Text> ().text = dataSet.GetInfoText (468);

			} else {

				modeText_deal=dataSet.GetInfoText(476);
				panel.Find ("countText").GetComponent<Text> ().text = modeText_deal + targetCount;
				panel.Find ("button_set/text").GetComponent<Text> ().text = dataSet.GetInfoText (469);
			}
		}
	}
	/// <summary>
	/// Checks the total against gold when buying (cost 30 × 4 needs at least 120 gold) or that the
	/// sell price is not "0" when selling, then opens a question panel that calls SetItFinal. The
	/// quest check for this merchant runs on every call, whether or not a panel opened.
	/// </summary>
	void SetIt(){
		
		if (mode == "buy") {

			if (cost * targetCount <= dataSet.gold) {
				dataSet.ui.MakeQuestionPanel (477, "#count", (cost * targetCount).ToString (), gameObject, "SetItFinal");
			} else {
				// 돈부족
				dataSet.ui.ShowInfoText (479, 1.5f);
			}

		} else {
			if (ItemCost (nowTargetID) != "0") {
				dataSet.ui.MakeQuestionPanel (478, "#count", (cost * targetCount).ToString (), gameObject, "SetItFinal");
			} else {
				// 팔수없음
				dataSet.ui.ShowInfoText(482, 1.5f);
			}
		}
		dataSet.eo.CheckSimpleQuest (mi.merchantName, 1);


	}
	void SetItFinal(){

		// Closed twice, once for each panel opened on the way here: the item popup and the
		// question panel.
		dataSet.ui.CloseWindow ();
		dataSet.ui.CloseWindow ();

		if (mode == "buy") {
			//사는거 처리
			dataSet.PlaySound ("gold");

			dataSet.ui.ShowInfoText (480, 1.5f);

			dataSet.AddItem (nowTargetID, targetCount);
			dataSet.gold -= targetCount * cost;

		} else {
			
			//파는거 처리
			dataSet.PlaySound ("getSound_3");

			dataSet.ui.ShowInfoText (481, 1.5f);
			dataSet.RemoveItem (nowTargetID, targetCount);
			dataSet.gold += targetCount * cost;

		}
		// Only the first row whose button carries nowTargetID gets its count refreshed.
		for (int i = 0; i < buttons.Count; i++) {
			if (buttons [i].transform.Find ("button_buy").GetComponent<ButtonBasic> ().stringMessage == nowTargetID) {
				buttons [i].transform.Find ("countText").GetComponent<Text> ().text = dataSet.GetInfoText(471)+
					dataSet.CountItem (nowTargetID);
				break;
			}
		}
		myGoldText.text = dataSet.gold.ToString ();
	}

	void ClosePopWindow(){
		dataSet.ui.CloseWindow ();
	}


	/// <summary>
	/// Returns the unit price as a string: the list cost when buying, the floored sale price
	/// otherwise, or an empty string for an unknown ID. Callers compare it with "0" to find
	/// unsellable items.
	/// </summary>
	string ItemCost(string id){
		var itemCost = string.Empty;
		for (int i = 0; i < dataSet.itemInfo.Count; i++) {
			if (dataSet.itemInfo [i].id == id) {

				if (mode == "buy") {
					itemCost = dataSet.itemInfo [i].cost;
				} else {
					itemCost=Mathf.FloorToInt(
						int.Parse (dataSet.itemInfo [i].cost) * saleRate).ToString();
				}

				break;
			}
		}
		return itemCost;
	}
	/// <summary>
	/// Linear search of itemNameInfo; returns an empty string when the ID has no name entry.
	/// </summary>
	string ItemName(string id){
		var itemName = string.Empty;

		for (int i = 0; i < dataSet.itemNameInfo.Count; i++) {
			if (id == dataSet.itemNameInfo [i].id) {
				itemName= dataSet.itemNameInfo [i].name;
				break;
			}
		}
		return itemName;
	}

	/// <summary>
	/// Closing the shop also tells the current event point to continue its event sequence.
	/// </summary>
	void CloseWindow(){
		dataSet.ui.CloseWindow ();
		dataSet.eo.nowEventPoint.SendMessage ("DoNextEvent");
	}
}

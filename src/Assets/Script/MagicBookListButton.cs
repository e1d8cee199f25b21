/*
 * A draggable magic-circle button in the magic book list. GetTouched lifts it onto the panel's
 * topPanel, and while it is held, Update makes it follow the pointer. On release, a drop near
 * centerPos passes its ID to the panel's SetCenterSlot; any other drop sends it back to its list
 * spot. The shared mother.touching flag allows only one button to be dragged at a time.
 */
using UnityEngine;
using System.Collections.Generic;
public class MagicBookListButton : MonoBehaviour {
	public List<string> myIDs = new List<string>();
	bool touching;
	public MagicBookPanel mother;
	Vector2 iniPosition;
	Transform iniParent;
	public string myID;
	public int mySlotNum;
	RectTransform rec;
	public bool preSlot;
	Vector2 centerPos = new Vector2(0,16.6f);
	float iniRotation;
	public float multiRate;
	void Start () {
		iniPosition = GetComponent<RectTransform>().anchoredPosition;
		iniRotation = transform.rotation.eulerAngles.z;
		GetComponent<Animator>().Play("idle");
		if(mother == null)
			mother = transform.parent.parent.parent.gameObject.GetComponent<MagicBookPanel>();
		iniParent = transform.parent;
		rec = GetComponent<RectTransform>();

	}
	

	void Update () {
		if(touching){
			transform.position = Input.mousePosition;
			if(Input.GetMouseButtonUp(0)){
				// A release within 50 units of centerPos counts as a drop on the center slot.
				if(Vector3.Distance(centerPos,rec.anchoredPosition) <50){
					SetThisOnCenterSlot();
				}else {
					// The center panel's rotation is zeroed before re-parenting so that the stored
					// anchored position and angle are applied unrotated; its own rotation is then
					// put back.
					float preRotation = mother.centerPanel.transform.rotation.eulerAngles.z;
					mother.centerPanel.rotation =  Quaternion.Euler(0,0,0);
					transform.rotation = Quaternion.Euler(0,0,iniRotation);
					transform.SetParent(mother.centerPanel);
					GetComponent<RectTransform>().anchoredPosition = iniPosition;
					mother.centerPanel.rotation =  Quaternion.Euler(0,0,preRotation);
					PutButton();
				}
			}
		}
	}



	void ClearCenterSlot(){
		mother.dataSet.centerSlot[0] = string.Empty;
		mother.dataSet.centerSlot[1] = string.Empty;
		mother.dataSet.centerSlot[2] = string.Empty;
	}

	void SetThisOnCenterSlot(){
		mother.SetCenterSlot(mySlotNum,myID);
		mother.dataSet.PlaySound("magic_3");
		mother.dataSet.PlaySound("watershot");
		MakeNew();
		PutButton();
	}

	void MakeNew(){
		GetComponent<Animator>().Play("sportListButtonPopAgain");
		float preRotation = mother.centerPanel.transform.rotation.eulerAngles.z;
		mother.centerPanel.rotation =  Quaternion.Euler(0,0,0);
		transform.rotation = Quaternion.Euler(0,0,iniRotation);
		transform.SetParent(mother.centerPanel);
		GetComponent<RectTransform>().anchoredPosition = iniPosition;
		mother.centerPanel.rotation =  Quaternion.Euler(0,0,preRotation);	
	}

	void PutButton(){
		touching = false;
		mother.touching = false;
	}

	public void GetTouched(){
		bool go = true;
		// An empty first entry in myIDs blocks dragging, but an empty list does not.
		if(myIDs.Count > 0){
			if(myIDs[0].Length == 0){
				go = false;
			}
		}
		if(!mother.touching && go){
			transform.SetParent(mother.topPanel);

			mother.dataSet.PlaySound("vanish");
			mother.touching = true;
			touching = true;
			// Each pickup runs the tutorial check until switch 35 is set.
			if(!mother.dataSet.switchList[35])
				mother.CheckTuto();
		}
	}
}

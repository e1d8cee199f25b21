/*
 * A generic UI button that forwards clicks to a target object through SendMessage, using a
 * configurable method name and optional argument. Start resolves the target and marks close
 * buttons so Escape can trigger them. DoAction sends the message and starts a short size pulse,
 * which Update plays.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonBasic : MonoBehaviour {

	public bool multiValues;
	public bool targetToSystemManager;
	public GameObject targetObj;
	public string targetObjString=string.Empty;
	public string functionName;
	public string stringMessage;
	public float floatMessage;
	public int intMessage;
	public GameObject mother;
	UIOperator ui;
	EventOperator eo;
	bool closing;
	Vector3 iniScale;
	bool action;
	int step;
	RectTransform rc;

	void Start () {
		GameObject URP = GameObject.Find("SystemManager").gameObject;
		ui = URP.GetComponent<UIOperator> ();
		eo = URP.GetComponent<EventOperator> ();
		
		iniScale = transform.localScale;
		// A non-empty targetObjString replaces the inspector's targetObj. targetToSystemManager
		// then replaces both, because it is checked afterwards.
		if (targetObjString.Length > 0) {
			targetObj = GameObject.Find (targetObjString).gameObject;
		}
		//UI画面を閉じるボタンなら配置
		if ((gameObject.name.Contains ("button") && gameObject.name.Contains ("close"))
			|| functionName == "CloseWindow" || functionName == "CloseNowWindow") {
			closing = true;
			
			canvasRect = GameObject.Find ("Canvas").GetComponent<RectTransform> ();
		}
		
		if (targetToSystemManager) {
			targetObj = URP;
		}
		rc = GetComponent<RectTransform> ();
		
	}
	
	void Update()
	{
		
		//ESCキーで閉じる
		if (closing && Input.GetKeyUp (KeyCode.Escape) && GetComponent<Button> ().interactable && transform.parent && transform.parent.parent && ui.nowPanel == transform.parent.parent.gameObject && !ui.nowTalkPanel && !eo.waitBegin && ui.signObj == null) {
			// Escape fires a close button only when its grandparent is the current panel and no
			// talk panel, event wait or sign object is active.
			DoAction ();
		}
		
		if (action) {
			// The pulse grows the size by 3 on two frames and shrinks it by 3 on the next two,
			// ending at the starting size, then restores the initial scale.
			if (step < 2) {
				rc.sizeDelta += new Vector2 (3, 3);
				step++;
			} else if (step < 4) {
				rc.sizeDelta -= new Vector2 (3, 3);
				
				step++;
			} else {
				step = 0;
				action = false;
				transform.localScale = iniScale;
			}
			
		}
		
	}
	
	bool blocking;
	void SetOffBlocking()
	{
		blocking = false;
	}

	public void DoAction()
	{
		
		bool doit = true;
		
		// With noClickOnEventOrPanel set, clicks are dropped while an event runs or while any
		// panel is listed.
		if (noClickOnEventOrPanel) {
			if (eo.eventOperating || ui.panelList.Count>0) {
				doit = false;
			}
		}
		
		if (!blocking && doit) {
			action = true;
			if (!ui.nowUIanimating) {
				ui.dataSet.PlaySound ("click_1");
				if (!multiValues) {
					targetObj.SendMessage (functionName);
				} else {
					
					// With multiValues set, the message carries stringMessage if it is non-empty,
					// otherwise floatMessage if it is nonzero, otherwise intMessage, even when
					// that is 0.
					if (stringMessage.Length > 0) {
						targetObj.SendMessage (functionName, stringMessage);
					} else if (floatMessage != 0) {
						targetObj.SendMessage (functionName, floatMessage);
					} else {
						targetObj.SendMessage (functionName, intMessage);
					}
				}
				
				// Unless quickClick is set, further clicks are ignored for 0.2 seconds.
				if (!quickClick) {
					blocking = true;
					Invoke ("SetOffBlocking", 0.2f);//クリックしてから少し間隔を空ける
				}
			
			}
		}
		// destroyOnClick destroys the button even when the click itself was dropped.
		if (destroyOnClick) {
			Destroy (gameObject);
		}
	}
	
	public bool quickClick;
	public bool noClickOnEventOrPanel;
	public bool destroyOnClick;
	RectTransform canvasRect;//カメラ位置に合わせるため
}

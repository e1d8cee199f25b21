/*
 * Keeps a popup over its target. In world mode LateUpdate re-anchors the parent to the target's
 * screen position each frame, hides it during events or beyond 11 units from the player, and
 * destroys the popup once the target is gone. In uiMode it just follows targetObj. The ShowRegen
 * methods show the box child for 1.6 seconds and briefly set eventOperating.
 */
using UnityEngine;

public class itemMiniPopSprite : MonoBehaviour {

	public GameObject targetObj;
	public UIOperator ui;
	public Transform backUI;
	public Transform posBack;
	public bool uiMode;
	public float fast;
	public bool noArrange;
	public GameObject playerObj;
	
	private GameObject seeTarget;
	private CanvasGroup cg;
	private EventOperator eo;
	public bool seeOutEvent;
	public bool animalSign;
	private bool postSign;
	private bool showingOff;
	private float times;
	
	// Use this for initialization
	void Start () {
		cg = GetComponent<CanvasGroup>();
		
		// Objects with Obj_basic are tracked at their talkPoint, and other objects at their own
		// position.
		if (targetObj.GetComponent<Obj_basic>()) {
			seeTarget = targetObj.GetComponent<Obj_basic>().talkPoint;
		}
		else {
			seeTarget = targetObj;
		}
		
		if (fast != 0f) {
			GetComponent<Animator>().speed = fast;
		}
		eo = GameObject.Find("SystemManager").GetComponent<EventOperator>();
		
		// Popups under a postSign parent skip the distance check and turn invisible during events.
		if (transform.parent.gameObject.name.Contains("postSign")) {
			postSign = true;
		}
	}
	
	void ResetAnimal () {
		if (!eo.eventOperating) {
			eo.dataSet.playerObj.SendMessage("ResetDoll");
		}
	}
	
	void LateUpdate () {
		if (postSign && eo.eventOperating && cg.alpha > 0f) {
			cg.alpha = 0f;
		}
		if (!uiMode) {
			if (seeTarget) {
				bool showing = true;
				if (seeOutEvent) {
					if (eo.eventOperating) {
						showing = false;
					}
				}
				if (showing) {
					bool isComming = true;
					if (!postSign && playerObj) {
						if (Vector3.Distance(playerObj.transform.position, targetObj.transform.position) > 11f) {
							isComming = false;
						}
						else {
							cg.alpha = 1f;
						}
					}
					if (isComming) {
						// The parent is detached before anchoredPosition is set to screen
						// coordinates, then reattached to backUI. SetAsFirstSibling draws it
						// behind later siblings unless noArrange is set.
						transform.parent.SetParent(null);
						transform.parent.GetComponent<RectTransform>().anchoredPosition = ui.mainCamera.WorldToScreenPoint(seeTarget.transform.position);
						transform.parent.SetParent(backUI);
						if (!noArrange) {
							transform.parent.transform.SetAsFirstSibling();
						}
					}
					else {
						cg.alpha = 0f;
					}
				}
				else {
					cg.alpha = 0f;
				}
			}
			else {
				Destroy(gameObject);
			}
		}
		else {
			if (targetObj) {
				transform.position = targetObj.transform.position;
			}
		}
		
		if (showingOff) {
			if (times > 0f) {
				times -= Time.deltaTime;
			}
			else {
				showingOff = false;
				transform.Find("box").GetComponent<CanvasGroup>().alpha = 0f;
			}
		}
	}
	
	// function
	void ShowRegenInfoText_enemy (string power) {
		if (!eo.eventOperating) {
			ui.dataSet.playerObj.GetComponent<Player>().StopMoving("idle");
			transform.Find("box").GetComponent<CanvasGroup>().alpha = 1f;
			showingOff = true;
			times = 1.6f;
			// eventOperating is set just after this and cleared 0.1 seconds later by TouchOff, so
			// a repeat show is blocked within that time.
			Invoke("TouchOff", 0.1f);
			eo.eventOperating = true;
		}
	}
	
	void TouchOff() {
		eo.eventOperating = false;
	}
	
	void ShowRegenInfoText_item (string power) {
		if (!eo.eventOperating) {
			ui.dataSet.playerObj.GetComponent<Player>().StopMoving("idle");
			transform.Find("box").GetComponent<CanvasGroup>().alpha = 1f;
			showingOff = true;
			times = 1.6f;
			Invoke("TouchOff", 0.1f);
			eo.eventOperating = true;
		}
	}
}

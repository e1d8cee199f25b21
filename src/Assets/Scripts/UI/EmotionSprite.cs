/*
 * Floats an emotion icon, loaded from UI/emotion_ plus basicName, over a target. Start picks the
 * player's head, the object itself, or its Obj_basic talkPoint. Each LateUpdate places the icon's
 * parent at that point's screen position under backUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmotionSprite : MonoBehaviour {

	public string basicName;
	public Transform backUI;
	public UIOperator ui;
	public GameObject targetObj;
	public Camera myCamera;
	public float speed = 1f;
	public bool playerMode;
	public bool noTalkPoint;
	Transform seeTarget;
	float times;

	void Start () {
		GetComponent<Image> ().sprite = (Sprite)Resources.Load ("UI/emotion_" + basicName, typeof(Sprite));
		if (playerMode) {
			seeTarget = targetObj.GetComponent<Player> ().head.transform;
		} else if (noTalkPoint) {
			seeTarget = targetObj.transform;
		} else {
			seeTarget = targetObj.GetComponent<Obj_basic> ().talkPoint.transform;
		}
	}

	void LateUpdate () {
		times += Time.deltaTime * speed;
		// At speed 2 the icon ends after 0.75 seconds; a destroyed target ends it at once.
		if (!seeTarget || times > 1.5f) {
			Destroy (transform.parent.gameObject);
			return;
		}
		transform.parent.SetParent (null);
		transform.parent.GetComponent<RectTransform> ().anchoredPosition = myCamera.WorldToScreenPoint (seeTarget.position);
		transform.parent.SetParent (backUI);
	}
}

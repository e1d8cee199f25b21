/*
 * Shows talkText in the child named Text and keeps the box at master's screen point while counting
 * times down. It destroys itself when times reaches zero or master is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniTalkBox : MonoBehaviour {

	public Camera mainCamera;
	public Transform master;
	public Transform mother;
	public string talkText;
	public float times;

	void Start () {
		transform.Find ("Text").GetComponent<Text> ().text = talkText;
	}

	void LateUpdate () {
		times -= Time.deltaTime;
		if (!master || times <= 0f) {
			Destroy (gameObject);
			return;
		}
		transform.SetParent (null);
		GetComponent<RectTransform> ().anchoredPosition = mainCamera.WorldToScreenPoint (master.position);
		transform.SetParent (mother);
	}
}

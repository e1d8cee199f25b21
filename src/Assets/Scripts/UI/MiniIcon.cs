/*
 * Keeps the icon at master's screen point, offset by spaceX and spaceY, under mother. It does
 * nothing in uiMode and destroys itself once master is gone.
 */
using UnityEngine;

public class MiniIcon : MonoBehaviour {

	public Camera mainCamera;
	public Transform master;
	public Transform mother;
	public float spaceX;
	public float spaceY;
	public bool uiMode;

	void LateUpdate () {
		if (uiMode) {
			return;
		}
		if (!master) {
			Destroy (gameObject);
			return;
		}
		transform.SetParent (null);
		GetComponent<RectTransform> ().anchoredPosition = mainCamera.WorldToScreenPoint (master.position + new Vector3 (spaceX, spaceY, 0f));
		transform.SetParent (mother);
	}
}

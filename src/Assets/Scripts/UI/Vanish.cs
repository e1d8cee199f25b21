/*
 * Destroys the parent after times seconds or, when times is not positive and touchClose is set, on
 * a mouse-button release.
 */
using UnityEngine;

public class Vanish : MonoBehaviour {

	public float times;
	public bool touchClose;

	void Update () {
		if (times > 0f) {
			times -= Time.deltaTime;
			if (times <= 0f) {
				Close ();
			}
		} else if (touchClose && Input.GetMouseButtonUp (0)) {
			Close ();
		}
	}

	void Close () {
		Destroy (transform.parent.gameObject);
	}
}

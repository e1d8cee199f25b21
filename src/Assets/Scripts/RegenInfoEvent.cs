/*
 * Shows the box while a layer-12 collider is inside this trigger, and hides it on exit.
 */
using UnityEngine;

public class RegenInfoEvent : MonoBehaviour {

	public CanvasGroup box;

	void OnTriggerEnter (Collider hit) {
		if (box && hit.gameObject.layer == 12) {
			box.alpha = 1f;
		}
	}

	void OnTriggerExit (Collider hit) {
		if (box && hit.gameObject.layer == 12) {
			box.alpha = 0f;
		}
	}
}

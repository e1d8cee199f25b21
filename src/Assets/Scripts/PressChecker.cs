/*
 * Tracks whether a pointer is held on this element: down sets the flag, up clears it, and Check
 * reads it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PressChecker : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	bool pressed;

	public void OnPointerDown (PointerEventData data) {
		pressed = true;
	}

	public void OnPointerUp (PointerEventData data) {
		pressed = false;
	}

	public bool Check () {
		return pressed;
	}
}

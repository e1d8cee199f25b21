/*
 * Fills the Image to value over max, so 3 of 4 gives 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubSlider : MonoBehaviour {

	public void SetValue (float value, float max) {
		GetComponent<Image> ().fillAmount = value / max;
	}
}

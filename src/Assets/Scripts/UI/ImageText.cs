/*
 * Writes the number into the Text and multiplies the scale by sizeRate on every call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageText : MonoBehaviour {

	public float sizeRate = 1f;

	public void SetStart (long num) {
		GetComponent<Text> ().text = num.ToString ();
		transform.localScale = transform.localScale * sizeRate;
	}
}

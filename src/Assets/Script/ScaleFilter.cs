/*
 * Multiplies the local scale by oneTimeMultiRate once, at Start.
 */
using UnityEngine;

public class ScaleFilter : MonoBehaviour {

	public float oneTimeMultiRate = 1f;

	void Start () {
		transform.localScale = transform.localScale * oneTimeMultiRate;
	}
}

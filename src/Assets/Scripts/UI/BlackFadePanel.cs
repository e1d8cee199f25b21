using UnityEngine;
using UnityEngine.UI;

public class BlackFadePanel : MonoBehaviour {

	public Color _color;
	public float maxTime;
	public bool oneFadeMode;
	public bool outStep;
	public GameObject target;
	public string functionName;
	CanvasGroup cg;
	float t;

	void Start () {
		cg = GetComponent<CanvasGroup> ();
		GetComponent<Image> ().color = _color;
	}

	void Update () {
		t += Time.deltaTime;
		cg.alpha = Mathf.Clamp01 (outStep ? 1f - t / maxTime : t / maxTime);
		if (t < maxTime) {
			return;
		}
		if (target) {
			target.SendMessage (functionName);
			target = null;
		}
		if (outStep) {
			Destroy (gameObject);
		} else if (!oneFadeMode) {
			outStep = true;
			t = 0f;
		}
	}
}

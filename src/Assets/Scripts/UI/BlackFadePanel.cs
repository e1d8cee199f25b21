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
	Image image;
	float t;
	// UIOperator reuses its fadePanel and sets a new colour on it: the panel turns from the colour it showed to _color over maxTime
	Color from, shown;
	float colorTime;

	void Start () {
		cg = GetComponent<CanvasGroup> ();
		image = GetComponent<Image> ();
		image.color = from = shown = _color;
	}

	void Update () {
		if (image.color != shown) {
			from = shown;
			colorTime = 0f;
		}
		colorTime += Time.deltaTime;
		image.color = shown = Color.Lerp (from, _color, colorTime / maxTime);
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

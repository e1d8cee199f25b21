using UnityEngine;

//a map character's presentation (talk bubbles, battle views, attack sound)
public class Obj_basic : MonoBehaviour {

	public GameObject talkPoint;
	public GameObject magicPoint;
	public string groundPosition = "";
	public bool staticPosition;
	public float specialBattleView;
	public string specialViewTargetName = "";
	public string[] favoriteTargets;
	public GameObject[] weaponsObj;
	public string attackSound = "";
	public float attackRecoverRate;
	public Vector3 stunSize;
	public bool noDistanceAttack;
	public float life;

	GameObject emotionObj;

	public void FadeAnimate (string s, float times) {
		GetComponent<Animator> ().CrossFade (s, times);
	}
	//one bubble at a time over this character
	public void CheckEmotionObj (GameObject g) {
		if (emotionObj) {
			Destroy (emotionObj);
		}
		emotionObj = g;
	}
	void ResetDoll () {
		GetComponent<Player> ().SetOffRidingDoll ();
	}
}

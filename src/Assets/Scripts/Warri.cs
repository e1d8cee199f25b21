using UnityEngine;

//a called doll that strikes with the player's attack
public class Warri : MonoBehaviour {

	public int targetNum;
	public long power;
	public bool startAttack;

	BattleSystem bs;

	void Start () {
		bs = GameObject.Find ("SystemManager").GetComponent<BattleSystem> ();
		bs.warriNum = GetComponent<BattleInfo> ().myNum;
	}
	public void SetWarriPower (long p) {
		power = p;
	}
	//once per player's move; the clip's event calls BattleSystem.AttackEffect_warri
	void WarriAttack (int target) {
		// Only the first call while startAttack is false turns toward the target and animates;
		// this class never clears it.
		if (!startAttack) {
			startAttack = true;
			targetNum = target;
			bs.LookAt (gameObject, bs.ObjList [target].transform.position);
			GetComponent<BattleInfo> ().Animate ("attack");
		}
	}
}

/*
 * Keeps one fighter's battle stats and status effects and turns incoming power into hp loss.
 * SetReadyToBattle binds the battle system (bs), the nav agent and an attack point. GetDamage
 * takes off defence, applies the player's extra cuts, writes party hp back to DataSet, handles
 * knock-outs and sets fire, ice or thunder effects from bs.nowAttackType. RecoverHP heals up to
 * maxHp. InitStat and EndBattle clear effects between battles. Update turns the fighter toward a
 * stored point once the nav agent has arrived.
 */
using UnityEngine;
using UnityEngine.AI;

//one fighter in a battle (party member, enemy or called doll)
public class BattleInfo : MonoBehaviour {

	public BattleSystem bs;
	public NavMeshAgent nav;
	public int teamNum;
	public int myNum;
	public string myID = "";
	public string dollID = "";
	public int dollLevel;
	public string[] actPattern;
	public long hp;
	public long maxHp;
	public long mp;
	public long maxMp;
	public long sp;
	public long str;
	public long agt;
	public long def_attack;
	public long def_magic;
	public int life;
	public bool tired;
	public bool waitSoulStone;
	public bool ridingDoll;
	public Vector3 groundPosition;
	public GameObject myBar;
	public GameObject attackPoint;
	public GameObject magicPoint;
	public string attackSound = "";
	public string attackSound2 = "";
	public string attackStartSound = "";
	public string attackStartSound2 = "";
	public float attackShakeTiming = 0.5f;
	public float endTimingAfterAttack = 1f;
	public float attackStopDistance = 1.5f;
	public string recoverMotion = "";
	public float recoverPower;
	//status
	public long fireDamage;
	public int fireEffect;
	public GameObject fireEffectObj;
	public float iceAgtRate = 1f;
	public int iceAgtTime;
	public int iceEffect;
	public GameObject iceEffectObj;
	public int thunderEffect;
	public bool faintMode;
	public GameObject faintObj;
	public Vector3 iniStns;
	public long thronDamage;

	/// <summary>
	/// Index into actPattern for the next action; InitStat puts it back to 0.
	/// </summary>
	int patternNum;
	/// <summary>
	/// Name of the effect prefab under Resources/Effect that GetAttackEffectObj loads;
	/// SetAttackEffect replaces it.
	/// </summary>
	string attackEffect = "attackEffect";
	Vector3 lookPos;
	/// <summary>
	/// Set by LookAfterSetPos and cleared by Update, so the look happens once per call.
	/// </summary>
	bool lookAfterPos;

	/// <summary>
	/// Most methods here read bs, which this sets, so it has to run before them.
	/// </summary>
	void SetReadyToBattle () {
		bs = GameObject.Find ("SystemManager").GetComponent<BattleSystem> ();
		nav = GetComponent<NavMeshAgent> ();
		//a member the event stopped (Player.StopMoving) sets out at her walking speed; EndActStep puts it back after each arrival
		if (nav.speed == 0f) nav.speed = bs.dataSet.GetWalkSpeed ();
		magicPoint = GetComponent<Obj_basic> ().magicPoint;
		// An attackPoint left unset falls back to magicPoint, then to the object itself, so red
		// text, fire and faint effects have a position.
		if (!attackPoint) {
			attackPoint = magicPoint ? magicPoint : gameObject;
		}
		ResetAttackSound ();
	}
	/// <summary>
	/// Destroys the effect objects and zeroes every status, so the next battle starts clean;
	/// recoverPower goes back to sp.
	/// </summary>
	public void InitStat () {
		if (fireEffectObj) Destroy (fireEffectObj);
		if (iceEffectObj) Destroy (iceEffectObj);
		if (faintObj) Destroy (faintObj);
		fireEffect = 0;
		iceEffect = 0;
		iceAgtTime = 0;
		iceAgtRate = 1f;
		thunderEffect = 0;
		thronDamage = 0L;
		faintMode = false;
		waitSoulStone = false;
		patternNum = 0;
		recoverPower = sp;
	}
	public void SetIdentity () {
		bs.dataSet.AddEnemyInfo (myID);
	}
	/// <summary>
	/// Example: power 1000 with 3 members gives 1000 × (1 + 0.5 × 2) = 2000; with 1 member it stays
	/// 1000. The float result is truncated to long.
	/// </summary>
	public long GetMaxHp (int power) {
		//enemies grow with the party
		return (long)(power * (1f + 0.5f * (bs.dataSet.members.Count - 1)));
	}
	/// <summary>
	/// actPattern needs at least one entry; a "controll" entry opens the command menu rather than
	/// naming an act.
	/// </summary>
	public string GetNowActName () {
		if (actPattern [patternNum] == "controll") {
			return "controllMenu";
		}
		return actPattern [patternNum];
	}
	/// <summary>
	/// Example: {"attack","magic"} goes 0, 1, 0. When the first entry is "controll" the index is
	/// held at 0, so that fighter gets the menu every turn.
	/// </summary>
	public void SetNextPatternNum () {
		patternNum++;
		if (patternNum >= actPattern.Length || actPattern [0] == "controll") {
			patternNum = 0;
		}
	}
	/// <summary>
	/// Example: agt 80 while iced (rate 0.5) gives 40.
	/// </summary>
	public long GetAgt () {
		return (long)(agt * iceAgtRate);
	}
	/// <summary>
	/// The player's strength is DataSet's summed STR with equipment; everyone else uses its own
	/// str.
	/// </summary>
	public long ResultSTRPower () {
		if (gameObject == bs.dataSet.playerObj) {
			return bs.dataSet.GetSTR ();
		}
		return str;
	}
	//kind: 0 physical, 1 magic, 3 fire (no defence)
	public long GetDamage (long power, int kind) {
		// Order: defence by kind, then the player's cuts, then the floor of 1, then hp and
		// records, then death or a status effect. Kind 2 takes off no defence but still gets the
		// player's cuts.
		DataSet ds = bs.dataSet;
		bool player = gameObject == ds.playerObj;
		long d = power;
		if (kind == 0) {
			d -= def_attack;
		} else if (kind == 1) {
			d -= def_magic;
		}
		// Example: power 100, def_attack 20 gives 80; defenceModePlusDef 10 gives 70;
		// damageSaveRateByDoll 1 and shieldCount 2 give 70 × 0.9 = 63, and one shield is used up.
		// Fire (kind 3) skips all of this.
		if (player && kind != 3) {
			d = (long)((d - ds.defenceModePlusDef) * ds.damageSaveRateByDoll * (1f - bs.shieldCount * 0.05f));
			if (bs.shieldCount > 0) {
				bs.shieldCount--;
				bs.CheckShield ();
			}
			// A physical hit on the player while bs.thron is set stores the player's SP as
			// thronDamage on the fighter whose turn it is.
			if (kind == 0 && bs.thron) {
				bs.battleInfo [bs.turnNum].thronDamage = ds.GetSP ();
			}
		}
		// Every hit does at least 1 damage, even when defence exceeds the power.
		if (d < 1L) {
			d = 1L;
		}
		hp -= d;
		// Only party members that are not dolls mirror their hp into DataSet.hp at myNum.
		if (teamNum == 0 && dollID.Length == 0) {
			ds.hp [myNum] = hp;
		}
		if (player) {
			bs.PlusSpendingPower (0, d);
			if (kind == 0) {
				bs.PlusSpendingPower (4, 1L);
			}
		}
		// tired makes the knock-out run once, so "die", the soul message and playerDown aren't
		// repeated by later hits.
		if (hp <= 0L) {
			if (!tired) {
				tired = true;
				Animate ("die");
				if (teamNum == 1) {
					Destroy (myBar);
					bs.GetSoulMessage (life);
				}
				if (player) {
					bs.playerDown = true;
					// Example: maxSoul 100 needs soul of at least 50 and soulStoneLevel 3 or more
					// to set waitSoulStone.
					if (ds.soulStoneLevel > 2 && ds.soul >= ds.maxSoul * 0.5f) {
						waitSoulStone = true;
					}
				}
			}
		} else if (kind != 3) {
			// A hit that leaves the fighter standing animates "damage"; fire damage (kind 3) does
			// neither this nor a new status.
			Animate ("damage");
			switch (bs.nowAttackType) {
			case "fire":
				// Example: a 63-point fire hit sets fireDamage to 63 / 10 + 1 = 7. Only one fire
				// effect object is kept per fighter.
				fireEffect = 3;
				fireDamage = d / 10L + 1L;
				if (!fireEffectObj) {
					fireEffectObj = Instantiate (Resources.Load ("Effect/fireEffect") as GameObject, attackPoint.transform.position, Quaternion.identity);
					fireEffectObj.transform.SetParent (transform);
				}
				break;
			case "ice":
				// Ice halves GetAgt with a count of 3 and reuses an existing ice effect object.
				iceAgtTime = 3;
				iceAgtRate = 0.5f;
				iceEffect = 1;
				if (!iceEffectObj) {
					iceEffectObj = Instantiate (Resources.Load ("Effect/iceEffect") as GameObject, transform.position, Quaternion.identity);
					iceEffectObj.transform.SetParent (transform);
				}
				break;
			case "thunder":
				thunderEffect++;
				// The third thunder hit faints the fighter, unless it is already fainted.
				if (thunderEffect >= 3 && !faintMode) {
					SetFaintMode ();
				}
				break;
			}
		}
		return d;
	}
	/// <summary>
	/// power is truncated to long. A negative hp starts from 0. Example: hp −20, maxHp 100, power
	/// 130 makes hp 0, cuts p to 100, and returns 100. num is used for DataSet.hp and the bar, not
	/// myNum.
	/// </summary>
	public long RecoverHP (int num, float power) {
		long p = (long)power;
		//a knocked-out fighter heals from 0, as SoulRecover counts it
		if (hp < 0L) {
			hp = 0L;
		}
		if (hp + p > maxHp) {
			p = maxHp - hp;
		}
		hp += p;
		tired = hp <= 0L;
		if (teamNum == 0 && dollID.Length == 0) {
			bs.dataSet.hp [num] = hp;
		}
		bs.SetHpBar (num);
		return p;
	}
	/// <summary>
	/// A non-zero stunSize moves the capsule centre while fainted; the old centre goes to iniStns
	/// for EndBattle.
	/// </summary>
	public void SetFaintMode () {
		faintMode = true;
		Vector3 v = GetComponent<Obj_basic> ().stunSize;
		if (v != new Vector3 (0f, 0f, 0f)) {
			iniStns = GetComponent<CapsuleCollider> ().center;
			GetComponent<CapsuleCollider> ().center = v;
		}
		Animate ("faint");
		faintObj = Instantiate (Resources.Load ("Effect/faintEffect") as GameObject, attackPoint.transform.position, Quaternion.identity);
		faintObj.transform.SetParent (transform);
	}
	//thunder charge at every opponent
	public void LectrhinoAttack () {
		// MagricAttack only sets "fire" when the type is empty, so "thunder" carries through.
		bs.nowAttackType = "thunder";
		MagricAttack ();
	}
	//fire breath at every opponent
	public void MagricAttack () {
		if (bs.nowAttackType.Length == 0) {
			bs.nowAttackType = "fire";
		}
		Animate ("attack2");
		bs.dataSet.PlaySound (attackSound);
		// Each opponent still standing takes sp as magic damage (kind 1), with red text and a new
		// hp bar.
		for (int i = 0; i < bs.battleInfo.Count; i++) {
			if (bs.battleInfo [i].teamNum != teamNum && !bs.battleInfo [i].tired) {
				bs.dataSet.ui.MakeRedText (bs.battleInfo [i].attackPoint, bs.battleInfo [i].GetDamage (sp, 1));
				bs.SetHpBar (i);
			}
		}
		bs.eo.ShakeCamera (1.5f, 1f);
		// A downed player turns the step into PlayerDown; otherwise the step ends after
		// endTimingAfterAttack seconds.
		if (bs.playerDown) {
			bs.Invoke ("PlayerDown", 1f);
		} else {
			bs.Invoke ("EndActStep", endTimingAfterAttack);
		}
	}
	/// <summary>
	/// Prefers an Animator and falls back to a legacy Animation; with neither, nothing plays.
	/// </summary>
	public void Animate (string s) {
		if (GetComponent<Animator> ()) {
			GetComponent<Animator> ().CrossFade (s, 0.1f);
		} else if (GetComponent<Animation> ()) {
			GetComponent<Animation> ().CrossFade (s, 0.1f);
		}
	}
	public void SetAttackEffect (string s) {
		attackEffect = s;
	}
	public GameObject GetAttackEffectObj () {
		return Resources.Load ("Effect/" + attackEffect) as GameObject;
	}
	/// <summary>
	/// Puts back the sound from Obj_basic, undoing any change made for one attack; Acted does this
	/// after each act.
	/// </summary>
	public void ResetAttackSound () {
		attackSound = GetComponent<Obj_basic> ().attackSound;
	}
	/// <summary>
	/// A positive specialBattleView overrides the battle system's default view.
	/// </summary>
	public float GetView () {
		float v = GetComponent<Obj_basic> ().specialBattleView;
		return v > 0f ? v : bs.iniCameraView;
	}
	/// <summary>
	/// Keeps the current x and z but takes the height from groundPosition.
	/// </summary>
	public Vector3 GetTargetPosition () {
		return new Vector3 (transform.position.x, groundPosition.y, transform.position.z);
	}
	public void LookAfterSetPos (Vector3 pos) {
		lookPos = pos;
		lookAfterPos = true;
	}
	public void SetMoving () {
		// A very high acceleration lets the agent reach full speed almost at once.
		nav.acceleration = 3000f;
	}
	public void Acted () {
		ResetAttackSound ();
	}
	public void EndBattle () {
		// This must come before InitStat, which clears faintMode; it uses the same stunSize check
		// as SetFaintMode.
		if (faintMode && GetComponent<Obj_basic> ().stunSize != new Vector3 (0f, 0f, 0f)) {
			GetComponent<CapsuleCollider> ().center = iniStns;
		}
		InitStat ();
		lookAfterPos = false;
	}
	void Update () {
		// Once the agent is within 0.2 of its goal, the battle system turns this fighter toward
		// lookPos.
		if (lookAfterPos && nav.remainingDistance < 0.2f) {
			lookAfterPos = false;
			bs.LookAt (gameObject, lookPos);
		}
	}
}

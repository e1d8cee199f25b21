/*
 * Each frame the shot moves toward the target's attackPoint at speed units per second; on reaching
 * it, it deals power as magic damage, updates the bar, shakes the camera, spawns its effect and
 * destroys itself.
 */
using UnityEngine;

//a shot flying to its target; hits with power on arrival
public class Bullet : MonoBehaviour {

	public GameObject target;
	public long power;
	public float speed;
	public float shakePower;
	public float shakeTime;
	public GameObject effect;

	void Update () {
		BattleInfo b = target.GetComponent<BattleInfo> ();
		Vector3 p = b.attackPoint.transform.position;
		transform.position = Vector3.MoveTowards (transform.position, p, speed * Time.deltaTime);
		if (transform.position == p) {
			b.bs.dataSet.ui.MakeRedText (b.attackPoint, b.GetDamage (power, 1));
			b.bs.SetHpBar (b.myNum);
			b.bs.eo.ShakeCamera (shakePower, shakeTime);
			Instantiate (effect, p, Quaternion.identity);
			Destroy (gameObject);
		}
	}
}

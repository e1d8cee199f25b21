/*
 * Flies the object to a point 5 units above des after Go and grows it 1.8 times per PowerUp. On
 * arrival it spawns an explosion sized by the power-up count, sends SendUnirDamage to the DataSet
 * object, and shrinks until destroyed.
 */
using UnityEngine;

public class Unir : MonoBehaviour {

	public Vector3 des;
	public DataSet dataSet;
	
	private Vector3 desScale;
	private bool go;
	private bool scaleUp;
	private int powerUpCount;
	private bool vanishing;
	
	// Use this for initialization
	void Start () {
		des += new Vector3(0f, 5f, 0f);
		desScale = transform.localScale;
	}
	
	// Functions
	void Go () {
		dataSet.eo.SetCameraView(12f);
		dataSet.eo.CameraMove(des, false);
		dataSet.PlaySound("explosion_5");
		go = true;
	}
	
	void PowerUp () {
		dataSet.PlaySound("magicSwordBuff");
		desScale *= 1.8f;
		powerUpCount++;
		scaleUp = true;
	}
	
	void FixedUpdate () {
		if (go) {
			if (Vector3.Distance(transform.position, des) > 1.0f) {
				// Covers 20% of the remaining gap each physics step, so it slows as it nears;
				// within 1 unit the approach ends.
				transform.position += (des - transform.position) * 0.2f;
			}
			else {
				go = false;
				GameObject explo = Instantiate(Resources.Load("Effect/unirExplosion") as GameObject, des, Quaternion.identity);
				// With powerUpCount 3 this adds 1.2 to start size and scales by 1.8; with 0 it
				// subtracts 0.6 and scales by 0.6.
				explo.transform.Find("explosion").GetComponent<ParticleSystem>().startSize += (0.6f * (powerUpCount - 1));
				explo.transform.localScale *= (1f + (0.4f * (powerUpCount - 1)));
				dataSet.gameObject.SendMessage("SendUnirDamage");
				vanishing = true;
				scaleUp = false;
			}
		}
		
		if (vanishing) {
			if (transform.localScale.x > 0.05f) {
				transform.localScale *= 0.9f;
			}
			else {
				Destroy(gameObject);
			}
		}
		
		if (scaleUp) {
			if (transform.localScale.x < (desScale.x * 0.95f)) {
				transform.localScale += (desScale - transform.localScale) * 0.5f;
			}
			else {
				scaleUp = false;
			}
		}
	}
}

/*
 * Makes the object a trigger that spawns splash effects. In player mode, while a player on layer
 * 12 is moving inside it, it plays waterSound and spawns a splash at water level at most once per
 * timing seconds. In noPlayerMode, any collider entering or leaving spawns a splash.
 */
using UnityEngine;

public class WaterPlan : MonoBehaviour {

	public GameObject effectObj;
	public float timing = 0.15f;
	public string waterSound = "water_1";
	
	private GameObject playerObj;
	private Player player;
	private bool makingOK = true;
	public bool noPlayerMode;
	private DataSet dataSet;
	
	// Use this for initialization
	void Start () {
		dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		gameObject.AddComponent<BoxCollider>();
		GetComponent<BoxCollider>().isTrigger = true;
		// The player is looked up 0.2 seconds later; until then playerObj is null, so
		// OnTriggerStay does nothing.
		Invoke("Setting", 0.2f);
	}
	
	// Conditionals
	void Setting () {
		playerObj = GameObject.Find("playerObj");
		player = playerObj.GetComponent<Player>();
	}
	
	void OnTriggerStay (Collider hit) {
		// The destination check skips splashes when the player is within 0.3 units of its
		// navigation target.
		if (!noPlayerMode && playerObj && makingOK && hit.gameObject.layer == 12 && (Vector3.Distance(player.nav.destination, playerObj.transform.position) > 0.3f)) {
			if (player.nav.velocity.magnitude > 1f) {
				dataSet.PlaySound(waterSound);
				Instantiate(effectObj, new Vector3(playerObj.transform.position.x, transform.position.y, playerObj.transform.position.z), Quaternion.identity);
				makingOK = false;
				Invoke("ResetMaking", timing);
			}
		}
	}
	
	void OnTriggerEnter (Collider hit) {
		if (noPlayerMode) {
			Instantiate(effectObj, hit.transform.position, Quaternion.identity);
		}
	}
	
	void OnTriggerExit (Collider hit) {
		if (noPlayerMode) {
			Instantiate(effectObj, hit.transform.position, Quaternion.identity);
		}
	}
	
	void ResetMaking () {
		makingOK = true;
	}
}

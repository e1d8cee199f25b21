/*
 * Sends message fun to target, or to the object named targetName when target is unset.
 */
using UnityEngine;

public class TargetMassenger : MonoBehaviour {

	public GameObject target;
	public string fun;
	public string targetName = "";
	
	// Functions
	void SendFunction () {
		if (target) {
			target.SendMessage (fun);
		}
		else {
			GameObject.Find (targetName).SendMessage (fun);
		}
	}
}

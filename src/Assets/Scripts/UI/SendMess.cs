using UnityEngine;

public class SendMess : MonoBehaviour {

	public GameObject target;

	// animation event: passes the named function on to the target
	void Send (string fun) {
		target.SendMessage (fun);
	}
}

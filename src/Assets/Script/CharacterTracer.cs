/*
 * Walks this NavMeshAgent after a target taken from a list, and pauses while an event runs.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

public class CharacterTracer : MonoBehaviour {

	public int myNum;
	Transform target;
	NavMeshAgent nav;
	EventOperator eo;

	void Start () {
		eo = GameObject.Find ("SystemManager").GetComponent<EventOperator> ();
	}

	public void SetTarget (float speed, List<GameObject> list) {
		nav = GetComponent<NavMeshAgent> ();
		nav.speed = speed;
		// myNum counts from 1, so myNum 1 takes list[0].
		target = list [myNum - 1].transform;
	}

	void Update () {
		if (target && nav.enabled && !eo.eventOperating) {
			Vector3 d = transform.position - target.position;
			if (d.magnitude > 1.5f) {
				// Aims 1.5 units short of the target, on this object's side: d (3,0,4) has length
				// 5, so the aim is target plus (0.9,0,1.2).
				nav.SetDestination (target.position + d / d.magnitude * 1.5f);
			}
		}
	}
}

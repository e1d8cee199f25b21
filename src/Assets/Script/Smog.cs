/*
 * Sets particle emission to twice the agent's speed; at speeds of 1 or below, the last rate stays.
 */
using UnityEngine;
using UnityEngine.AI;

public class Smog : MonoBehaviour {

	public NavMeshAgent nv;
	ParticleSystem ps;

	void Start () {
		ps = GetComponent<ParticleSystem> ();
	}

	void Update () {
		if (nv.velocity.magnitude > 1f) {
			ps.emissionRate = nv.velocity.magnitude * 2f;
		}
	}
}

/*
 * Plays the "lighting" state on circleAnim when sent the Lighting message.
 */
using UnityEngine;

public class WarpCircleAnimation : MonoBehaviour {

	public Animator circleAnim;
	
	// Functions
	void Lighting () {
		circleAnim.Play("lighting");
	}
}

/*
 * Sends StartEventDirectly once its count reaches the scene's SmallSpring count.
 */
using UnityEngine;

public class Dream_Levgato : MonoBehaviour {

	int recoverCount;

	public void PlusRecoverConnt () {
		recoverCount++;
		if (recoverCount >= FindObjectsOfType<SmallSpring> ().Length) {
			SendMessage ("StartEventDirectly");
		}
	}
}

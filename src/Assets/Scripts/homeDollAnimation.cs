/*
 * Plays idle on this doll when its object name matches the part before '+' in any dollList entry,
 * using legacy Animation if present and Animator otherwise.
 */
using UnityEngine;

public class homeDollAnimation : MonoBehaviour {

	// Functions
	void Start () {
		DataSet dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		string dollName = gameObject.name;
		for (int i = 0; i < dataSet.dollList.Count; i++) {
			if (dataSet.dollList[i].Split('+')[0] == dollName) {
				if (GetComponent<Animation>()) {
					GetComponent<Animation>().Play("idle");
				}
				else {
					GetComponent<Animator>().Play("idle");
				}
				break;
			}
		}
	}
}

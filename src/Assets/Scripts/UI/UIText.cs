/*
 * Shows DataSet's info text for infoTextNum and fetches it again only when the number changes;
 * shownNum starts at -1, so the first frame fetches.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIText : MonoBehaviour {

	public int infoTextNum;
	int shownNum = -1;

	void Update () {
		if (shownNum != infoTextNum) {
			shownNum = infoTextNum;
			GetComponent<Text> ().text = GameObject.Find ("SystemManager").GetComponent<DataSet> ().GetInfoText (infoTextNum);
		}
	}
}

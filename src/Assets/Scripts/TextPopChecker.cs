/*
 * Stacks popups: each new target nudges older list entries upward and shrinks them, but a
 * destroyed entry empties the whole list first.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextPopChecker : MonoBehaviour {
	
	private List<GameObject> redTextList = new List<GameObject>();
	
	public void CheckRedTextList (GameObject target) {
		// clear
		bool needClear = false;
		
		for (int i = 0; i < redTextList.Count; i++) {
			if (redTextList[i] == null) {
				needClear = true;
			}
			
		}
		
		if (needClear) {
			redTextList.Clear();
		}
		
		// exist
		if (redTextList.Count > 0) {
			for (int i = 0; i < redTextList.Count; i++) {
				// With three entries the spaceY offsets are 3, 2.32 and 1.32, so older entries
				// rise most.
				redTextList[i].GetComponent<MiniIcon>().spaceY += (1f + (i * 0.16f)) * (redTextList.Count - i);
				redTextList[i].transform.localScale *= 0.8f + (i * 0.05f);
			}
		}
		
		// add
		redTextList.Add(target);
	}
}

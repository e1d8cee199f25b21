using UnityEngine;

/// <summary>
/// Holds only whether this narration has ended.
/// </summary>
public class NarrationEvent : MonoBehaviour {

	public bool end;

	// the event was reset: its narration starts again from the first line
	public void BackStep () {
		end = false;
	}
}

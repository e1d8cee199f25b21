using UnityEngine;

public class NarrationEvent : MonoBehaviour {

	public bool end;

	public void BackStep () {
		throw new System.NotImplementedException ();
	}
}

using UnityEngine;

/// <summary>
/// Per-model Y positions that GUI_DropDown reads when this model is selected.
/// </summary>
public class DragonAdjustY : MonoBehaviour {
	public float GroundAdjust_Y;
	public float ArielAdjust_Y1;
	public float ArielAdjust_Y2;

	public bool StartGround;
	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;

//points on a fighter's model that battle effects start from
public class PointManager : MonoBehaviour {

	/// <summary>
	/// The point arrow effects start from, set per fighter model.
	/// </summary>
	public Transform arrowPoint;
}

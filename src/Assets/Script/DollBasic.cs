/*
 * A component that exposes one public Transform named ridingPoint.
 */
using UnityEngine;

public class DollBasic : MonoBehaviour {

	public Transform ridingPoint;
}

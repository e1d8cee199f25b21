using UnityEngine;

/// <summary>
/// Orbits the main camera around target[targetNumber], the model picked in the dropdown. The target
/// array is the one GUI_Button builds, so its indexes match the dropdown's DragonNumber.
/// </summary>
public class CameraRotation : MonoBehaviour {
	private bool bLeft;//bool for move
	private bool bRight;//bool for move
	private bool bUp;//bool for move
	private bool bDown;//bool for move
	private bool mouseClickjudge;
	private Transform myRotation;
	private Transform[] target;
	//collect target object

	public float x;//control x axis degree
	public float y;//control y axis degree
	/// <summary>
	/// These are static so GUI_Button.GroundView and ArielView can set them without a reference.
	/// Update clamps distance each frame, so with the defaults a preset of 4 becomes 5.
	/// </summary>
	public static float distance = 1f;
	public static float targetHeight = 10f;
	
	public GameObject MyDropdown;//find Dropdown object	

	public float speedDegrees = 2.0f;//camera speed of rotaion
	public float mouseSpeed = 2.0f;//camera speed of rotaion
	
	//camera distance to target object
	public float maxDistance = 12;
	public float minDistance = 5;
	public float zoomSpeed = 20;
	private int targetNumber;//DragonView number

	// Use this for initialization
	void Start () {
		MyDropdown = GameObject.Find("Dropdown");
		targetNumber = MyDropdown.GetComponent<GUI_DropDown>().DragonNumber;
		target = Camera.main.GetComponent<GUI_Button>().target;

	}
	
	// Update is called once per frame
	void Update () {
		targetNumber = MyDropdown.GetComponent<GUI_DropDown>().DragonNumber;
		// The zoom step scales with the current distance. Example: distance 10, scroll 0.1,
		// deltaTime 0.02, zoomSpeed 20 gives 10 - 0.4 = 9.6.
		distance -= Input.GetAxis ("Mouse ScrollWheel") * Time.deltaTime * zoomSpeed * Mathf.Abs (distance);
		distance = Mathf.Clamp (distance, minDistance, maxDistance);
		
		Quaternion rotation = Quaternion.Euler(y,x,0);//adjust angle
		transform.rotation = rotation;

		//adjust camera position
		Vector3 negDistance = new Vector3(0,- targetHeight,0);
		// Subtracting this from the target puts the camera distance back along its view and
		// targetHeight above. Example: with no rotation, distance 5 and height 2, the camera sits
		// at target + (0, 2, -5).
		Vector3 position = rotation * Vector3.forward * distance + negDistance;
		transform.position = target[targetNumber].position - position;
		
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			mouseClickjudge = true;
		}
		
		if(Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
		{
			mouseClickjudge = false;
		}
		
		GUI_Button mySwitch = gameObject.GetComponent<GUI_Button>();
		
		float limitView = -18;//camera bottom view
		
		// LookAt overrides the rotation set above, so x and y only decide where the camera sits,
		// not where it points.
		transform.LookAt(target[targetNumber]);//track target
		
		// The pitch limits apply only while targetHeight is at most 2, which both GUI_Button view
		// presets set.
		if(targetHeight <= 2 && y < limitView)
			y = limitView;
		
		if(targetHeight <= 2 && y > 200)
			y = 200;

		if(mouseClickjudge)
		{
			x += Input.GetAxis("Mouse X") * mouseSpeed* 0.02f;
			y -= Input.GetAxis("Mouse Y") * mouseSpeed * 0.02f;
		}
			
		// The arrow flags latch on key down and clear on key up, so rotation keeps going while a
		// key is held.
		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			bLeft = true;
			Debug.Log("cam: " + transform.position.x);
		}
		if(Input.GetKeyUp (KeyCode.LeftArrow))
			bLeft = false;
		
		if(Input.GetKeyDown(KeyCode.UpArrow))
			bUp = true;
		if(Input.GetKeyUp (KeyCode.UpArrow))
			bUp = false;

		if(Input.GetKeyDown(KeyCode.DownArrow))
			bDown = true;
		if(Input.GetKeyUp (KeyCode.DownArrow))
			bDown = false;
		
		if(Input.GetKeyDown(KeyCode.RightArrow))
			bRight = true;
		if(Input.GetKeyUp (KeyCode.RightArrow))
			bRight = false;

		if(bLeft)
			x += speedDegrees * 0.02f;
		if(bRight)
			x -= speedDegrees * 0.02f;
		
		// Up and down stop near 180 and -10, and can overshoot by one step.
		if(bUp && y <= 180)
			y += speedDegrees * 0.02f;
		if(bDown && y >= -10)
			y -= speedDegrees * 0.02f;		
	}
}

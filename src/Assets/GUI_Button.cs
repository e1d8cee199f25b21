/*
 * Drives a panel of immediate-mode buttons that fire Animator triggers on the dragon model picked
 * in the dropdown, set that model's height and switch the orbit camera's preset. Start builds
 * Animator and Transform arrays that follow myObject's order and gives GUI_DropDown a matching
 * DragonView array, so one selection number indexes all of them here, in GUI_DropDown and in
 * CameraRotation. Each frame Update copies the selected index and the three per-model heights from
 * GUI_DropDown. OnGUI's handlers act on those cached values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// With ExecuteInEditMode, Start, Update and OnGUI also run in the editor, and OnGUI draws the
/// panel there only when debugMode is on.
/// </summary>
[ExecuteInEditMode]
public class GUI_Button : MonoBehaviour 
{
	public bool debugMode;//enable Debug list
	
	[HideInInspector]
	public Animator[] myAnimator;//Reference to the Animator components
	[HideInInspector]
	public Transform[] target; //target object for Camera
	public  List<GameObject> myObject;	//Dragon Models
	/// <summary>
	/// GUI_DropDown.Start adds these as the dropdown's options, and option i's index then selects
	/// myObject[i], so both lists must share one order.
	/// </summary>
	public List<string> myDragonName;	//Dragon Model names
	public GUISkin skin;

	/// <summary>
	/// Copy of GUI_DropDown.DragonNumber, read in Start and again every Update; it indexes
	/// myAnimator and target.
	/// </summary>
	private int DragonNumber;
	/// <summary>
	/// Heights copied every frame from GUI_DropDown: the ground one serves standing poses and the
	/// two aerial ones serve flying poses.
	/// </summary>
	private float groundAdjustment;
	private float arialAdjustment1;
	private float arialAdjustment2;
	private GameObject adjustmentY;//adjust object's Y position
	public GameObject adjustCamera; //adjust camera distance to object
	public GameObject GetDropdown; //Find Dropdown component. It display DragonView	

	private bool airBorne;//is Dragon in air ?
	/// <summary>
	/// Write index for the loop in Start, starting at the field default of 0.
	/// </summary>
	private int i;

	void Start()
	{
		GetDropdown = GameObject.Find ("Dropdown");
		DragonNumber = GetDropdown.GetComponent<GUI_DropDown>().DragonNumber;
		adjustCamera = GameObject.Find("Main Camera");

		// All three arrays get length myObject.Count, and the dropdown's DragonView is replaced by
		// a new array, which keeps them index-aligned.
		myAnimator = new Animator[myObject.Count];
		target = new Transform[myObject.Count];
		GetDropdown.GetComponent<GUI_DropDown>().DragonView = new GameObject[myObject.Count];

		foreach (GameObject obj in myObject) {
			Debug.Log("dragon Models : " + myObject.Count);
			myAnimator[i] = obj.GetComponent<Animator>();
			target[i] = obj.GetComponent<Transform>();
			GetDropdown.GetComponent<GUI_DropDown>().DragonView[i] = obj;
			// The value is set on every pass, so it ends at Count - 1: with three models it is
			// left at 2. GUI_DropDown.Update reads this value as the selection.
			GetDropdown.GetComponent<Dropdown>().value = i;		
			// GUI_DropDown reads the height fields of this component with no null check, so every
			// model gets one, and an added one has all heights at 0.
			if(obj.GetComponent<DragonAdjustY>() == null)
				obj.AddComponent<DragonAdjustY>();
			i ++;			
		}


		// The opening placement matches the aerial start: the model at DragonNumber, as read
		// above, is set to Y 2.5 and the aerial camera preset is applied.
		SetTransformY(2.5f);
		ArielView();
		
		airBorne = true;
		transform.LookAt(target[DragonNumber]);
	}
	
	/// <summary>
	/// Polling here keeps the buttons on the model and heights currently chosen. The heights only
	/// change after GUI_DropDown switches models.
	/// </summary>
	void Update()
	{
		DragonNumber = GetDropdown.GetComponent<GUI_DropDown>().DragonNumber;
		groundAdjustment = GetDropdown.GetComponent<GUI_DropDown>().GetGroundPosition ();
		arialAdjustment1 = GetDropdown.GetComponent<GUI_DropDown>().GetArielPosition1();
		arialAdjustment2 = GetDropdown.GetComponent<GUI_DropDown>().GetArielPosition2();		
	}

	
	/// <summary>
	/// OnGUI can run several times in a frame for layout and input, but GUI.Button returns true
	/// only on the click event, so each handler fires once per click.
	/// </summary>
	void OnGUI()
	{
		if(debugMode == false && Application.isPlaying == false)
			return;
		
		
		GUI.skin = skin;

		GUI.Box(new Rect(0, 60, 270, 500), string.Empty);

		//RestPoses
		if(GUI.Button(new Rect(12.23f,95, 100, 20),"Idle 1"))
		{
			// Every handler does the same steps on the selected model: fire its trigger, set its
			// Y, apply a camera preset and aim this object at it. Standing poses use
			// groundAdjustment with GroundView, and flying poses use an aerial height with
			// ArielView.
			Debug.Log ("DragonNumber " + DragonNumber);
			myAnimator[DragonNumber].SetTrigger("idle");
			SetTransformY(groundAdjustment);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Idle1 ");
		}
		
		if(GUI.Button(new Rect(12.23f,120, 100, 20),"Idle 2"))
		{
			myAnimator[DragonNumber].SetTrigger("idle2");
			SetTransformY(groundAdjustment);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Idle2");
		}		
		
		if(GUI.Button(new Rect(12.23f,145, 100, 20),"Sleep"))
		{
			myAnimator[DragonNumber].SetTrigger("sleeping");
			// Sleep, Awake Idle, Wakes Up and Study add 0.5 to the ground height, so a ground
			// height of 0.2 becomes 0.7.
			SetTransformY(groundAdjustment + .5f);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("sleep");
		}
		
		if(GUI.Button(new Rect(12.23f,170, 100, 20),"Awake Idle"))
		{
			myAnimator[DragonNumber].SetTrigger("awakeIdle");
			SetTransformY(groundAdjustment + .5f);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Awake Idle");
		}
		
		if(GUI.Button(new Rect(12.23f,195, 100, 20),"Tail Wag"))
		{
			myAnimator[DragonNumber].SetTrigger("tailWagIdle");
			SetTransformY(groundAdjustment);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Tail Wag");
		}
		if(GUI.Button(new Rect(12.23f,220, 100, 20),"Talk"))
		{
			myAnimator[DragonNumber].SetTrigger("talking");
			SetTransformY(groundAdjustment);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Talk");
		}
		
		if(GUI.Button(new Rect(12.23f,245, 100, 20),"Paw Lick"))
		{
			myAnimator[DragonNumber].SetTrigger("pawLickIdle");
			SetTransformY(groundAdjustment);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Paw Lick");
		}

		//Flying Moves	
		if(GUI.Button(new Rect(12.23f,300, 100, 20),"Hover"))
		{
			// Most flying moves use arialAdjustment1, while Climb, Left Flap, Right Flap and All
			// use arialAdjustment2.
			myAnimator[DragonNumber].SetTrigger("hovering");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Hover");
		}
		
		if(GUI.Button(new Rect(12.23f,325, 100, 20),"Dive"))
		{
			myAnimator[DragonNumber].SetTrigger("diving");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Dive");
		}
		
		if(GUI.Button(new Rect(12.23f,350, 100, 20),"Fly"))
		{
			myAnimator[DragonNumber].SetTrigger("fly");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Fly");
		}
		
		if(GUI.Button(new Rect(12.23f,375, 100, 20),"Climb"))
		{
			myAnimator[DragonNumber].SetTrigger("climbing");
			SetTransformY(arialAdjustment2);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Climb");
		}
		
		if(GUI.Button(new Rect(12.23f,400, 100, 20),"Glide"))
		{
			myAnimator[DragonNumber].SetTrigger("gliding");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Glide");
		}
		
		if(GUI.Button(new Rect(12.23f,450, 100, 20),"Breath Atck"))
		{
			myAnimator[DragonNumber].SetTrigger("breath");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Breath Attack");
		}
		
		if(GUI.Button(new Rect(12.23f,475, 100, 20),"Tail Swipe"))
		{
			myAnimator[DragonNumber].SetTrigger("tailSwipe");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Tail Swipe");
		}
		
		if(GUI.Button(new Rect(12.23f,500, 100, 20),"Scream"))
		{
			myAnimator[DragonNumber].SetTrigger("scream");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Scream");
		}
		
		if(GUI.Button(new Rect(140,350, 100, 20),"Death Spiral"))
		{
			myAnimator[DragonNumber].SetTrigger("die");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Death");
		}
		
		if(GUI.Button(new Rect(140,375, 100, 20),"Blown Back"))
		{
			myAnimator[DragonNumber].SetTrigger("blowBack");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Blown Back");
		}
		
		if(GUI.Button(new Rect(140,400, 100, 20),"Stunned"))
		{
			myAnimator[DragonNumber].SetTrigger("stunned");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Stunned");
		}
		
		if(GUI.Button(new Rect(140,425, 100, 20),"Left Flap"))
		{
			myAnimator[DragonNumber].SetTrigger("lookingLeft");
			SetTransformY(arialAdjustment2);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Flap Left");
		}
		
		if(GUI.Button(new Rect(140,450, 100, 20),"Right Flap"))
		{
			myAnimator[DragonNumber].SetTrigger("lookingRight");
			SetTransformY(arialAdjustment2);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Flap Right");
		}
		
		if(GUI.Button(new Rect(140,475, 100, 20),"Damaged"))
		{
			myAnimator[DragonNumber].SetTrigger("hit");
			SetTransformY(arialAdjustment1);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Hit");
		}
		
		if(GUI.Button(new Rect(140,500, 100, 20),"All"))
		{
			myAnimator[DragonNumber].SetTrigger("all");
			SetTransformY(arialAdjustment2);
			Debug.Log ("Before:" + DragonNumber);
			ArielView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = true;
			Debug.Log("Play all animations");
		}
		
		//walking
		
		if(GUI.Button(new Rect(140,120, 100, 20),"Tail Whip"))
		{
			myAnimator[DragonNumber].SetTrigger("tailWhip");
			SetTransformY(groundAdjustment);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Tail Whip");
		}
		
		if(GUI.Button(new Rect(140,145, 100, 20),"Claw"))
		{
			myAnimator[DragonNumber].SetTrigger("claw");
			SetTransformY(groundAdjustment);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Claw");
		}
		
		if(GUI.Button(new Rect(140,170, 100, 20),"Breath"))
		{
			myAnimator[DragonNumber].SetTrigger("breath2");
			SetTransformY(groundAdjustment);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Breath");
		}
		
		if(GUI.Button(new Rect(140,195, 100, 20),"Wakes Up"))
		{
			myAnimator[DragonNumber].SetTrigger("awakeTransition");
			SetTransformY(groundAdjustment + .5f);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Awake");
		}
		
		if(GUI.Button(new Rect(140,220, 100, 20),"Run"))
		{
			myAnimator[DragonNumber].SetTrigger("run");
			SetTransformY(groundAdjustment);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Run");
		}
		
		if(GUI.Button(new Rect(140,245, 100, 20),"Meditate"))
		{
			myAnimator[DragonNumber].SetTrigger("meditate");
			SetTransformY(groundAdjustment);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Meditate");
		}
		
		if(GUI.Button(new Rect(140,270, 100, 20),"Study"))
		{
			myAnimator[DragonNumber].SetTrigger("study");
			SetTransformY(groundAdjustment + .5f);
			GroundView();
			transform.LookAt(target[DragonNumber]);
			
			airBorne = false;
			Debug.Log("Study");
		}		
	}
	
	/// <summary>
	/// Only Y changes and X and Z are kept, so (3, 0, -1) with n = 2.5 becomes (3, 2.5, -1).
	/// GUI_DropDown.StartPosition also calls this, and it still moves the model at this class's
	/// DragonNumber.
	/// </summary>
	public void SetTransformY(float n)
	{
		target[DragonNumber].position = new Vector3(target[DragonNumber].position.x, n, target[DragonNumber].transform.position.z);
		Debug.Log ("Y position: " + n);

	}	

	/// <summary>
	/// Writes CameraRotation's static fields, which its Update reads, so the camera sits 2 units
	/// above its orbit point. targetHeight 2 turns on that class's pitch limits of -18 and 200. Its
	/// clamp to minDistance (5 by default) turns the 4 here into 5.
	/// </summary>
	public void GroundView()
	{
		CameraRotation.targetHeight = 2;
		CameraRotation.distance = 4;
	}

	/// <summary>
	/// Same as GroundView except for distance 5, which equals CameraRotation's default minimum.
	/// </summary>
	public void ArielView()
	{
		CameraRotation.targetHeight = 2;
		CameraRotation.distance = 5;
	}
}

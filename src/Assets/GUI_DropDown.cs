/*
 * Turns the UI Dropdown's value into the visible dragon model: only the selected DragonView entry
 * is left active, and that model's DragonAdjustY heights are cached for GUI_Button to poll through
 * the getters. Awake finds the Dropdown and the "Main Camera" object that holds GUI_Button, Start
 * fills the options from GUI_Button.myDragonName, and Update reads the value each frame. A set of
 * per-index flags makes the switching work run once per change of selection rather than every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_DropDown : MonoBehaviour {

	/// <summary>
	/// Filled by GUI_Button.Start, with entry i being myObject[i].
	/// </summary>
	public GameObject[] DragonView;//fins dragon model object
	public GameObject MyDropDown;
	
	private GameObject myCam;
	/// <summary>
	/// Heights of the selected model, copied from its DragonAdjustY in DragonTesting and returned
	/// by the three getters.
	/// </summary>
	private float ground;
	private float arial1;
	private float arial2;
	private bool startGround;

	/// <summary>
	/// One flag per model index; true means that index has not been switched to since the last
	/// SelectDragon. Index 0 uses Bdragon11, indices 1 to 10 use Bdragon1 to Bdragon10, and indices
	/// 11 to 16 use Bdragon12 to Bdragon17.
	/// </summary>
	private bool Bdragon1;
	private bool Bdragon2;
	private bool Bdragon3;
	private bool Bdragon4;
	private bool Bdragon5;
	private bool Bdragon6;
	private bool Bdragon7;
	private bool Bdragon8;
	private bool Bdragon9;
	private bool Bdragon10;
	private bool Bdragon11;
	private bool Bdragon12;
	private bool Bdragon13;
	private bool Bdragon14;
	private bool Bdragon15;
	private bool Bdragon16;
	private bool Bdragon17;

	/// <summary>
	/// Set from the Dropdown value every Update and capped at myObject.Count - 1. GUI_Button and
	/// CameraRotation index their arrays with it.
	/// </summary>
	public int DragonNumber;//DragonView number
	public GUI_Button button;

	/// <summary>
	/// The lookups run in Awake, so they are set before any Start in the scene uses them.
	/// </summary>
	void Awake()
	{
		MyDropDown = GameObject.Find("Dropdown");
		myCam = GameObject.Find("Main Camera");
	}
	void Start () {//passing dragon model names from camera Script
		MyDropDown.GetComponent<Dropdown>().AddOptions(myCam.GetComponent<GUI_Button>().myDragonName);
		// Sets every flag and hides all models, so the first DragonTesting call shows whatever
		// index the dropdown holds.
		SelectDragon();
				}

	void Update () {		
		DragonNumber = MyDropDown.GetComponent<Dropdown>().value;
		// An index in range goes to DragonTesting. A value past the last model only caps
		// DragonNumber, so with 3 models a value of 5 gives 2, and the Dropdown value itself is
		// left as it is.
		if(myCam.GetComponent<GUI_Button>().myObject.Count-1 >= DragonNumber)
			DragonTesting();
		else DragonNumber = myCam.GetComponent<GUI_Button>().myObject.Count-1;
	}


	/// <summary>
	/// When the flag for the current index is still set, SelectDragon sets all flags and hides all
	/// models. The index is then written back to the Dropdown, the model's heights are copied,
	/// StartPosition places it, the model is activated and its flag is cleared. On later frames the
	/// cleared flag makes this do nothing, while picking another index finds that index's flag set.
	/// Indices above 16 match no branch.
	/// </summary>
	private void DragonTesting(){

		// Index 0 does not call StartPosition, so the model keeps its current Y and the camera
		// keeps its preset.
		if(Bdragon11 == true && DragonNumber ==0)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 0;
			ground = DragonView[0].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[0].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[0].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			DragonView[0].SetActive(true);
			Bdragon11 = false;
		}
		else if(Bdragon1== true && DragonNumber ==1)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 1;
			ground = DragonView[1].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[1].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[1].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[1].SetActive(true);

			Bdragon1 = false;
		}
		else if(Bdragon2== true && DragonNumber ==2)
		{
			SelectDragon();	
			MyDropDown.GetComponent<Dropdown>().value = 2;
			ground = DragonView[2].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[2].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[2].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[2].SetActive(true);
		
			Bdragon2 = false;
		}
		else if(Bdragon3== true && DragonNumber ==3)
		{
			SelectDragon();	
			MyDropDown.GetComponent<Dropdown>().value = 3;
			ground = DragonView[3].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[3].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[3].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[3].SetActive(true);
			
			Bdragon3 = false;
		}
		else if(Bdragon4== true && DragonNumber ==4)
		{
			SelectDragon();	
			MyDropDown.GetComponent<Dropdown>().value = 4;
			ground = DragonView[4].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[4].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[4].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[4].SetActive(true);
		
			Bdragon4 = false;
		}
		else if(Bdragon5== true && DragonNumber ==5)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 5;
			ground = DragonView[5].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[5].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[5].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[5].SetActive(true);
			
			Bdragon5 = false;
		}
		else if(Bdragon6== true && DragonNumber ==6)
		{
			SelectDragon();	
			MyDropDown.GetComponent<Dropdown>().value = 6;
			ground = DragonView[6].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[6].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[6].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[6].SetActive(true);
		
			Bdragon6 = false;
		}
		else if(Bdragon7== true && DragonNumber ==7)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 7;
			ground = DragonView[7].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[7].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[7].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[7].SetActive(true);
			
			Bdragon7 = false;
		}
		else if(Bdragon8== true && DragonNumber ==8)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 8;
			ground = DragonView[8].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[8].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[8].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[8].SetActive(true);
			
			Bdragon8 = false;
		}
		else if(Bdragon9== true && DragonNumber ==9)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 9;
			ground = DragonView[9].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[9].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[9].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[9].SetActive(true);
			
			Bdragon9 = false;
		}
		else if(Bdragon10== true && DragonNumber ==10)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 10;
			ground = DragonView[10].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[10].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[10].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[10].SetActive(true);

			Bdragon10 = false;
		}
		else if(Bdragon12 == true && DragonNumber ==11)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 11;
			ground = DragonView[11].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[11].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[11].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[11].SetActive(true);

			Bdragon12 = false;
		}
		else if(Bdragon13 == true && DragonNumber ==12)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 12;
			ground = DragonView[12].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[12].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[12].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[12].SetActive(true);

			Bdragon13 = false;
		}
		else if(Bdragon14 == true && DragonNumber ==13)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 13;
			ground = DragonView[13].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[13].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[13].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[13].SetActive(true);

			Bdragon14 = false;
		}
		else if(Bdragon15 == true && DragonNumber ==14)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 14;
			ground = DragonView[14].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[14].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[14].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[14].SetActive(true);

			Bdragon15 = false;
		}
		else if(Bdragon16 == true && DragonNumber ==15)
		{
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 15;
			ground = DragonView[15].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[15].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[15].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[15].SetActive(true);
		
			Bdragon16 = false;
		}else if(Bdragon17 == true && DragonNumber ==16)
		{
			DragonView[0].SetActive(false);
			SelectDragon();
			MyDropDown.GetComponent<Dropdown>().value = 16;
			ground = DragonView[16].GetComponent<DragonAdjustY>().GroundAdjust_Y;
			arial1 = DragonView[16].GetComponent<DragonAdjustY>().ArielAdjust_Y1;
			arial2 = DragonView[16].GetComponent<DragonAdjustY>().ArielAdjust_Y2;
			StartPosition();
			DragonView[16].SetActive(true);

			Bdragon17 = false;
		}
	}

	/// <summary>
	/// Entries that are null are logged with their index instead of being hidden.
	/// </summary>
	private void SelectDragon()
	{
		Bdragon1 =true;
		Bdragon2 =true;
		Bdragon3 =true;
		Bdragon4 =true;
		Bdragon5 =true;
		Bdragon6 =true;
		Bdragon7 =true;
		Bdragon8 =true;
		Bdragon9 =true;
		Bdragon10 =true;
		Bdragon11 =true;
		Bdragon12 =true;
		Bdragon13 =true;
		Bdragon14 =true;
		Bdragon15 =true;
		Bdragon16 =true;
		Bdragon17 =true;
		for(int i =0; i< DragonView.Length; i++)
		{
			if(DragonView[i] != null)
				DragonView[i].SetActive(false);
			else Debug.Log("null is at "+ i);
		}

	}	
	/// <summary>
	/// With startGround set, it applies the ground preset and Y -0.1; otherwise it applies the
	/// aerial preset and Y 2.5, the same as GUI_Button.Start. SetTransformY moves the model at
	/// GUI_Button's own DragonNumber, which GUI_Button copies from this class in its Update.
	/// </summary>
	public void StartPosition()
	{
		if(startGround == true)
		{
			myCam.GetComponent<GUI_Button>().GroundView();
			myCam.GetComponent<GUI_Button>().SetTransformY(-.1f);
		}else{
			myCam.GetComponent<GUI_Button>().ArielView();
			myCam.GetComponent<GUI_Button>().SetTransformY(2.5f);
		}

	}
	/// <summary>
	/// GUI_Button.Update calls this every frame; it returns 0 until DragonTesting first copies a
	/// model's values.
	/// </summary>
	public float GetGroundPosition()
	{
		return ground;
	}
	public float GetArielPosition1()
	{
		return arial1;
	}
	public float GetArielPosition2()
	{
		return arial2;
	}
}

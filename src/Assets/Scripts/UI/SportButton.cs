/*
 * A draggable sport icon that can be dropped into one of SportPanel's day slots. While unplaced
 * and held, it follows the mouse; on release it snaps into the slot chosen by SelectedSlot if it
 * is within 50 units, otherwise it returns to its start position. SetIt records the icon in the
 * panel's slot tables and preset, then MakeNew spawns a replacement from Resources so the list
 * keeps one free copy of each sport. Touching a placed icon clears its slot and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Xml.Serialization;


public class SportButton : MonoBehaviour {

	bool touching;
	public SportPanel mother;
	private Vector2 iniPosition;
	private CanvasGroup cg;

	public int myNum;

	/// <summary>
	/// True once placed in a slot; a placed icon no longer drags, and a touch removes it.
	/// </summary>
	private bool solid;

	private int mySlotNum;

	private GameObject destroyObj;

	private Transform iniParent;
	// Use this for initialization
	void Start () {
		iniPosition = GetComponent<RectTransform>().anchoredPosition;
		cg = transform.Find ("infoBack").GetComponent<CanvasGroup> ();
		if (mother == null) {
			mother = GameObject.Find ("sportPanel").GetComponent<SportPanel> ();
		}
		iniParent = transform.parent;
	}
	
	// Update is called once per frame
	void Update () {
		if (solid == false) {
			if (touching) {
				transform.position = Input.mousePosition;
				if (Input.GetMouseButtonUp (0)) {
					var num = mother.SelectedSlot (gameObject);
					var obj = mother.slotObjList [num];

                    if (Vector3.Distance(obj.GetComponent<RectTransform>().anchoredPosition,
                        GetComponent<RectTransform>().anchoredPosition) < 50) {

						SetIt (num, obj);

					} else {
						PutButton ();
						GetComponent<RectTransform> ().anchoredPosition = iniPosition;
					}
                }
			}
		}
	}

	public void SetIt(int num,GameObject obj){
		GetComponent<Animator> ().Play ("sportListButtonPopAgain");

        // If mother is unset, both mother and cg are fetched here, as Start would.
        if (mother == null)
        {
            mother = GameObject.Find("sportPanel").GetComponent<SportPanel>();
            cg = transform.Find("infoBack").GetComponent<CanvasGroup>();

        }

        mother.putObj[num] = gameObject;
		mother.nowPressingSlotNum = num;

		if (mother.presetOn) {
			// Preset storage holds five slots per preset: preset 2, slot 3 is index 13.
			mother.dataSet.sportSetting [mother.presetNum*5+ num] = myNum;
		}

		PutButton ();
		mother.SetSport (myNum);
		// An icon already in that slot is destroyed and replaced by this one.
		if (mother.putSportIcons [num] != null) {
			Destroy (mother.putSportIcons [num]);
		}
		mother.putSportIcons [num] = gameObject;
		transform.position = obj.transform.position;
		mother.dataSet.PlaySound ("vanish");
		// Clearing this entry is what makes MakeNew spawn a fresh list copy.
		mother.sportButtonList [myNum] = null;
		mySlotNum = num;
		solid = true;
		mother.operating = true;

		transform.SetParent (mother.transform.Find(mother.name+ "_sub/putPanel/list").transform);

		MakeNew ();
	}
	/// <summary>
	/// The replacement takes this object's name and its list position, and this object is renamed
	/// solidButton. operating is cleared in either case.
	/// </summary>
	void MakeNew(){
		if (!mother.sportButtonList [myNum]) {
			var newButton = Instantiate (Resources.Load ("UI/sportListButton_" + myNum) as GameObject, iniPosition, Quaternion.identity);
			newButton.transform.SetParent (mother.iniParent);
			newButton.transform.localScale = new Vector3 (1f, 1f, 1f);

			newButton.name = gameObject.name;

			newButton.GetComponent<RectTransform> ().anchoredPosition = mother.iniPositions [myNum];

			gameObject.name = "solidButton";

			mother.sportButtonList [myNum] = newButton.GetComponent<SportButton> ();
		}
		mother.operating = false;
	}
	void PutButton(){
		transform.SetParent (iniParent);
		cg.alpha = 0;
		touching = false;
		mother.touching = false;
	}

	/// <summary>
	/// Ignored while the panel is dragging another icon, starting or operating, or while this
	/// component is disabled. An unplaced icon starts a drag on topPanel; a placed one resets its
	/// slot to -1, also in the active preset, and is destroyed.
	/// </summary>
	public void GetTouched(){
		if (!mother.touching) {
			if (!mother.starting) {
				if (!mother.operating) {
					if (this.enabled) {
						if (solid == false) {
							transform.SetParent (mother.topPanel);
							cg.alpha = 1;
							mother.dataSet.PlaySound ("vanish");
							mother.touching = true;
							touching = true;
						} else {
							mother.ClearDaySlot (mySlotNum);
							mother.slots [mySlotNum] = -1;

							if (mother.presetOn) {
								mother.dataSet.sportSetting [mother.presetNum*5+ mySlotNum] = -1;
							}

							mother.dataSet.PlaySound ("vanish");
							mother.slotObjList [mySlotNum].GetComponent<Animator> ().Play ("reset");
							Destroy (gameObject);
						}
					}
				}
			}
		}
	}
}

/*
 * Runs event scripts one step at a time and drives the camera. An EventLoader (el) feeds strings
 * "Command:field:...", which DoEvent splits on ':' and hands to the UI, DataSet or battle system.
 * Steps that finish at once call DoNextEvent; the others leave the advance to what they open.
 * SetStarting marks an event's first step, and BeginSteps defers it by one frame. Update counts
 * down ScreenColorEffect's wait, eases the camera rig toward its target and field of view, and
 * plays shakes. The class also counts simple quest progress.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Linq;
using System.Collections;

public class EventOperator : MonoBehaviour {

	public DataSet dataSet;
	public EventLoader el;
	public GameObject nowEventPoint;
	public GameObject enterSign;
	public bool eventOperating;
	public bool ignoreCheckingNextEvent;
	public bool waitBegin;
	public bool cameraMoving;
	public bool cameraFreePostion;
	public bool noCameraMovingBattle;
	UIOperator ui;
	/// <summary>
	/// Seconds left before the event goes on; runs only while waitBegin is set.
	/// </summary>
	float waitTime;
	Vector3 cameraTarget;
	GameObject cameraFollow;
	/// <summary>
	/// Field of view to ease toward; 0 leaves the current view as it is.
	/// </summary>
	float cameraView;
	float shakePower;
	float shakeTime;
	Vector3 shakeBase;
	/// <summary>
	/// Set by SetStarting so the next DoEvent is deferred instead of run.
	/// </summary>
	bool starting;

	void Start () {
		dataSet = GetComponent<DataSet> ();
		ui = GetComponent<UIOperator> ();
		enterSign = Resources.Load ("Map/enterSign") as GameObject;
	}

	void Update () {
		// When the wait ends, the event goes on by itself.
		if (waitBegin) {
			waitTime -= Time.deltaTime;
			if (waitTime <= 0f) {
				waitBegin = false;
				DoNextEvent ();
			}
		}
		// With no camera the camera part is skipped, but the wait above still counts down.
		Camera eye = ui.mainCamera;
		if (!eye) {
			return;
		}
		// Movement goes to the camera's parent rig and shake to the camera's local position, so
		// the two combine.
		Transform rig = eye.transform.parent;
		if (cameraFollow) {
			cameraTarget = cameraFollow.transform.position;
		}
		if (cameraMoving || cameraFollow) {
			// 15% of the gap per frame: a gap of 10 becomes 8.5 after one frame. A follow keeps
			// moving even once cameraMoving turns false under 0.05.
			rig.position += (cameraTarget - rig.position) * 0.15f;
			cameraMoving = Vector3.Distance (rig.position, cameraTarget) > 0.05f;
		}
		if (cameraView > 0f) {
			eye.fieldOfView += (cameraView - eye.fieldOfView) * 0.15f;
		}
		if (shakeTime > 0f) {
			shakeTime -= Time.deltaTime;
			// Random offsets of up to 0.1 × power on x and y; at the end the camera snaps back to
			// shakeBase.
			eye.transform.localPosition = shakeTime > 0f ? shakeBase + new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), 0f) * shakePower * 0.1f : shakeBase;
		}
	}

	// one step "Command:field:...:tag"
	public void DoEvent (string s) {
		// an event's first step waits for the next frame, once its start (EventLoader.StartEvent / StartEventDirectly) has returned
		if (starting) {
			starting = false;
			StartCoroutine (BeginSteps (el, s));
			return;
		}
		// e[0] is the command; the fields after it depend on the command.
		string[] e = s.Split (':');
		switch (e [0]) {
		// Opens the talk window and does not call DoNextEvent itself.
		case "CharacterTalk":
			ui.ShowTalkWindow (e [1], int.Parse (e [2]), e [3], int.Parse (e [4]));
			break;
		case "SwitchOn":
			// Sets the switch and goes straight on to the next step.
			dataSet.switchList [int.Parse (e [1])] = true;
			DoNextEvent ();
			break;
		case "ShowInfoWindow_event":
			ui.ShowInfoWindow_event (int.Parse (e [1]));
			break;
		case "MakeQuestionPanel_multi":
			string[] tags = e [3].Split (',');
			// e[1] is a number, e[2] comma-separated numbers, e[3] comma-separated tags; the
			// second argument is an array of nulls as long as the tags.
			ui.MakeQuestionPanel_multi (System.Array.ConvertAll (e [2].Split (','), int.Parse), new string[tags.Length], tags, int.Parse (e [1]), string.Empty);
			break;
		case "ShowBattleQuestionPanel":
			ui.ShowBattleQuestionPanel (el.enemyID);
			break;
		case "BattleStart":
			// Calls to DoNextEvent are dropped while the battle runs; see DoNextEvent.
			ignoreCheckingNextEvent = true;
			dataSet.bs.BattleStart (e);
			break;
		case "ShowGetItemWindow":
			// "self" takes the item id the EventLoader carries.
			ui.ShowGetItemWindow (e [1] == "self" ? el.itemID : e [1], int.Parse (e [2]));
			break;
		case "ShowImage":
			ui.ShowImage (e [1], e [2]);
			break;
		case "CloseImage":
			ui.CloseImage ();
			break;
		case "ScreenColorEffect":
			ScreenColorEffect (e [1], e [2]);
			// The wait lasts as long as the colour change, then the event goes on.
			waitTime = float.Parse (e [2]);
			waitBegin = true;
			break;
		// a level-up notice, when the training week (SportPanel) has set its switch; the panel stays over the event's end
		case "MakeNewDefencePanel":
		case "MakeFencingPanel":
		case "MakeNewMakingPanel":
		case "MakeNewMagicPanel":
		case "MakeMagicSwordPanel":
			// The switch is turned off so the notice shows once. SendMessage calls the UIOperator
			// method named by the command.
			if (dataSet.switchList [int.Parse (e [1])]) {
				dataSet.switchList [int.Parse (e [1])] = false;
				ui.SendMessage (e [0]);
			}
			DoNextEvent ();
			break;
		// story line, then the story text that the history records for this day
		case "ShowStoryLine":
			dataSet.nowStoryLine = int.Parse (e [1]);
			// Stored as "days,storyText".
			dataSet.storyList.Add (dataSet.days + "," + e [2]);
			ui.ShowStoryLine ();
			break;
		// a panel whose closing goes on with the event (merchantPanel: MerchantPanel.CloseWindow)
		case "MakePanel":
			ui.MakePanel (e [1]);
			break;
		case "ShowNewQuest":
			int[] nums = System.Array.ConvertAll (e [1].Split (','), int.Parse);
			foreach (int n in nums) {
				// Each new quest is recorded as "days,questN".
				dataSet.questList.Add (dataSet.days + ",quest" + n);
			}
			ui.ShowNewQuest (nums);
			break;
		case "ShowClearQuest":
			for (int i = 0; i < dataSet.questList.Count; i++) {
				// Compares the whole second field, so quest1 and quest12 stay apart; the match
				// becomes "questOK".
				if (dataSet.questList [i].Split (',') [1] == "quest" + e [1]) {
					dataSet.questList [i] = dataSet.questList [i].Replace ("quest", "questOK");
				}
			}
			ui.ShowClearQuest (int.Parse (e [1]));
			break;
		case "ShowNewSimpleQuest":
			// story text, target (CheckSimpleQuest id), count, switch turned on when done
			dataSet.simpleQuestList.Add (dataSet.nowStoryLine + ",quest" + e [1] + "," + e [2] + "," + e [3]);
			dataSet.simpleQuestInt = dataSet.simpleQuestInt.Append (0).ToArray ();
			dataSet.simpleQuestSwitchNum = dataSet.simpleQuestSwitchNum.Append (int.Parse (e [4])).ToArray ();
			ui.ShowNewSimpleQuest (new int[] { int.Parse (e [1]) });
			break;
		case "EndEvent":
			el.EndEvent ();
			break;
		case "EndEventAndDestroy":
			el.EndEventAndDestroy ();
			break;
		case "ResetEvent":
			el.ResetEvent ();
			break;
		}
	}

	// a battle step goes on by itself: while it runs, requests for the next step are ignored
	public void DoNextEvent () {
		// Goes on unless both are true: a BattleStart step set the flag and the battle is running.
		if (!ignoreCheckingNextEvent || !dataSet.bs.battleStart) {
			el.DoNextEvent ();
		}
	}

	public void MakeAndStartEvent (string eName) {
		// An empty object at the player's position carries the new EventLoader.
		GameObject g = new GameObject (eName);
		g.transform.position = dataSet.playerObj.transform.position;
		EventLoader e = g.AddComponent<EventLoader> ();
		e.emptyEventObject = true;
		e.SetEvent (eName);
		e.StartEventDirectly ();
	}

	/// <summary>
	/// Sets the flags that make DoEvent defer the first step, and takes the event's camera view
	/// when it has one.
	/// </summary>
	public void SetStarting () {
		eventOperating = true;
		starting = true;
		if (el.cameraView > 0f) {
			SetCameraView (el.cameraView);
		}
	}

	// the event's point runs again, as another event may have ended in between
	IEnumerator BeginSteps (EventLoader e, string s) {
		// Waits one frame; a loader destroyed during that frame tests false, so nothing runs.
		yield return null;
		if (e) {
			el = e;
			nowEventPoint = ui.nowEventPoint = e.gameObject;
			eventOperating = true;
			// starting is already false here, so this call runs the step.
			DoEvent (s);
		}
	}

	/// <summary>
	/// Closes the open window first, then goes on at the step with that tag.
	/// </summary>
	void JumpEvent (string tag) {
		ui.CloseWindow ();
		el.DoEventByTag (tag);
	}

	// the camera rig "mainCamera" moves to the point (and keeps on the object when following)
	public void CameraMove (Vector3 pos, GameObject target, bool follow) {
		// A follow that is false clears cameraFollow, which ends any earlier follow.
		cameraTarget = pos;
		cameraFollow = follow ? target : null;
		cameraMoving = true;
	}

	public void CameraMove (Vector3 pos, bool follow = false) {
		CameraMove (pos, null, follow);
	}

	public void CameraMove (GameObject target, bool follow) {
		CameraMove (target.transform.position, target, follow);
	}

	public void CameraMove (Vector3 pos, float view, bool follow) {
		SetCameraView (view);
		CameraMove (pos, null, follow);
	}

	public void CameraMove (GameObject target, float view, bool follow) {
		SetCameraView (view);
		CameraMove (target, follow);
	}

	public void SetCameraView (float view) {
		cameraView = view;
	}

	/// <summary>
	/// When not smooth, the rig jumps to the target at once instead of easing.
	/// </summary>
	public void SetCameraTargetFinal (GameObject target, bool follow, float view, bool smooth) {
		CameraMove (target, view, follow);
		if (!smooth) {
			ui.mainCamera.transform.parent.position = cameraTarget;
		}
	}

	public void CameraViewSetIni () {
		SetCameraView (dataSet.nowMapBasicView);
	}

	/// <summary>
	/// Needs a "startPoint" object in the scene; it also ends a free camera position.
	/// </summary>
	public void HomeCameraReset () {
		cameraFreePostion = false;
		CameraMove (GameObject.Find ("startPoint").transform.position, dataSet.nowMapBasicView, false);
	}

	public void ShakeCamera (float power, float times) {
		// shakeBase is taken only when no shake is running, so overlapping shakes return to the
		// first spot; a new call replaces the power and time.
		if (shakeTime <= 0f) {
			shakeBase = ui.mainCamera.transform.localPosition;
		}
		shakePower = power;
		shakeTime = times;
	}

	// color "r,g,b,a" reached over times seconds
	public void ScreenColorEffect (string color, string times) {
		// Needs four numbers; r, g, b and a are used as Color's 0–1 parts.
		float[] c = System.Array.ConvertAll (color.Split (','), float.Parse);
		ui.SetFadePanel (null, string.Empty, new Color (c [0], c [1], c [2], c [3]), float.Parse (times), false);
	}

	public void HomeMagic (string mapName, float angle) {
		dataSet.PlaySound ("magic_1");
		// warped makes SetScene play the warp sound and effect after the load.
		dataSet.warped = true;
		dataSet.startAngle = angle;
		dataSet.ChangeScene (mapName);
	}

	// the pot brews while the making panel closes; then the made item (added by MakingPanel) and the camera back home
	public void MakingStart () {
		Invoke ("ShowMadeItem", 2f);
	}

	void ShowMadeItem () {
		// Shows the target and count stored in DataSet, then brings the camera back home.
		ui.ShowGetItemWindow_noGet (gameObject, "CloseWindow", string.Empty, dataSet.nowMakingTarget, dataSet.nowMakingCount);
		HomeCameraReset ();
	}

	public Vector3 NavDestination (Vector3 point) {
		NavMeshHit hit;
		// Snaps the point to the nearest nav mesh spot within 5 units; with none found, the point
		// is returned as it was.
		if (NavMesh.SamplePosition (point, out hit, 5f, NavMesh.AllAreas)) {
			point = hit.position;
		}
		return point;
	}

	// simpleQuestList: "storyLine,quest<story text>,target,count" ("questOK" once done)
	public void CheckSimpleQuest (string id, int num) {
		for (int i = 0; i < dataSet.simpleQuestList.Count; i++) {
			string[] q = dataSet.simpleQuestList [i].Split (',');
			if (!q [1].Contains ("OK") && q [2] == id) {
				dataSet.simpleQuestInt [i] += num;
				if (dataSet.simpleQuestInt [i] >= int.Parse (q [3])) {
					q [1] = q [1].Replace ("quest", "questOK");
					dataSet.simpleQuestList [i] = string.Join (",", q);
					dataSet.switchList [dataSet.simpleQuestSwitchNum [i]] = true;
					ui.ShowEndSimpleQuestBar (int.Parse (q [1].Replace ("questOK", string.Empty)), q [0]);
				}
			}
		}
	}

	// a magic quest's target is a part of the magic's id (e.g. "innc7")
	public void CheckSimpleQuest_Magic (string id, int num) {
		// Each distinct target is checked once, and CheckSimpleQuest counts every quest with it;
		// an id containing two targets counts for both.
		foreach (string target in dataSet.simpleQuestList.Select (q => q.Split (',') [2]).Distinct ().ToArray ()) {
			if (id.Contains (target)) {
				CheckSimpleQuest (target, num);
			}
		}
	}
}

/*
 * Shows a scrollable list of 30 diary save slots stored in PlayerPrefs under "diary_" plus the
 * slot index. It has a write mode (red background, a slot click saves the current game) and a read
 * mode (green background, a slot click loads that save). Start takes the shared DataSet from
 * "SystemManager" and picks the mode from the title-screen and tenting state. ShowList then builds
 * one prefab row per slot and labels it from the stored '|'-separated record. Rows and dialogs
 * call back into this component by method name, along the chains WriteDiary → WriteTitle →
 * WriteIt, ReadDiary → ReadIt → LoadScene and ClearLine → ClearIt. The dialog title passes between
 * steps through dataSet.savedDiaryName.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DiaryPanel : MonoBehaviour
{
	/// <summary>
	/// Starts true, so Start's SetMode("write") only sets the sprite and Start builds the list
	/// itself. SetMode("read") in title mode flips it and skips the delayed rebuild, because Start
	/// calls ShowList right after.
	/// </summary>
	bool writing = true;
	Text subTitleText;
	DataSet dataSet;
	Image dir_0;
	Image dir_1;
	Transform field;
	bool tentingMode = false;
	public Sprite redBack;
	public Sprite greenBack;
	public Image back;
	int maxDiaryCount = 20;
	GameObject buttonSample;
	/// <summary>
	/// Instantiated rows in slot order 0..29, so ClearIt and WriteIt can index a row directly by
	/// the parsed slot number.
	/// </summary>
	List<GameObject> contents = new List<GameObject>();
	/// <summary>
	/// Remembered so that rows built later by ShowList are also created non-interactable.
	/// </summary>
	bool buttonOff;
	bool poped;
	/// <summary>
	/// Slot picked in ReadDiary, used by LoadScene once the fade finishes.
	/// </summary>
	int readingNum = 0;
	/// <summary>
	/// Set by CloseWindow in tenting mode; Update then fades the CanvasGroup out and reloads the
	/// current scene.
	/// </summary>
	bool fadeOutAndLoadNowScene;
	// Use this for initialization
	void Start ()
	{
		dataSet = GameObject.Find ("SystemManager").GetComponent<DataSet> ();
		subTitleText = transform.Find (gameObject.name + "_sub/subTitleText").GetComponent<Text> ();
		subTitleText.text = dataSet.GetInfoText (212);
		dir_0 = transform.Find (gameObject.name + "_sub/cDirection_write").GetComponent<Image> ();
		dir_1 = transform.Find (gameObject.name + "_sub/cDirection_read").GetComponent<Image> ();
		dir_1.enabled = false;
		field = transform.Find (gameObject.name + "_sub/storyListPanel/Viewport/Content").transform;
		buttonSample = Resources.Load ("UI/button_diary") as GameObject;
		// Tenting is checked only away from home and only when a playUI object exists.
		if (!dataSet.nowHome) {
			if (GameObject.Find ("playUI")) {
				if (GameObject.Find ("playUI").GetComponent<PlayController> ().tenting) {
					tentingMode = true;
				}
			}
		}
		// On the title screen the panel is read-only: the write controls are removed and the read
		// button is moved and made unclickable.
		if (dataSet.titleMode) {
			SetMode ("read");
			Destroy (transform.Find (gameObject.name + "_sub/TitleText").gameObject);
			Destroy (transform.Find (gameObject.name + "_sub/slotTextBack").gameObject);
			Destroy (transform.Find (gameObject.name + "_sub/button_write").gameObject);
			Destroy (transform.Find (gameObject.name + "_sub/cDirection_write").gameObject);
			Destroy (transform.Find (gameObject.name + "_sub/cDirection_read").gameObject);

			transform.Find (gameObject.name + "_sub/button_read").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 179.7f);
			transform.Find (gameObject.name + "_sub/button_read").GetComponent<Button> ().enabled = false;
		} else {
			SetMode ("write");
		}
		// While tenting, both mode buttons are removed, so the panel stays in write mode.
		if (tentingMode) {
			dir_0.enabled = false;
			dir_1.enabled = false;
			Destroy (transform.Find (gameObject.name + "_sub/button_read").gameObject);
			Destroy (transform.Find (gameObject.name + "_sub/button_write").gameObject);
			transform.Find (gameObject.name + "_sub/subTitleText").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 197.7f);
			dataSet.ui.normalUI = dataSet.ui.topUI;
		}
		ShowList ();
	}

	/// <summary>
	/// The background sprite is set on every call, but rows are cleared and rebuilt only when the
	/// mode actually changes. The rebuild is delayed 0.1 s, and CancelInvoke first drops any
	/// pending rebuild. Without it, two quick toggles would run ShowList twice and add 60 rows to
	/// contents.
	/// </summary>
	void SetMode (string s)
	{
		if (s == "write") {
			back.sprite = redBack;
			if (!writing) {
				for (int i = 0; i < contents.Count; i++) {
					Destroy (contents [i]);
				}
				contents.Clear ();
				writing = true;
				subTitleText.text = dataSet.GetInfoText (212);
				dir_0.enabled = true;
				dir_1.enabled = false;
				CancelInvoke ("ShowList");
				Invoke ("ShowList", 0.1f);
			}
		} else {
			back.sprite = greenBack;
			if (writing) {
				for (int i = 0; i < contents.Count; i++) {
					Destroy (contents [i]);
				}
				contents.Clear ();
				writing = false;
				subTitleText.text = dataSet.GetInfoText (213);
				dir_0.enabled = false;
				dir_1.enabled = true;
				if (!dataSet.titleMode) {
					CancelInvoke ("ShowList");
					Invoke ("ShowList", 0.1f);
				}
			}
		}
	}

	/// <summary>
	/// Rows are spaced 170 units apart. contentHeight grows only for the first 29 rows, so it ends
	/// at 29*170 = 4930, the distance from the first row to the last. Row i is placed at y =
	/// -170*i, then every row is shifted up by 2465 to centre the list, giving 2465 down to -2465.
	/// The content is sized 4930+200 high.
	/// </summary>
	void ShowList ()
	{
		float posY = 170;
		float contentHeight = 0;
		float mrath = dataSet.ui.multiRatio * 0.8f;

		for (int i = 0; i < 30; i++) {
			GameObject newObject = GameObject.Instantiate (buttonSample, field.transform.position, Quaternion.identity);

			newObject.transform.SetParent (field);
			newObject.transform.localScale *= mrath;

			newObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);

			contents.Add (newObject);

			newObject.GetComponent<ButtonBasic> ().targetObj = gameObject;
			newObject.GetComponent<RectTransform> ().anchoredPosition -= new Vector2 (0, contentHeight);
			newObject.transform.Find ("numText").GetComponent<Text> ().text = (i + 1).ToString ();
			newObject.GetComponent<ButtonBasic> ().intMessage = i;
			newObject.transform.Find ("button_clear").GetComponent<ButtonBasic> ().targetObj = gameObject;
			newObject.transform.Find ("button_clear").GetComponent<ButtonBasic> ().intMessage = i;
			if (i < 29) {
				contentHeight += posY;
			}
			if (writing) {
				newObject.GetComponent<ButtonBasic> ().functionName = "WriteDiary";
			} else {
				newObject.GetComponent<ButtonBasic> ().functionName = "ReadDiary";
				newObject.GetComponent<ButtonBasic> ().intMessage = i;
				// Read mode has no clear button on the rows.
				Destroy (newObject.transform.Find ("button_clear").gameObject);
			}

			// Record fields after splitting on '|': [0] day, [1] title, [2] play time in seconds,
			// [3] scene name passed to GetName.
			if (PlayerPrefs.HasKey ("diary_" + i)) {
				string[] tempSplit = PlayerPrefs.GetString ("diary_" + i).Split ('|');
				if (tempSplit.Length > 2) {
					string titleName = string.Empty;
					// A "#custom" prefix marks typed text. A bare number selects info text 221+n.
					// Anything else is shown as stored.
					if (tempSplit [1].Contains ("#custom")) {
						titleName = tempSplit [1].Replace ("#custom", string.Empty);
					} else {
						int tempNum = 0;
						if (int.TryParse (tempSplit [1], out tempNum)) {
							titleName = dataSet.GetInfoText (221 + tempNum).Replace ("\n", string.Empty).Replace ("\n", " ");
						} else {
							titleName = tempSplit [1].Replace ("#custom", string.Empty);
						}
					}
					// Seconds to hh:mm:ss, e.g. 3725.4 gives hour 1, minute 2, sec 5 and is shown
					// as "01:02:05". Hours are not wrapped at 24.
					float times = float.Parse (tempSplit [2]);
					int hour = Mathf.FloorToInt (times / 3600.0f);
					int minute = Mathf.FloorToInt ((times - 3600.0f * hour) / 60.0f);
					int sec = Mathf.FloorToInt (times - 3600.0f * hour - 60 * minute);
					string tempHour = string.Empty;
					string tempMinute = string.Empty;
					string tempSec = string.Empty;
					if (hour < 10) {
						tempHour = "0" + hour;
					} else {
						tempHour = hour.ToString ();
					}
					if (minute < 10) {
						tempMinute = "0" + minute;
					} else {
						tempMinute = minute.ToString ();
					}
					if (sec < 10) {
						tempSec = "0" + sec;
					} else {
						tempSec = sec.ToString ();
					}
					newObject.transform.Find ("Text").GetComponent<Text> ().text = dataSet.GetInfoText (202).Replace ("#day", tempSplit [0]) + "\n<color=#93fff6>" + titleName + "</color>" + "\n" + dataSet.GetName (tempSplit [3]) + "\n" + dataSet.GetInfoText (221).Replace ("#times", tempHour + ":" + tempMinute + ":" + tempSec);
				}
			} else {
				// Slots with no stored key get the empty-slot text.
				newObject.transform.Find ("Text").GetComponent<Text> ().text = dataSet.GetInfoText (214);
			}

			if (buttonOff) {
				newObject.GetComponent<Button> ().interactable = false;
				newObject.transform.Find ("button_clear").GetComponent<Button> ().interactable = false;
			}
		}

		float moveContent = contentHeight / 2;
		for (int i = 0; i < contents.Count; i++) {
			contents [i].GetComponent<RectTransform> ().anchoredPosition = contents [i].GetComponent<RectTransform> ().anchoredPosition + new Vector2 (0, moveContent);
		}
		field.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (600, contentHeight + 200);

		CheckTuto ();
	}

	/// <summary>
	/// The diary tutorial fires once, when switch 257 is set and 258 is not. Setting 258 stops it
	/// from repeating and later enables the after-diary event in CloseWindow.
	/// </summary>
	void CheckTuto ()
	{
		if (dataSet.switchList [257] && !dataSet.switchList [258]) {
			ButtonOff ();
			GameObject.Find ("194_tuto_diary").SendMessage ("StartEventDirectly");
			dataSet.switchList [258] = true;
		}
	}

	/// <summary>
	/// The mode-button paths here assume the object is named diaryPanel, whereas Start builds its
	/// paths from gameObject.name.
	/// </summary>
	void ButtonOff ()
	{
		buttonOff = true;
		for (int i = 0; i < contents.Count; i++) {
			contents [i].GetComponent<Button> ().interactable = false;
			contents [i].transform.Find ("button_clear").GetComponent<Button> ().interactable = false;
		}
		transform.Find ("diaryPanel_sub/button_write").GetComponent<Button> ().interactable = false;
		transform.Find ("diaryPanel_sub/button_read").GetComponent<Button> ().interactable = false;
	}

	void ButtonOn ()
	{
		// Clearing the flag lets rows rebuilt by ShowList start interactable again.
		buttonOff = false;
		for (int i = 0; i < contents.Count; i++) {
			contents [i].GetComponent<Button> ().interactable = true;
			contents [i].transform.Find ("button_clear").GetComponent<Button> ().interactable = true;
		}
		transform.Find ("diaryPanel_sub/button_write").GetComponent<Button> ().interactable = true;
		transform.Find ("diaryPanel_sub/button_read").GetComponent<Button> ().interactable = true;
	}

	/// <summary>
	/// An occupied slot gets a confirm dialog whose yes calls ClearIt with the slot as a string and
	/// whose no calls CloseWindow. An empty slot only shows an info message.
	/// </summary>
	void ClearLine (int num)
	{
		if (PlayerPrefs.HasKey ("diary_" + num)) {
			dataSet.ui.MakeQuestionPanel (218, "#num", (num + 1).ToString (), gameObject, "ClearIt", num.ToString (), gameObject, "CloseWindow", string.Empty);
			poped = true;
		} else {
			dataSet.ui.ShowInfoText (215, 0);
		}
	}

	/// <summary>
	/// Deletes the save and resets just that row's label to the empty-slot text, without rebuilding
	/// the list.
	/// </summary>
	void ClearIt (string num)
	{
		PlayerPrefs.DeleteKey ("diary_" + num);
		if (poped) {
			CloseWindow ();
			poped = false;
		}
		contents [int.Parse (num)].transform.Find ("Text").GetComponent<Text> ().text = dataSet.GetInfoText (214);
		dataSet.ui.ShowInfoText (220, "#num", (int.Parse (num) + 1).ToString (), 0);
	}

	void WriteIt (string num)
	{
		// Typed text in the diary dialog overrides the prefilled title and is stored with the
		// "#custom" marker.
		if (dataSet.ui.nowPanel.transform.Find ("questionPanel_diary_sub/InputField/Text").GetComponent<Text> ().text.Length > 0) {
			dataSet.savedDiaryName = "#custom" + dataSet.ui.nowPanel.transform.Find ("questionPanel_diary_sub/InputField/Text").GetComponent<Text> ().text;
		}

		string diaryName = dataSet.savedDiaryName;
		// '|' is the record separator that ShowList splits on, so it and the other listed
		// characters are refused.
		if (diaryName.Contains (",") || diaryName.Contains ("|") || diaryName.Contains ("}") || diaryName.Contains ("$") || diaryName.Contains ("^") || diaryName.Contains (":") || diaryName.Contains ("{") || diaryName.Contains ("&")) {
			dataSet.ui.ShowInfoText (236, 0);
		} else if (dataSet.savedDiaryName.Length > 37) {
			dataSet.ui.ShowInfoText (237, 0);
		} else {
			// The whole current game state is stored under the slot key, and only that row's label
			// is refreshed.
			string getData = dataSet.GetNowData ();
			PlayerPrefs.SetString ("diary_" + num, getData);
			if (poped) {
				CloseWindow ();
				poped = false;
			}
			float times = dataSet.playTimes;
			int hour = Mathf.FloorToInt (times / 3600.0f);
			int minute = Mathf.FloorToInt ((times - 3600.0f * hour) / 60.0f);
			int sec = Mathf.FloorToInt (times - 3600.0f * hour - 60 * minute);
			string tempHour = string.Empty;
			string tempMinute = string.Empty;
			string tempSec = string.Empty;
			if (hour < 10) {
				tempHour = "0" + hour;
			} else {
				tempHour = hour.ToString ();
			}
			if (minute < 10) {
				tempMinute = "0" + minute;
			} else {
				tempMinute = minute.ToString ();
			}
			if (sec < 10) {
				tempSec = "0" + sec;
			} else {
				tempSec = sec.ToString ();
			}
			string titleName = dataSet.savedDiaryName;
			if (!titleName.Contains ("#custom")) {
				int tempNum = 0;
				if (int.TryParse (titleName, out tempNum)) {
					// A numeric title selects a story title text, with line breaks turned into
					// spaces.
					titleName = dataSet.GetInfoText (221 + int.Parse (titleName)).Replace ("\n", " ");
				} else {
					titleName = titleName.Replace ("#custom", string.Empty);
				}
			} else {
				titleName = titleName.Replace ("#custom", string.Empty);
			}
			contents [int.Parse (num)].transform.Find ("Text").GetComponent<Text> ().text = dataSet.GetInfoText (202).Replace ("#day", dataSet.days.ToString ()) + "\n<color=#93fff6>" + titleName + "</color>" + "\n" + dataSet.GetName (dataSet.nowSceneName) + "\n" + dataSet.GetInfoText (221).Replace ("#times", tempHour + ":" + tempMinute + ":" + tempSec);

			dataSet.ui.ShowInfoText (219, "#num", (int.Parse (num) + 1).ToString (), 0);
		}
		// Cleared on every path, including rejected names, so the next write starts without a
		// leftover title.
		dataSet.savedDiaryName = string.Empty;
	}

	/// <summary>
	/// Prefills savedDiaryName for the input dialog when overwriting a slot. If the stored title,
	/// custom or plain, equals one of the 12 default story titles (texts 221–232), or is stored as
	/// a number, it is replaced with the current story line's title. Other text is kept, without
	/// the "#custom" marker. It then swaps the confirm dialog for the input dialog.
	/// </summary>
	void WriteTitle (string num)
	{
		if (PlayerPrefs.HasKey ("diary_" + num)) {
			string[] tempData = PlayerPrefs.GetString ("diary_" + num).Split ('|');

				
			if (tempData [1].Contains ("#custom")) {
				dataSet.savedDiaryName = tempData [1].Replace ("#custom", string.Empty);
				for (int i = 0; i < 12; i++) {
					if (dataSet.savedDiaryName == dataSet.GetInfoText (221 + i).Replace ("\n", string.Empty).Replace ("\n", " ")) {
						dataSet.savedDiaryName = dataSet.GetInfoText (221 + dataSet.nowStoryLine).Replace ("\n", string.Empty).Replace ("\n", " ");
						break;
					}
				}
			} else {
				int tempNum = 0;
				if (int.TryParse (tempData [1], out tempNum)) {
					dataSet.savedDiaryName = dataSet.GetInfoText (221 + dataSet.nowStoryLine).Replace ("\n", string.Empty).Replace ("\n", " ");
				} else {
					dataSet.savedDiaryName = tempData [1];
					for (int i = 0; i < 12; i++) {
						if (dataSet.savedDiaryName == dataSet.GetInfoText (221 + i).Replace ("\n", string.Empty).Replace ("\n", " ")) {
							dataSet.savedDiaryName = dataSet.GetInfoText (221 + dataSet.nowStoryLine).Replace ("\n", string.Empty).Replace ("\n", " ");
							break;
						}
					}
				}
			}
		} else {
			dataSet.savedDiaryName = dataSet.GetInfoText (221 + int.Parse (dataSet.savedDiaryName)).Replace ("\n", string.Empty).Replace ("\n", " ");
		}

		dataSet.ui.CloseWindow ();
		dataSet.ui.MakeQuestionPanel_diary (216, gameObject, "WriteIt", num, gameObject, "CloseWindow2", string.Empty);
	}

	/// <summary>
	/// An occupied slot first asks for overwrite confirmation and goes through WriteTitle. An empty
	/// slot goes straight to the input dialog. Both cancel paths use CloseWindow2.
	/// </summary>
	void WriteDiary (int num)
	{
		poped = true;
		if (PlayerPrefs.HasKey ("diary_" + num)) {
			dataSet.ui.MakeQuestionPanel (216, "#num", (num + 1).ToString (), gameObject, "WriteTitle", num.ToString (), gameObject, "CloseWindow2", string.Empty);
		} else {
			dataSet.ui.MakeQuestionPanel_diary (216, gameObject, "WriteIt", num.ToString (), gameObject, "CloseWindow2", string.Empty);
		}
	}

	void ReadDiary (int num)
	{
		if (PlayerPrefs.HasKey ("diary_" + num)) {
			readingNum = num;
			// The title screen uses a different confirm message id.
			if (!dataSet.titleMode) {
				dataSet.ui.MakeQuestionPanel (217, "#num", (num + 1).ToString (), gameObject, "ReadIt", num.ToString (), gameObject, "CloseWindow", string.Empty);
			} else {
				dataSet.ui.MakeQuestionPanel (464, "#num", (num + 1).ToString (), gameObject, "ReadIt", num.ToString (), gameObject, "CloseWindow", string.Empty);
			}
		} else {
			dataSet.ui.ShowInfoText (215, 0);
		}
	}

	/// <summary>
	/// Starts a 2-second fade that calls LoadScene on this object. It also destroys the visible
	/// sub-panel so nothing else can be clicked, and flags an event as running.
	/// </summary>
	void ReadIt ()
	{
		dataSet.ui.ShowInfoText (238, 5.0f);
		dataSet.ui.SetFadePanel (gameObject, "LoadScene", 2, false);
		dataSet.ui.CloseWindow ();
		Destroy (transform.Find (gameObject.name + "_sub").gameObject);
		dataSet.eo.eventOperating = true;
	}

	void LoadScene ()
	{
		dataSet.titleMode = false;
		dataSet.ui.panelList.Clear ();
		// nowSceneName is read after LoadData, so the scene change uses the value as it stands
		// after loading the slot.
		dataSet.LoadData (readingNum);
		dataSet.ChangeScene (dataSet.nowSceneName);
	}

	/// <summary>
	/// Closes the dialog now and clears the carried title 0.2 s later.
	/// </summary>
	void CloseWindow2 ()
	{
		dataSet.ui.CloseWindow ();
		Invoke ("SavedNameClear", 0.2f);
	}

	void SavedNameClear ()
	{
		dataSet.savedDiaryName = string.Empty;
	}

	void CloseWindow ()
	{
		// When tenting and only one panel remains, closing fades this panel out and reloads the
		// scene instead of closing normally.
		if (tentingMode && dataSet.ui.panelList.Count == 1) {
			GetComponent<CanvasGroup> ().interactable = false;
			fadeOutAndLoadNowScene = true;
		} else {
			dataSet.ui.CloseWindow ();
		}

		// The after-diary tutorial starts once, only after the diary tutorial ran and every panel
		// is closed.
		if (dataSet.switchList [258] && !dataSet.switchList [259] && dataSet.ui.panelList.Count == 0) {
			GameObject.Find ("195_tuto_afterDiary").SendMessage ("StartEventDirectly");
			dataSet.switchList [259] = true;
		}
	}

	/// <summary>
	/// Overload for dialog callbacks that pass a string argument.
	/// </summary>
	void CloseWindow (string s)
	{
		dataSet.ui.CloseWindow ();
	}

	void NoDataInfoText ()
	{
		dataSet.ui.ShowInfoText (215, 0);
	}

	void Update ()
	{
		if (fadeOutAndLoadNowScene) {
			if (GetComponent<CanvasGroup> ().alpha > 0) {
				// Drops 0.01 alpha per frame, so the fade takes about 100 frames before the scene
				// reload.
				GetComponent<CanvasGroup> ().alpha -= 0.01f;
			} else {
				dataSet.ui.panelList.Clear ();
				dataSet.ChangeScene (dataSet.nowSceneName);
			}
		}
	}
}

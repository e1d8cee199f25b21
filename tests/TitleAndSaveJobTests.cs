/*
 * Covers the title and save flows: Title builds the UI and the title scene and runs a frame, while
 * BuildField and BuildHome give the field and the home. Saves live under PlayerPrefs keys
 * "diary_N" as '|'-separated strings whose first field is the day count; tests write slots
 * directly with GetNowData and read them back through the diary, the save server and an in-memory
 * Google Play saved-game client. Before loading, a test often changes days or items so that the
 * values seen afterwards must have come from the save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 3-7 and 42-45: the title's choices, options, saves, records and the cloud.
public class TitleAndSaveJobTests : GameTest {

	// the title scene, its first frame run
	static TitleManager Title (out DataSet dataSet) {
		dataSet = BuildUI ();
		TitleManager title = GameHost.BuildTitle ();
		// The frame lets the title's components start before the first click.
		Host.Frame ();
		return title;
	}

	static string Shown (string path) {
		// GameObject.Find returns null for a missing or inactive object, so the GetComponent call
		// then throws and the test fails there.
		return GameObject.Find (path).GetComponent<Text> ().text;
	}

	[Fact]
	public void NewStoryAsksThenResetsTheStateAndFadesToTheWitchHouse () {
		Title (out DataSet dataSet);
		// Switch 228 and an extra potion stack are set beforehand so the reset has something to
		// undo.
		dataSet.switchList[228] = true;
		dataSet.myItemList.Add ("potion_hp+3");
		Click ("button_newStory");
		// Closing the question leaves no panel open and starts nothing.
		Click ("Canvas/NormalUI/questionPanel/questionPanel_sub/button_close");
		Host.Frame ();
		Assert.Null (GameObject.Find ("questionPanel"));
		Assert.Empty (dataSet.ui.panelList);
		Click ("button_newStory");
		Assert.Equal (dataSet.GetInfoText (628), Shown ("Canvas/NormalUI/questionPanel/questionPanel_sub/infoText"));
		Click ("Canvas/NormalUI/questionPanel/questionPanel_sub/button_ok");
		Assert.True (dataSet.eo.eventOperating);
		// While the fade runs, the active scene has no name; 1.5 seconds later WitchHouse is
		// loaded with the new story's items, warp list, max HP of 80 and the potion recipe.
		Assert.Equal ("", SceneManager.GetActiveScene ().name);
		Host.Run (1.5f);
		Assert.Equal ("WitchHouse", SceneManager.GetActiveScene ().name);
		Assert.False (dataSet.titleMode);
		Assert.False (dataSet.switchList[228]);
		Assert.Equal (new [] { "soulStone", "wand_1", "soulButton", "rock-a", "cloth+4", "yellowDust+2" }, dataSet.myItemList);
		Assert.Equal (new [] { "WitchHouse" }, dataSet.warpList);
		Assert.Equal (80L, dataSet.maxHp[0]);
		Assert.Contains ("potion_hp", dataSet.makingList);
	}

	[Fact]
	public void ContinueLoadsTheAutosaveAndGoesToItsSceneOrSaysThereIsNone () {
		Title (out DataSet dataSet);
		Click ("button_continue");
		// With no autosave yet, continue only shows info text 245's counterpart 247.
		Assert.Equal (dataSet.GetInfoText (247), Shown ("Canvas/NormalUI/infoTextBox/infoTextBox_sub/Text"));

		dataSet.nowSceneName = "DampWood";
		dataSet.AddDays (7);
		dataSet.AddItem ("cloth", 3);
		dataSet.AutoSave ();
		// Days and items are cleared after the autosave, so the 7 days and 3 cloth seen after
		// continue must come from the save.
		dataSet.days = 0;
		dataSet.myItemList.Clear ();
		Click ("button_continue");
		Assert.Equal (dataSet.GetInfoText (245), Shown ("Canvas/NormalUI/infoTextBox/infoTextBox_sub/Text"));
		Host.Run (2f);
		Assert.Equal ("DampWood", SceneManager.GetActiveScene ().name);
		Assert.Equal (7, dataSet.days);
		Assert.Equal (3, dataSet.CountItem ("cloth"));
		Assert.False (dataSet.titleMode);
	}

	[Fact]
	public void OptionsFromTheFieldMenuSwitchSoundMusicMovingAndSpeedAndLeaveForTheTitle () {
		DataSet dataSet = BuildField ();
		Click ("playUI/TopLeft/button_fieldMenu");
		Click ("playUI/TopLeft/FieldMenu/button_option");
		Host.Frame ();
		string sub = "Canvas/NormalUI/optionPanel/optionPanel_sub/";
		Assert.Equal (dataSet.GetInfoText (145), Shown (sub + "option_sound/infoText"));
		// Each option click flips its text: sound goes from 145 to 146, BGM to 149, stopping the
		// playing track and saving 0, and moving mode saves 1 and turns on the joystick with its
		// text shown.
		Click (sub + "option_sound");
		Assert.Equal (dataSet.GetInfoText (146), Shown (sub + "option_sound/infoText"));
		Assert.False (dataSet.soundOn);
		dataSet.PlayBGM ("BGM_DollRoom");
		Click (sub + "option_BGM");
		Host.Run (0.5f);
		Assert.Equal (dataSet.GetInfoText (149), Shown (sub + "option_BGM/infoText"));
		Assert.Equal ("", dataSet.nowBGM);
		Assert.Equal (0, PlayerPrefs.GetInt ("BGMOption"));
		Click (sub + "option_moving");
		Assert.Equal (dataSet.GetInfoText (593), Shown (sub + "option_moving/infoText"));
		Assert.Equal (1, PlayerPrefs.GetInt ("movingMode"));
		Assert.True (dataSet.ui.playUI.joystickMode);
		Assert.Equal (1f, dataSet.ui.playUI.joystickText.color.a);
		Click (sub + "option_moving");
		// Speed up doubles Time.timeScale to 2, and two presses of speed down bring it back to 1.
		Click (sub + "button_speedUp");
		Assert.Equal (2f, Time.timeScale);
		Click (sub + "button_speedDown");
		Click (sub + "button_speedDown");
		Assert.Equal (1f, Time.timeScale);

		Click (sub + "option_toTitle");
		Assert.Equal (dataSet.GetInfoText (626), Shown ("Canvas/NormalUI/questionPanel/questionPanel_sub/infoText"));
		Click ("Canvas/NormalUI/questionPanel/questionPanel_sub/button_ok");
		Host.Run (1.5f);
		Assert.Equal ("Title", SceneManager.GetActiveScene ().name);
		// The diary opened from the title has no write button.
		Click ("button_diary");
		Host.Run (0.5f);
		Assert.NotNull (GameObject.Find ("Canvas/NormalUI/diaryPanel"));
		Assert.Null (GameObject.Find ("diaryPanel/diaryPanel_sub/button_write"));
		Click ("diaryPanel/diaryPanel_sub/button_close");
		Host.Frame ();

		Click ("button_continue");
		// Continue from the title reaches DampWood with no panel open; walking and meeting event 2
		// then check that the field works and records the event point.
		Host.Run (2f);
		Assert.Equal ("DampWood", SceneManager.GetActiveScene ().name);
		Assert.Empty (dataSet.ui.panelList);
		WalkTo (new Vector3 (4f, 0f, 3f));
		Assert.Equal (new Vector3 (4f, 0f, 3f), dataSet.playerObj.transform.position);
		EventLoader el = Meet (dataSet, 2);
		Assert.Same (el.gameObject, dataSet.eo.nowEventPoint);
	}

	[Fact]
	public void SaveCodePanelOpensAfterThirteenTapsAndTalksToTheSaveServer () {
		Title (out DataSet dataSet);
		Click ("button_option");
		OptionPanel options = GameObject.Find ("optionPanel").GetComponent<OptionPanel> ();
		string sub = "optionPanel/optionPanel_sub/";
		// Twelve taps leave the save panel locked; the thirteenth shows it fully and makes it
		// usable.
		for (int i = 0; i < 12; i++) {
			Click (sub + "button_count");
		}
		Assert.False (options.savePanel.interactable);
		Click (sub + "button_count");
		Assert.Equal (1f, options.savePanel.alpha);
		Assert.True (options.savePanel.interactable);

		dataSet.nowSceneName = "DampWood";
		dataSet.days = 5;
		dataSet.AutoSave ();
		// The autosave just made is held in "diary_1000"; it is the string the server round trip
		// must give back.
		string diary = PlayerPrefs.GetString ("diary_1000");
		options.codeText.text = "witch42";
		Click (sub + "savePanel/button_saveUp");
		Host.Frame ();
		Assert.Equal ("Upload Success", Shown ("Canvas/TopUI/infoPanel/infoPanel_sub/infoText"));
		Click ("Canvas/TopUI/infoPanel/infoPanel_sub/button_close");
		options.codeText.text = "nobody";
		// An unknown code fails to download and leaves the local autosave as it was.
		Click (sub + "savePanel/button_saveDown");
		Host.Frame ();
		Assert.Equal ("Download Failed", Shown ("Canvas/TopUI/infoPanel/infoPanel_sub/infoText"));
		Assert.Equal (diary, PlayerPrefs.GetString ("diary_1000"));	// an unknown code keeps the autosave
		Click ("Canvas/TopUI/infoPanel/infoPanel_sub/button_close");
		PlayerPrefs.DeleteKey ("diary_1000");
		options.codeText.text = "witch42";
		// With the autosave deleted, downloading with the uploaded code restores the same string.
		Click (sub + "savePanel/button_saveDown");
		Host.Frame ();
		Assert.Equal ("Download Success", Shown ("Canvas/TopUI/infoPanel/infoPanel_sub/infoText"));
		Assert.Equal (diary, PlayerPrefs.GetString ("diary_1000"));
		int items = dataSet.itemInfo.Count;
		string sound = dataSet.GetInfoText (145);
		// Reset saves "reset" as 1, and the item table and info text 145 stay as they were.
		Click (sub + "savePanel/button_reset");
		Host.Run (0.5f);
		Assert.Equal (1, PlayerPrefs.GetInt ("reset"));
		Assert.Equal (items, dataSet.itemInfo.Count);
		Assert.Equal (sound, dataSet.GetInfoText (145));	// the server's error page is no table
		// Days are set to 0 so that continuing to day 5 proves the downloaded save was loaded.
		dataSet.days = 0;
		Click ("Canvas/NormalUI/optionPanel/optionPanel_sub/button_close");
		Click ("button_continue");
		Host.Run (2f);
		Assert.Equal ("DampWood", SceneManager.GetActiveScene ().name);
		Assert.Equal (5, dataSet.days);
	}

	// the diary slot whose number reads n
	static Transform Slot (int n) {
		// First throws if no slot shows that number; the number text's parent is the slot's row.
		return Host.Objects.First (g => g.name == "numText" && g.GetComponent<Text> ().text == n.ToString ()).transform.parent;
	}

	// a click on diary slot n's button (or its part's), the list shown by then
	static void Click (int n, string part = "") {
		// The quarter second lets the diary list be built before the slot is looked up; an empty
		// part clicks the row itself.
		Host.Run (0.25f);
		(part.Length > 0 ? Slot (n).Find (part) : Slot (n)).GetComponent<ButtonBasic> ().DoAction ();
	}

	[Fact]
	public void HomeDiaryClearsASlotWritesANamedOneAndReadsItBackIntoItsScene () {
		DataSet dataSet = BuildHome ();
		dataSet.days = 4;
		// Keys are one below the slot number shown: "diary_5" is slot 6 and "diary_2" is slot 3.
		PlayerPrefs.SetString ("diary_5", dataSet.GetNowData ());	// an earlier save in slot 6
		Tap (GameObject.Find ("diary"));
		Host.Run (4f);
		// After four seconds the diary is open: an empty slot shows info text 214, and slot 6
		// names WitchHouse.
		Assert.Equal (dataSet.GetInfoText (214), Slot (1).Find ("Text").GetComponent<Text> ().text);
		Assert.Contains (dataSet.GetName ("WitchHouse"), Slot (6).Find ("Text").GetComponent<Text> ().text);

		Click (6, "button_clear");
		Click ("Canvas/NormalUI/questionPanel/questionPanel_sub/button_ok");
		// Confirming the clear removes the key and turns slot 6 back into an empty one.
		Assert.False (PlayerPrefs.HasKey ("diary_5"));
		Assert.Equal (dataSet.GetInfoText (214), Slot (6).Find ("Text").GetComponent<Text> ().text);

		Click (3);
		GameObject.Find ("Canvas/NormalUI/questionPanel_diary/questionPanel_diary_sub/InputField/Text").GetComponent<Text> ().text = "rainy";
		Click ("Canvas/NormalUI/questionPanel_diary/questionPanel_diary_sub/button_ok");
		// Writing empty slot 3 asks for a name, and "rainy" is stored as "#customrainy" in the
		// save's second field.
		Assert.Equal ("#customrainy", PlayerPrefs.GetString ("diary_2").Split ('|')[1]);
		Assert.Contains ("rainy", Slot (3).Find ("Text").GetComponent<Text> ().text);

		Click ("diaryPanel/diaryPanel_sub/button_close");
		Host.Run (0.25f);
		Assert.Empty (dataSet.ui.panelList);
		Assert.Null (GameObject.Find ("diaryPanel"));

		// Days are set to 9 so that reading slot 3 back must restore day 4; the old homeUI is
		// destroyed by the load.
		dataSet.days = 9;
		GameObject room = GameObject.Find ("homeUI");
		Tap (GameObject.Find ("diary"));
		Click ("diaryPanel/diaryPanel_sub/button_read");
		Click (3);
		Click ("Canvas/NormalUI/questionPanel/questionPanel_sub/button_ok");
		Host.Run (2.5f);
		Assert.False (room);
		Assert.Equal ("WitchHouse", SceneManager.GetActiveScene ().name);
		Assert.Equal (4, dataSet.days);
		Tap (GameObject.Find ("box"));	// the loaded room answers a tap
		Host.Run (4f);
		Assert.NotNull (GameObject.Find ("Canvas/NormalUI/itemBoxPanel"));
	}

	[Fact]
	public void HistoryShowsTheStoryTwoAPageNewestFirstAndTheQuests () {
		DataSet dataSet = BuildHome ();
		// Switch 248 is turned on so the history opens without its tutorial.
		dataSet.switchList[248] = true;
		// Entries are "day,number"; with two per page, three stories fill two pages, and the
		// history opens on the last one.
		dataSet.storyList.AddRange (new [] { "1,301", "3,302", "5,303" });
		dataSet.questList.AddRange (new [] { "2,quest310", "4,questOK311" });
		HomeMenu ("button_history");
		string story = "Canvas/NormalUI/historyPanel/historyPanel_sub/storyPanel/", quest = "Canvas/NormalUI/historyPanel/historyPanel_sub/questPanel/";
		Assert.Equal ("2 / 2", Shown (story + "pageBar/pageText"));
		// Page 2 holds days 3 and 5 in panels 0 and 1, each headed by info text 202 with "#day"
		// replaced.
		Assert.StartsWith ("- " + dataSet.GetInfoText (202).Replace ("#day", "3"), Shown (story + "textPanel_0/Viewport/Content/infoText"));
		Assert.Contains (dataSet.GetStoryText_title (302), Shown (story + "textPanel_0/Viewport/Content/infoText"));
		Assert.Contains (dataSet.GetStoryText_title (303), Shown (story + "textPanel_1/Viewport/Content/infoText"));

		// Setting the slider's value acts as the drag; page 1 holds only day 1, which goes in
		// panel 1 and leaves panel 0 empty.
		GameObject.Find (story + "pageBar/Slider").GetComponent<Slider> ().value = 1; // the player drags the page bar
		Assert.Equal ("1 / 2", Shown (story + "pageBar/pageText"));
		Assert.Equal ("", Shown (story + "textPanel_0/Viewport/Content/infoText"));
		Assert.Contains (dataSet.GetStoryText_title (301), Shown (story + "textPanel_1/Viewport/Content/infoText"));

		// The quests are listed newest first: the cleared 311 (info text 205) in panel 0, then the
		// open 310 (info text 204) in panel 1, and with only two of them the page bar is gone
		// after a frame.
		Assert.Contains (dataSet.GetInfoText (205), Shown (quest + "textPanel_0/Viewport/Content/infoText"));
		Assert.Contains (dataSet.GetStoryText_title (311), Shown (quest + "textPanel_0/Viewport/Content/infoText"));
		Assert.Contains (dataSet.GetInfoText (204), Shown (quest + "textPanel_1/Viewport/Content/infoText"));
		Assert.Contains (dataSet.GetStoryText_title (310), Shown (quest + "textPanel_1/Viewport/Content/infoText"));
		Host.Frame ();
		Assert.Null (GameObject.Find (quest + "pageBar"));
	}

	[Fact]
	public void GalleryStepsThroughTheSeenIllustsAndTheEndingCreditsLightTheMetOnes () {
		DataSet dataSet = BuildHome ();
		foreach (string ill in new [] { "ill_a", "ill_b", "ill_c" }) {
			dataSet.AddIllustList (ill);
		}
		HomeMenu ("button_gallery");
		GameObject panel = GameObject.Find ("Canvas/NormalUI/galleryPanel");
		IllustPanel gallery = panel.GetComponent<IllustPanel> ();
		string sub = "galleryPanel/galleryPanel_sub/";
		// The gallery opens on the last illustration added, and next wraps round from ill_c to
		// ill_a.
		Assert.Equal ("ill_c", gallery.mainImage.sprite.name);
		Click (sub + "buttonPanel/button_next");
		Assert.Equal ("show", gallery.imageAnim.state);
		panel.SendMessage ("ChangeImage"); // the "show" animation's event
		Assert.Equal ("ill_a", gallery.mainImage.sprite.name);
		// Tapping the main image fades the full view in over half a second and hides the main
		// image.
		Click (sub + "mainImage");
		Host.Run (0.5f);
		Assert.Equal (1f, gallery.fullImage.alpha, 3);
		Assert.True (gallery.fullImage.interactable);
		Assert.False (gallery.mainImage.enabled);

		Click (sub + "button_ending");
		// Without switches 228 and 360 and a save in a diary slot, the ending is refused with info
		// text 645.
		Assert.Equal (dataSet.GetInfoText (645), Shown ("Canvas/NormalUI/infoPanel/infoPanel_sub/infoText"));
		dataSet.switchList[228] = dataSet.switchList[360] = true;
		dataSet.dollList.Add ("boar+2");
		PlayerPrefs.SetString ("diary_4", dataSet.GetNowData ());
		Click (sub + "button_ending");
		Host.Run (3f);
		creditPanel credits = GameObject.Find ("Canvas/creditIllust").GetComponent<creditPanel> ();
		// Three seconds later the credits are shown: the first illustration is lit white and its
		// group fully visible, while the second stays dark with alpha 0; 12 more seconds remove
		// the credits.
		Assert.True (credits.GetComponent<CanvasGroup> ().alpha >= 0.999f);
		Assert.Equal (new Color (1, 1, 1, 1), credits.ilList[0].color);
		Assert.NotEqual (new Color (1, 1, 1, 1), credits.ilList[1].color);
		Assert.True (credits.allList[0].alpha >= 0.999f);
		Assert.Equal (0f, credits.allList[1].alpha);
		Host.Run (12f);
		Assert.Null (GameObject.Find ("Canvas/creditIllust"));
	}

	[Fact]
	public void GooglePlaySignsOutAndInShowsAchievementsAndSavesTheDiariesToTheCloudAndBack () {
		Title (out DataSet dataSet);
		Click ("button_login");
		string sub = "Canvas/NormalUI/googlePlayPanel/googlePlayPanel_sub/", login = sub + "button_login/Text";
		Host.Frame ();
		Assert.Equal (dataSet.GetInfoText (604), Shown (login));
		Click (sub + "button_login");
		Host.Run (0.6f);
		// Signing in takes about half a second and changes the login text from 604 to 603.
		Assert.Equal (dataSet.GetInfoText (603), Shown (login));
		Click (sub + "button_cloud");
		Click ("Canvas/NormalUI/questionPanel/questionPanel_sub/button_ok");
		// Confirming the question after the cloud button leaves the login text at 604 again.
		Assert.Equal (dataSet.GetInfoText (604), Shown (login));
		Click (sub + "button_achievement");
		Assert.Equal ("achievements", GooglePlayGames.PlayGamesPlatform.Instance.shownUI);

		dataSet.days = 12;
		PlayerPrefs.SetString ("diary_0", dataSet.GetNowData ());
		dataSet.days = 20;
		// The two saved slots are told apart by their days, 12 and 20.
		PlayerPrefs.SetString ("diary_3", dataSet.GetNowData ());	// slots 2 and 3 empty
		Click (sub + "button_cloud");
		Click ("Canvas/NormalUI/cloudPanel/cloudPanel_sub/button_save");
		Assert.Equal (dataSet.GetInfoText (617), Shown ("Canvas/NormalUI/infoPanel/infoPanel_sub/infoText"));
		PlayerPrefs.DeleteKey ("diary_0");
		PlayerPrefs.DeleteKey ("diary_3");
		Click (sub + "button_cloud");
		Click ("Canvas/NormalUI/cloudPanel/cloudPanel_sub/button_load");
		Click ("Canvas/NormalUI/questionPanel/questionPanel_sub/button_ok");
		// Loading from the cloud restores both slots with their days and does not create slot 1.
		Assert.Equal ("12", PlayerPrefs.GetString ("diary_0").Split ('|')[0]);
		Assert.Equal ("20", PlayerPrefs.GetString ("diary_3").Split ('|')[0]);
		Assert.False (PlayerPrefs.HasKey ("diary_1"));
		// A cloud load restarts the game: StartScene without a SystemManager, the language panel,
		// then Title with a new DataSet.
		Host.Run (3.5f);
		Assert.Equal ("StartScene", SceneManager.GetActiveScene ().name);
		Assert.Null (GameObject.Find ("SystemManager"));
		Host.Run (7f);
		GameObject.Find ("Canvas/languagePanel/button_en").GetComponent<Button> ().onClick.Invoke ();
		Host.Run (0.5f);
		Assert.Equal ("Title", SceneManager.GetActiveScene ().name);
		Assert.NotSame (dataSet, GameObject.Find ("SystemManager").GetComponent<DataSet> ());
	}

	[Fact]
	public void ACloudSaveOrLoadWhoseSnapshotFailsToOpenEndsWithItsMessage () {
		Title (out DataSet dataSet);
		PlayerPrefs.SetString ("diary_0", dataSet.GetNowData ());
		// The platform's saved-game client is the in-memory one, so failing can name snapshots
		// that fail to open.
		var cloud = (GooglePlayGames.BasicApi.SavedGame.MemorySavedGameClient)GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
		cloud.failing.Add ("friend");	// the connection drops at the last snapshot
		Click ("button_login");
		string info = "Canvas/NormalUI/infoPanel/infoPanel_sub/";
		// Opens the cloud panel, presses the given button, confirms the question only for a load,
		// and runs a frame so the result is shown.
		void Cloud (string button) {
			Click ("Canvas/NormalUI/googlePlayPanel/googlePlayPanel_sub/button_cloud");
			Click ("Canvas/NormalUI/cloudPanel/cloudPanel_sub/" + button);
			if (button == "button_load") Click ("Canvas/NormalUI/questionPanel/questionPanel_sub/button_ok");
			Host.Frame ();
		}
		Cloud ("button_save");
		// A failing "friend" snapshot ends the save with info text 616 and removes every loading
		// panel.
		Assert.Equal (dataSet.GetInfoText (616), Shown (info + "infoText"));
		Assert.DoesNotContain (Host.Objects, g => g.name.StartsWith ("loadingPanel"));

		Click (info + "button_close");
		cloud.failing.Add ("WitchDiary");
		Cloud ("button_load");
		// A failing "WitchDiary" snapshot ends the load with info text 619, again with no loading
		// panel left.
		Assert.Equal (dataSet.GetInfoText (619), Shown (info + "infoText"));
		Assert.DoesNotContain (Host.Objects, g => g.name.StartsWith ("loadingPanel"));

		Click (info + "button_close");
		cloud.failing.Remove ("WitchDiary");
		Cloud ("button_load");
		// With no snapshot failing, the load completes and the game restarts at StartScene.
		Host.Run (3.5f);
		Assert.Equal ("StartScene", SceneManager.GetActiveScene ().name);
	}
}

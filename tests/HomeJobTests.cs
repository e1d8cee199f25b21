/*
 * Tests the home room and its panels, from a new story's first steps to the item box, pot, magic
 * book, dolls, training, status, warp and tutorial lists. The base helpers reach each starting
 * state: NewStory, BuildHome (switches 1 to 4 on), HomeMenu and Tap. The helpers here read panels
 * laid out as "name/name_sub" and list children from Host.Objects by direct parent. Presses go
 * through ButtonBasic.DoAction with fixed waits, so each wait has to cover the panel or walk it
 * answers. Assertions read DataSet fields and UI texts after each step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 12, 33-41 and 52: a new story's way out of the home; the home room and its panels (item box, crafting, magic book, dolls, training, status, warp list, tutorials);
// the merchant (36) opens from its map event (TalkJobTests).
public class HomeJobTests : GameTest {

	/// <summary>
	/// Panels are found by their "name_sub" child under an object of the same name. The search
	/// fails with a null reference when the panel is not open.
	/// </summary>
	static Transform Sub (string panel) {
		return GameObject.Find (panel + "/" + panel + "_sub").transform;
	}

	/// <summary>
	/// Children are filtered from Host.Objects by direct parent, so the list order follows Host's
	/// order of objects and grandchildren are left out.
	/// </summary>
	static List<GameObject> Children (Transform t) {
		return Host.Objects.Where (g => g.transform.parent == t).ToList ();
	}

	static string TextOf (Transform t, string path) {
		return t.Find (path).GetComponent<Text> ().text;
	}

	// A tap on a button, after a frame (its Start) and before the next tap (the button's blocking time).
	static void Click (Transform panel, string button) {
		// The base Click waits before the press; this overload waits one frame before and 0.3 s
		// after, so two calls in a row still have a gap between them.
		Host.Frame ();
		panel.Find (button).GetComponent<ButtonBasic> ().DoAction ();
		Host.Run (0.3f);
	}

	[Fact]
	public void ANewStorysPrologueThenTheDoorAndTheFailureDollsEventLeadOutToTheForest () {
		DataSet dataSet = NewStory ();
		// The prologue event point is met by a stay message with the player's checker. The first
		// talk line is expected to be talk text 10.
		GameObject.Find ("event_pro_0").SendMessage ("OnTriggerStay", Checker (dataSet));
		Host.Run (2f);
		Assert.Equal (dataSet.GetTalkText (10), TextOf (dataSet.ui.nowTalkPanel.transform, "talkWindow_sub/backBoard/talkText"));
		Tap ();
		Host.Run (0.5f);
		Click (Sub ("historyPanel"), "button_close");
		// Closing the history panel ends the prologue. Switch 1 is on, yet homeUI stays
		// non-interactable at this point.
		Assert.True (dataSet.switchList[1]);
		Assert.False (dataSet.eo.eventOperating);
		Assert.False (GameObject.Find ("homeUI").GetComponent<CanvasGroup> ().interactable);

		// The first trip through the door runs the failure doll event: failureObj is placed under
		// "head" and talk text 11 is shown. Two taps end it.
		Tap (GameObject.Find ("door"));
		Host.Run (3f);
		Click (Sub ("questionPanel"), "button_ok");
		Host.Run (4f);
		Assert.Equal (GameObject.Find ("head").transform, GameObject.Find ("failureObj").transform.parent);
		Assert.Equal (dataSet.GetTalkText (11), TextOf (dataSet.ui.nowTalkPanel.transform, "talkWindow_sub/backBoard/talkText"));
		Tap ();
		Host.Run (1f);
		Tap ();
		Assert.False (dataSet.eo.eventOperating);
		Assert.Null (dataSet.ui.nowTalkPanel);

		// The second trip through the door leads out to DampWood, with the player at warpOut_0,
		// and walking there works.
		Tap (GameObject.Find ("door"));
		Host.Run (1f);
		Click (Sub ("questionPanel"), "button_ok");
		Host.Run (6f);
		Assert.Equal ("DampWood", SceneManager.GetActiveScene ().name);
		Assert.Equal (GameObject.Find ("warpOut_0").transform.position, dataSet.playerObj.transform.position);
		WalkTo (new Vector3 (4f, 0f, 3f));
		Assert.Equal (new Vector3 (4f, 0f, 3f), dataSet.playerObj.transform.position);
	}

	[Fact]
	public void HomeRoomTapsWalkToTheBoxAndOpenItThenTheBedSleepsADayAway () {
		DataSet dataSet = BuildHome ();
		Assert.True (dataSet.nowHome);
		GameObject playerObj = GameObject.Find ("playerObj");
		// A tap first shows the sign for the object and no panel. Within 4 s she walks to
		// boxPoint, the sign is removed and the item box opens.
		Tap (GameObject.Find ("box"));
		Assert.Equal ("Item box", GameObject.Find ("roomObjSign(Clone)/roomObjSign/Text").GetComponent<Text> ().text);
		Assert.Null (GameObject.Find ("itemBoxPanel"));
		Host.Run (4f);
		Assert.Null (GameObject.Find ("roomObjSign(Clone)"));
		Assert.Equal (GameObject.Find ("boxPoint").transform.position, playerObj.transform.position);
		Assert.NotNull (GameObject.Find ("Canvas/NormalUI/itemBoxPanel"));

		Click (Sub ("itemBoxPanel"), "button_close");
		// HP 10 of 100 before sleeping. After sleep, both HP and max HP are expected at 103, one
		// day has passed and the scene is still WitchHouse.
		dataSet.hp[0] = 10;
		dataSet.maxHp[0] = 100;
		Tap (GameObject.Find ("pillow"));
		Host.Run (3f);
		Assert.Equal ("Go to sleep?", TextOf (Sub ("questionPanel"), "infoText"));
		Click (Sub ("questionPanel"), "button_ok");
		Host.Run (10f);
		Assert.Equal ("WitchHouse", dataSet.GetNowSceneName ());
		Assert.Equal (1, dataSet.days);
		Assert.Equal (new long[] { 103, 103 }, new [] { dataSet.hp[0], dataSet.maxHp[0] });
		// The box opens again after sleeping, so taps on room objects keep working.
		Tap (GameObject.Find ("box"));
		Host.Run (4f);
		Assert.NotNull (GameObject.Find ("Canvas/NormalUI/itemBoxPanel"));
	}

	[Fact]
	public void DollAtHomeIsMadeWithSoulsThenLevelled () {
		DataSet dataSet = BuildHome ();
		// Switch 16 and 70 souls are set before the tap. The first make costs 20 (70 to 50) and
		// adds "boar+1".
		dataSet.switchList[16] = true;
		dataSet.soul = 70;
		Tap (GameObject.Find ("boar"));
		Host.Run (6f);	// she walks to the doll's point, then its panel opens
		Assert.Equal (GameObject.Find ("point_boar").transform.position, GameObject.Find ("playerObj").transform.position);
		Transform panel = Sub ("dollPanel");
		Assert.Equal ("Boar Doll", TextOf (panel, "nameText"));
		Assert.Equal ("Souls needed: 20", TextOf (panel, "infoTextPanel/infoText"));
		Click (panel, "infoTextPanel/button_make");
		Assert.Equal (50, dataSet.soul);
		Host.Run (7f);
		Assert.Equal (new [] { "boar+1" }, dataSet.dollList);
		Assert.Equal ("Boar Doll Lv.1", TextOf (panel, "nameText"));
		Assert.Equal ("A new doll was made!", TextOf (Sub ("infoPanel"), "infoText"));

		Click (Sub ("infoPanel"), "button_close");
		// The second make also takes 20 souls (50 to 30), turning the entry into "boar+2". The
		// next level then shows a cost of 40.
		Click (panel, "infoTextPanel/button_make");
		Host.Run (7f);
		Assert.Equal (new [] { "boar+2" }, dataSet.dollList);
		Assert.Equal (30, dataSet.soul);
		Assert.Equal ("Souls needed: 40", TextOf (panel, "infoTextPanel/infoText"));
	}

	[Fact]
	public void ItemBoxFromTheFieldMenuListsFiltersExplainsUsesItemsAndMarksQuickItems () {
		DataSet dataSet = BuildField ();
		// Three item strings are given. Under "All" the list is expected to hold four children,
		// and filter button_1 two, with "wand_2" second.
		dataSet.myItemList.AddRange (new [] { "potion_hp+2", "wand_2", "cloth+3" });
		dataSet.hp[0] = 20;
		dataSet.maxHp[0] = 100;
		Click ("playUI/TopLeft/button_fieldMenu");
		Click ("playUI/TopLeft/FieldMenu/button_item");
		Host.Frame ();
		Transform box = Sub ("itemBoxPanel");
		Transform content = box.Find ("itemListPanel/Viewport/Content");
		Assert.Equal (4, Children (content).Count);
		Assert.Equal ("Item box | All", TextOf (box, "typeText"));
		Click (box, "button_1");
		Assert.Equal (2, Children (content).Count);
		Assert.Equal ("wand_2", Children (content)[1].GetComponent<ButtonBasic> ().stringMessage);

		Click (box, "button_2");
		Children (content)[1].GetComponent<ButtonBasic> ().DoAction ();
		Transform info = Sub ("itemInfoPanel");
		// The "+2" suffix shows as "You have 2." Using the potion takes HP from 20 to 70 of 100,
		// the bar reads 0.7 and the entry drops to "potion_hp+1".
		Assert.Equal ("< HP Potion >\nYou have 2.\n\nRecovers 50 HP.", TextOf (info, "Scroll View/Viewport/Content/infoText"));
		Assert.Equal (0f, info.Find ("skillPanel").GetComponent<CanvasGroup> ().alpha);
		Click (info, "button_use");
		Assert.Equal (70, dataSet.hp[0]);
		Assert.Equal (0.7f, GameObject.Find ("playUI/TopLeft/hpmpTextPanel/hpBar").GetComponent<Image> ().fillAmount);
		Assert.Equal ("potion_hp+1", dataSet.myItemList[0]);
		Assert.StartsWith ("< HP Potion >\nYou have 1.", TextOf (info, "Scroll View/Viewport/Content/infoText"));
		Click (info, "button_fast");
		// Marking the item as quick stores its ID without the count suffix. The quick list is then
		// expected to hold three children.
		Assert.Equal (new [] { "potion_hp" }, dataSet.fastItemList);
		Assert.Equal (3, Children (box.Find ("itemListPanel2/Viewport/Content")).Count);
	}

	[Fact]
	public void MpLoweringFruitFromTheItemBoxTakesItsShareOfMaxMp () {
		DataSet dataSet = BuildField ();
		dataSet.myItemList.Add ("statDown_mp");	// power 0.1: a tenth of max MP
		dataSet.maxHp[0] = 300;
		dataSet.maxMp[0] = dataSet.mp[0] = 100;
		Click ("playUI/TopLeft/button_fieldMenu");
		Click ("playUI/TopLeft/FieldMenu/button_item");
		Host.Run (0.3f);
		Object.FindObjectsOfType<ButtonBasic> ().First (b => b.stringMessage == "statDown_mp").DoAction ();
		Click (Sub ("itemInfoPanel"), "button_use");
		// Max MP and current MP both go from 100 to 90, and max HP stays 300.
		Assert.Equal (new long[] { 90, 90, 300 }, new [] { dataSet.maxMp[0], dataSet.mp[0], dataSet.maxHp[0] });
	}

	[Fact]
	public void LampUsedFromTheItemBoxStartsItsMapEventThenGivesTheWalkBack () {
		DataSet dataSet = BuildField ();
		dataSet.myItemList.Add ("lamp");
		// The lamp's map event is found through the object named "eventPoint_lamp". Using the lamp
		// is expected to set switches 365 and 303 straight away.
		new GameObject ("eventPoint_lamp").AddComponent<EventLoader> ().eventName = "EventFiles/event_902";
		Click ("playUI/TopLeft/button_fieldMenu");
		Click ("playUI/TopLeft/FieldMenu/button_item");
		Host.Run (0.3f);
		Children (Sub ("itemBoxPanel").Find ("itemListPanel/Viewport/Content"))[1].GetComponent<ButtonBasic> ().DoAction ();
		Click (Sub ("itemInfoPanel"), "button_use");
		Assert.True (dataSet.switchList[365] && dataSet.switchList[303]);
		Host.Run (1.5f);
		Assert.False (dataSet.eo.eventOperating);
		// The walk after the event checks that control came back to the player.
		WalkTo (new Vector3 (4f, 0f, 3f));
		Assert.Equal (new Vector3 (4f, 0f, 3f), dataSet.playerObj.transform.position);
	}

	[Fact]
	public void PotMakesMagicAndItemsFromTheIngredients () {
		DataSet dataSet = BuildHome ();	// a new story: cloth x4, yellowDust x2 and the first recipes
		dataSet.switchList[26] = true;
		dataSet.AddItem ("yellowDust", 2);
		Tap (GameObject.Find ("magicPot"));
		Host.Run (4f);
		Transform panel = Sub ("potPanel");
		Assert.StartsWith ("< Old Wand >", TextOf (panel, "Scroll View/Viewport/Content/infoText"));
		// "have/need": four cloth held against two needed for the first recipe shown.
		Assert.Equal ("4/2", TextOf (panel, "IGpanel/itemCount_0"));
		Click (panel, "IGpanel/needItemImage_0");	// the ingredient's picture
		Assert.Equal ("Cloth", TextOf (Sub ("itemInfoPanel_small"), "nameText"));
		Click (Sub ("itemInfoPanel_small"), "button_close");
		Assert.Null (GameObject.Find ("itemInfoPanel_small"));

		Click (panel, "button_magic");
		Transform circle = Children (panel.Find ("itemListPanel/Viewport/Content"))[0].transform;
		Assert.Equal ("m#innc3fire", circle.GetComponent<ButtonBasic> ().stringMessage);
		circle.GetComponent<ButtonBasic> ().DoAction ();
		// Selecting the fire circle is expected to show the same "4/2" cloth count.
		Assert.Equal ("4/2", TextOf (panel, "IGpanel/itemCount_0"));
		Click (panel, "button_make");
		// Making the circle adds "m#innc3fire+1" and takes two yellowDust, from 4 (two from the
		// new story plus two added) to 2. The pot panel closes and a get-item panel shows the
		// result.
		Assert.Equal (new [] { "m#innc3fire+1" }, dataSet.magicList);
		Assert.Equal (2, dataSet.CountItem ("yellowDust"));
		Host.Run (2f);
		Assert.StartsWith ("<Fire Circle>", TextOf (Sub ("getItemPanel"), "Scroll View/Viewport/Content/infoText"));
		Assert.Null (GameObject.Find ("potPanel"));

		Click (Sub ("getItemPanel"), "button_close");
		Assert.Null (GameObject.Find ("getItemPanel"));
		Tap (GameObject.Find ("magicPot"));
		panel = Sub ("potPanel");
		Click (panel, "button_make");	// the old wand is made once only, and she has hers
		Assert.Equal ("You can make this only once.", TextOf (Sub ("infoPanel"), "infoText"));
		// The refused make leaves the counts unchanged: one wand_1, four cloth and two yellowDust.
		Assert.Equal (new [] { 1, 4, 2 }, new [] { dataSet.CountItem ("wand_1"), dataSet.CountItem ("cloth"), dataSet.CountItem ("yellowDust") });
		Click (Sub ("infoPanel"), "button_close");
		Object.FindObjectsOfType<ButtonBasic> ().First (b => b.stringMessage == "potion_hp").DoAction ();
		// Counting up to two potions makes the second ingredient read "2/2". Making them leaves
		// two potions, two cloth and no yellowDust.
		Click (panel, "button_countUp");
		Assert.Equal ("2/2", TextOf (panel, "IGpanel/itemCount_1"));
		Click (panel, "button_make");
		Assert.Equal (new [] { 2, 2, 0 }, new [] { dataSet.CountItem ("potion_hp"), dataSet.CountItem ("cloth"), dataSet.CountItem ("yellowDust") });
	}

	// A button touched, dragged to a point of the screen and let go there.
	static void Drag (System.Action touch, Vector3 to) {
		// The touch action starts the drag. One frame with the button held at the target moves the
		// item there, and one frame after release drops it.
		touch ();
		Host.SetMouse (to, true);
		Host.Frame ();
		Host.SetMouse (to, false);
		Host.Frame ();
	}

	static void DragToCenter (MagicBookListButton circle) {
		// (640, 376) is the screen point the tests use as the book's centre slot.
		Drag (circle.GetTouched, new Vector3 (640f, 376f, 0f));
	}

	[Fact]
	public void MagicBookSetsCirclesIntoTheSlotsAndClearsThem () {
		DataSet dataSet = BuildHome ();
		dataSet.sp[0] = 10;
		dataSet.magicList.AddRange (new [] { "m#innc3fire+1", "m#midc3double+1" });
		Tap (GameObject.Find ("magicBook"));
		Host.Run (4f);
		Transform book = Sub ("magicBookPanel");
		Assert.Equal ("No magic set in this slot.", TextOf (book, "centerText_2"));
		List<GameObject> circles = Children (book.Find ("Circle/mask/center"));
		Assert.Equal ("m#innc3fire", Assert.Single (circles).GetComponent<MagicBookListButton> ().myID);
		Drag (circles[0].GetComponent<MagicBookListButton> ().GetTouched, new Vector3 (640f, 560f, 0f));	// let go away from the slot
		// A slot is three comma-separated positions, so ",," is an empty slot. A drop away from
		// the slot leaves it empty and returns the circle to the list.
		Assert.Equal (",,", dataSet.magicSlot[0]);
		Assert.Equal (book.Find ("Circle/mask/center"), circles[0].transform.parent);
		DragToCenter (circles[0].GetComponent<MagicBookListButton> ());
		Assert.Equal ("m#innc3fire,,", dataSet.magicSlot[0]);
		Assert.Equal ("Fire Circle", TextOf (book, "centerText_0"));
		// With the fire circle alone the text is expected to read power 30. Adding the double
		// circle to the sub position gives power 48 and MP 57.
		Assert.Equal ("Fire/Power 30", TextOf (book, "centerText_2"));

		Click (book, "button_customSlot_sub");
		// After button_customSlot_sub the list's first child is expected to be the double circle,
		// which goes into the second position.
		DragToCenter (Children (book.Find ("Circle/mask/center"))[0].GetComponent<MagicBookListButton> ());
		Assert.Equal ("m#innc3fire,m#midc3double,", dataSet.magicSlot[0]);
		Assert.Equal ("+Double Circle", TextOf (book, "centerText_1"));
		Assert.Equal ("Fire/Power 48", TextOf (book, "centerText_2"));
		Assert.Equal ("MP 57", TextOf (book, "centerText_3"));

		// Slot 2 is empty; going back left and clearing empties slot 1 and reports it in the info
		// box.
		Click (book, "button_right");
		Assert.Equal ("Slot 2", book.parent.GetComponent<MagicBookPanel> ().slotNameText.text);
		Assert.Equal ("No magic set in this slot.", TextOf (book, "centerText_2"));
		Click (book, "button_left");
		Click (book, "button_clear");
		Assert.Equal (",,", dataSet.magicSlot[0]);
		Assert.Equal ("Slot 1 cleared.", TextOf (Sub ("infoTextBox"), "Text"));

		Click (book, "button_question");	// the magic guide, closed by its own button
		Click (Sub ("tutoWindow_magicGuide"), "button_close");
		Assert.Null (GameObject.Find ("tutoWindow_magicGuide"));
		// Closing the guide with its own button is expected to leave the magic book as the current
		// panel.
		Assert.Equal ("magicBookPanel", dataSet.ui.nowPanel.name);
	}

	[Fact]
	public void TrainingWeekFillsTheDaysRunsFiveSportsAndRaisesTheStats () {
		DataSet dataSet = BuildHome ();
		// These switches open the training schedule; 110 and 393 stand for the story point noted
		// beside them.
		dataSet.switchList[45] = dataSet.switchList[58] = dataSet.switchList[344] = true;
		dataSet.switchList[110] = dataSet.switchList[393] = true;	// the story has reached event_77
		dataSet.maxHp[0] = 100;
		dataSet.maxMp[0] = 50;
		dataSet.sp[0] = 10;
		dataSet.str[0] = 50;
		dataSet.agt[0] = 30;
		dataSet.def[0] = 20;
		dataSet.sportTimes = 1;
		new [] { 6, 4, 5, 3, 0 }.CopyTo (dataSet.sportSetting, 0);
		HomeMenu ("button_schedule");
		Host.Run (0.3f);
		Transform panel = Sub ("sportPanel");
		SportPanel sport = panel.parent.GetComponent<SportPanel> ();
		Drag (panel.Find ("sportListPanel/button_0").GetComponent<SportButton> ().GetTouched, new Vector3 (1200f, 700f, 0f));	// far from the days
		Assert.Equal (new [] { -1, -1, -1, -1, -1 }, sport.slots);
		// The drop lands 20 units right of and 20 below slot_2's centre and still fills day 2 with
		// sport 0. The preview shows STR 50 as "52(+2)".
		Drag (panel.Find ("sportListPanel/button_0").GetComponent<SportButton> ().GetTouched, panel.Find ("putPanel/slot_2").position + new Vector3 (20f, -20f, 0f));
		Assert.Equal (new [] { -1, -1, 0, -1, -1 }, sport.slots);
		Assert.Equal ("52(+2)", TextOf (panel, "statPanel_new/statText_3"));
		Click (panel, "sportListPanel/button_start");
		// Starting with four days empty is refused with a message, and no time is used.
		Assert.Equal ("Fill all five days first.", TextOf (Sub ("infoPanel"), "infoText"));
		Click (Sub ("infoPanel"), "button_close");

		Click (panel, "presetPanel/button_preset_0");
		Assert.Equal (new [] { 6, 4, 5, 3, 0 }, sport.slots);
		Click (panel, "sportListPanel/button_start");
		// Starting uses up the one sportTimes. The 30 s run covers all five sports.
		Assert.Equal (0, dataSet.sportTimes);
		Host.Run (30f);
		// magic (at sportPoint_magic_1), study (book and glasses), cooking (spoon, book, glasses), fencing, push-ups
		Assert.Equal (new long[] { 101, 56, 13, 52, 31, 21 }, new [] { dataSet.maxHp[0], dataSet.maxMp[0], dataSet.sp[0], dataSet.str[0], dataSet.agt[0], dataSet.def[0] });
		// HP is expected at the new max of 101, five days have passed and the defence level has
		// reached 2. That shows "Defence step 2 learned!" and then talk text 5001.
		Assert.Equal (101, dataSet.hp[0]);
		Assert.Equal (5, dataSet.days);
		Assert.Equal (2, dataSet.defenceLevel);
		Assert.Null (GameObject.Find ("sportPanel"));
		Assert.StartsWith ("Defence step 2 learned!", TextOf (Sub ("newDefencePanel"), "infoText"));
		// Switch 271 stays off after the week.
		Assert.False (dataSet.switchList[271]);
		Assert.Equal (dataSet.GetTalkText (5001), TextOf (dataSet.ui.nowTalkPanel.transform, "talkWindow_sub/backBoard/talkText"));
		Tap ();
		Host.Run (0.5f);
		Assert.False (dataSet.eo.eventOperating);
	}

	[Fact]
	public void StatusWindowFromTheHomeMenuShowsStatsWeaponAndPendantFillsBarsAndExplainsThem () {
		DataSet dataSet = BuildHome ();
		dataSet.maxHp[0] = 300;
		dataSet.sp[0] = 40;
		dataSet.str[0] = 25;
		dataSet.spEffect_weapon = 1.5f;
		dataSet.weapon = "wand_2";
		dataSet.pendant = "windPendant";
		HomeMenu ("button_stat");
		// The warp button is missing while the warp list holds one map, so HomeMenu still reaches
		// the stat button.
		Assert.Null (GameObject.Find ("homeCharacterMenu/homeCharacterMenu_sub/button_warp"));	// one map in the warp list
		Host.Run (1f);
		Transform stats = Sub ("statWindow").Find ("statPanel");
		Assert.Equal ("300", TextOf (stats, "statText_0"));
		// "60(+20)" agrees with SP 40 and spEffect_weapon 1.5: 40 × 1.5 = 60, which is 20 above
		// the base.
		Assert.Equal ("60(+20)", TextOf (stats, "statText_2"));
		Assert.StartsWith (dataSet.GetSTR () + "(+", TextOf (stats, "statText_3"));
		Assert.Equal ("Equipped: Oak Wand", TextOf (stats, "weaponText"));
		Assert.Equal ("Equipped: Wind Pendant", TextOf (stats, "pendantText"));
		Assert.Equal ("Sword step 2", TextOf (stats, "levelText_attack"));
		// The HP slider is given a range from 290 to 300 over limitHP, not an exact value.
		Assert.InRange (stats.Find ("stat_0").GetComponent<Slider> ().value, 290f / dataSet.limitHP, 300f / dataSet.limitHP);

		stats.Find ("button_attack").GetComponent<ButtonBasic> ().DoAction ();
		Assert.Equal ("Sword attack step 2", TextOf (Sub ("magicInfoPanel"), "infoText"));
		Click (Sub ("magicInfoPanel"), "button_close");
		Click (stats, "button_pendant");
		Transform item = Sub ("itemInfoPanel_forStatWindow");
		Assert.StartsWith ("< Wind Pendant >", TextOf (item, "Scroll View/Viewport/Content/infoText"));
		Click (item, "button_close");
		Click (stats, "button_showStyle");
		Assert.Equal (dataSet.GetInfoText (186), TextOf (Sub ("infoPanel_sign"), "infoText"));
		Click (Sub ("infoPanel_sign"), "button_close");
		// After each sub window closes, statWindow is expected to be the current panel again.
		Assert.Equal ("statWindow", dataSet.ui.nowPanel.name);
	}

	[Fact]
	public void WarpListFromTheHomeMenuOffersTheVisitedMapsAndWarps () {
		DataSet dataSet = BuildHome ();
		dataSet.warpList.AddRange (new [] { "CenterValley", "BoarField" });	// a new story's list holds the home
		HomeMenu ("button_warp");
		Transform list = Sub ("warpListPanel");
		// Only the two added maps are listed, in the order they were added, with no third entry.
		Assert.Equal ("Center Valley", TextOf (list, "warpList_0/Text"));
		Assert.Equal ("Boar Field", TextOf (list, "warpList_1/Text"));
		Assert.Null (list.Find ("warpList_2"));

		Click (list, "warpList_0");
		Host.Run (0.5f);
		Assert.Equal ("CenterValley", SceneManager.GetActiveScene ().name);
		Assert.Empty (dataSet.ui.panelList);
		// After the warp, every panel is closed and the player faces 180 degrees on y, compared to
		// three decimal places.
		Assert.Equal (180f, dataSet.playerObj.transform.rotation.eulerAngles.y, 3);
		WalkTo (new Vector3 (4f, 0f, 3f));
		Assert.Equal (new Vector3 (4f, 0f, 3f), dataSet.playerObj.transform.position);
	}

	[Fact]
	public void TutorialListMarksTheSeenOnesAndOpensThem () {
		DataSet dataSet = BuildHome ();
		dataSet.tutoWindowList.Add ("tutoWindow_item2");
		HomeMenu ("button_tuto");
		Transform list = Sub ("tutoWindowListPanel");
		// The count reads one seen out of 21 tutorials. A seen one gets the blue sprite, and an
		// unseen one has none.
		Assert.Equal ("1/ 21", TextOf (list, "countText"));
		Assert.Equal ("tutoButton_blue", list.Find ("button_tutoWindow_item2").GetComponent<Image> ().sprite.name);
		Assert.Null (list.Find ("button_tutoWindow_magicGuide").GetComponent<Image> ().sprite);

		list.Find ("button_tutoWindow_magicGuide").GetComponent<ButtonBasic> ().DoAction ();
		// An unseen tutorial opens nothing and shows "Not seen yet." A seen one opens as the
		// current panel.
		Assert.Equal ("Not seen yet.", TextOf (Sub ("infoTextBox"), "Text"));
		list.Find ("button_tutoWindow_item2").GetComponent<ButtonBasic> ().DoAction ();
		Assert.Equal ("tutoWindow_item2", dataSet.ui.nowPanel.name);
		// Opening a seen tutorial again does not add a second entry to tutoWindowList.
		Assert.Single (dataSet.tutoWindowList);
	}
}

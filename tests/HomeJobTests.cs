using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// Jobs 33-41: the home room and its panels (item box, crafting, merchant, magic book, dolls, training, status, tutorials).
public class HomeJobTests : GameTest {

	static Transform Sub (string panel) {
		return GameObject.Find (panel + "/" + panel + "_sub").transform;
	}

	static List<GameObject> Children (Transform t) {
		return Host.Objects.Where (g => g.transform.parent == t).ToList ();
	}

	static string TextOf (Transform t, string path) {
		return t.Find (path).GetComponent<Text> ().text;
	}

	// A tap on a button, after a frame (its Start) and before the next tap (the button's blocking time).
	static void Click (Transform panel, string button) {
		Host.Frame ();
		panel.Find (button).GetComponent<ButtonBasic> ().DoAction ();
		Host.Run (0.3f);
	}

	static DataSet BuildHome () {
		DataSet dataSet = GameHost.BuildSystem ();
		Host.Frame ();
		for (int i = 1; i <= 4; i++) dataSet.switchList[i] = true;
		HomeScene ();
		Host.Run (0.5f);
		return dataSet;
	}

	// The home scene: the player, the room's points, its objects and a doll, homeUI (HomeController) and the scene start.
	static void HomeScene () {
		if (!GameObject.Find ("Canvas")) {
			Child (new GameObject ("mainCamera"), "camera").AddComponent<Camera> ();
			GameObject layers = new GameObject ("Canvas");
			foreach (string layer in new [] { "BackgroundUI", "NormalUI", "TopUI" }) Child (layers, layer);
		}
		GameObject playerObj = new GameObject ("playerObj");
		playerObj.AddComponent<NavMeshAgent> ();
		playerObj.AddComponent<Animator> ();
		playerObj.AddComponent<CapsuleCollider> ();
		playerObj.AddComponent<Obj_basic> ();
		Child (playerObj, "head").AddComponent<SkinnedMeshRenderer> ().material = new Material ();
		foreach (string part in new [] { "body", "hair" }) Child (playerObj, part);
		Child (playerObj, "shadow").AddComponent<Projector> ();
		GameObject bone = playerObj;
		foreach (string b in "Bip003,Bip003 Pelvis,Bip003 Spine,Bip003 Spine1,Bip003 Spine2,Bip003 Spine3,Bip003 Neck,Bip003 R Clavicle,Bip003 R UpperArm,Bip003 R Forearm,Bip003 R Hand".Split (',')) bone = Child (bone, b);
		Player player = playerObj.AddComponent<Player> ();
		player.hand = player.rightHand = bone.transform;
		int x = 0;
		foreach (string point in "makingPoint,makingPoint2,doorPoint,sleepPoint,centerPoint,diaryPoint,darkDoorPoint,bookPoint,boxPoint,underPoint,underStart,sign_door,potPoint,sign_box,magicBook,underPointTop,underStartPoint,diary,darkDoor,diaryCameraPoint,startPoint,ladderPoint_top,ladderPoint_floor,point_boar".Split (',')) {
			new GameObject (point).transform.position = new Vector3 (x++, 0f, 2f);
		}
		foreach (string name in new [] { "box", "pillow" }) {
			GameObject roomObject = new GameObject (name);
			roomObject.tag = "roomObject";
			roomObject.AddComponent<SphereCollider> ();
		}
		GameObject doll = new GameObject ("boar");
		doll.tag = "doll";
		doll.AddComponent<Animator> ();
		doll.AddComponent<CapsuleCollider> ();
		GameObject canvas = GameObject.Find ("Canvas");
		canvas.AddComponent<SceneStarter> ().staticCamera = true;
		GameObject home = Child (canvas, "homeUI");
		home.AddComponent<CanvasGroup> ();
		Child (Child (home, "soulStone"), "fillImage").AddComponent<Image> ().gameObject.AddComponent<SubSlider> ();
		Child (home, "fullEffect").AddComponent<Image> ();
		Child (home, "sportText").AddComponent<Text> ();
		Child (home, "soulText").AddComponent<Text> ();
		foreach (string bar in new [] { "hpBar", "mpBar" }) Child (home, bar).AddComponent<Image> ().gameObject.AddComponent<SubSlider> ();
		home.AddComponent<HomeController> ().sportPercent = Child (home, "sportPercent").AddComponent<Image> ();
	}

	// A touch and release; the ray hits `hit` (room objects on their own layer, 13).
	static void Tap (GameObject hit = null) {
		Host.Raycast = (ray, mask) => hit && (mask == 1 << 13) == (hit.tag == "roomObject") ? new RaycastHit { collider = hit.GetComponent<Collider> () } : (RaycastHit?)null;
		Host.SetMouse (new Vector3 (600f, 300f, 0f), true);
		Host.Frame ();
		Host.SetMouse (new Vector3 (600f, 300f, 0f), false);
		Host.Frame ();
	}

	[Fact]
	public void HomeRoomTapsWalkToTheBoxAndOpenItThenTheBedSleepsADayAway () {
		DataSet dataSet = BuildHome ();
		Host.SceneLoaded = scene => HomeScene ();
		Assert.True (dataSet.nowHome);
		GameObject playerObj = GameObject.Find ("playerObj");
		Tap (GameObject.Find ("box"));
		Assert.Equal ("Item box", GameObject.Find ("roomObjSign(Clone)/roomObjSign/Text").GetComponent<Text> ().text);
		Assert.Null (GameObject.Find ("itemBoxPanel"));
		Host.Run (4f);
		Assert.Null (GameObject.Find ("roomObjSign(Clone)"));
		Assert.Equal (GameObject.Find ("boxPoint").transform.position, playerObj.transform.position);
		Assert.NotNull (GameObject.Find ("Canvas/NormalUI/itemBoxPanel"));

		Click (Sub ("itemBoxPanel"), "button_close");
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
		Tap (GameObject.Find ("box"));
		Host.Run (4f);
		Assert.NotNull (GameObject.Find ("Canvas/NormalUI/itemBoxPanel"));
	}

	[Fact]
	public void DollAtHomeIsMadeWithSoulsThenLevelled () {
		DataSet dataSet = BuildHome ();
		dataSet.switchList[16] = true;
		dataSet.soul = 70;
		Tap (GameObject.Find ("boar"));
		Host.Run (4f);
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
		Click (panel, "infoTextPanel/button_make");
		Host.Run (7f);
		Assert.Equal (new [] { "boar+2" }, dataSet.dollList);
		Assert.Equal (30, dataSet.soul);
		Assert.Equal ("Souls needed: 40", TextOf (panel, "infoTextPanel/infoText"));
	}

	[Fact]
	public void ItemBoxListsFiltersExplainsUsesItemsAndMarksQuickItems () {
		DataSet dataSet = BuildUI ();
		dataSet.nowHome = true;
		dataSet.myItemList.AddRange (new [] { "potion_hp+2", "wand_2", "cloth+3" });
		dataSet.hp[0] = 20;
		dataSet.maxHp[0] = 100;
		dataSet.ui.MakePanel ("itemBoxPanel");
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
		Assert.Equal ("< HP Potion >\nYou have 2.\n\nRecovers 50 HP.", TextOf (info, "Scroll View/Viewport/Content/infoText"));
		Assert.Equal (0f, info.Find ("skillPanel").GetComponent<CanvasGroup> ().alpha);
		Click (info, "button_use");
		Assert.Equal (70, dataSet.hp[0]);
		Assert.Equal ("potion_hp+1", dataSet.myItemList[0]);
		Assert.StartsWith ("< HP Potion >\nYou have 1.", TextOf (info, "Scroll View/Viewport/Content/infoText"));
		Click (info, "button_fast");
		Assert.Equal (new [] { "potion_hp" }, dataSet.fastItemList);
		Assert.Equal (3, Children (box.Find ("itemListPanel2/Viewport/Content")).Count);
	}

	[Fact]
	public void MerchantBuysAndSellsForGold () {
		DataSet dataSet = BuildUI ();
		dataSet.gold = 100;
		dataSet.myItemList.Add ("cloth+3");
		GameObject merchant = new GameObject ("merchant");
		merchant.AddComponent<MerchantInfo> ().itemList.AddRange (new [] { "potion_hp", "tent" });
		dataSet.eo.nowEventPoint = merchant;
		dataSet.ui.MakePanel ("merchantPanel");
		Host.Frame ();
		Transform list = Sub ("merchantPanel").Find ("Scroll View/Viewport/Content");
		Assert.Equal ("< HP Potion >", TextOf (list, "button_0/titleText"));
		Assert.Equal ("30", TextOf (list, "button_0/costText"));
		Assert.Equal ("< Tent >", TextOf (list, "button_1/titleText"));

		Click (list, "button_0/button_buy");
		Transform pop = Sub ("itemInfoPanel_merchant");
		Click (pop, "button_countUp2");
		Assert.Equal ("Buy: 10", TextOf (pop, "countText"));
		Click (pop, "button_set");
		Assert.Equal ("Not enough gold.", TextOf (Sub ("infoTextBox"), "Text"));
		Click (pop, "button_countDown2");
		Click (pop, "button_countUp");
		Assert.Equal ("60", TextOf (pop, "costText"));
		Click (pop, "button_set");
		Assert.Equal ("Buy for 60 gold?", TextOf (Sub ("questionPanel"), "infoText"));
		Click (Sub ("questionPanel"), "button_ok");
		Assert.Equal (40, dataSet.gold);
		Assert.Equal (2, dataSet.CountItem ("potion_hp"));
		Assert.Equal ("40", TextOf (Sub ("merchantPanel"), "goldText"));
		Assert.Equal ("Owned: 2", TextOf (list, "button_0/countText"));

		Click (Sub ("merchantPanel"), "button_sellList");
		Assert.Equal ("3", TextOf (list, "button_0/costText"));
		Click (list, "button_0/button_buy");
		Click (Sub ("itemInfoPanel_merchant"), "button_set");
		Click (Sub ("questionPanel"), "button_ok");
		Assert.Equal (43, dataSet.gold);
		Assert.Equal (2, dataSet.CountItem ("cloth"));
	}

	[Fact]
	public void PotMakesMagicAndItemsFromTheIngredients () {
		DataSet dataSet = BuildUI ();
		dataSet.nowHome = true;
		dataSet.switchList[26] = true;
		dataSet.makingList.AddRange (new [] { "potion_hp", "m#innc3fire" });
		dataSet.myItemList.AddRange (new [] { "cloth+2", "yellowDust+4" });
		GameObject pot = new GameObject ("potEffectBox");
		Child (pot, "smog").AddComponent<ParticleSystem> ();
		Child (pot, "particle").AddComponent<ParticleSystem> ();
		new GameObject ("potCameraPoint");
		new GameObject ("startPoint");
		dataSet.ui.MakePanel ("potPanel");
		Host.Frame ();
		Transform panel = Sub ("potPanel");
		Assert.StartsWith ("< HP Potion >", TextOf (panel, "Scroll View/Viewport/Content/infoText"));
		Assert.Equal ("2/1", TextOf (panel, "IGpanel/itemCount_0"));
		Click (panel, "IGpanel/needItemImage_0");	// the ingredient's picture
		Assert.Equal ("Cloth", TextOf (Sub ("itemInfoPanel_small"), "nameText"));
		Click (Sub ("itemInfoPanel_small"), "button_close");
		Assert.Null (GameObject.Find ("itemInfoPanel_small"));

		Click (panel, "button_magic");
		Transform circle = Children (panel.Find ("itemListPanel/Viewport/Content"))[0].transform;
		Assert.Equal ("m#innc3fire", circle.GetComponent<ButtonBasic> ().stringMessage);
		circle.GetComponent<ButtonBasic> ().DoAction ();
		Assert.Equal ("4/2", TextOf (panel, "IGpanel/itemCount_0"));
		Click (panel, "button_make");
		Assert.Equal (new [] { "m#innc3fire+1" }, dataSet.magicList);
		Assert.Equal (2, dataSet.CountItem ("yellowDust"));
		Host.Run (2f);
		Assert.StartsWith ("<Fire Circle>", TextOf (Sub ("getItemPanel"), "Scroll View/Viewport/Content/infoText"));
		Assert.Null (GameObject.Find ("potPanel"));

		Click (Sub ("getItemPanel"), "button_close");
		Assert.Null (GameObject.Find ("getItemPanel"));
		dataSet.ui.MakePanel ("potPanel");
		panel = Sub ("potPanel");
		Click (panel, "button_countUp");
		Assert.Equal ("2/2", TextOf (panel, "IGpanel/itemCount_1"));
		Click (panel, "button_make");
		Assert.Equal (new [] { "potion_hp+2" }, dataSet.myItemList);
	}

	// A button touched, dragged to a point of the screen and let go there.
	static void Drag (System.Action touch, Vector3 to) {
		touch ();
		Host.SetMouse (to, true);
		Host.Frame ();
		Host.SetMouse (to, false);
		Host.Frame ();
	}

	static void DragToCenter (MagicBookListButton circle) {
		Drag (circle.GetTouched, new Vector3 (640f, 376f, 0f));
	}

	[Fact]
	public void MagicBookSetsCirclesIntoTheSlotsAndClearsThem () {
		DataSet dataSet = BuildUI ();
		dataSet.sp[0] = 10;
		dataSet.magicList.AddRange (new [] { "m#innc3fire+1", "m#midc3double+1" });
		dataSet.ui.MakePanel ("magicBookPanel");
		Host.Run (0.2f);
		Transform book = Sub ("magicBookPanel");
		Assert.Equal ("No magic set in this slot.", TextOf (book, "centerText_2"));
		List<GameObject> circles = Children (book.Find ("Circle/mask/center"));
		Assert.Equal ("m#innc3fire", Assert.Single (circles).GetComponent<MagicBookListButton> ().myID);
		Drag (circles[0].GetComponent<MagicBookListButton> ().GetTouched, new Vector3 (640f, 560f, 0f));	// let go away from the slot
		Assert.Equal (",,", dataSet.magicSlot[0]);
		Assert.Equal (book.Find ("Circle/mask/center"), circles[0].transform.parent);
		DragToCenter (circles[0].GetComponent<MagicBookListButton> ());
		Assert.Equal ("m#innc3fire,,", dataSet.magicSlot[0]);
		Assert.Equal ("Fire Circle", TextOf (book, "centerText_0"));
		Assert.Equal ("Fire/Power 30", TextOf (book, "centerText_2"));

		Click (book, "button_customSlot_sub");
		DragToCenter (Children (book.Find ("Circle/mask/center"))[0].GetComponent<MagicBookListButton> ());
		Assert.Equal ("m#innc3fire,m#midc3double,", dataSet.magicSlot[0]);
		Assert.Equal ("+Double Circle", TextOf (book, "centerText_1"));
		Assert.Equal ("Fire/Power 48", TextOf (book, "centerText_2"));
		Assert.Equal ("MP 57", TextOf (book, "centerText_3"));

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
		Assert.Equal ("magicBookPanel", dataSet.ui.nowPanel.name);
	}

	[Fact]
	public void TrainingWeekFillsTheDaysRunsFiveSportsAndRaisesTheStats () {
		DataSet dataSet = BuildHome ();
		for (int i = 0; i < 8; i++) new GameObject ("sportCamera_" + i).transform.position = new Vector3 (i, 3f, 0f);
		for (int i = 0; i < 4; i++) new GameObject ("runPoint_" + i).transform.position = new Vector3 (i % 2 * 4, 0f, i / 2 * 4);
		foreach (string name in new [] { "sportPoint_0,2", "sportPoint_1", "sportPoint_4", "sportPoint_5", "sportPoint_6,7" }) new GameObject (name);
		new GameObject ("rabbitDoll").AddComponent<Animation> ();
		dataSet.switchList[45] = dataSet.switchList[58] = dataSet.switchList[344] = true;
		dataSet.switchList[110] = dataSet.switchList[393] = true;	// the story has reached event_77
		dataSet.maxHp[0] = 100;
		dataSet.maxMp[0] = 50;
		dataSet.sp[0] = 10;
		dataSet.str[0] = 50;
		dataSet.agt[0] = 30;
		dataSet.def[0] = 20;
		dataSet.sportTimes = 1;
		new [] { 0, 4, 5, 3, 0 }.CopyTo (dataSet.sportSetting, 0);
		dataSet.ui.MakePanel ("sportPanel");
		Host.Run (0.3f);
		Transform panel = Sub ("sportPanel");
		SportPanel sport = panel.parent.GetComponent<SportPanel> ();
		Drag (panel.Find ("sportListPanel/button_0").GetComponent<SportButton> ().GetTouched, new Vector3 (1200f, 700f, 0f));	// far from the days
		Assert.Equal (new [] { -1, -1, -1, -1, -1 }, sport.slots);
		Drag (panel.Find ("sportListPanel/button_0").GetComponent<SportButton> ().GetTouched, panel.Find ("putPanel/slot_2").position + new Vector3 (20f, -20f, 0f));
		Assert.Equal (new [] { -1, -1, 0, -1, -1 }, sport.slots);
		Assert.Equal ("52(+2)", TextOf (panel, "statPanel_new/statText_3"));
		Click (panel, "sportListPanel/button_start");
		Assert.Equal ("Fill all five days first.", TextOf (Sub ("infoPanel"), "infoText"));
		Click (Sub ("infoPanel"), "button_close");

		Click (panel, "presetPanel/button_preset_0");
		Assert.Equal (new [] { 0, 4, 5, 3, 0 }, sport.slots);
		Click (panel, "sportListPanel/button_start");
		Assert.Equal (0, dataSet.sportTimes);
		Host.Run (30f);
		// push-ups, study (book and glasses), cooking (spoon, book, glasses), fencing, push-ups
		Assert.Equal (new long[] { 101, 55, 11, 54, 31, 22 }, new [] { dataSet.maxHp[0], dataSet.maxMp[0], dataSet.sp[0], dataSet.str[0], dataSet.agt[0], dataSet.def[0] });
		Assert.Equal (101, dataSet.hp[0]);
		Assert.Equal (5, dataSet.days);
		Assert.Equal (2, dataSet.defenceLevel);
		Assert.Null (GameObject.Find ("sportPanel"));
		Assert.StartsWith ("Defence step 2 learned!", TextOf (Sub ("newDefencePanel"), "infoText"));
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
		GameObject center = GameObject.Find ("centerPoint");
		center.tag = "roomObject";
		center.AddComponent<SphereCollider> ();
		Tap (center);
		Host.Run (4f);
		Transform menu = Sub ("homeCharacterMenu");
		Assert.Null (menu.Find ("button_warp"));
		Click (menu, "button_stat");
		Host.Run (1f);
		Transform stats = Sub ("statWindow").Find ("statPanel");
		Assert.Equal ("300", TextOf (stats, "statText_0"));
		Assert.Equal ("60(+20)", TextOf (stats, "statText_2"));
		Assert.StartsWith (dataSet.GetSTR () + "(+", TextOf (stats, "statText_3"));
		Assert.Equal ("Equipped: Oak Wand", TextOf (stats, "weaponText"));
		Assert.Equal ("Equipped: Wind Pendant", TextOf (stats, "pendantText"));
		Assert.Equal ("Sword step 2", TextOf (stats, "levelText_attack"));
		Assert.InRange (stats.Find ("stat_0").GetComponent<Slider> ().value, 290f / dataSet.limitHP, 300f / dataSet.limitHP);

		stats.Find ("button_attack").GetComponent<ButtonBasic> ().DoAction ();
		Assert.Equal ("Sword attack step 2", TextOf (Sub ("magicInfoPanel"), "infoText"));
		Click (Sub ("magicInfoPanel"), "button_close");
		Click (stats, "button_pendant");
		Transform item = Sub ("itemInfoPanel_forStatWindow");
		Assert.StartsWith ("< Wind Pendant >", TextOf (item, "Scroll View/Viewport/Content/infoText"));
		Click (item, "button_close");
		Assert.Equal ("statWindow", dataSet.ui.nowPanel.name);
	}

	[Fact]
	public void TutorialListMarksTheSeenOnesAndOpensThem () {
		DataSet dataSet = BuildUI ();
		dataSet.tutoWindowList.Add ("tutoWindow_item2");
		dataSet.ui.MakePanel ("tutoWindowListPanel");
		Host.Frame ();
		Transform list = Sub ("tutoWindowListPanel");
		Assert.Equal ("1/ 21", TextOf (list, "countText"));
		Assert.Equal ("tutoButton_blue", list.Find ("button_tutoWindow_item2").GetComponent<Image> ().sprite.name);
		Assert.Null (list.Find ("button_tutoWindow_magicGuide").GetComponent<Image> ().sprite);

		list.Find ("button_tutoWindow_magicGuide").GetComponent<ButtonBasic> ().DoAction ();
		Assert.Equal ("Not seen yet.", TextOf (Sub ("infoTextBox"), "Text"));
		list.Find ("button_tutoWindow_item2").GetComponent<ButtonBasic> ().DoAction ();
		Assert.Equal ("tutoWindow_item2", dataSet.ui.nowPanel.name);
		Assert.Single (dataSet.tutoWindowList);
	}
}

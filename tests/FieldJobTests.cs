/*
 * Tests the field maps by driving the game through Host's scripted frames, mouse state and
 * raycasts. BuildField starts the system, points Host.SceneLoaded at a handler that lays out the
 * scene and the player on every load, then changes to the named map. Each test builds map objects
 * as plain GameObjects and sends them trigger messages with the player's eventChecker collider.
 * Time moves only through Host.Run and Host.Frame, so the waits between steps decide which
 * coroutines have finished. ThroughGate and WorldMap are shared steps that later tests chain to
 * reach a second map and check what carried over.
 */
using System;
using System.Linq;
using cakeslice;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 8-11, 13, 14 and 46-51: the field scene, its menu and maps, and the map objects (the warp list, 12, opens at home).
public class FieldJobTests : GameTest {

	// A field map as its scene holds it: the running system; each loaded scene gets the Canvas, the camera,
	// "playerObj" with the parts Player looks up and SceneStarter on the Canvas; its first frame runs DataSet.SetScene.
	static DataSet BuildField (string map, Action<DataSet, SceneStarter> setup = null) {
		// The system is built and given one frame before any stats are set, so its first frame
		// sees the system's own values and not the test's.
		DataSet dataSet = GameHost.BuildSystem ();
		Host.Frame ();
		dataSet.maxHp[0] = dataSet.hp[0] = 100;
		dataSet.maxMp[0] = 50;
		dataSet.mp[0] = 25;
		Host.SceneLoaded = name => {
			GameHost.BuildScene ();
			SceneStarter starter = GameHost.BuildField ();
			setup?.Invoke (dataSet, starter);
		};
		dataSet.ChangeScene (map);
		// This gives the scene load and the new scene's first frame time to run before the caller
		// reads anything.
		Host.Run (0.06f);
		return dataSet;
	}

	[Fact]
	public void SceneStartShowsTheHudNightAndSkipsTheEnding () {
		// These objects exist before the map loads, and the setup hands them to the SceneStarter,
		// so its start finds them already in the world.
		Projector night = new GameObject ("nightProjector").AddComponent<Projector> ();
		night.enabled = false;
		Button skip = new GameObject ("endingButton").AddComponent<Button> ();
		skip.gameObject.AddComponent<Image> ();
		DataSet dataSet = BuildField ("BoarField", (d, s) => {
			d.switchList[40] = true;
			s.nightBool = 40; s.nightOffBool = 41; s.nightMode = night; s.swList = new [] { 300, 301 }; s.endingButton = skip;
		});
		Assert.Equal ("Boar Field", GameObject.Find ("Canvas/NormalUI/playUI/TopRight/mapName").GetComponent<Text> ().text);
		Assert.Equal ("Boar Field", GameObject.Find ("Canvas/TopUI/mapNamePanel/Text").GetComponent<Text> ().text);
		Assert.Equal (0.5f, GameObject.Find ("playUI/TopLeft/hpmpTextPanel/mpBar").GetComponent<Image> ().fillAmount);
		Assert.Same (dataSet.playerObj.GetComponent<Player> (), dataSet.ui.playUI.player);
		Assert.True (night.enabled && dataSet.nightMode);
		// The diary entry is one '|'-separated string; field 3 is expected to hold the scene name.
		Assert.Equal ("BoarField", PlayerPrefs.GetString ("diary_1000").Split ('|')[3]);

		dataSet.eo.MakeAndStartEvent ("event_901");
		SceneStarter starter = GameObject.Find ("Canvas").GetComponent<SceneStarter> ();
		// Five skips, each followed by 0.4 s, let the ending run through all its steps before the
		// switches and the skip button are checked.
		for (int i = 0; i < 5; i++) {
			starter.SkipEnding ();
			Host.Run (0.4f);
		}
		Assert.True (dataSet.switchList[300] && dataSet.switchList[301]);
		Assert.True (dataSet.switchList[302]);
		Assert.False (skip.interactable);
	}

	[Fact]
	public void WalkGoesToTheTouchedFloorOrAlongTheStick () {
		DataSet dataSet = BuildField ("BoarField");
		// WalkTo creates a walkFloor collider and answers every raycast with the given point. An
		// exact position match means the walk ran to its end within the 2 s WalkTo allows.
		WalkTo (new Vector3 (4f, 0f, 3f));
		Assert.Equal (new Vector3 (4f, 0f, 3f), dataSet.playerObj.transform.position);

		Click ("playUI/TopLeft/button_fieldMenu");	// the stick, where a fresh install has it
		Click ("playUI/TopLeft/FieldMenu/button_option");
		// This toggles the moving option to the on-screen stick. The panel is then closed and the
		// field menu pressed again before the hold.
		Click ("optionPanel/optionPanel_sub/option_moving");
		Click ("optionPanel/optionPanel_sub/button_close");
		Click ("playUI/TopLeft/button_fieldMenu");
		Host.Run (0.5f);
		// The press is held across the next half second. The assertion only checks direction (z
		// forward, x negative), not distance.
		Host.SetMouse (new Vector3 (120f, 300f, 0f), true);
		Host.Run (0.5f);
		Vector3 moved = dataSet.playerObj.transform.position - new Vector3 (4f, 0f, 3f);
		Assert.True (moved.z > 0.5f && moved.x < 0f, moved.ToString ());
	}

	[Fact]
	public void FieldMenuOpensWithGoldAndHistoryThenTentRestoresAndHomeMagicWarps () {
		DataSet dataSet = BuildField ("BoarField");
		dataSet.gold = 320;
		dataSet.homeOutHistoryTime = 75;
		GameObject ui = GameObject.Find ("Canvas/NormalUI/playUI");
		// DoAction is called directly, so there is no pre-wait as with Click; the 0.5 s run after
		// it lets the menu finish opening.
		ui.transform.Find ("TopLeft/button_fieldMenu").GetComponent<ButtonBasic> ().DoAction ();
		Host.Run (0.5f);
		Assert.True (dataSet.ui.playUI.fm.opened);
		Assert.Equal ("320", ui.transform.Find ("TopLeft/menuTitle/goldPanel/goldText").GetComponent<Text> ().text);
		Assert.Equal ("50%", dataSet.ui.playUI.hisRateText.text);
		// The top-right HUD group is hidden while the field menu is open; the solar pillar test
		// checks that it comes back.
		Assert.Equal (0f, dataSet.ui.playUI.topRight.alpha);
		dataSet.sportTimes = 2;
		Click ("playUI/TopLeft/button_sportTime");
		// The expected text is info text 255 with "#num" replaced by the sportTimes value of 2.
		Assert.Equal (dataSet.GetInfoText (255).Replace ("#num", "2"), GameObject.Find ("Canvas/NormalUI/newContentTextPanel3/Panel/Text").GetComponent<Text> ().text);

		dataSet.hp[0] = 20;
		ui.transform.Find ("TopLeft/FieldMenu/button_tent").GetComponent<ButtonBasic> ().DoAction ();
		// Before the tent, HP was 20/100 and MP 25/50. The test expects max HP 103 and max MP 51,
		// with both current values filled to them.
		Assert.Equal (new long[] { 103, 103, 51, 51 }, new [] { dataSet.maxHp[0], dataSet.hp[0], dataSet.maxMp[0], dataSet.mp[0] });
		Host.Frame ();
		Assert.NotNull (GameObject.Find ("playerObj/talkPoint"));

		// The map is reloaded, so the SceneLoaded handler rebuilds the field before the home
		// button is tried. The 6 s run covers the warp and the load of WitchHouse.
		dataSet.ChangeScene ("BoarField");
		Host.Run (0.06f);
		Click ("playUI/TopLeft/FieldMenu/button_home");
		Host.Run (6f);
		Assert.Equal ("WitchHouse", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void MapGateChangesTheMapOrWarpsInsideIt () {
		DataSet dataSet = BuildField ("BoarField");
		GameObject inner = new GameObject ("innerPoint");
		inner.transform.position = new Vector3 (7f, 0f, 7f);
		MapGate warp = new GameObject ("warpGate").AddComponent<MapGate> ();
		warp.instWarp = true;
		warp.warpPoint = "innerPoint";
		MapGate magic = new GameObject ("magicGate").AddComponent<MapGate> ();
		// The magic gate only warps within this map and needs time: each pass runs 1.2 s before
		// the position check.
		magic.warpMagic = magic.onlyOnThisMap = true;
		magic.warpPoint = "innerPoint";
		MapGate gate = new GameObject ("gate").AddComponent<MapGate> ();
		gate.MapName = "CenterValley";
		gate.warpPoint = "valleyEntrance";
		Host.Frame ();
		// Only the gate with a MapName makes an entering sign named after that map. The null check
		// on "enterSign_" shows the two gates with no MapName make none.
		Assert.NotNull (GameObject.Find ("enterSign_CenterValley"));
		Assert.Null (GameObject.Find ("enterSign_"));

		warp.SendMessage ("OnTriggerEnter", Checker (dataSet));
		Assert.Equal (inner.transform.position, dataSet.playerObj.transform.position);
		for (int i = 0; i < 2; i++) {	// the magic gate warps inside the map each time she walks into it
			WalkTo (new Vector3 (2f, 0f, 2f));
			magic.SendMessage ("OnTriggerEnter", Checker (dataSet));
			Host.Run (1.2f);
			Assert.Equal (inner.transform.position, dataSet.playerObj.transform.position);
		}
		dataSet.mp[0] = 10;
		gate.SendMessage ("OnTriggerEnter", Checker (dataSet));
		// Entering the gate starts an event at once; the scene change follows within the next 0.6
		// s.
		Assert.True (dataSet.eo.eventOperating);
		Host.Run (0.6f);
		Assert.Equal ("CenterValley", SceneManager.GetActiveScene ().name);
		Assert.Equal (12, dataSet.mp[0]);
		// The map-name text is read one frame after the scene becomes active.
		Host.Frame ();
		Assert.Equal ("Center Valley", dataSet.ui.mapNameText.text);
	}

	// the player walks into a gate of the map that leads to mapName, and the new map starts
	static void ThroughGate (DataSet dataSet, string mapName) {
		// A new gate is made on each call. The 0.5 s run before the trigger lets its Start run and
		// lets any earlier click wait pass; the 1 s after covers the change of map.
		MapGate gate = new GameObject ("gate").AddComponent<MapGate> ();
		gate.MapName = mapName;
		Host.Run (0.5f);
		gate.SendMessage ("OnTriggerEnter", Checker (dataSet));
		Host.Run (1f);
	}

	// the world map of the current map: its flag and name on the map's point; visited areas listed, the others red
	static Transform WorldMap (string mapName, string shown) {
		// The helper asserts that CenterValley is red, so it only fits maps reached without
		// visiting CenterValley.
		Click ("playUI/TopRight/fieldMenu_worldMap");
		Host.Frame ();
		GameObject map = GameObject.Find ("Canvas/NormalUI/mapPanel");
		Transform image = map.transform.Find ("mapPanel_sub/contents/imageRect/mainImage");
		Assert.Equal ("mapIcon", image.Find (mapName + "/button_" + mapName).GetComponent<Image> ().sprite.name);
		Assert.Equal ("mapIcon_red", image.Find ("CenterValley/button_CenterValley").GetComponent<Image> ().sprite.name);
		Assert.Equal (shown, image.Find ("namePanel/space/space/nameText").GetComponent<Text> ().text);
		// The flag has to sit on the current map's point and, by the next line, not on
		// CenterValley's, so a flag left at a default point would fail.
		Assert.Equal (image.Find (mapName).position, image.Find ("flag").position);
		Assert.NotEqual (image.Find ("CenterValley").position, image.Find ("flag").position);
		return map.transform;
	}

	[Fact]
	public void WorldMapMarksUnvisitedAreasFlagsTheMapAndScales () {
		DataSet dataSet = BuildField ("BoarField");
		Transform map = WorldMap ("BoarField", "Boar Field");
		Transform list = map.Find ("mapPanel_sub/areaList");
		// The area list's entries are read from Host.Objects by direct parent, so the expected
		// array also pins their order.
		Assert.Equal (new [] { "Boar Field" }, Host.Objects.Where (g => g.transform.parent == list).Select (g => g.transform.Find ("Text").GetComponent<Text> ().text));
		// Setting the slider to 1 is expected to shrink the flag to half scale and resize the
		// contents to 2158 by 1214.
		map.Find ("mapPanel_sub/Slider").GetComponent<Slider> ().value = 1f;
		Assert.Equal (new Vector3 (0.5f, 0.5f, 0.5f), map.Find ("mapPanel_sub/contents/imageRect/mainImage/flag").localScale);
		Assert.Equal (new Vector2 (2158f, 1214f), map.Find ("mapPanel_sub/contents").GetComponent<RectTransform> ().sizeDelta);
		Click ("mapPanel/mapPanel_sub/button_close");

		// After the move to DampWood, the list is expected to keep Boar Field first and add Damp
		// Wood after it.
		ThroughGate (dataSet, "DampWood");
		map = WorldMap ("DampWood", "Damp Wood");
		list = map.Find ("mapPanel_sub/areaList");
		Assert.Equal (new [] { "Boar Field", "Damp Wood" }, Host.Objects.Where (g => g.transform.parent == list).Select (g => g.transform.Find ("Text").GetComponent<Text> ().text));
	}

	[Fact]
	public void JoystickIsDraggedWhileTheFieldMenuIsOpenAndTheNextMapsHudStartsThere () {
		// movingMode 1 is stored before the build, so the field starts in stick mode.
		PlayerPrefs.SetInt ("movingMode", 1);
		DataSet dataSet = BuildField ("BoarField");
		PlayController hud = dataSet.ui.playUI;
		JoystickOption stick = hud.joystickCenter.GetComponent<JoystickOption> ();
		stick.GetTouched ();
		Assert.Equal (new Color (0, 0, 0, 0), stick.line.color);
		Click ("playUI/TopLeft/button_fieldMenu");
		Host.Run (0.5f);
		stick.GetTouched ();
		Assert.Equal (new Color (1f, 0.3f, 0.3f, 1f), stick.line.color);
		// With the button held, one frame moves the stick. A press at (360, 180) is expected to
		// place it at (300, 150).
		Host.SetMouse (new Vector3 (360, 180, 0), true);
		Host.Frame ();
		Assert.Equal (new Vector2 (300, 150), hud.joystickCenter.anchoredPosition);
		Host.SetMouse (new Vector3 (360, 180, 0), false);
		Host.Frame ();
		// On release the position is saved as "x,y" in PlayerPrefs, and the line goes clear again.
		Assert.Equal ("300,150", PlayerPrefs.GetString ("joystickPos"));
		Assert.Equal (0f, stick.line.color.a);

		// The menu is closed before the gate. The next map's HUD is expected to start with the
		// saved stick position and a fully visible stick panel.
		Click ("playUI/TopLeft/button_fieldMenu");
		ThroughGate (dataSet, "DampWood");
		Assert.Equal ("DampWood", SceneManager.GetActiveScene ().name);
		Assert.Equal (new Vector2 (300, 150), dataSet.ui.playUI.joystickCenter.anchoredPosition);
		Assert.Equal (1f, dataSet.ui.playUI.joystickPanel.alpha);
	}

	[Fact]
	public void MiniMapIsBuiltFromTheNavMeshAndToggled () {
		DataSet dataSet = BuildField ("BoarField");
		OutlineEffect outlines = GameObject.Find ("mainCamera/camera").AddComponent<OutlineEffect> ();
		// The NavMesh triangulation is swapped for one triangle and restored in the finally block.
		// A failed assertion then leaves the global triangulation as it was for the rest of the
		// test and later tests.
		NavMeshTriangulation before = NavMesh.triangulation;
		NavMesh.triangulation = new NavMeshTriangulation { vertices = new [] { Vector3.zero, new Vector3 (0f, 0f, 10f), new Vector3 (10f, 0f, 0f) }, indices = new [] { 0, 1, 2 } };
		try {
			GameObject mini = new GameObject ("miniMap");
			mini.AddComponent<MeshFilter> ();
			mini.AddComponent<MeshRenderer> ();
			mini.AddComponent<MiniMapGenerator> ();
			Host.Frame ();
			Mesh mesh = mini.GetComponent<MeshFilter> ().mesh;
			Assert.Equal (new [] { 0, 1, 2 }, mesh.triangles);
			// Vertex 1 sits at (0, 0, 10) and its UV is (0, 10), so the UV is expected to take the
			// vertex's x and z.
			Assert.Equal (new Vector2 (0f, 10f), mesh.uv[1]);
			Assert.Equal ("walkFloor", mini.tag);
			Assert.Contains (mini.GetComponent<Outline> (), outlines.outlines);
		} finally {
			NavMesh.triangulation = before;
		}
		Camera miniCamera = dataSet.playerObj.GetComponent<Player> ().miniMapCamera.GetComponent<Camera> ();
		// The mini-map camera stays off until the HUD button turns it on. It is then expected 50
		// units straight above the player.
		Assert.False (miniCamera.enabled);
		GameObject.Find ("playUI/TopRight/fieldMenu_miniMap").GetComponent<ButtonBasic> ().DoAction ();
		Host.Frame ();
		Assert.True (miniCamera.enabled && dataSet.miniMapOn);
		Assert.Equal (dataSet.playerObj.transform.position + new Vector3 (0f, 50f, 0f), miniCamera.transform.position);
	}

	[Fact]
	public void ClimbPointTakesThePlayerUpTheLadder () {
		DataSet dataSet = BuildField ("BoarField");
		ClimbPoint ladder = new GameObject ("ladder").AddComponent<ClimbPoint> ();
		ladder.downPoint = new GameObject ("down");
		ladder.upPoint = new GameObject ("up");
		ladder.upPoint.transform.position = new Vector3 (0f, 5f, 1f);
		// The homeUI argument is a bare GameObject made only for this call.
		ladder.ClimbStart (new GameObject ("homeUI"));
		Animator anim = dataSet.playerObj.GetComponent<Animator> ();
		Assert.Equal ("climbUpShort", anim.state);
		Transform hips = dataSet.playerObj.transform.Find ("Bip003");
		// The hips bone is moved to the up point as the climb animation would leave it. After 2.5
		// s the player's root is expected there, back in idle.
		hips.position = ladder.upPoint.transform.position;
		Host.Run (2.5f);
		Assert.Equal (ladder.upPoint.transform.position, dataSet.playerObj.transform.position);
		Assert.Equal ("idle", anim.state);
	}

	[Fact]
	public void WaterSplashesOnlyWhileThePlayerWalksInIt () {
		DataSet dataSet = BuildField ("BoarField");
		WaterPlan water = new GameObject ("water").AddComponent<WaterPlan> ();
		water.transform.position = new Vector3 (0f, -0.5f, 0f);
		water.effectObj = Resources.Load ("Effect/waterSplash") as GameObject;
		Collider checker = Checker (dataSet);
		Func<int> splashes = () => Host.Objects.Count (g => g.name == "waterSplash(Clone)");
		Host.Run (0.3f);
		// Twenty stay messages while the player stands still must make no splash, so splashes
		// depend on her moving and not on the contact alone.
		for (int i = 0; i < 20; i++) { water.SendMessage ("OnTriggerStay", checker); Host.Frame (); }
		Assert.Equal (0, splashes ());
		// The far target keeps her running through all 30 frames that follow. A range of 3 to 5 is
		// accepted, not an exact count.
		dataSet.playerObj.GetComponent<Player> ().MoveToPoint (new Vector3 (0f, 0f, 30f), "run", "idle");
		Host.Frame ();
		for (int i = 0; i < 30; i++) { water.SendMessage ("OnTriggerStay", checker); Host.Frame (); }
		Assert.InRange (splashes (), 3, 5);
		Assert.Equal (-0.5f, Host.Objects.First (g => g.name == "waterSplash(Clone)").transform.position.y);
	}

	[Fact]
	public void SpringFillsThenTellsTheDreamController () {
		DataSet dataSet = BuildField ("Dream_Levgato");
		GameObject dream = new GameObject ("dreamController");
		dream.AddComponent<Dream_Levgato> ();
		// The dream controller carries an EventLoader for event_902. Switch 303 at the end is the
		// same switch the other event_902 tests check.
		dream.AddComponent<EventLoader> ().eventName = "EventFiles/event_902";
		GameObject spring = new GameObject ("spring");
		spring.AddComponent<Animator> ();
		Child (spring, "waterPlan");
		SmallSpring filling = spring.AddComponent<SmallSpring> ();
		filling.sample = Resources.Load ("Map/grass") as GameObject;
		filling.waterEffectObj = Resources.Load ("Effect/springWater") as GameObject;
		// With two points and a grass sample, two grass clones are expected once the filling ends.
		filling.points.Add (Child (spring, "p1").transform);
		filling.points.Add (Child (spring, "p2").transform);
		Host.Frame ();
		spring.SendMessage ("OnTriggerEnter", Checker (dataSet));
		// Control is taken away at once on entry and given back only after about 16 s of steps:
		// text at 1 s, the fill animation by 10 s, and the end by 16 s.
		Assert.True (dataSet.ui.playUI.noControl);
		Host.Run (1f);
		Assert.Equal ("The spring glows softly.", GameObject.Find ("infoTextBox2/infoTextBox2_sub/Text").GetComponent<Text> ().text);
		Host.Run (9f);
		Assert.Equal ("fill", spring.GetComponent<Animator> ().state);
		Assert.NotNull (spring.transform.Find ("waterPlan/springWater(Clone)"));
		Host.Run (6f);
		Assert.Equal (2, Host.Objects.Count (g => g.name == "grass(Clone)"));
		Assert.False (dataSet.ui.playUI.noControl);
		Assert.True (dataSet.switchList[303]);
	}

	[Fact]
	public void SolarPillarDrainsHpThenMpAndGivesItsMagic () {
		DataSet dataSet = BuildField ("BoarField");
		// HP 900 and MP 200 are large so that the drain takes hundreds of frames: after 230 stays
		// HP is 0 and MP is still 180, and 30 more stays bring MP to 104.
		dataSet.maxHp[0] = dataSet.hp[0] = 900;
		dataSet.maxMp[0] = dataSet.mp[0] = 200;
		new GameObject ("EndTest").AddComponent<EventLoader> ().eventName = "EventFiles/event_902";
		SolarPill pill = new GameObject ("solarPill").AddComponent<SolarPill> ();
		pill.anim = pill.gameObject.AddComponent<Animator> ();
		pill.transform.position = new Vector3 (1f, 0f, 0f);
		Collider checker = Checker (dataSet);
		Host.Frame ();
		pill.SendMessage ("OnTriggerEnter", checker);
		// Entering the pillar disables the field menu button straight away, before the 4 s that
		// bring its circle on.
		Assert.False (dataSet.ui.playUI.fieldMenuButton.GetComponent<Button> ().interactable);
		Host.Run (4f);
		Assert.Equal ("circleOn", pill.anim.state);
		for (int i = 0; i < 230; i++) { pill.SendMessage ("OnTriggerStay", checker); Host.Frame (); }
		Assert.Equal (0, dataSet.hp[0]);
		Assert.Equal (180, dataSet.mp[0]);
		for (int i = 0; i < 30; i++) { pill.SendMessage ("OnTriggerStay", checker); Host.Frame (); }
		Assert.Equal (104, dataSet.mp[0]);
		Host.Run (5.5f);
		// After 5.5 s the pillar is expected to set switch 213, leave 211 off and add the magic
		// "m#innc7normal+1".
		Assert.True (dataSet.switchList[213]);
		Assert.False (dataSet.switchList[211]);
		Assert.Contains ("m#innc7normal+1", dataSet.magicList);
		Assert.True (dataSet.switchList[303]);
		Assert.Equal (1f, dataSet.ui.playUI.topRight.alpha);	// event_902 ended after its start hid the HUD
		Assert.True (dataSet.ui.playUI.topRight.interactable);
	}

	[Fact]
	public void PhiliaAppearsOnlyWhenHerSwitchIsOn () {
		// No field is built here, only the system. Four points lie at x 0, 10, 20 and 30.
		DataSet dataSet = GameHost.BuildSystem ();
		Host.Frame ();
		for (int i = 0; i < 4; i++) {
			new GameObject ("philiaPoint_" + i).transform.position = new Vector3 (i * 10f, 0f, 5f);
		}
		new GameObject ("philiaMaker").AddComponent<PhiliaMaker> ();
		Host.Frame ();
		// With switch 427 off, the maker is expected to destroy itself after one frame without
		// making philia.
		Assert.Null (GameObject.Find ("philiaMaker"));
		Assert.Null (GameObject.Find ("philia"));

		dataSet.switchList[427] = true;
		new GameObject ("philiaMaker").AddComponent<PhiliaMaker> ();
		Host.Frame ();
		GameObject philia = GameObject.Find ("philia");
		// With the switch on, philia is expected at one of the four points, and the maker again
		// removes itself.
		Assert.Contains (philia.transform.position, new [] { 0, 1, 2, 3 }.Select (i => GameObject.Find ("philiaPoint_" + i).transform.position));
		Assert.Null (GameObject.Find ("philiaMaker"));
	}

	[Fact]
	public void RidingDollFromTheListCarriesThePlayerUntilSheGetsOff () {
		// The setup lambda runs on each scene load. Only one load happens here, so dollList holds
		// one "boar+1".
		DataSet dataSet = BuildField ("BoarField", (d, s) => d.dollList.Add ("boar+1"));
		Player player = dataSet.playerObj.GetComponent<Player> ();
		Click ("playUI/TopLeft/button_fieldMenu");
		Click ("playUI/TopLeft/FieldMenu/button_doll");
		Host.Run (0.3f);
		GameObject.Find ("button_doll_0").GetComponent<ButtonBasic> ().DoAction ();
		Host.Run (0.3f);
		// MP is read just before use, so the check measures only the doll's cost.
		long mp = dataSet.mp[0];
		GameObject.Find ("dollInfoPanel/dollInfoPanel_sub/button_use").GetComponent<ButtonBasic> ().DoAction ();
		Assert.Equal (mp - (long)(50 * (20f * 0.01f)), dataSet.mp[0]);	// the boar's 20% of the max MP, as the game rounds it
		Host.Frame ();
		Transform boar = dataSet.playerObj.transform.Find ("boar");
		Assert.True (dataSet.ridingMode && boar.GetComponent<DollBasic> ());
		// While riding, the hips are expected at the doll's riding point, and every panel is
		// closed.
		Assert.Equal (boar.GetComponent<DollBasic> ().ridingPoint.position, dataSet.playerObj.transform.Find ("Bip003").position);
		Assert.Empty (dataSet.ui.panelList);

		// The 0.3 s run lets the last press's wait pass before the menu is opened again.
		Host.Run (0.3f);
		Click ("playUI/TopLeft/button_fieldMenu");
		Click ("playUI/TopLeft/FieldMenu/button_doll");
		Host.Run (0.3f);
		GameObject.Find ("button_doll_0").GetComponent<ButtonBasic> ().DoAction ();
		Host.Run (0.3f);
		Transform use = GameObject.Find ("dollInfoPanel/dollInfoPanel_sub/button_use").transform;
		// For the doll being ridden, the use button's label reads "Get off", and the same button
		// dismounts.
		Assert.Equal ("Get off", use.Find ("Text").GetComponent<Text> ().text);
		use.GetComponent<ButtonBasic> ().DoAction ();
		Host.Run (0.5f);
		Assert.Null (dataSet.playerObj.transform.Find ("boar"));
		Assert.False (dataSet.ridingMode);
		// Dismounting is expected to remove the boar child, clear ridingMode and reset
		// ridingDollName to an empty string.
		Assert.Equal ("", dataSet.ridingDollName);
	}

	[Fact]
	public void HomeDollsAndAnimationHelpersPlayWhatTheyAreSet () {
		DataSet dataSet = GameHost.BuildSystem ();
		Host.Frame ();
		dataSet.dollList.Add ("denver+2");
		// Switch 60 matches startingSwitchNum, so the AnimationSetting is expected to start in
		// "sit".
		dataSet.switchList[60] = true;
		GameObject denver = new GameObject ("denver");
		denver.AddComponent<Animator> ();
		denver.AddComponent<homeDollAnimation> ();
		GameObject boar = new GameObject ("boar");
		boar.AddComponent<Animation> ();
		boar.AddComponent<homeDollAnimation> ();
		AnimationSetting setting = new GameObject ("doll").AddComponent<AnimationSetting> ();
		setting.animt = setting.gameObject.AddComponent<Animator> ();
		setting.startAnimationName = "sit";
		setting.startingSwitchNum = 60;
		setting.preset_1 = "wave";
		GameObject circle = new GameObject ("warpCircle");
		circle.AddComponent<WarpCircleAnimation> ().circleAnim = circle.AddComponent<Animator> ();
		AnimationSubEventer sub = new GameObject ("eventer").AddComponent<AnimationSubEventer> ();
		// The sub eventer is expected to call "Lighting" on the circle, which shows as the
		// "lighting" state.
		sub.TARGET = circle;
		sub.function = "Lighting";
		TargetMassenger messenger = new GameObject ("messenger").AddComponent<TargetMassenger> ();
		// The messenger is expected to call "PresetAnimation_1" on the object named "doll", which
		// plays preset_1, "wave".
		messenger.targetName = "doll";
		messenger.fun = "PresetAnimation_1";
		CanvasGroup hud = new GameObject ("TopLeft").AddComponent<CanvasGroup> ();
		hud.alpha = 1f;
		AlphaControll fade = hud.gameObject.AddComponent<AlphaControll> ();
		fade.cg = hud;
		Host.Frame ();
		Assert.Equal ("idle", denver.GetComponent<Animator> ().state);
		Assert.Equal ("", boar.GetComponent<Animation> ().playing);
		Assert.Equal ("sit", setting.animt.state);

		sub.SendMessage ("DoEvent");
		messenger.SendMessage ("SendFunction");
		// SetLeft is expected to fade the group to alpha 0 and move it to x -100 within the one
		// second that follows.
		fade.SetLeft ();
		Host.Run (1f);
		Assert.Equal ("lighting", circle.GetComponent<Animator> ().state);
		Assert.Equal ("wave", setting.animt.state);
		Assert.Equal (0f, hud.alpha);
		Assert.Equal (-100f, hud.GetComponent<RectTransform> ().anchoredPosition.x);
	}
}

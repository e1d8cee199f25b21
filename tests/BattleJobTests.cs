/*
 * Fights the first turns of a boar battle through the game's own objects. Each test builds the
 * field and enemy event with BuildBattle, starts the fight with StartBattle, and waits until the
 * action menu exists. It then presses buttons by their stringMessage and checks DataSet, the
 * fighters' BattleInfo and the texts on screen. Press and ChoosePreset only work after PlayerTurn
 * or a similar wait has put "attackController" on screen. RunUntil fails the test when its
 * condition never comes true, so a menu or panel that never appears fails at once instead of
 * hanging.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BattleTests;

// Jobs 26-32: the battle's menus, attacks, magic, Unir, dolls, enemy book and the weapon, in the battle of event_3.
public class BattleJobTests : GameTest {

	// The player's first turn against the boar (the player is quicker).
	static BattleSystem PlayerTurn (System.Action<DataSet> setup = null, string ev = "event_3") {
		// The setup runs after the fixed stats, so a test can override them:
		// ActionMenuShowsThePatternAndItsButtonActs sets hp[0] to 50 after the 100 set here. With
		// agt 20 the player acts first, which AgilityOrdersTheTurns checks as turnNum 0.
		BattleSystem bs = StartBattle (BuildBattle (ev, "boar_0", d => {
			d.maxHp[0] = d.hp[0] = 100;
			d.maxMp[0] = d.mp[0] = 100;
			d.agt[0] = 20;
			setup?.Invoke (d);
		}));
		RunUntil (() => GameObject.Find ("attackController"));
		// Tests press a menu button as soon as this returns, so half a second of frames runs after
		// the menu object first exists.
		Host.Run (0.5f);
		return bs;
	}

	static void Press (string act) {
		// First throws when no button carries the act, so pressing an act missing from the
		// player's pattern fails right here.
		GameObject.Find ("attackController").GetComponent<AttackController> ().buttons
			.Select (b => b.GetComponent<ButtonBasic> ()).First (b => b.stringMessage == act).DoAction ();
	}

	// a level 3 fire circle in the first preset, and the magic tutorials seen
	static void MagicReady (DataSet d) {
		// SP 10 feeds GetSP in the magic damage checks. The first preset's entry is the one
		// ChoosePreset drags and the panel names "Fire Circle"; the other two entries are empty.
		d.sp[0] = 10;
		d.magicSlot[0] = "m#innc3fire,,";
		d.switchList[7] = d.switchList[8] = d.switchList[9] = d.switchList[10] = true;
	}

	// the magic button, then the first preset dragged onto the center of the magic panel
	static Transform ChoosePreset () {
		Press ("magic");
		RunUntil (() => GameObject.Find ("magicSelectionPanel"));
		Host.Run (0.3f);
		Transform panel = GameObject.Find ("magicSelectionPanel/magicSelectionPanel_sub").transform;
		// GetTouched starts the drag. The press and the release at (640, 376) come in separate
		// frames so the drop completes before the panel is returned.
		panel.Find ("button_magicSlot_0").GetComponent<MagicListButton> ().GetTouched ();	// the preset dragged onto the center
		Host.SetMouse (new Vector3 (640f, 376f, 0f), true);
		Host.Frame ();
		Host.SetMouse (new Vector3 (640f, 376f, 0f), false);
		Host.Frame ();
		return panel;
	}

	static bool Shown (string text) {
		// The t && part skips objects without a Text component. The match is exact, so a number
		// must be compared as its whole string.
		return Host.Objects.Select (g => g.GetComponent<Text> ()).Any (t => t && t.text == text);
	}

	[Fact]
	public void ActionMenuShowsThePatternAndItsButtonActs () {
		// HP 50 leaves room below the max of 100 for the heal of 3 checked at the end, so 50
		// becomes 53.
		BattleSystem bs = PlayerTurn (d => d.hp[0] = 50);
		AttackController menu = GameObject.Find ("attackController").GetComponent<AttackController> ();
		// The menu lists the pattern without its first entry:
		// "controll,attack,magicSword,soulStone" gives attack, magicSword, soulStone.
		Assert.Equal (bs.dataSet.actPattern[0].Split (',').Skip (1), menu.actList);
		Assert.Equal (menu.actList, menu.buttons.Select (b => b.GetComponent<ButtonBasic> ().stringMessage));
		long hp = bs.dataSet.hp[0];
		Press ("defence_old");
		RunUntil (() => !GameObject.Find ("attackController"));
		Assert.Equal (3L, bs.dataSet.defenceModePlusDef);
		Assert.True (Shown ("DEF +3 while defending"));
		// The bonus of 3 holds only while defending; it drops to 0 on the next turn, which also
		// heals 3.
		RunUntil (() => bs.dataSet.defenceModePlusDef == 0L);	// the next turn recovers
		Assert.True (Shown ("HP +3"));
		Assert.Equal (hp + 3L, bs.dataSet.hp[0]);
	}

	// She runs to the boar (the battle started from its event point), pays the skill's HP and hits it.
	[Fact]
	public void FirstBattleSignsTheMagicButtonAndLocksTheOthers () {
		// BuildBattle turns switch 6 on. Turning it off again here makes this count as the first
		// battle, and the last assertion shows the battle turns it back on.
		BattleSystem bs = PlayerTurn (d => d.switchList[6] = false);
		Transform menu = GameObject.Find ("attackController").transform;
		Assert.Equal (menu.Find ("attackControllButton_1"), GameObject.Find ("signObj").transform.parent);
		Assert.Equal ("magic", menu.Find ("attackControllButton_1").GetComponent<ButtonBasic> ().stringMessage);
		// Button 0 is locked and button 1, the signed magic button, stays usable.
		Assert.Equal (new [] { false, true }, new [] { 0, 1 }.Select (i => menu.Find ("attackControllButton_" + i).GetComponent<Button> ().interactable));
		Assert.True (bs.dataSet.switchList[6]);
	}

	// In the battle of event_138 she cannot run: at first she says so and the menu comes back; turns later the battle is lost and the event ends.
	[Fact]
	public void EscapeFromTheNoEscapeBattleIsRefusedThenLosesIt () {
		BattleSystem bs = PlayerTurn (null, "event_138");
		Press ("escape");
		Host.Run (0.5f);
		Assert.True (Shown (bs.dataSet.GetTalkText (2975)));
		RunUntil (() => GameObject.Find ("attackController"));
		Host.Run (0.5f);
		// Defending passes one turn between the two escape attempts, so the second attempt comes
		// on a later turn than the first.
		Press ("defence_old");	// a turn passes
		Host.Run (1f);
		RunUntil (() => GameObject.Find ("attackController"));
		Host.Run (0.5f);
		Press ("escape");
		Host.Run (0.5f);
		Assert.True (Shown (bs.dataSet.GetTalkText (2977)));
		Host.Run (3f);
		// Three seconds after the second refusal text, neither the battle nor the event is still
		// running.
		Assert.False (bs.battleStart || bs.dataSet.eo.eventOperating);
	}

	[Fact]
	public void SwordSkillCostsHpAndHitsTheEnemy () {
		BattleSystem bs = PlayerTurn (d => d.str[0] = 30);
		BattleInfo boar = bs.battleInfo[1];
		Press ("attack");
		// Pressing "attack" opens a sub-list, so the wait is for the controller's attackListPanel
		// and not just the controller.
		RunUntil (() => GameObject.Find ("attackController") && GameObject.Find ("attackController").GetComponent<AttackController> ().attackListPanel);
		Host.Run (0.5f);
		Press ("attack2");
		RunUntil (() => bs.dataSet.playerObj.GetComponent<Animator> ().state == "attack2");
		// Pressing "attack2" takes 5 HP at once: 100 becomes 95.
		Assert.Equal (95L, bs.dataSet.hp[0]);
		// The strike lands only in AttackEffect, so the test calls it itself once the animator
		// reaches the state.
		bs.AttackEffect ();	// the attack clip's event
		// Attack damage is STR less the boar's attack defence, taken off the boar's 60 HP.
		long damage = bs.dataSet.GetSTR () - boar.def_attack;
		Assert.Equal (60L - damage, boar.hp);
		Assert.True (Shown (damage.ToString ()));
		// The enemy bar's fill is the remaining HP over 60, compared to 3 decimal places.
		Assert.Equal ((60L - damage) / 60f, boar.myBar.transform.Find ("hpBar").GetComponent<Image> ().fillAmount, 3);
	}

	// The soul stone and magic sword 2 (at each hit) heal her: each heal shows on her bar and in DataSet, once.
	[Fact]
	public void HealsShowOnThePlayersBar () {
		BattleSystem bs = PlayerTurn (d => {
			d.hp[0] = 50;
			d.soul = 10f;
			d.magicSwordLevel = 2;
			d.actPattern[0] = "controll,attack,magicSword,soulStone";
		});
		// The soul stone turns soul 10 into 10 HP, so 50 becomes 60, and soul drops to 0.
		long hp = bs.dataSet.hp[0] + 10L;
		Press ("soulStone");
		RunUntil (() => bs.dataSet.soul == 0f);
		Assert.Equal (new [] { hp, hp }, new [] { bs.dataSet.hp[0], bs.battleInfo[0].hp });
		RunUntil (() => GameObject.Find ("attackController"));
		Host.Run (0.5f);
		Press ("magicSword");
		RunUntil (() => GameObject.Find ("attackController") && GameObject.Find ("attackController").GetComponent<AttackController> ().magicSwordListPanel);
		Host.Run (0.5f);
		Press ("magicSword_2");
		// The wait covers both the recovery effect set on the battle system and the menu coming
		// back for the next turn.
		RunUntil (() => bs.magicSwordEffect_recover > 0 && GameObject.Find ("attackController"));
		PressAttack ();
		RunUntil (() => bs.dataSet.playerObj.GetComponent<Animator> ().state == "attack");
		// Magic sword 2's heal at a hit is a tenth of STR, truncated by the cast to long, plus 9.
		hp = bs.dataSet.hp[0] + (long)(bs.dataSet.GetSTR () * 0.1f) + 9L;
		bs.AttackEffect ();	// the attack clip's event
		Assert.Equal (new [] { hp, hp }, new [] { bs.dataSet.hp[0], bs.battleInfo[0].hp });
		// The HUD bar's fill is HP over the max of 100.
		Assert.Equal (hp / 100f, bs.dataSet.ui.playUI.playUIParent.Find ("hpmpTextPanel/hpBar").GetComponent<Image> ().fillAmount, 3);
	}

	[Fact]
	public void MagicChosenInThePanelHitsTheEnemy () {
		BattleSystem bs = PlayerTurn (MagicReady);
		BattleInfo boar = bs.battleInfo[1];
		Transform panel = ChoosePreset ();
		Assert.Equal ("Fire Circle", panel.Find ("centerText_0").GetComponent<Text> ().text);
		panel.Find ("button_use").GetComponent<ButtonBasic> ().DoAction ();
		// Waiting for any drop below 60 is enough; the exact amount is checked next.
		RunUntil (() => boar.hp < 60L);
		// Magic damage is the circle level times SP, less the boar's magic defence.
		long damage = 3L * bs.dataSet.GetSP () - boar.def_magic;	// level 3 circle
		Assert.Equal (60L - damage, boar.hp);
		Assert.True (Shown (damage.ToString ()));
		// The level 3 circle costs 4 × 3 × 3 = 36 MP, leaving 64.
		Assert.Equal (100L - 4L * 3L * 3L, bs.dataSet.mp[0]);
	}

	// With a magic already in the center slot, the first magic tutorial takes one step: the sign on the first preset.
	[Fact]
	public void FirstMagicTutorialTakesOneStepWithTheCenterAlreadySet () {
		BattleSystem bs = PlayerTurn (d => {
			MagicReady (d);
			// Switch 10 stays on from MagicReady; only 7 to 9 are cleared to replay the first
			// magic tutorial.
			d.switchList[7] = d.switchList[8] = d.switchList[9] = false;
		});
		bs.dataSet.centerSlot[0] = "m#innc3fire";	// as a magic used on an earlier turn leaves it
		Press ("magic");
		RunUntil (() => GameObject.Find ("magicSelectionPanel"));
		Host.Run (0.5f);
		Assert.Equal (GameObject.Find ("magicSelectionPanel/magicSelectionPanel_sub/button_magicSlot_0").transform, GameObject.Find ("signObj").transform.parent);
		// Only switch 7 turns on; 8 and 9 stay off because one step was enough.
		Assert.Equal (new [] { true, false, false }, new [] { 7, 8, 9 }.Select (i => bs.dataSet.switchList[i]));
	}

	[Fact]
	public void OfTwoBoarsTheTappedOneTakesTheMagic () {
		// event_31 is built but not started with StartBattle, because a second boar has to be
		// placed before the event begins.
		EventLoader el = BuildBattle ("event_31", "boar_0", d => {
			d.maxHp[0] = d.hp[0] = d.maxMp[0] = d.mp[0] = 100;
			d.agt[0] = 20;
			MagicReady (d);
		});
		// The extra boar is loaded from Resources and placed at (4, 0, 6), 4 m beside the event
		// point.
		GameObject second = Object.Instantiate (Resources.Load ("Enemy/boar") as GameObject, new Vector3 (4f, 0f, 6f), Quaternion.identity);
		second.name = "boar_b";	// the map's second boar
		el.StartEventDirectly ();	// the boar meets the player
		Host.Run (0.1f);
		GameObject.Find ("questionPanel_battle/questionPanel_battle_sub/button_yes").GetComponent<ButtonBasic> ().DoAction ();
		RunUntil (() => GameObject.Find ("attackController"));
		Host.Run (0.5f);
		ChoosePreset ().Find ("button_use").GetComponent<ButtonBasic> ().DoAction ();
		RunUntil (() => Shown ("Choose which enemy to strike."));
		// Every raycast now returns the second boar's collider, so a tap anywhere picks it as the
		// target.
		Host.Raycast = (ray, mask) => new RaycastHit { collider = second.GetComponent<Collider> () };
		Host.SetMouse (Vector3.zero, true);
		Host.Frame ();
		Host.SetMouse (Vector3.zero, false);
		RunUntil (() => second.GetComponent<BattleInfo> ().hp < 60L);
		// The event's own boar keeps its full 60 HP, showing only the tapped boar took the magic.
		Assert.Equal (60L, el.enemyObj.GetComponent<BattleInfo> ().hp);
	}

	[Fact]
	public void UnirGathersPowerAndStrikes () {
		BattleSystem bs = PlayerTurn (d => {
			// This weapon puts "unir" first in the action list, as checked below.
			d.weapon = "wand_levgato2";
			d.sp[0] = 10;
		});
		BattleInfo boar = bs.battleInfo[1];
		Assert.Equal ("unir", GameObject.Find ("attackController").GetComponent<AttackController> ().actList[0]);
		Press ("unir");
		RunUntil (() => GameObject.Find ("unirBall"));
		Assert.True (Shown ("Gathering Unir's power..."));
		// The question only comes on the next turn, so the wait allows 20 seconds instead of the
		// default 10.
		RunUntil (() => GameObject.Find ("questionPanel"), 20f);	// the next turn asks
		Host.Frame ();
		// One gathering gives 7 × SP of power, and the shot deals that power less the boar's magic
		// defence.
		long power = 7L * bs.dataSet.GetSP ();	// one gathering
		Assert.Equal ("Unir power " + power + ". Keep gathering?", GameObject.Find ("questionPanel/questionPanel_sub/infoText").GetComponent<Text> ().text);
		GameObject.Find ("questionPanel/questionPanel_sub/button_close").GetComponent<ButtonBasic> ().DoAction ();	// "stop": shoot
		RunUntil (() => boar.tired);
		Assert.Equal (60L - (power - boar.def_magic), boar.hp);
		Assert.True (Shown ((power - boar.def_magic).ToString ()));
	}

	[Fact]
	public void DollCalledFromTheListJoinsTheBattle () {
		BattleSystem bs = PlayerTurn (d => d.dollList.Add ("pat_0+1"));
		Press ("doll");
		RunUntil (() => GameObject.Find ("dollListPanel"));
		Host.Run (0.1f);
		GameObject.Find ("button_doll_0").GetComponent<ButtonBasic> ().DoAction ();
		Transform info = bs.dataSet.ui.nowPanel.transform.Find ("dollInfoPanel_sub");
		Assert.Equal ("Pat Lv.1", info.Find ("nameText").GetComponent<Text> ().text);
		Host.Run (0.3f);
		info.Find ("button_use").GetComponent<ButtonBasic> ().DoAction ();
		// The doll costs 15% of the max MP: 100 × 0.15 = 15, leaving 85.
		Assert.Equal (100L - (long)(100L * (15f * 0.01f)), bs.dataSet.mp[0]);	// the doll's 15% of the max MP
		// Using the doll closes every panel before its spot is chosen.
		Assert.Empty (bs.dataSet.ui.panelList);
		// The raycast's hit point is where the doll is placed, so the tap's screen position does
		// not matter.
		Host.Raycast = (ray, mask) => new RaycastHit { point = new Vector3 (3f, 0f, 2f) };
		Host.SetMouse (Vector3.zero, true);	// the spot where it comes
		Host.Frame ();
		Host.SetMouse (Vector3.zero, false);
		RunUntil (() => GameObject.Find ("attackController"));
		// The called doll takes index 1 of ObjList.
		GameObject pat = bs.ObjList[1];
		Assert.Equal ("pat_0", pat.GetComponent<BattleInfo> ().dollID);
		Assert.Equal (new Vector3 (3f, 0f, 2f), pat.transform.position);
	}

	[Fact]
	public void EnemyInfoShowsInTheBattleQuestionAndTheBook () {
		// The event is started directly and never answered with yes, so the battle question stays
		// open for inspection.
		BuildBattle ("event_3", "boar_0", d => { }).StartEventDirectly ();	// the boar meets the player
		Host.Frame ();
		DataSet dataSet = GameObject.Find ("SystemManager").GetComponent<DataSet> ();
		Transform question = GameObject.Find ("questionPanel_battle/questionPanel_battle_sub").transform;
		Assert.Equal ("Fight this enemy?", question.Find ("infoText").GetComponent<Text> ().text);
		Assert.Equal ("Boar", question.Find ("enemyInfoPanel/enemyInfoPanel_sub/text_enemyName").GetComponent<Text> ().text);
		Assert.Equal ("HP:60\nSTR:12\nSP:5\nAGT:8\nAttack DEF:2\nMagic DEF:1", question.Find ("enemyInfoPanel/enemyInfoPanel_sub/statInfoText").GetComponent<Text> ().text);	// boar_0 in Data/enemies
		// Being shown in the battle question records boar_0 in enemyListForInfo, which becomes the
		// book's first entry, button_enemy_0.
		Assert.Equal (new [] { "boar_0" }, dataSet.enemyListForInfo);
		Click ("questionPanel_battle/questionPanel_battle_sub/button_no");
		Host.Run (1f);
		Click ("playUI/TopLeft/button_fieldMenu");
		Click ("playUI/TopLeft/FieldMenu/button_enemy");
		Host.Run (0.1f);
		GameObject.Find ("button_enemy_0").GetComponent<ButtonBasic> ().DoAction ();
		Transform info = dataSet.ui.nowPanel.transform.Find ("enemyInfoPanel_sub");
		Assert.Equal ("Boar", info.Find ("nameText").GetComponent<Text> ().text);
		Assert.Contains (":60", info.Find ("statText1").GetComponent<Text> ().text);
		Assert.Equal ("AGT:8\nAttack DEF:2\nMagic DEF:1", info.Find ("statText2").GetComponent<Text> ().text);
	}

	[Fact]
	public void WeaponHiddenByTheSceneShowsInBattle () {
		// The last argument asks BuildField to hide the weapon, so the wand's renderer starts
		// disabled.
		EventLoader el = BuildBattle ("event_3", "boar_0", d => d.maxHp[0] = d.hp[0] = 100, true);
		MeshRenderer wand = GameObject.Find ("playerWeapon/model").GetComponent<MeshRenderer> ();
		Assert.False (wand.enabled);
		StartBattle (el);
		Assert.True (wand.enabled);
	}
}

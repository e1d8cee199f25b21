/*
 * Builds and starts battles for these tests and for BattleJobTests, which imports the helpers with
 * using static. BuildBattle lays out the system, a field and an enemy event point. StartBattle
 * makes the player meet that point and answers yes if asked. RunUntil advances frames until a
 * condition holds or time runs out. The tests check the damage rules, turn order by agility,
 * victory and defeat.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

// Job 25: a battle started when the player meets an enemy's event point, fought by the fighters BattleStart builds.
public class BattleTests : GameTest {

	// A field map with the player, and an enemy event (its enemy, Enemy/<kind of enemyID>, spawned 6 m ahead); returns the event.
	internal static EventLoader BuildBattle (string eventName, string enemyID, Action<DataSet> setup, bool hideWeapon = false) {
		DataSet dataSet = GameHost.BuildSystem ();
		Host.Frame ();
		dataSet.nowSceneName = "BoarField";
		// Switches 6 and 68 are turned on before setup, so a test's setup can still turn them off.
		dataSet.switchList[6] = dataSet.switchList[68] = true;
		// Setup runs before the field and the event point exist.
		setup (dataSet);
		GameHost.BuildField ().hideWeapon = hideWeapon;
		Host.Frame ();
		EventLoader el = new GameObject ("enemyEvent").AddComponent<EventLoader> ();
		el.transform.position = new Vector3 (0f, 0f, 6f);
		el.eventName = "EventFiles/" + eventName;
		// The enemy kind is the part before the first underscore: "boar_0" gives "boar" and
		// "wolf_0" gives "wolf".
		el.enemyObjID = enemyID.Split ('_') [0];
		el.enemyID = enemyID;
		Host.Frame ();
		return el;
	}

	// The player meets the event point (as the game starts a battle) and says "yes" to the battle question if it asks.
	internal static BattleSystem StartBattle (EventLoader el) {
		DataSet dataSet = GameObject.Find ("SystemManager").GetComponent<DataSet> ();
		// The trigger callback is sent directly with the player's checker, in place of a physics
		// contact.
		el.SendMessage ("OnTriggerStay", Checker (dataSet));
		RunUntil (() => dataSet.bs.battleStart || GameObject.Find ("questionPanel_battle"));
		// The battle either starts at once or first asks its question. Only in the second case is
		// the yes button pressed, after half a second.
		if (!dataSet.bs.battleStart) {
			Host.Run (0.5f);
			GameObject.Find ("questionPanel_battle/questionPanel_battle_sub/button_yes").GetComponent<ButtonBasic> ().DoAction ();
		}
		return dataSet.bs;
	}

	// The player's turn: the action menu, its "attack" button, then "attack" in the attack list.
	internal static void PressAttack () {
		// Each press comes after half a second of frames, so the menu and then the attack list are
		// ready.
		for (int i = 0; i < 2; i++) {
			Host.Run (0.5f);
			GameObject.Find ("attackController/attackControllButton_0").GetComponent<ButtonBasic> ().DoAction ();
		}
	}

	internal static void RunUntil (Func<bool> done, float seconds = 10f) {
		// Time runs in game seconds, stepped by Time.deltaTime, not in frames. The final assert
		// fails the test when the condition still does not hold.
		for (float t = 0f; t < seconds && !done (); t += Time.deltaTime) {
			Host.Frame ();
		}
		Assert.True (done ());
	}

	[Fact]
	public void DamageFollowsKindAndDefenceAndKnocksOut () {
		BattleSystem bs = StartBattle (BuildBattle ("event_3", "boar_0", d => {
			d.maxHp[0] = d.hp[0] = 100;
			d.def[0] = 4;
		}));
		DataSet dataSet = bs.dataSet;
		BattleInfo boar = bs.battleInfo[1];
		Assert.Equal (new long[] { 60L, 2L, 1L }, new [] { boar.hp, boar.def_attack, boar.def_magic });
		// Kind 0 subtracts the attack defence (20 - 2 = 18). Kind 1 subtracts the magic defence
		// (20 - 1 = 19). Kind 3 ignores defence (20). The result never drops below 1, so 1 - 2
		// gives 1.
		Assert.Equal (18L, boar.GetDamage (20L, 0));
		Assert.Equal (19L, boar.GetDamage (20L, 1));
		Assert.Equal (20L, boar.GetDamage (20L, 3));
		Assert.Equal (1L, boar.GetDamage (1L, 0));
		Assert.False (boar.tired);
		// After 18 + 19 + 20 + 1 damage the boar has 2 HP, and 50 more knocks it out.
		boar.GetDamage (50L, 0);
		Assert.True (boar.tired);
		Assert.Equal (33f, dataSet.soul);

		BattleInfo player = bs.battleInfo[0];
		int shield = bs.shieldCount;
		// The player's defence of 4 comes off first, then each shield cuts 5%; with 2 shields, 26
		// × 0.9 = 23.4 truncates to 23. Each hit uses up one shield.
		Assert.Equal ((long)((30 - 4) * (1f - shield * 0.05f)), player.GetDamage (30L, 0));
		Assert.Equal (shield - 1, bs.shieldCount);
		Assert.Equal (player.hp, dataSet.hp[0]);
		player.GetDamage (500L, 1);
		Assert.True (player.tired && bs.playerDown);
		Assert.True (dataSet.hp[0] <= 0L);
		bs.SoulRecover ();	// the soul stone raises her from 0, once
		Assert.Equal (new [] { 33L, 33L }, new [] { dataSet.hp[0], player.hp });
		Assert.False (player.tired);
	}

	[Fact]
	public void AgilityOrdersTheTurns () {
		BattleSystem bs = StartBattle (BuildBattle ("event_3", "boar_0", d => {
			d.maxHp[0] = d.hp[0] = 100;
			d.agt[0] = 20;
		}));
		RunUntil (() => GameObject.Find ("attackController"));
		// turnNum 0 is the player's turn, and the player's HP is untouched because the boar has
		// not acted yet.
		Assert.Equal (0, bs.turnNum);
		Assert.Equal (100L, bs.dataSet.hp[0]);
		Host.Reset ();

		bs = StartBattle (BuildBattle ("event_3", "boar_0", d => {
			d.maxHp[0] = d.hp[0] = 100;
			d.agt[0] = 5;
		}));
		// With agt 5 the boar goes first (turnNum 1), hits the player, and the turn then comes
		// back to 0.
		Assert.Equal (1, bs.turnNum);
		RunUntil (() => GameObject.Find ("attackController"));
		Assert.True (bs.dataSet.hp[0] < 100L);
		Assert.Equal (0, bs.turnNum);
	}

	[Fact]
	public void BattleEndsInVictoryAndTheEventGoesOn () {
		EventLoader el = BuildBattle ("event_3", "boar_0", d => {
			// HP 20 must survive the boar's first hit, since agt 5 lets the boar act first; STR
			// 200 then knocks it out in one strike.
			d.maxHp[0] = d.hp[0] = 20;
			d.str[0] = 200;
			d.agt[0] = 5;
		});
		BattleSystem bs = StartBattle (el);
		GameObject boar = bs.ObjList[1];
		RunUntil (() => GameObject.Find ("attackController"));
		PressAttack ();
		RunUntil (() => bs.dataSet.playerObj.GetComponent<Animator> ().state == "attack");
		bs.AttackEffect ();	// the attack clip's event
		Assert.True (boar.GetComponent<BattleInfo> ().tired);
		RunUntil (() => !bs.battleStart);
		Host.Run (1f);
		// Victory raises max HP from 20 to 22 and shows the stat gain panel.
		Assert.Equal (22L, bs.dataSet.maxHp[0]);
		Assert.True (GameObject.Find ("plusMiniStatPanel"));
		// The event point is disabled after the event goes on, so it does not start the battle
		// again.
		Assert.False (el.enabled);
	}

	[Fact]
	public void DefeatByTheWolfOffersTheAutosave () {
		EventLoader el = BuildBattle ("event_30", "wolf_0", d => {
			d.maxHp[0] = d.hp[0] = 10;
			d.agt[0] = 1;
		});
		BattleSystem bs = StartBattle (el);
		Assert.Equal (new long[] { 90L, 3L, 2L }, new [] { bs.battleInfo[1].hp, bs.battleInfo[1].def_attack, bs.battleInfo[1].def_magic });	// Enemy/wolf with wolf_0's stats
		RunUntil (() => GameObject.Find ("questionPanel_multi"));
		Host.Frame ();
		Assert.False (bs.battleStart);
		// Defeat leaves the player at 1 HP and ends the battle before the autosave question.
		Assert.Equal (1L, bs.dataSet.hp[0]);
		// The answer button with intMessage 1 takes the autosave, reloading BoarField with HP back
		// to the max of 10.
		Host.Objects.Select (g => g.GetComponent<ButtonBasic> ()).First (b => b && b.intMessage == 1).DoAction ();
		Host.Run (4f);
		Assert.Equal ("BoarField", SceneManager.GetActiveScene ().name);
		Assert.Equal (10L, bs.dataSet.hp[0]);
	}
}

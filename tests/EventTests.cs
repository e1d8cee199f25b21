/*
 * Runs event points on a built field and follows them to their end. Meet triggers an event and Tap
 * steps its talk. The tests check that the HUD is hidden and the menu locked while an event runs
 * and given back when it ends, that switches are set at the right step, and that choices and the
 * battle question's no jump to their tags. Point makes a bare event point so its collider size can
 * be checked against switches. The last test adds a simple quest and clears it at a quest point.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// Jobs 16-19, 24: event points run their EventFiles step by step through EventOperator; tag jumps; simple quests.
public class EventTests : GameTest {

	static string TalkText (UIOperator ui) {
		// The child path starts with the panel's own name, so it reads whichever talk panel is
		// current.
		return ui.nowTalkPanel.transform.Find (ui.nowTalkPanel.name + "_sub/backBoard/talkText").GetComponent<Text> ().text;
	}

	[Fact]
	public void EventPointTalksThenSetsItsSwitchThenEndsAndGivesTheHudBack () {
		DataSet dataSet = BuildField ();
		UIOperator ui = dataSet.ui;
		EventLoader el = Meet (dataSet, 2);
		Host.Run (0.5f);
		Assert.True (dataSet.eo.eventOperating);
		Assert.Same (el.gameObject, dataSet.eo.nowEventPoint);
		Assert.Equal (0f, ui.playUI.topRight.alpha);
		Assert.False (ui.playUI.fieldMenuButton.GetComponent<Button> ().interactable);
		Assert.Equal (dataSet.GetTalkText (27), TalkText (ui));
		Assert.Equal ("<" + dataSet.GetName ("Logan") + ">", ui.nowTalkPanel.transform.Find ("talkWindow_sub/backBoard/nameText").GetComponent<Text> ().text);

		Tap ();
		Assert.Equal (dataSet.GetTalkText (28), TalkText (ui));
		// The switch is set only on the step after the second line, not while it shows.
		Assert.False (dataSet.switchList[20]);

		Tap ();
		Assert.True (dataSet.switchList[20]);
		Assert.Null (ui.nowTalkPanel);
		Assert.False (dataSet.eo.eventOperating);
		Assert.Null (dataSet.eo.nowEventPoint);
		Assert.False (el.enabled);
		Assert.Equal (1f, ui.playUI.topRight.alpha);
		Assert.True (ui.playUI.fieldMenuButton.GetComponent<Button> ().interactable);
	}

	// an event point as a map's scene holds it, with its inspector values, set up in its first frame
	static EventLoader Point (int num, System.Action<EventLoader> values) {
		EventLoader el = new GameObject ("eventPoint").AddComponent<EventLoader> ();
		el.eventName = "EventFiles/event_" + num;
		values (el);
		// One frame lets the point set up its collider from the values just assigned.
		Host.Frame ();
		return el;
	}

	[Fact]
	public void EventPointsMeetingRangeIsTheRangeOrTheSizeOfItsLastSwitchOn () {
		DataSet dataSet = BuildField ();
		EventLoader wide = Point (2, el => el.meetingRange = 100f);	// no box collider
		// A meetingRange of 100 gives a sphere radius of 400.
		Assert.Equal (400f, wide.GetComponent<SphereCollider> ().radius);
		wide.SendMessage ("OnTriggerStay", Checker (dataSet));
		Host.Run (0.5f);
		Assert.Equal (dataSet.GetTalkText (27), TalkText (dataSet.ui));
		Tap ();
		// Two taps step through both talk lines and end the event before the next point is made.
		Tap ();

		dataSet.switchList[310] = dataSet.switchList[311] = true;
		// With both switches on, the size of the last switch that is on wins (5) over the
		// meetingRange of 2.
		EventLoader sized = Point (2, el => { el.meetingRange = 2f; el.colliderSizeSwitch = new [] { 310, 311 }; el.colliderSize = new [] { 3f, 5f }; });
		Assert.Equal (5f, sized.GetComponent<SphereCollider> ().radius);
		dataSet.switchList[311] = false;
		// With only switch 310 on, its size 3 is used.
		Assert.Equal (3f, Point (2, el => { el.colliderSizeSwitch = new [] { 310, 311 }; el.colliderSize = new [] { 3f, 5f }; }).GetComponent<SphereCollider> ().radius);
	}

	[Fact]
	public void ChoicesAndTheBattleQuestionsNoJumpToTheirTags () {
		DataSet dataSet = BuildField ();
		UIOperator ui = dataSet.ui;
		Meet (dataSet, 4);
		GameObject.Find ("infoPanel/infoPanel_sub/button_close").GetComponent<ButtonBasic> ().DoAction ();
		Host.Run (0.5f);
		// The choice whose intMessage is 1 is picked from all DoAnswer buttons on screen.
		ButtonBasic running = Host.Objects.Select (g => g.GetComponent<ButtonBasic> ()).First (b => b && b.functionName == "DoAnswer" && b.intMessage == 1);
		Assert.Equal (dataSet.GetInfoText (24), running.transform.Find ("Text").GetComponent<Text> ().text);
		running.DoAction ();
		Host.Run (1f);
		Assert.Equal (dataSet.GetTalkText (3), TalkText (ui));
		Tap ();
		Assert.False (dataSet.eo.eventOperating);

		EventLoader el = Meet (dataSet, 3, "boar_0");
		Assert.Equal ("questionPanel_battle", ui.nowPanel.name);
		ui.nowPanel.transform.Find ("questionPanel_battle_sub/button_no").GetComponent<ButtonBasic> ().DoAction ();
		Host.Frame ();
		Assert.Empty (ui.panelList);
		Assert.False (dataSet.eo.eventOperating);
		// Saying no blocks the point and ends the event with no panel left.
		Assert.True (el.blockEvent);
		Assert.Equal (1f, ui.playUI.topRight.alpha);
	}

	[Fact]
	public void SimpleQuestFromAnEventClearsWhenThePlayerReachesItsMap () {
		DataSet dataSet = BuildField ();
		Meet (dataSet, 7);
		// The new quest panel shows the info text with #num replaced by 1.
		Assert.Equal ("+ " + dataSet.GetInfoText (472).Replace ("#num", "1"), GameObject.Find ("newSimpleQuestPanel/newSimpleQuestPanel/clearText").GetComponent<Text> ().text);
		Host.Run (6f);
		Assert.False (dataSet.eo.eventOperating);
		Assert.Null (GameObject.Find ("newSimpleQuestPanel"));
		Assert.Equal (new [] { "1,quest312,DampWood,1" }, dataSet.simpleQuestList);

		new GameObject ("questPoint").AddComponent<SimpleQuestChecker> ();
		Host.Frame ();
		GameObject.Find ("questPoint").SendMessage ("OnTriggerEnter", Checker (dataSet));
		// Entering the quest point marks the quest as OK and turns switch 21 on.
		Assert.Equal (new [] { "1,questOK312,DampWood,1" }, dataSet.simpleQuestList);
		Assert.True (dataSet.switchList[21]);
		Assert.Equal (dataSet.GetInfoText (493).Replace ("#num", "1") + "\n" + dataSet.GetStoryText_title (312), GameObject.Find ("endSimpleQuestBar/endSimpleQuestBar_sub/Text").GetComponent<Text> ().text);
	}
}

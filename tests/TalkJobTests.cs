/*
 * Exercises events on a field built by BuildField: NPC talks, the dialogue window's buttons,
 * battle, item and merchant panels, story and quest toasts, illustrations, sign posts and talk
 * bubbles. An event starts through Meet or by sending OnTriggerEnter with the Checker object;
 * Host.Run then advances time, and texts are read by hierarchy path under ui.nowTalkPanel,
 * ui.nowPanel or a named panel. Most expected strings come from DataSet lookups such as
 * GetTalkText, GetInfoText, GetName and GetStoryText_title, while a few compare literal English
 * text. Several tests also check that eo.eventOperating is cleared once the event ends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 17-24: talks, the dialogue window, panels, toasts, rewards, illustrations, signs and simple quests.
public class TalkJobTests : GameTest {

	static string TextOf (GameObject panel, string path) {
		// A path that matches nothing makes Find return null, so the GetComponent call throws and
		// the test fails there.
		return panel.transform.Find (path).GetComponent<Text> ().text;
	}

	// an NPC of the map with its talks by switch (the last list whose switch is on) and the switch its talk opens
	static GameObject Npc (int[] switches, string[] talks, int[] open) {
		GameObject npc = new GameObject ("villager");
		// The NPC stands 3 units along z; the 0.3 seconds of running let its TalkEvent start
		// before any trigger reaches it.
		npc.transform.position = new Vector3 (0f, 0f, 3f);
		TalkEvent talk = npc.AddComponent<TalkEvent> ();
		talk.switchNums.AddRange (switches);
		talk.talkList.AddRange (talks);
		talk.openSwitch = open;
		Host.Run (0.3f);
		return npc;
	}

	[Fact]
	public void TalkingToAnNpcShowsItsLinesTapByTapThenOpensItsSwitch () {
		DataSet dataSet = BuildField ();
		UIOperator ui = dataSet.ui;
		// Switch 0 pairs with "Logan:27,Airuddy:28" and switch 20 with "Logan:2"; each
		// comma-separated entry is a speaker and a talk number, so the first list gives two lines,
		// the first shown under "<" + GetName("Logan") + ">".
		GameObject npc = Npc (new [] { 0, 20 }, new [] { "Logan:27,Airuddy:28", "Logan:2" }, new [] { 21 });
		npc.SendMessage ("OnTriggerEnter", Checker (dataSet));
		Host.Run (0.5f);
		Assert.True (dataSet.eo.eventOperating);
		Assert.False (ui.playUI.fieldMenuButton.GetComponent<Button> ().interactable);
		Assert.Equal (dataSet.GetTalkText (27), TextOf (ui.nowTalkPanel, "talkWindow_sub/backBoard/talkText"));
		Assert.Equal ("<" + dataSet.GetName ("Logan") + ">", TextOf (ui.nowTalkPanel, "talkWindow_sub/backBoard/nameText"));
		// Each tap moves to the next line; the tap after the last line closes the window, turns on
		// switch 21 from openSwitch, ends the event and makes the field menu button usable again.
		Tap ();
		Assert.Equal (dataSet.GetTalkText (28), TextOf (ui.nowTalkPanel, "talkWindow_sub/backBoard/talkText"));
		Tap ();
		Assert.Null (ui.nowTalkPanel);
		Assert.True (dataSet.switchList[21]);
		Assert.False (dataSet.eo.eventOperating);
		Assert.True (ui.playUI.fieldMenuButton.GetComponent<Button> ().interactable);

		// With switch 20 on as well, the second list is the last one whose switch is on, so the
		// same NPC now opens with talk text 2.
		dataSet.switchList[20] = true;
		npc.SendMessage ("OnTriggerEnter", Checker (dataSet));
		Host.Run (0.5f);
		Assert.Equal (dataSet.GetTalkText (2), TextOf (ui.nowTalkPanel, "talkWindow_sub/backBoard/talkText"));
	}

	static void Press (UIOperator ui, string button) {
		// DoAction is called directly on the talk window's button, and the half second lets the
		// window redraw its line.
		ui.nowTalkPanel.transform.Find ("talkWindow_sub/backBoard/button/" + button).GetComponent<ButtonBasic> ().DoAction ();
		Host.Run (0.5f);
	}

	[Fact]
	public void DialogueWindowTypesTheLineOutAndItsButtonsGoBackForwardAndSkip () {
		DataSet dataSet = BuildField ();
		UIOperator ui = dataSet.ui;
		PlayerPrefs.SetString ("eventNum", ",2,");
		Meet (dataSet, 2);
		string line = string.Empty;
		// Polls up to 50 frames for the first typed characters, so a partial line proves the text
		// is typed out; StartsWith here checks that the full talk text 27 begins with what is
		// shown.
		for (int i = 0; i < 50 && line.Length == 0; i++) {
			Host.Frame ();
			line = TextOf (ui.nowTalkPanel, "talkWindow_sub/backBoard/talkText");
		}
		Assert.StartsWith (line, dataSet.GetTalkText (27));
		Assert.True (line.Length > 0 && line.Length < dataSet.GetTalkText (27).Length);
		Host.Run (0.5f);
		Assert.Equal (dataSet.GetTalkText (27), TextOf (ui.nowTalkPanel, "talkWindow_sub/backBoard/talkText"));
		// On the first line the back button is disabled; it becomes usable once a later line is
		// shown.
		Assert.False (ui.nowTalkPanel.transform.Find ("talkWindow_sub/backBoard/button/button_pre").GetComponent<Button> ().interactable);

		Press (ui, "button_next");
		Assert.Equal (dataSet.GetTalkText (28), TextOf (ui.nowTalkPanel, "talkWindow_sub/backBoard/talkText"));
		Assert.True (ui.nowTalkPanel.transform.Find ("talkWindow_sub/backBoard/button/button_pre").GetComponent<Button> ().interactable);
		Press (ui, "button_pre");
		Assert.Equal (dataSet.GetTalkText (27), TextOf (ui.nowTalkPanel, "talkWindow_sub/backBoard/talkText"));
		// Skip ends the whole talk at once, and switch 20 is still turned on as if every line had
		// been read.
		Press (ui, "button_skip");
		Assert.Null (ui.nowTalkPanel);
		Assert.True (dataSet.switchList[20]);
		Assert.False (dataSet.eo.eventOperating);
	}

	[Fact]
	public void BattleQuestionShowsTheEnemyAndYesStartsTheFight () {
		DataSet dataSet = BuildField ();
		dataSet.maxHp[0] = dataSet.hp[0] = 100;
		UIOperator ui = dataSet.ui;
		// Event 3 with "boar_0" asks the battle question (info text 96); yes closes every panel
		// within one frame, sets bs.battleStart, and leaves the event list at a step starting with
		// "BattleStart".
		EventLoader el = Meet (dataSet, 3, "boar_0");
		Assert.Equal ("questionPanel_battle", ui.nowPanel.name);
		Assert.Equal (dataSet.GetInfoText (96), TextOf (ui.nowPanel, "questionPanel_battle_sub/infoText"));
		Assert.False (dataSet.bs.battleStart);
		ui.nowPanel.transform.Find ("questionPanel_battle_sub/button_yes").GetComponent<ButtonBasic> ().DoAction ();
		Host.Frame ();
		Assert.Empty (ui.panelList);
		Assert.True (dataSet.bs.battleStart);
		Assert.StartsWith ("BattleStart", el.eventList[el.eventStep]);
	}

	[Fact]
	public void StoryLineAndQuestToastsFollowEachOtherAndDamageNumbersStack () {
		DataSet dataSet = BuildField ();
		// Day 4 becomes the "4," prefix on each questList entry.
		dataSet.days = 4;
		Meet (dataSet, 5);
		Assert.Equal ("Chapter 2\n<  Story line 2  >", TextOf (GameObject.Find ("Canvas/TopUI/storyTitlePanel"), "storyTitlePanel/storyText"));
		Assert.Null (GameObject.Find ("newQuestPanel"));
		// The new-quest toast waits for the story title toast; after 6.5 seconds it lists quests
		// 311 and 312, and 5.5 seconds later the clear toast turns only 311 into questOK311.
		Host.Run (6.5f);
		Assert.Equal (dataSet.GetStoryText_title (311) + "\n" + dataSet.GetStoryText_title (312), TextOf (GameObject.Find ("Canvas/NormalUI/newQuestPanel"), "newQuestPanel/clearText"));
		Assert.Equal (new [] { "4,quest311", "4,quest312" }, dataSet.questList);
		Host.Run (5.5f);
		Assert.Equal (dataSet.GetStoryText_title (311), TextOf (GameObject.Find ("Canvas/NormalUI/clearQuestPanel"), "clearQuestPanel/clearText"));
		Assert.Equal (new [] { "4,questOK311", "4,quest312" }, dataSet.questList);
		Assert.True (dataSet.eo.eventOperating);	// two new quests go on to one next step
		Host.Run (6f);
		Assert.False (dataSet.eo.eventOperating);
		Assert.Null (GameObject.Find ("storyTitlePanel") ?? GameObject.Find ("newQuestPanel") ?? GameObject.Find ("clearQuestPanel"));
		dataSet.switchList[1] = dataSet.switchList[2] = dataSet.switchList[3] = dataSet.switchList[4] = true;	// the first tutorials are over
		dataSet.switchList[248] = true;	// the history's tutorial was seen
		// Going home through the field menu and opening the history shows the day 4 entry made by
		// the story line above.
		Click ("playUI/TopLeft/button_fieldMenu");
		Click ("playUI/TopLeft/FieldMenu/button_home");
		Host.Run (6f);
		HomeMenu ("button_history");
		Assert.Equal ("- Day 4 - \n[ A letter from the village ]\n\nThe chief of Shubet asks the witch for help.", TextOf (GameObject.Find ("historyPanel"), "historyPanel_sub/storyPanel/textPanel_1/Viewport/Content/infoText"));

		GameObject npc = new GameObject ("boar");
		// Two damage numbers on the same object stack; the first, 12, gets the larger spaceY and
		// so sits above the later 7, with the pair read back in creation order.
		dataSet.ui.MakeRedText (npc, 12);
		dataSet.ui.MakeRedText (npc, 7);
		MiniIcon[] numbers = Object.FindObjectsOfType<ImageText> ().Select (t => t.GetComponent<MiniIcon> ()).ToArray ();
		Assert.Equal (new [] { "12", "7" }, numbers.Select (n => n.GetComponent<Text> ().text));
		Assert.True (numbers[0].spaceY > numbers[1].spaceY);
	}

	[Fact]
	public void MapItemsGoIntoTheBagWithTheirWindowAndTheItemPointGoes () {
		DataSet dataSet = BuildField ();
		UIOperator ui = dataSet.ui;
		// The gold is noted so the later gold pickup can be checked as exactly one more.
		long gold = dataSet.gold;
		// Event 1 with "potion_hp" puts one potion in the bag and opens getItemPanel with count
		// "1" and the item's name and description.
		EventLoader el = Meet (dataSet, 1, item: "potion_hp");
		Assert.Equal (1, dataSet.CountItem ("potion_hp"));
		Assert.Equal ("1", TextOf (ui.nowPanel, "getItemPanel_sub/countText"));
		Assert.StartsWith ("<HP Potion>\n\n", TextOf (ui.nowPanel, "getItemPanel_sub/Scroll View/Viewport/Content/infoText"));
		ui.nowPanel.transform.Find ("getItemPanel_sub/button_close").GetComponent<ButtonBasic> ().DoAction ();
		Host.Run (0.5f);
		Assert.Empty (ui.panelList);
		// A destroyed Unity object converts to false, so this checks that the item point was
		// removed once the window closed.
		Assert.False (el);
		Assert.False (dataSet.eo.eventOperating);

		Meet (dataSet, 1, item: "gold");
		Assert.Equal (gold + 1, dataSet.gold);
		// A gold pickup shows info text 384 as its title and "+1" instead of an item description.
		Assert.Equal ("<" + dataSet.GetInfoText (384) + ">\n\n+1", TextOf (ui.nowPanel, "getItemPanel_sub/Scroll View/Viewport/Content/infoText"));
	}

	[Fact]
	public void IllustrationFadesInOverTheBlackScreenUnderItsTalkAndFadesOut () {
		DataSet dataSet = BuildField ();
		UIOperator ui = dataSet.ui;
		Meet (dataSet, 6);
		// Event 6 first fades the black panel in; after 1.2 seconds it is fully opaque and the
		// illustration is still mid-fade, with no talk window yet.
		GameObject fade = GameObject.Find ("Canvas/TopUI/blackFadePanel");
		float scale = fade.transform.localScale.x;
		Host.Run (1.2f);
		Assert.Equal (1f, fade.GetComponent<CanvasGroup> ().alpha);
		Assert.Equal (new Color (0, 0, 0, 1), fade.GetComponent<Image> ().color);
		CanvasGroup illust = GameObject.Find ("Canvas/TopUI/illustPanel").GetComponent<CanvasGroup> ();
		Assert.InRange (illust.alpha, 0.01f, 0.99f);
		Assert.Null (ui.nowTalkPanel);
		// One more second brings the illustration to full alpha, opens talkWindow2 with talk text
		// 0, and saves the illustration's name under "illust".
		Host.Run (1f);
		Assert.Equal (1f, illust.alpha, 2);
		Assert.Equal ("talkWindow2", ui.nowTalkPanel.name);
		Assert.Equal (dataSet.GetTalkText (0), TextOf (ui.nowTalkPanel, "talkWindow2_sub/backBoard/talkText"));
		Assert.Equal ("Airuddy_normal", PlayerPrefs.GetString ("illust"));

		// The tap starts the illustration's fade-out; within half a second it is destroyed while
		// the black panel fades, keeping the scale it had at the start, and after 1.5 seconds more
		// it is clear and the event is over.
		Tap ();
		Assert.InRange (illust.alpha, 0.01f, 0.99f);
		Host.Run (0.5f);
		Assert.False (illust);
		Assert.InRange (fade.GetComponent<Image> ().color.a, 0.01f, 0.99f);
		Assert.Equal (scale, fade.transform.localScale.x);	// the panel reused for the second colour keeps its size
		Host.Run (1.5f);
		Assert.Equal (0f, fade.GetComponent<Image> ().color.a);
		Assert.False (dataSet.eo.eventOperating);
	}

	[Fact]
	public void IllustrationShownAgainWithItsFogKeepsOneFog () {
		DataSet dataSet = BuildField ();
		Meet (dataSet, 11);
		Host.Run (3f);
		Assert.Equal ("talkWindow2", dataSet.ui.nowTalkPanel.name);
		// Showing the illustration again with its fog in event 11 must leave exactly one
		// UIeffect_fog object.
		Assert.Single (Host.Objects.Where (g => g.name == "UIeffect_fog"));
	}

	[Fact]
	public void SignPostShowsItsTextWhileThePlayerStandsByAndNpcsTalkInBubbles () {
		DataSet dataSet = BuildField ();
		GameObject post = new GameObject ("signPost");
		post.transform.position = new Vector3 (2f, 0f, 8f);
		// Text 700 is the sign's text; two frames let the sign be made and then placed at the
		// post's screen point from the main camera.
		post.AddComponent<SignPost> ().textNum = 700;
		Host.Frame ();
		Host.Frame ();
		itemMiniPopSprite sign = Object.FindObjectsOfType<itemMiniPopSprite> ().Single ();
		Assert.Equal ("<- Witch House    Boar Field ->", sign.transform.Find ("box/infoText").GetComponent<Text> ().text);
		Assert.Equal ((Vector2)dataSet.ui.mainCamera.WorldToScreenPoint (post.transform.position), sign.transform.parent.GetComponent<RectTransform> ().anchoredPosition);
		CanvasGroup shown = sign.GetComponent<CanvasGroup> ();
		Assert.Equal (0f, shown.alpha);
		// Trigger enter and exit show and hide the sign at once, with no frame run in between.
		post.SendMessage ("OnTriggerEnter", Checker (dataSet));
		Assert.Equal (1f, shown.alpha);
		post.SendMessage ("OnTriggerExit", Checker (dataSet));
		Assert.Equal (0f, shown.alpha);

		GameObject npc = new GameObject ("villager");
		TalkBoxRandom talk = npc.AddComponent<TalkBoxRandom> ();
		talk.talkNum = 2;
		talk.head = Child (npc, "head");
		Host.Frame ();
		// Two DoTalk messages in the same frame still make just one MiniTalkBox, with talk text 2,
		// and the box is gone 2.1 seconds later.
		npc.SendMessage ("DoTalk");
		npc.SendMessage ("DoTalk");
		Host.Frame ();
		MiniTalkBox box = Object.FindObjectsOfType<MiniTalkBox> ().Single ();
		Assert.Equal (dataSet.GetTalkText (2), box.transform.Find ("Text").GetComponent<Text> ().text);
		Host.Run (2.1f);
		Assert.False (box);
	}

	static void Click (string panel, string button) {
		Host.Frame ();
		// The frame lets a newly opened panel exist first; the button is looked up under the
		// panel's "_sub" child, and 0.3 seconds let the click take effect.
		GameObject.Find (panel + "/" + panel + "_sub").transform.Find (button).GetComponent<ButtonBasic> ().DoAction ();
		Host.Run (0.3f);
	}

	[Fact]
	public void MerchantEventOpensTheShopThatBuysAndSellsForGoldClearsTheQuestOnTheSecondDealAndGoesOnWhenItCloses () {
		DataSet dataSet = BuildField ();
		dataSet.nowStoryLine = 3;
		dataSet.gold = 100;
		// "cloth+3" counts as three cloth: selling one later leaves CountItem("cloth") at 2.
		dataSet.myItemList.Add ("cloth+3");
		Meet (dataSet, 9);
		Host.Run (6f);
		Assert.Equal (new [] { "3,quest310,darkMerchant,2" }, dataSet.simpleQuestList);

		// The merchant's data is added to event 10's object after Meet, and the one second lets it
		// be read before the opening talk 5003.
		MerchantInfo info = Meet (dataSet, 10).gameObject.AddComponent<MerchantInfo> ();	// the merchant's point in the map
		info.merchantName = "darkMerchant";
		info.itemList.AddRange (new [] { "potion_hp", "tent" });
		Host.Run (1f);
		Assert.Equal (dataSet.GetTalkText (5003), TextOf (dataSet.ui.nowTalkPanel, "talkWindow_sub/backBoard/talkText"));
		Tap ();
		GameObject shop = dataSet.ui.nowPanel;
		Assert.Equal ("merchantPanel", shop.name);
		Host.Frame ();
		string list = "merchantPanel_sub/Scroll View/Viewport/Content/";
		Assert.Equal ("< HP Potion >", TextOf (shop, list + "button_0/titleText"));
		Assert.Equal ("30", TextOf (shop, list + "button_0/costText"));
		Assert.Equal ("< Tent >", TextOf (shop, list + "button_1/titleText"));

		Click ("merchantPanel", "Scroll View/Viewport/Content/button_0/button_buy");
		GameObject pop = GameObject.Find ("itemInfoPanel_merchant");
		// Raising the count to 10 costs more than the 100 gold, so set is refused with "Not enough
		// gold.", and the quest, switch 22 and the quest bar are left untouched.
		Click ("itemInfoPanel_merchant", "button_countUp2");
		Assert.Equal ("Buy: 10", TextOf (pop, "itemInfoPanel_merchant_sub/countText"));
		Click ("itemInfoPanel_merchant", "button_set");
		Assert.Equal ("Not enough gold.", TextOf (GameObject.Find ("infoTextBox"), "infoTextBox_sub/Text"));
		Assert.False (dataSet.switchList[22]);
		Assert.Null (GameObject.Find ("endSimpleQuestBar"));
		Click ("itemInfoPanel_merchant", "button_countDown2");
		Click ("itemInfoPanel_merchant", "button_countUp");
		// Stepping the count back down and then up one leaves 2 potions, shown as 60 gold at 30
		// each.
		Assert.Equal ("60", TextOf (pop, "itemInfoPanel_merchant_sub/costText"));
		// A set that passes the gold check clears the quest before the question is answered:
		// questOK310, switch 22 and the quest bar all appear now.
		Click ("itemInfoPanel_merchant", "button_set");
		Assert.Equal ("Buy for 60 gold?", TextOf (GameObject.Find ("questionPanel"), "questionPanel_sub/infoText"));
		Assert.Equal (new [] { "3,questOK310,darkMerchant,2" }, dataSet.simpleQuestList);
		Assert.True (dataSet.switchList[22]);
		Assert.Equal ("Chapter 3 quest clear\n" + dataSet.GetStoryText_title (310), TextOf (GameObject.Find ("endSimpleQuestBar"), "endSimpleQuestBar_sub/Text"));
		Click ("questionPanel", "button_ok");
		// 100 - 60 = 40 gold, and two potions owned, both shown at once in the open shop.
		Assert.Equal (40, dataSet.gold);
		Assert.Equal (2, dataSet.CountItem ("potion_hp"));
		Assert.Equal ("40", TextOf (shop, "merchantPanel_sub/goldText"));
		Assert.Equal ("Owned: 2", TextOf (shop, list + "button_0/countText"));

		Click ("merchantPanel", "button_sellList");
		// The sell list prices cloth at 3, so selling one gives 40 + 3 = 43 gold.
		Assert.Equal ("3", TextOf (shop, list + "button_0/costText"));
		Click ("merchantPanel", "Scroll View/Viewport/Content/button_0/button_buy");
		Click ("itemInfoPanel_merchant", "button_set");
		Click ("questionPanel", "button_ok");
		Assert.Equal (43, dataSet.gold);
		Assert.Equal (2, dataSet.CountItem ("cloth"));

		// Closing the shop lets the event go on to talk 5004, and one tap ends it.
		Click ("merchantPanel", "button_close");
		Host.Run (1f);
		Assert.Empty (dataSet.ui.panelList);
		Assert.Equal (dataSet.GetTalkText (5004), TextOf (dataSet.ui.nowTalkPanel, "talkWindow_sub/backBoard/talkText"));
		Tap ();
		Assert.False (dataSet.eo.eventOperating);
	}
}

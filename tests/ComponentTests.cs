/*
 * Checks UIOperator's timed and screen-following UI, the party's follow behaviour and outline
 * registration on hand-built objects, advancing the host's frames. Loads hooks Host.SceneLoaded so
 * each scene change is recorded and rebuilt with the usual scene objects, which the fade test
 * needs to see when the reload happens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// Jobs 9, 14, 20, 22, 23: fades, toasts, icons over the field, the party following, outlines.
public class ComponentTests : GameTest {

	// scene changes, each new scene with what every scene holds
	static List<string> Loads () {
		List<string> loads = new List<string> ();
		// After each load the usual scene objects are rebuilt, so code running after the load
		// still finds them.
		Host.SceneLoaded = s => {
			loads.Add (s);
			GameHost.BuildScene ();
		};
		return loads;
	}

	[Fact]
	public void FadeCallsItsTargetOnceWhenBlackAndTheDoubleFadeClearsAgain () {
		UIOperator ui = BuildUI ().ui;
		List<string> loads = Loads ();
		ui.dataSet.nowSceneName = "DampWood";
		// A 2 second fade is about half dark after 1 second. The "ReloadScene" message sent to the
		// DataSet's object loads nowSceneName only once fully black.
		ui.SetFadePanel (ui.dataSet.gameObject, "ReloadScene", 2f, false);
		Host.Run (1f);
		CanvasGroup fade = GameObject.Find ("blackFadePanel").GetComponent<CanvasGroup> ();
		Assert.InRange (fade.alpha, 0.4f, 0.6f);
		Assert.Empty (loads);
		Host.Run (4f);
		Assert.Equal (new [] { "DampWood" }, loads);

		Host.Reset ();
		ui = BuildUI ().ui;
		Fader fader = new GameObject ("homeUI").AddComponent<Fader> ();
		// The double fade calls its target once, at black after about 1.1 seconds, then clears and
		// removes its panel without a second call.
		ui.SetFadePanel_double (fader.gameObject, "CameraToUnderFloor", 1f);
		Host.Run (1.1f);
		Assert.Equal (1, fader.calls);
		Assert.InRange (GameObject.Find ("blackFadePanel").GetComponent<CanvasGroup> ().alpha, 0.8f, 1f);
		Host.Run (1.1f);
		Assert.Null (GameObject.Find ("blackFadePanel"));
		Assert.Equal (1, fader.calls);
	}

	class Fader : MonoBehaviour {
		public int calls;
		/// <summary>
		/// The method is private and found by name, as the fade's message call finds it.
		/// </summary>
		void CameraToUnderFloor () { calls++; }
	}

	[Fact]
	public void ToastsCloseAfterTheirTimeOrOnATap () {
		UIOperator ui = BuildUI ().ui;
		ui.ShowGetSoulTextInBattle (5);
		Host.Run (1.5f);
		// The soul toast is still up at 1.5 seconds and gone by 1.8.
		Assert.NotNull (GameObject.Find ("getSoulBar"));
		Host.Run (0.3f);
		Assert.Null (GameObject.Find ("getSoulBar"));

		ui.ShowInfoText (13);
		Host.Run (1f);
		Assert.NotNull (GameObject.Find ("infoTextBox"));
		// The info box has no time limit here; a press and release in separate frames closes it.
		Host.SetMouse (Vector3.zero, true);
		Host.Frame ();
		Host.SetMouse (Vector3.zero, false);
		Host.Frame ();
		Assert.Null (GameObject.Find ("infoTextBox"));
	}

	[Fact]
	public void IconsNumbersEmotionsAndTalkBoxesStayOverTheirMasterForTheirTime () {
		UIOperator ui = BuildUI ().ui;
		GameObject npc = new GameObject ("npc");
		npc.transform.position = new Vector3 (3f, 0f, 20f);
		ui.ShowMiniTalk (npc, 2, 1f);
		GameObject talk = GameObject.Find ("Canvas/BackgroundUI/miniTalkBox");
		GameObject bar = ui.SetMiniIcon ("miniBar", npc);
		ui.MakeGreenText (npc, 25, 0.5f);
		ImageText number = Object.FindObjectsOfType<ImageText> () [0];
		ui.CallEmotion ("npc", "Silent");
		GameObject emotion = GameObject.Find ("Canvas/BackgroundUI/emotionSign");
		Host.Frame ();
		// The master moves after everything is made, so the assertions show each piece follows it
		// rather than keeping its first spot.
		npc.transform.position = new Vector3 (-4f, 2f, 15f);
		Host.Frame ();
		Vector2 screen = ui.mainCamera.WorldToScreenPoint (npc.transform.position);
		Assert.Equal (screen, bar.GetComponent<RectTransform> ().anchoredPosition);
		Assert.Equal (screen, talk.GetComponent<RectTransform> ().anchoredPosition);
		Assert.Equal (screen, emotion.GetComponent<RectTransform> ().anchoredPosition);
		// The number sits 2 units above its master, not on it.
		Assert.Equal ((Vector2)ui.mainCamera.WorldToScreenPoint (npc.transform.position + new Vector3 (0f, 2f, 0f)), number.GetComponent<RectTransform> ().anchoredPosition);
		Assert.Equal ("Fencing! Let's go.", talk.transform.Find ("Text").GetComponent<UnityEngine.UI.Text> ().text);
		Assert.Equal ("25", number.GetComponent<UnityEngine.UI.Text> ().text);
		Host.Run (1f);
		// After 1 more second the 1 second talk box and the 0.5 second number are gone. Unity's
		// destroyed objects test false.
		Assert.False (talk);
		Assert.False (number);
		Assert.True (bar && emotion);
		Object.Destroy (npc);
		Host.Frame ();
		Host.Frame ();
		// The bar and the emotion sign last until their master is destroyed; two frames pass
		// before they are gone too.
		Assert.False (bar || emotion);
	}

	[Fact]
	public void PartyMembersFollowTheLeaderOutsideEvents () {
		DataSet dataSet = GameHost.BuildSystem ();
		Host.Frame ();
		GameObject leader = new GameObject ("playerObj");
		GameObject member = new GameObject ("pat");
		member.AddComponent<NavMeshAgent> ();
		member.transform.position = new Vector3 (1f, 0f, 0f);
		CharacterTracer tracer = member.AddComponent<CharacterTracer> ();
		// Index 1 in the list given to SetTarget is this member, with the leader at index 0.
		tracer.myNum = 1;
		tracer.SetTarget (5f, new List<GameObject> { leader, member });
		leader.transform.position = new Vector3 (0f, 0f, 10f);
		Host.Run (3f);
		Assert.InRange (Vector3.Distance (member.transform.position, leader.transform.position), 1f, 2f);

		// While an event runs the member does not move, even when the leader moves 20 m further
		// away.
		dataSet.eo.eventOperating = true;
		Vector3 stay = member.transform.position;
		leader.transform.position = new Vector3 (0f, 0f, 30f);
		Host.Run (2f);
		Assert.Equal (stay, member.transform.position);
	}

	[Fact]
	public void OutlinesJoinTheCameraEffectWhileEnabled () {
		GameObject cam = new GameObject ("camera");
		cam.AddComponent<Camera> ();
		cakeslice.OutlineEffect effect = cam.AddComponent<cakeslice.OutlineEffect> ();
		GameObject map = new GameObject ("miniMap");
		map.AddComponent<MeshRenderer> ();
		cakeslice.Outline outline = map.AddComponent<cakeslice.Outline> ();
		// Adding the Outline registers it with the camera's effect at once, and disabling it
		// removes it.
		Assert.Contains (outline, effect.outlines);
		outline.enabled = false;
		Assert.DoesNotContain (outline, effect.outlines);
	}
}

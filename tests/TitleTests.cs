using UnityEngine;
using Xunit;

// Job 2: the title screen, as the start lays it out.
public class TitleTests : GameTest {

	[Fact]
	public void TitleShowsTheLanguagesImageAndStepsThroughTheTunes () {
		PlayerPrefs.SetString ("languageOption", "ja");
		// The stored tune list is comma-separated, and the title starts on its first entry.
		PlayerPrefs.SetString ("music", "BGM_AiruddyHouse,BGM_DollRoom");
		DataSet dataSet = BuildUI ();
		TitleManager title = GameHost.BuildTitle ();
		Host.Run (1f);
		Assert.Equal ("title_ja", title.titleImage.sprite.name);
		Assert.Equal (dataSet.GetName ("BGM_AiruddyHouse"), title.musicNameText.text);
		Assert.Equal ("BGM_AiruddyHouse", dataSet.nowBGM);
		Assert.NotNull (GameObject.Find ("musicButton"));

		Click ("musicButton/button_next");
		Assert.Equal (dataSet.GetName ("BGM_DollRoom"), title.musicNameText.text);
		// The shown name must be the looked-up display name, never the raw tune key.
		Assert.NotEqual ("BGM_DollRoom", title.musicNameText.text);
		Assert.Equal ("BGM_DollRoom", dataSet.nowBGM);
		// One step from the first of two tunes gives the counter "<2/2>".
		Assert.Equal ("<2/2>", title.musicCountText.text);
	}

	// The "friend" list a finished game stores: the doll witch sits at the title with her tune until she has returned.
	[Theory]
	[InlineData ("airuddy_1", "airuddy_1(Clone)", "BGM_DollRoom")]
	[InlineData ("airuddy_1,airuddyReturn", "iruddy_0", "BGM_AiruddyHouse")]
	public void TitleSeatsTheDollWitchWithHerTuneUntilSheReturned (string friend, string seated, string tune) {
		// The stored friend list is also comma-separated.
		PlayerPrefs.SetString ("friend", friend);
		PlayerPrefs.SetString ("music", "BGM_AiruddyHouse,BGM_DollRoom");
		DataSet dataSet = BuildUI ();
		TitleManager title = GameHost.BuildTitle ();
		Host.Run (1f);
		Assert.Equal (seated, title.playerObj.name);
		Assert.Equal (tune, dataSet.nowBGM);
	}
}

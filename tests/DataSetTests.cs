// DataSet: saves, inventory, language and stat sums, through the system the host lays out.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DataSetTests : GameTest {

	/// <summary>
	/// Saves survive Host.Reset, so a fresh system from here can load what an earlier one saved.
	/// </summary>
	static DataSet Start () {
		DataSet dataSet = GameHost.BuildSystem ();
		Host.Frame ();
		return dataSet;
	}

	[Fact]
	public void SaveStringRestoresTheStateAndKeepsTheFieldsOthersRead () {
		DataSet dataSet = Start ();
		dataSet.nowSceneName = "DampWood";
		dataSet.nowStoryLine = 3;
		dataSet.AddDays (7);
		dataSet.AddItem ("cloth", 4);
		dataSet.AddItem ("gold", 120);
		dataSet.AddMagic ("m#innc3fire", 1);
		dataSet.AddDoll ("boar");
		dataSet.switchList[228] = true;
		dataSet.maxHp[0] = 80;
		dataSet.str[0] = 25;
		dataSet.PlusHistoryTime (130);
		dataSet.AutoSave ();

		// AutoSave writes slot 1000 as one '|' separated string: days, story line, a positive
		// time, the scene, switches at field 19 and dolls at field 23.
		string[] f = PlayerPrefs.GetString ("diary_1000").Split ('|');
		Assert.True (f.Length > 50);
		Assert.Equal ("7", f[0]);
		Assert.Equal ("3", f[1]);
		Assert.True (float.Parse (f[2]) > 0f);
		Assert.Equal ("DampWood", f[3]);
		Assert.True (dataSet.ParseToBoolList (f[19])[228]);
		// An untouched switch saves as false.
		Assert.False (dataSet.ParseToBoolList (f[19])[395]);
		// AddDoll stores a doll as its id plus a count, here "boar+1".
		Assert.Equal (new[] { "boar+1" }, dataSet.ParseToStringList (f[23]));

		Host.Reset ();
		dataSet = Start ();
		// The fresh system starts empty, so the counts below come only from LoadData.
		Assert.Equal (0, dataSet.CountItem ("cloth"));
		dataSet.LoadData (1000);
		Assert.Equal (7, dataSet.days);
		Assert.Equal ("DampWood", dataSet.nowSceneName);
		Assert.Equal (4, dataSet.CountItem ("cloth"));
		Assert.Equal (120, dataSet.gold);
		Assert.Equal (new[] { "m#innc3fire+1" }, dataSet.magicList);
		Assert.True (dataSet.switchList[228]);
		Assert.Equal (80L, dataSet.maxHp[0]);
		Assert.Equal (25L, dataSet.str[0]);
		Assert.Equal (1, dataSet.sportTimes);
		// The 130 given to PlusHistoryTime comes back as one sport time and 30 percent.
		Assert.Equal (30, dataSet.GetSportTimePercent ());
	}

	[Fact]
	public void ItemsAreCountedAsIdPlusCount () {
		DataSet dataSet = Start ();
		// An entry without "+count" counts as 1.
		dataSet.myItemList.Add ("wand_1");
		dataSet.AddItem ("cloth", 4);
		// Adding to an existing id merges the counts: 4 + 2 gives "cloth+6".
		dataSet.AddItem ("cloth", 2);
		Assert.Contains ("cloth+6", dataSet.myItemList);
		Assert.Equal (1, dataSet.CountItem ("wand_1"));
		Assert.Equal (6, dataSet.CountItem ("cloth"));
		Assert.Equal (0, dataSet.CountItem ("rock-a"));
		// RemoveItem returns what is left: 6 - 4 = 2, then 2 - 2 = 0, and at 0 the entry is gone.
		Assert.Equal (2, dataSet.RemoveItem ("cloth", 4));
		Assert.Contains ("cloth+2", dataSet.myItemList);
		Assert.Equal (0, dataSet.RemoveItem ("cloth", 2));
		Assert.DoesNotContain (dataSet.myItemList, s => s.StartsWith ("cloth"));
		// The "+3" count is ignored when looking up the item's index.
		int n = dataSet.GetItemNumByID ("potion_hp+3");
		Assert.Equal ("potion_hp", dataSet.itemNameInfo[n].id);
		Assert.Equal ("portion_hp", dataSet.itemInfo[n].type);
		Assert.Equal ("itemSprite_potion_hp", dataSet.GetItemImageNameByID ("potion_hp"));
	}

	[Fact]
	public void TextsFollowTheChosenLanguage () {
		Application.systemLanguage = SystemLanguage.Korean;
		// With no saved option, a Korean system language gives "kr".
		Assert.Equal ("kr", Start ().language);

		Host.Reset ();
		// A saved language option wins over the system language.
		PlayerPrefs.SetString ("languageOption", "ja");
		DataSet dataSet = Start ();
		TitleManager title = GameHost.BuildTitle ();
		Host.Frame ();
		Assert.Equal ("ja", dataSet.language);
		Assert.Equal ("title_ja", title.titleImage.sprite.name);
		Assert.Equal ("HP", dataSet.GetInfoText (13));
		Assert.Equal ("Airuddy's House", title.musicNameText.text);
		Assert.Equal ("Chapter 1\nStory line 1", dataSet.GetInfoText (222));
		Assert.Equal ("History time x#num", dataSet.GetStoryText (270));
	}

	[Fact]
	public void StatSumsCountEquipment () {
		DataSet dataSet = Start ();
		dataSet.sp[0] = 100;
		dataSet.def[0] = 20;
		Assert.Equal (100L, dataSet.GetSP ());
		Assert.Equal (20L, dataSet.GetDef ());
		// wand_2 and Liat armor on, as Player.SetWeapon / SetPendant set them
		dataSet.spEffect_weapon = 1.3f;
		dataSet.defRateByArmor = 1.3f;
		dataSet.defByArmor = 10;
		// SP is multiplied by the weapon effect: 100 × 1.3 = 130. Defence is multiplied by the
		// armor rate and then the armor's defence is added: 20 × 1.3 + 10 = 36.
		Assert.Equal (130L, dataSet.GetSP ());
		Assert.Equal (36L, dataSet.GetDef ());
		dataSet.spEffect_weapon = 1f;
		dataSet.defRateByArmor = 1f;
		dataSet.defByArmor = 0;
		Assert.Equal (100L, dataSet.GetSP ());
		Assert.Equal (20L, dataSet.GetDef ());
	}
}

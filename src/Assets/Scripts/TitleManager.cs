/*
 * Drives the title screen. Start picks the localized title sprite, builds the music playlist from
 * the "music" pref, removes buttons that don't apply and places characters from the "friend" pref,
 * while delayed Invoke calls start the BGM and the recurring yawn. ChangeBGM cycles playNum
 * through musicList and updates the track name, counter and icon speed. NewStoryFinal overwrites
 * the shared DataSet with starting values and fades to WitchHouse. Continue instead fades into
 * LoadAutoSavedData, which restores save slot 1000.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour {
	
	private DataSet dataSet;
	public GameObject playerObj;
	public GameObject playerFace;
	public List<string> musicList = new List<string>();
	public Text musicNameText;
	/// <summary>
	/// Index into musicList of the current track; ChangeBGM wraps it at both ends.
	/// </summary>
	private int playNum;
	public Animator musicIcon;
	public Text musicCountText;
	public List<Sprite> titleList = new List<Sprite>();
	public Image titleImage;
	/// <summary>
	/// Delay before the first yawn; Emotion then replaces it with a random whole-number delay of 6,
	/// 7 or 8 seconds.
	/// </summary>
	private float emotionTiming = 3.5f;
	public Material whitePlan;
	private static Dictionary<string, int> acn;

	void Start () {
		dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		// Sets the shared material's tint alpha to 0 so it begins fully transparent.
		whitePlan.SetColor ("_TintColor", new Color(1.0f, 1.0f, 1.0f, 0f));
		// A language other than the five listed leaves the title image as set in the scene; "en"
		// removes the image entirely.
		switch (dataSet.language) {
		case "kr":
			titleImage.sprite = titleList[0];
			break;
		case "en":
			Destroy(titleImage.gameObject);
			break;
		case "ja":
			titleImage.sprite = titleList[2];
			break;
		case "cn":
			titleImage.sprite = titleList[3];
			break;
		case "tw":
			titleImage.sprite = titleList[4];
			break;
		}
		// Stops the current track first. PlayBGM runs half a second later, after Start has filled
		// musicList below.
		dataSet.PlayBGM("StopBGM");
		Invoke("PlayBGM", 0.5f);
		Invoke("Emotion", emotionTiming);
		
		// The pref holds comma-separated track names, and empty pieces from stray commas are
		// skipped; a missing pref reads as an empty string, so it and "none" both fall back to one
		// default track.
		if (PlayerPrefs.GetString("music").Length > 0 && PlayerPrefs.GetString("music") != "none") {
			string[] tempMusicNum = PlayerPrefs.GetString("music").Split(',');
			for (int i = 0; i < tempMusicNum.Length; i++) {
				if (tempMusicNum[i].Length > 0) {
					musicList.Add(tempMusicNum[i]);
				}
			}
		}
		else {
			musicList.Add("BGM_AiruddyHouse");
		}
		
		// With fewer than two tracks there is nothing to cycle, so the music button is removed.
		if (musicList.Count < 2) {
			Destroy(GameObject.Find("musicButton").gameObject);
		}
		// set text
		musicNameText.text = dataSet.GetName(musicList[0]);
		
		if (PlayerPrefs.GetInt("taptap") == 1) {
			Destroy(GameObject.Find("button_login").gameObject);
		}
		
		SetCharacter();
	}
	
	/// <summary>
	/// Spawns title characters listed in the "friend" pref. An entry without "airuddy" spawns a
	/// prefab at the scene marker of the same derived name. airuddy_2 replaces the iruddy_0
	/// placeholder, and so does airuddy_1 when the pref contains neither airuddy_2 nor
	/// airuddyReturn; the replacement becomes playerObj and playerFace, which Emotion animates
	/// later.
	/// </summary>
	void SetCharacter () {
		bool wearBigHat = false;
		if (PlayerPrefs.HasKey("friend")) {
			string tempS = PlayerPrefs.GetString("friend");
			if (tempS.Contains("airuddy_2")) {
				wearBigHat = true;
			}
			if (tempS != "none") {
				string[] stemp = tempS.Split(',');
				for (int i = 0; i < stemp.Length; i++) {
					if (stemp[i].Length > 0) {
						if (!stemp[i].Contains("airuddy")) {
							string gt = "0_title_" + stemp[i];
							// Load and Find share the name 0_title_<entry>, so each such friend
							// needs both a prefab under Resources/Character and a matching marker
							// in the scene.
							Instantiate (Resources.Load ("Character/" + gt) as GameObject, GameObject.Find(gt).transform.position, Quaternion.identity);
						}
						else if (stemp[i] == "airuddy_2") {
							GameObject tempX = GameObject.Find("iruddy_0");
							// Copies the placeholder's position, rotation and scale and then
							// destroys it, so only one seated character remains.
							GameObject airuddy = Instantiate(Resources.Load("Character/airuddy_2") as GameObject, tempX.transform.position, tempX.transform.rotation);
							airuddy.GetComponent<Animator>().Play("titleSit2");
							playerObj = airuddy;
							playerFace = playerObj.transform.Find("head").gameObject;
							Destroy (GameObject.Find("failureObj").gameObject);
							airuddy.transform.localScale = tempX.transform.localScale;
							Destroy(tempX);
						}
						else if (!wearBigHat && stemp[i] == "airuddy_1" && !PlayerPrefs.GetString("friend").Contains("airuddyReturn")) {
							Destroy (GameObject.Find("failure").gameObject);
							GameObject tempX = GameObject.Find("iruddy_0");
							GameObject airuddy = Instantiate(Resources.Load("Character/airuddy_1") as GameObject, tempX.transform.position, tempX.transform.rotation);
							airuddy.GetComponent<Animator>().Play("titleSit2");
							playerObj = airuddy;
							playerFace = playerObj.transform.Find("head").gameObject;
							airuddy.transform.localScale = tempX.transform.localScale;
							Destroy(tempX);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Chooses the starting track: BGM_ending2 when the music pref contains that text; otherwise
	/// BGM_DollRoom when airuddy_1 is a friend without airuddyReturn; otherwise the track at
	/// playNum, which starts at 0. If the chosen name is not an exact musicList entry, no track is
	/// started.
	/// </summary>
	void PlayBGM () {
		bool roomMusic = false;
		if (PlayerPrefs.HasKey("music")) {
			if (PlayerPrefs.GetString("music").Contains("BGM_ending2")) {
				roomMusic = true;
			}
		}
		if (roomMusic) {
			for (int i = 0; i < musicList.Count; i++) {
				if (musicList[i] == "BGM_ending2") {
					playNum = i;
					// Passing 0 plays the track at playNum as it is, without stepping.
					ChangeBGM(0);
					break;
				}
			}
		}
		else if (PlayerPrefs.GetString("friend").Contains("airuddy_1") && !PlayerPrefs.GetString("friend").Contains("airuddyReturn")) {
			for (int i = 0; i < musicList.Count; i++) {
				if (musicList[i] == "BGM_DollRoom") {
					playNum = i;
					ChangeBGM(0);
					break;
				}
			}
		}
		else {
			ChangeBGM(0);
		}
		
	}
		
	/// <summary>
	/// Steps playNum by num, sending any overshoot to 0 and any undershoot to the last index, then
	/// plays that track. For example, from index 2 of 3 tracks, num 1 wraps to index 0 and the
	/// counter reads &lt;1/3&gt;. Without a musicIcon it only plays the default house track.
	/// </summary>
	void ChangeBGM (int num) {
		if (musicIcon) {
			playNum += num;
			if (playNum > musicList.Count - 1) {
				playNum = 0;
			}
			else if (playNum < 0) {
				playNum = musicList.Count - 1;
			}
			dataSet.PlayBGM(musicList[playNum]);
			// text
			musicNameText.text = dataSet.GetName(musicList[playNum]);
			// icon
			musicIcon.speed = 2;
			switch (musicList[playNum]) {
				case "BGM_accident_big": musicIcon.speed = 1; break;
				case "BGM_accident": musicIcon.speed = 4; break;
				case "BGM_dark": musicIcon.speed = 1; break;
				case "BGM_ending2": musicIcon.speed = 1; break;
				case "BGM_love": musicIcon.speed = 1; break;
				case "BGM_battle_3": musicIcon.speed = 3; break;
				case "BGM_emergency": musicIcon.speed = 4; break;
				case "BGM_Spring": musicIcon.speed = 1; break;
				case "BGM_sad": musicIcon.speed = 0.5f; break;
				case "BGM_sad2": musicIcon.speed = 1f; break;
				case "BGM_peace": musicIcon.speed = 0.5f; break;
			}
			// count
			musicCountText.text = "<" + (playNum + 1) + "/" + musicList.Count + ">";
		}
		else {
			dataSet.PlayBGM("BGM_AiruddyHouse");
		}
	}
	
	/// <summary>
	/// Crossfades the player into a yawn pose and yawn face, schedules the normal face 1.9 seconds
	/// later, and re-invokes itself after 6 to 8 seconds so the yawn repeats.
	/// </summary>
	void Emotion () {
		playerObj.GetComponent<Animator>().CrossFade ("titleSit3", 0.2f);
		Texture yawnTex = Resources.Load("Face/airuddy_face_yawn") as Texture;
		playerFace.GetComponent<SkinnedMeshRenderer>().material.mainTexture = yawnTex; 
		// The emission map is swapped along with the main texture so the glow matches the face
		// shown.
		playerFace.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_EmissionMap", yawnTex);
		emotionTiming = Random.Range (6, 9);
		Invoke ("SetFaceNormal", 1.9f);
		Invoke ("Emotion", emotionTiming);
	}
	
	void SetFaceNormal () {
		Texture normalTex = Resources.Load("Face/airuddy_face_normal") as Texture;
		playerFace.GetComponent<SkinnedMeshRenderer>().material.mainTexture = normalTex; 
		playerFace.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_EmissionMap", normalTex);
	}
	
	void NewStory () {
		// Hands this object and the method name NewStoryFinal to the question panel.
		dataSet.ui.MakeQuestionPanel(628, gameObject, "NewStoryFinal");
	}
	
	/// <summary>
	/// Resets the shared DataSet to a new-game state: items, recipes, quests, warps, skill levels,
	/// the first party member's stats and every switch. It then fades out and calls
	/// ChangeSceneToHome.
	/// </summary>
	void NewStoryFinal () {
		dataSet.ui.CloseWindow();
		
		// Each entry has the form scene:track, and the array replaces dataSet.listBGM wholesale.
		string[] mList = new string[] {
			"CenterValley:StopBGM",
			"BoarField:BGM_ShubetRoad",
			"Castle_prison:BGM_dark",
			"Castle_shubet:BGM_wind",
			"Cave_darkMerchant:BGM_darkCave",
			"Cave_darkStone:BGM_darkCave",
			"Cave_fire:BGM_ShubetRoad",
			"Cave_fire2:BGM_cave",
			"Cave_ice:BGM_darkCave",
			"Cave_mine:BGM_darkCave",
			"Cave_mine_zeeb:BGM_darkCave",
			"DampCave:BGM_cave",
			"DampCave_2:BGM_cave",
			"DampCave_3:BGM_cave",
			"DampCave_4:BGM_cave",
			"DampWood:BGM_DampWood",
			"DampWood_east:BGM_DampWood",
			"DampWood_north:BGM_DampWood",
			"DampWood_west_1:BGM_DampWood",
			"Desert_Liat:BGM_desert",
			"DragonValley_0:BGM_dragon",
			"DragonValley_1:BGM_dragon",
			"DragonValley_ent:BGM_dragon",
			"DragonValley_lightening:BGM_dragon",
			"DragonValley_magric:BGM_dragon",
			"Dream_Levgato:BGM_Spring",
			"Forest_altar:BGM_Spring",
			"House_estherRoom:BGM_Shubet",
			"House_grand:BGM_DollRoom",
			"House_kitchen:BGM_Shubet",
			"Mountain_Shubet:BGM_wind",
			"Room_Vernic:BGM_DollRoom",
			"Shelter_yohanes:BGM_warRoom",
			"ShubetRoad_0:BGM_ShubetRoad",
			"ShubetRoad_1:BGM_ShubetRoad",
			"ShubetVillage_door:BGM_ShubetRoad",
			"ShubetVillage_door_2:BGM_ShubetRoad",
			"ShubetVillage_inner_1:BGM_Shubet",
			"ShubetVillage_kingHouse:BGM_Shubet",
			"Spring_Levgato:BGM_Spring",
			"Spring_Levgato_inner:BGM_Spring",
			"Spring_Mari:BGM_Spring",
			"Spring_Mari_inner:BGM_Spring",
			"Spring_Morell_inner:BGM_Spring",
			"Spring_Morell:BGM_Spring",
			"Temple_Mari:BGM_Spring",
			"Temple_Mari_inner:BGM_Spring",
			"Temple_Morell:BGM_Spring",
			"Village_Liat:BGM_Liat",
			"Village_zeeb:BGM_Zeeb",
			"Wadirum:BGM_desert",
			"WarriorCamp_east:BGM_ShubetRoad",
			"WarriorCamp_Liat:BGM_desert",
			"WarriorCamp_Shubet:BGM_ShubetRoad",
			"WarriorCamp_south:BGM_desert",
			"Way_Center:BGM_Zeeb",
			"Way_Liatrid_0:BGM_ShubetRoad",
			"Way_Liatrid_1:BGM_desert",
			"WitchHouse:BGM_DollRoom",
			"CenterValley:BGM_wind",
			"Forest_evil:BGM_dark",
			"Cave_ice2:BGM_dark",
			"SouthBeach:BGM_wind",
			"Spring_Morell_under:BGM_dark",
			"Spring_Mari_under:BGM_dark",
			"EastSea_under:BGM_cave",
			"Cave_ice2:BGM_dark",
			"Desert_south:BGM_desert",
			"Title:BGM_AiruddyHouse",
			"Desert_west:BGM_wind",
			"House_gallery:BGM_Shubet"
		};
		dataSet.pendant = "soulButton";
		dataSet.wolfPlusAgtRate = 1;
		dataSet.wolfPlusDefRate = 1;
		dataSet.wolfPlusStrRate = 1;
		dataSet.strPointByItem_rate = 0;
		dataSet.spPointByItem_rate = 0;
		dataSet.myItemList.Clear();
		dataSet.myItemList.Add("soulStone");
		dataSet.myItemList.Add("wand_1");
		dataSet.myItemList.Add("soulButton");
		dataSet.myItemList.Add("rock-a");
		dataSet.AddItem("cloth", 4);
		dataSet.AddItem("yellowDust", 2);
		dataSet.walkSpeed = dataSet.GetWalkSpeed();
		dataSet.listBGM = mList;
		// making list
		string[] t0 = dataSet.newMakingList[1].Split(',');
		dataSet.makingList.Clear();
		dataSet.makingList.Add("m#innc3fire");
		dataSet.makingList.Add("m#midc3double");
		dataSet.makingList.Add("m#outc3save");
		dataSet.makingList.Add("wand_1");
		dataSet.makingList.Add("wand_2");
		for (int i = 0; i < t0.Length; i++) {
			dataSet.makingList.Add(t0[i]);
		}
		// quest
		dataSet.simpleQuestList.Clear();
		dataSet.questList.Clear();
		dataSet.simpleQuestInt = new int[0];
		dataSet.simpleQuestSwitchNum = new int[0];
		// warp list
		dataSet.warpList.Clear();
		dataSet.warpList.Add("WitchHouse");
		// level
		dataSet.attackLevel = 2;
		dataSet.magicSwordLevel = 0;
		dataSet.makingLevel = 1;
		dataSet.magicLevel = 1;
		dataSet.soulStoneLevel = 1;
		dataSet.defenceLevel = 1;
		// own status
		dataSet.hp[0] = 80;
		dataSet.maxHp[0] = 80;
		dataSet.mp[0] = 170;
		dataSet.maxMp[0] = 170;
		dataSet.sp[0] = 29;
		dataSet.str[0] = 25;
		dataSet.agt[0] = 12;
		dataSet.def[0] = 2;
		dataSet.actPattern[0] = "controll,attack,magic,item,doll,defence_old,escape";
		// switch
		for (int i = 0; i < dataSet.switchList.Count; i++) {
			dataSet.switchList[i] = false;
		}
		
		// Marks an event as running during the fade; ChangeSceneToHome clears it again.
		dataSet.eo.eventOperating = true;
		dataSet.ui.SetFadePanel(gameObject, "ChangeSceneToHome", 1f, false);
	}
	
	void OpenDiary () {
		dataSet.ui.MakePanel ("diaryPanel");
	}
	
	void Continue () {
		// Continues only when the diary_1000 pref exists, matching the slot number that
		// LoadAutoSavedData loads; otherwise it shows info text 247.
		if (PlayerPrefs.HasKey("diary_1000")) {
			dataSet.titleMode = false;
			dataSet.ui.ShowInfoText (245, 0);
			dataSet.eo.eventOperating = true;
			dataSet.ui.SetFadePanel(gameObject, "LoadAutoSavedData", 1.5f, false);
		}
		else {
			dataSet.ui.ShowInfoText(247, 0);
		}
	}
	
	void LoadAutoSavedData () {
		dataSet.LoadData(1000);
		// Switches to whatever scene nowSceneName holds once LoadData has run.
		dataSet.ChangeScene(dataSet.nowSceneName);
	}
	
	void ChangeSceneToHome () {
		// Clears titleMode and eventOperating before the scene change, undoing the flags set
		// during NewStoryFinal.
		dataSet.titleMode = false;
		dataSet.nowSceneName = "WitchHouse";
		dataSet.eo.eventOperating = false;
		dataSet.ChangeScene(dataSet.nowSceneName);
	}
}

/*
 * Holds the game's state and is the hub other parts reach through: data tables, party stats,
 * inventory, switches, quests and records, sound, scene changes and saves. Awake reads the
 * language and sound options from PlayerPrefs, makes two audio sources and loads tables, with
 * texts per language falling back to English. Start binds UIOperator, EventOperator and
 * BattleSystem, keeps the object through scene loads, and on the loading scene goes on to the
 * stored scene. SetScene places the player, camera and music and autosaves. GetNowData packs the
 * state into one '|' string that LoadData reads back field by field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class DataSet : MonoBehaviour {

	public UIOperator ui;
	public EventOperator eo;
	public BattleSystem bs;
	public HomeController homeController;
	/// <summary>
	/// False until Start has run; OnLevelWasLoaded does nothing before then.
	/// </summary>
	public bool dataSetSetting;
	public string language = "en";
	public bool multiLanguage;

	// tables (Resources/Data, texts in Resources/Data/<language>)
	public List<itemStat> itemInfo = new List<itemStat>();
	public List<itemNameStat> itemNameInfo = new List<itemNameStat>();
	public List<magicStat> magicStats = new List<magicStat>();
	public List<magicNameStat> magicNameStats = new List<magicNameStat>();
	public List<enemyStat> enemyStats = new List<enemyStat>();
	public List<enemyNameStat> enemyNameStat = new List<enemyNameStat>();
	public List<dollStat> dollStats = new List<dollStat>();
	public List<dollNameStat> dollNameStat = new List<dollNameStat>();
	/// <summary>
	/// Table name to key to columns after the key; also holds "enemySprites" from the enemy table.
	/// </summary>
	Dictionary<string, Dictionary<string, string[]>> texts = new Dictionary<string, Dictionary<string, string[]>>();
	/// <summary>
	/// Stat tables are the same for every language; the text tables are loaded per language.
	/// </summary>
	static readonly string[] statTables = {"items", "magic", "enemies", "dolls"};
	static readonly string[] textTables = {"infoText", "names", "story", "talk", "itemNames", "magicNames", "enemyNames", "dollNames"};
	/// <summary>
	/// ParseToBoolList pads loaded switch lists to this length.
	/// </summary>
	const int switchCount = 500;

	// party and scene
	public GameObject playerObj;
	public GameObject leaderObj;
	public string leaderObjName = string.Empty;
	/// <summary>
	/// Rebuilt by SetScene: the player first, then the leader if it is a different object.
	/// </summary>
	public List<GameObject> members = new List<GameObject>();
	public string nowSceneName = "Title";
	public string nowHomeName = "WitchHouse";
	public bool nowHome;
	public bool titleMode = true;
	/// <summary>
	/// Zero means no stored position: SetScene moves the player only when this is not zero.
	/// </summary>
	public Vector3 startPoint;
	public string startPointName = string.Empty;
	public float startAngle;
	public bool warped;
	public bool afterSleep;
	public bool nightMode;
	public bool noPlayUI;
	public float nowMapBasicView;
	public bool miniMapOn;
	public bool triggerStaying;
	public EventLoader lastEvent;
	public GameObject lastEventObj;
	public bool nowUnderFloor;
	public string nowTouchedDollName = string.Empty;
	public bool sporting;
	public string savedDiaryName = string.Empty;

	// player state: stat arrays per party member ([0] the player)
	public List<long> hp = new List<long>(new long[4]);
	public List<long> maxHp = new List<long>(new long[4]);
	public List<long> mp = new List<long>(new long[4]);
	public List<long> maxMp = new List<long>(new long[4]);
	public List<long> sp = new List<long>(new long[4]);
	public List<long> str = new List<long>(new long[4]);
	public List<long> agt = new List<long>(new long[4]);
	public List<long> def = new List<long>(new long[4]);
	public string[] actPattern = {"controll,attack,magic,item,doll,defence_old,escape", "attack", "attack", "attack"};
	public float limitHP = 5000f, limitMP = 5000f, limitSP = 2000f, limitSTR = 2000f, limitAGT = 1000f, limitDEF = 1000f;
	public float soul;
	public float maxSoul = 100f;
	public int soulStoneLevel = 1;
	public int gold;
	public int days;
	public int historyTime;
	public int homeOutHistoryTime;
	public float playTimes;
	public int sportTimes;
	/// <summary>
	/// 25 slots, −1 for each empty one.
	/// </summary>
	public int[] sportSetting = Enumerable.Repeat(-1, 25).ToArray();
	public float walkSpeed = 4.5f;
	public int nowStoryLine = 1;
	public List<bool> switchList = new List<bool>(new bool[switchCount]);

	// levels: the stat a step needs and what it gives
	public int attackLevel = 2;
	public long[] attackLevelHp = {0, 0, 0, 150, 250, 400, 600, 900};
	public int defenceLevel = 1;
	public long[] defenceLevelDef = {0, 0, 10, 25, 50, 90, 150, 250};
	public float[] defenceRate = {0f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1f, 1.2f};
	public float[] recoverRateByDefence = {0f, 0.03f, 0.04f, 0.05f, 0.06f, 0.07f, 0.08f, 0.1f};
	public int magicLevel = 1;
	public long[] magicLevelSp = {0, 0, 50, 90, 150, 230, 330, 450};
	public string[] newMagicList = {"", "", "m#innc4fire,m#innc4ice", "m#innc5thunder", "m#innc5recoverHP", "m#innc6fire", "m#innc6normal", "m#innc7normal"};
	public int magicSwordLevel;
	public long[] magicSwordLevelSp = {0, 60, 120, 200, 300, 450};
	public int makingLevel = 1;
	public long[] makingLevelAverage = {0, 0, 40, 70, 110, 160, 230, 320};
	public string[] newMakingList = {"", "potion_hp,potion_mp", "statUp_hp,tent", "stimulus_sp,stimulus_str", "statUp_sp,statUp_str", "statUp_agt,statUp_def", "wand_3", "wand_4"};
	public List<string> itemMakingList1 = new List<string>{"potion_hp", "potion_mp", "tent", "wand_1", "wand_2"};
	public int attackCount;
	public int magicCount;

	// inventory, magic, dolls
	public List<string> myItemList = new List<string>();
	public List<string> fastItemList = new List<string>();
	public List<string> makingList = new List<string>();
	public List<string> magicBookList = new List<string>();
	public List<string> magicList = new List<string>();
	/// <summary>
	/// Each slot is "main,sub,sub", so it splits into three ids; ",," is an empty slot.
	/// </summary>
	public string[] magicSlot = {",,", ",,", ",,"};
	/// <summary>
	/// Three ids that, when the first is not empty, override the slot presets in GetMagicPower.
	/// </summary>
	public string[] centerSlot = {"", "", ""};
	public long nowMagicPower;
	public long nowNeedMp;
	public string instNewMagicString = string.Empty;
	public string nowMakingTarget = string.Empty;
	public int nowMakingCount;
	public List<string> dollList = new List<string>();
	public string nowDollName = string.Empty;
	public string ridingDollName = string.Empty;
	public bool ridingMode;
	public string airuddyObjName = "airuddy_0";

	// records
	public List<string> storyList = new List<string>();
	public List<string> questList = new List<string>();
	public List<string> simpleQuestList = new List<string>();
	public int[] simpleQuestInt = new int[0];
	public int[] simpleQuestSwitchNum = new int[0];
	public List<string> warpList = new List<string>();
	public List<string> areaList = new List<string>();
	public List<string> tresureBoxList = new List<string>();
	/// <summary>
	/// Entries "scene/object:time", written by AddRegenList.
	/// </summary>
	List<string> regenList = new List<string>();
	public List<string> enemyListForInfo = new List<string>();
	public List<string> tutoWindowList = new List<string>();

	// equipment, pendant, riding and battle effects on the stat sums
	public string weapon = "wand_1";
	public string pendant = "soulButton";
	/// <summary>
	/// Rate fields start at 1 when they multiply and at 0 when they add.
	/// </summary>
	public float strEffect_weapon = 1f, spEffect_weapon = 1f, strEffect_weapon_plusRate, strEffect_weapon_plusRateUnit, weaponAgtRate = 1f, weaponFireDamageRate = 1f, weaponIceDamageRate = 1f;
	public long strPoint_weapon;
	public float strEffect_lala, spEffect_lala, defEffect_lala, agtEffect_lala;
	public long strPointByItem_rate, spPointByItem_rate;
	public float defRateByArmor = 1f, agtRateByPendant = 1f;
	public int defByArmor, agtIntByPendant;
	public float hpRecoverRateByPendant, mpRecoverRateByPendant;
	public long hpRecoverIntByPendant, mpRecoverIntByPendant;
	public bool firePendant, windPendant, defPendant, addPendant, silverPendant, hectorPocket, levgatoRing, philiaDefence;
	public float wolfPlusStrRate = 1f, wolfPlusAgtRate = 1f, wolfPlusDefRate = 1f, speedRateByDoll = 1f, damageSaveRateByDoll = 1f;
	public int agtIntByRiding;
	public long defIntByRiding;
	public long defenceModePlusDef;
	public float thunderMagicMpRate = 1f;
	public bool noMagic;
	public int spendingBattleTime;

	// sound
	public bool soundOn;
	public bool BGMon;
	public bool volumeDown;
	public bool silentOneTime;
	public string nowBGM = string.Empty;
	public string[] listBGM = new string[0];
	/// <summary>
	/// One source for one-shot sounds, one looping source for music.
	/// </summary>
	AudioSource soundSource;
	AudioSource bgmSource;
	float fadeTime;

	void Awake () {
		// A saved language option wins; otherwise the system language is mapped, with English for
		// any language not listed.
		if (PlayerPrefs.HasKey("languageOption")) {
			language = PlayerPrefs.GetString("languageOption");
		} else {
			switch (Application.systemLanguage) {
			case SystemLanguage.Korean: language = "kr"; break;
			case SystemLanguage.Japanese: language = "ja"; break;
			case SystemLanguage.ChineseSimplified: language = "cn"; break;
			case SystemLanguage.ChineseTraditional: language = "tw"; break;
			default: language = "en"; break;
			}
		}
		multiLanguage = PlayerPrefs.GetInt("multiLanguage") == 1;
		// Sound and music default to on for a first start.
		if (!PlayerPrefs.HasKey("soundOption")) PlayerPrefs.SetInt("soundOption", 1);
		if (!PlayerPrefs.HasKey("BGMOption")) PlayerPrefs.SetInt("BGMOption", 1);
		soundOn = PlayerPrefs.GetInt("soundOption") == 1;
		BGMon = PlayerPrefs.GetInt("BGMOption") == 1;
		soundSource = gameObject.AddComponent<AudioSource>();
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		// Each stat table is read from Resources/Data/<table>.
		foreach (string t in statTables) LoadTable(t, (Resources.Load("Data/" + t, typeof(TextAsset)) as TextAsset).text);
		foreach (string t in textTables) {
			TextAsset asset = Resources.Load("Data/" + language + "/" + t, typeof(TextAsset)) as TextAsset;
			// A text table missing for the language falls back to the English one.
			LoadTable(t, (asset ?? Resources.Load("Data/en/" + t, typeof(TextAsset)) as TextAsset).text);
		}
		// Must come after the tables, because names are looked up by the stat rows' ids.
		SetNameLists();
	}

	void Start () {
		ui = GetComponent<UIOperator>();
		eo = GetComponent<EventOperator>();
		bs = GetComponent<BattleSystem>();
		// The object and its components survive scene loads, so all state here lasts across maps.
		DontDestroyOnLoad(gameObject);
		dataSetSetting = true;
		ui.SetStart();
		// the loading scene's system goes on to the scene the start stored (the title)
		if (GetNowSceneName() == "LoadingScene") ChangeScene(PlayerPrefs.GetString("StartScene"));
	}

	// a new scene: the UI binds to its Canvas and camera, no event runs yet and no old panel is open
	void OnLevelWasLoaded () {
		// Rebinds the UI to the new scene, drops any running event and empties the panel stack.
		if (!dataSetSetting) return;	// the system that comes with this scene: its Start sets it up
		ui.SetStart();
		eo.eventOperating = false;
		ui.panelList.Clear();
		ui.nowPanel = null;
		titleMode = GetNowSceneName() == "Title";
	}

	void Update () {
		// Play time counts every frame, including pauses in menus.
		playTimes += Time.deltaTime;
		if (volumeDown) {
			// Example: fadeTime 2 lowers the volume by 0.5 a second, silent after 2 seconds; then
			// the music stops, the volume is reset to 1, and nowBGM is cleared so the same tune
			// can start again.
			bgmSource.volume -= Time.deltaTime / fadeTime;
			if (bgmSource.volume <= 0f) {
				bgmSource.Stop();
				bgmSource.volume = 1f;
				volumeDown = false;
				nowBGM = string.Empty;
			}
		}
	}

	// ---------- tables: one "key<TAB>column<TAB>..." line per entry, "\n" for a line break ----------

	void LoadTable (string table, string text) {
		// Carriage returns are dropped, blank lines skipped, a literal backslash-n becomes a line
		// break, and each line splits on tabs.
		List<string[]> rows = text.Replace("\r", string.Empty).Split('\n').Where(l => l.Length > 0).Select(l => l.Replace("\\n", "\n").Split('\t')).ToList();
		switch (table) {
		case "items":
			// Column order is fixed; a row with fewer columns than read throws.
			itemInfo = rows.Select(r => new itemStat {id = r[0], spriteName = r[1], type = r[2], power = r[3], needItem = r[4], area = r[5], cost = r[6]}).ToList();
			break;
		case "magic":
			magicStats = rows.Select(r => new magicStat {ID = r[0], prop = r[1], needItem = r[2], circleSound = r[3], shakeTiming = r[4], shakePower = r[5], shakeTime = r[6]}).ToList();
			break;
		case "enemies":
			enemyStats = rows.Select(r => new enemyStat {enemyID = r[0], hp = r[1], sp = r[2], att = r[3], agt = r[4], aDef = r[5], mDef = r[6], life = r[7], actPattern = r[8]}).ToList();
			// Column 9 holds the enemy's sprite name, kept as a one-column text table.
			texts["enemySprites"] = rows.ToDictionary(r => r[0], r => new[] {r[9]});
			break;
		case "dolls":
			dollStats = rows.Select(r => new dollStat {id = r[0], hp = r[1], sp = r[2], att = r[3]}).ToList();
			break;
		default:
			// ToDictionary throws on a key that appears twice.
			texts[table] = rows.ToDictionary(r => r[0], r => r.Skip(1).ToArray());
			break;
		}
	}

	// names follow the order of their stat rows, so one index serves both lists
	void SetNameLists () {
		itemNameInfo = itemInfo.Select(s => new itemNameStat {id = s.id, name = Text("itemNames", s.id, 0)}).ToList();
		magicNameStats = magicStats.Select(s => new magicNameStat {id = s.ID, name = Text("magicNames", s.ID, 0), explain = Text("magicNames", s.ID, 1)}).ToList();
		enemyNameStat = enemyStats.Select(s => new enemyNameStat {id = s.enemyID, name = Text("enemyNames", s.enemyID, 0), explain = Text("enemyNames", s.enemyID, 1)}).ToList();
		dollNameStat = dollStats.Select(s => new dollNameStat {name = Text("dollNames", s.id, 0), explain = Text("dollNames", s.id, 1)}).ToList();
	}

	/// <summary>
	/// Returns an empty string when the table, the key or the column is missing, so missing texts
	/// show as blanks.
	/// </summary>
	string Text (string table, string key, int column) {
		Dictionary<string, string[]> t;
		string[] row;
		if (texts.TryGetValue(table, out t) && t.TryGetValue(key, out row) && row.Length > column) return row[column];
		return string.Empty;
	}

	/// <summary>
	/// A coroutine to start with StartCoroutine. Each table is fetched for the current language and
	/// replaces the loaded one only when the request has no error and text came back; then the name
	/// lists are rebuilt.
	/// </summary>
	public IEnumerator DownloadXML () {
		foreach (string t in statTables.Concat(textTables)) {
			WWW www = new WWW("http://saveserver.example/witchSpring3Data.php?table=" + t + "&language=" + language);
			yield return www;
			if (www.error == null && www.text.Length > 0) LoadTable(t, www.text);
		}
		SetNameLists();
	}

	public string GetInfoText (int num) {
		return Text("infoText", num.ToString(), 0);
	}

	public string GetName (string id) {
		string n = Text("names", id, 0);
		// A name that isn't in the table falls back to the id itself.
		return n.Length > 0 ? n : id;
	}

	// a story text is its title, the game's "\n\nn" break, then its body
	public string GetStoryText (int num) {
		string body = Text("story", num.ToString(), 1);
		// A story with no body gives just its title.
		return GetStoryText_title(num) + (body.Length > 0 ? "\n\nn" + body : string.Empty);
	}

	public string GetStoryText_title (int num) {
		return Text("story", num.ToString(), 0);
	}

	public string GetTalkText (int num) {
		return Text("talk", num.ToString(), 0);
	}

	public int GetItemNumByID (string id) {
		// Strips a "+count" suffix; −1 when the id isn't in the item table.
		id = id.Split('+')[0];
		return itemInfo.FindIndex(s => s.id == id);
	}

	public string GetItemImageNameByID (string id) {
		int n = GetItemNumByID(id);
		// An unknown id is used as its own sprite name.
		return n < 0 ? id : itemInfo[n].spriteName;
	}

	public string GetItemExplain (int num) {
		return Text("itemNames", itemInfo[num].id, 1);
	}

	public string GetItemExplain (string id) {
		return GetItemExplain(GetItemNumByID(id));
	}

	public string GetItemExplainWithArea (int num) {
		// Area names come from the item's comma list, with blanks dropped; with no area, info text
		// 87 is shown instead.
		string areas = string.Join(",", itemInfo[num].area.Split(',').Where(a => a.Length > 0).Select(a => GetName(a)));
		return GetItemExplain(num) + "\n\n" + GetInfoText(80) + "\n" + (areas.Length > 0 ? areas : GetInfoText(87));
	}

	public string GetItemExplainWithName (string id) {
		int n = GetItemNumByID(id);
		return "< " + itemNameInfo[n].name + " >\n\n" + GetItemExplain(n);
	}

	public string GetSpriteName (string enemyID) {
		return Text("enemySprites", enemyID, 0);
	}

	public int GetMagicNum (string id) {
		id = id.Split('+')[0];
		return magicNameStats.FindIndex(s => s.id == id);
	}

	public string GetMagicName (string id) {
		return magicNameStats[GetMagicNum(id)].name;
	}

	public string GetMagicExplain (int num) {
		return magicNameStats[num].explain;
	}

	// the explanation, and for a main circle what it does alone
	public string GetMagicFullExplain (string id) {
		string s = GetMagicExplain(GetMagicNum(id));
		// Only main circles ("inn" ids) get power and MP lines, computed with both sub circles
		// empty.
		if (!id.Contains("inn")) return s;
		long[] pm = MagicPowerAndMp(new[] {id, "", ""});
		return s + "\n\n" + GetInfoText(106) + pm[0] + "\n" + GetInfoText(109) + pm[1];
	}

	// ---------- inventory: "id" (one) or "id+count" entries ----------

	public void AddItem (string id, int count) {
		id = id.Split('+')[0];
		// Gold and soul are counters, not inventory entries; soul is capped at maxSoul.
		if (id == "gold") {
			gold += count;
		} else if (id == "soul") {
			soul = System.Math.Min(soul + count, maxSoul);
		} else {
			// Keeps one "id+count" entry per id. Example: a bare "potion_hp" counts as 1, so
			// adding 2 makes "potion_hp+3".
			int i = myItemList.FindIndex(s => s.Split('+')[0] == id);
			if (i < 0) myItemList.Add(id + "+" + count);
			else myItemList[i] = id + "+" + (CountItem(id) + count);
		}
	}

	public int CountItem (string id) {
		string s = myItemList.Find(e => e.Split('+')[0] == id);
		if (s == null) return 0;
		// A bare id counts as 1.
		return s.Contains("+") ? int.Parse(s.Split('+')[1]) : 1;
	}

	public int RemoveItem (string id, int count) {
		// Example: 3 held and 5 removed gives left −2, so the entry goes and 0 is returned. For an
		// id not held, nothing changes and 0 is returned.
		int left = CountItem(id) - count;
		int i = myItemList.FindIndex(s => s.Split('+')[0] == id);
		if (i >= 0) {
			if (left > 0) myItemList[i] = id + "+" + left;
			else myItemList.RemoveAt(i);
		}
		return System.Math.Max(left, 0);
	}

	public void AddMagic (string id, int count) {
		id = id.Split('+')[0];
		int i = magicList.FindIndex(s => s.Split('+')[0] == id);
		// An existing entry must carry a "+count", since its count is parsed directly.
		if (i < 0) magicList.Add(id + "+" + count);
		else magicList[i] = id + "+" + (int.Parse(magicList[i].Split('+')[1]) + count);
	}

	public void AddDoll (string dollName) {
		// Always appends a new entry, even for a doll already owned.
		dollList.Add(dollName + "+1");
	}

	public void AddEnemyInfo (string enemyID) {
		if (!enemyListForInfo.Contains(enemyID)) enemyListForInfo.Add(enemyID);
	}

	public void AddIllustList (string imageName) {
		// Kept in PlayerPrefs rather than a diary, so it lasts across saves; "none" is read as an
		// empty list.
		string list = PlayerPrefs.GetString("illust");
		if (list == "none") list = string.Empty;
		if (!list.Split(',').Contains(imageName)) PlayerPrefs.SetString("illust", list.Length > 0 ? list + "," + imageName : imageName);
	}

	public void AddClearEventNum (string num) {
		// Appends with no separator.
		PlayerPrefs.SetString("eventNum", PlayerPrefs.GetString("eventNum") + num);
	}

	// an event object that regenerates: "scene/object:historyTime it comes back"
	public void AddRegenList (GameObject target, int regenTime) {
		// Example: historyTime 300 with regenTime 50 stores ":350".
		regenList.Add(GetNowSceneName() + "/" + target.name + ":" + (historyTime + regenTime));
	}

	public float CheckRegenList (GameObject target) {
		string key = GetNowSceneName() + "/" + target.name + ":";
		int i = regenList.FindIndex(s => s.StartsWith(key));
		if (i < 0) return 0f;
		float back = float.Parse(regenList[i].Substring(key.Length), CultureInfo.InvariantCulture);
		// While the time is still ahead, returns it; once it has passed, the entry is removed and
		// 0 comes back, as it does with no entry.
		if (back > historyTime) return back;
		regenList.RemoveAt(i);
		return 0f;
	}

	public bool CheckMap (string mapName) {
		return areaList.Contains(mapName);
	}

	// ---------- time ----------

	public void PlusHistoryTime (int num) {
		int before = historyTime / 100;
		historyTime += num;
		if (!nowHome) homeOutHistoryTime += num;
		// One training count per hundred boundary crossed. Example: 180 + 50 = 230 adds 1; 180 +
		// 250 = 430 adds 3.
		sportTimes += historyTime / 100 - before;
		if (ui.sportTimesText) ui.sportTimesText.text = sportTimes.ToString();
	}

	public int GetSportTimePercent () {
		return historyTime % 100;
	}

	public void AddDays (int num) {
		// Adding 0 still refreshes the day text; SetScene relies on this.
		days += num;
		if (ui.dayText) ui.dayText.text = GetInfoText(202).Replace("#day", days.ToString());
	}

	// ---------- stat sums ----------

	public long GetSP () {
		// Example: sp 100 with weapon 1.2 and lala 0.1 gives 130, plus the item points.
		return (long)(sp[0] * (spEffect_weapon + spEffect_lala)) + spPointByItem_rate;
	}

	public long GetSTR () {
		return (long)(str[0] * (strEffect_weapon + strEffect_weapon_plusRate + strEffect_lala) * wolfPlusStrRate) + strPoint_weapon + strPointByItem_rate;
	}

	public long GetDef () {
		return (long)(def[0] * (defRateByArmor + defEffect_lala) * wolfPlusDefRate) + defByArmor + defIntByRiding + defenceModePlusDef;
	}

	public long GetAgt (int num) {
		// The same equipment and riding factors apply to any member index.
		return (long)(agt[num] * agtRateByPendant * weaponAgtRate * wolfPlusAgtRate * (1f + agtEffect_lala)) + agtIntByPendant + agtIntByRiding;
	}

	public long GetAverage () {
		// Integer average of the player's six stats, rounded down.
		return (maxHp[0] + maxMp[0] + sp[0] + str[0] + agt[0] + def[0]) / 6;
	}

	public float GetWalkSpeed () {
		return walkSpeed * speedRateByDoll;
	}

	public long GetAttackHP (int num) {
		// Example: maxHp 1000 with num 3 gives 1000 × 0.05 × 2 = 100; num 1 costs nothing.
		return (long)(maxHp[0] * 0.05f * (num - 1));
	}

	public long GetMagicSwordMP (int num) {
		// Example: maxMp 200 with num 2 gives 20.
		return (long)(maxMp[0] * 0.05f * num);
	}

	public void RecoverHP (int num, long power) {
		// Never goes above the member's maxHp.
		hp[num] = System.Math.Min(hp[num] + power, maxHp[num]);
	}

	// ---------- magic: "m#" + inn/mid/out + "c" + level + kind; the main circle's level and the player's SP make the power ----------

	long[] MagicPowerAndMp (string[] ids) {
		// Index 6 of the main id is its level digit, as in "m#innc7…". Example: level 7 with SP
		// 100 gives power 700 and MP 4 × 49 = 196. A level-2 "double" sub circle multiplies both
		// by 1.4 (980, 274); a level-3 "save" sub circle cuts MP by 0.7. Ids shorter than 7
		// characters are skipped, and a short main id gives {0, 0}.
		string main = ids[0].Split('+')[0];
		if (main.Length < 7) return new long[2];
		int level = main[6] - '0';
		float power = GetSP() * level;
		float needMp = 4 * level * level;
		// Needs three ids: the main one at 0 and the two sub circles at 1 and 2.
		for (int i = 1; i < 3; i++) {
			string sub = ids[i].Split('+')[0];
			if (sub.Length < 7) continue;
			int subLevel = sub[6] - '0';
			if (sub.Contains("double")) {
				power *= 1f + subLevel * 0.2f;
				needMp *= 1f + subLevel * 0.2f;
			} else if (sub.Contains("save")) {
				needMp *= 1f - subLevel * 0.1f;
			}
		}
		if (main.Contains("thunder")) needMp *= thunderMagicMpRate;
		return new[] {(long)power, (long)needMp};
	}

	// the magic in the center slots, or the slot's preset when they are empty
	public long GetMagicPower (int slotNum) {
		long[] pm = MagicPowerAndMp(centerSlot[0].Length > 0 ? centerSlot : magicSlot[slotNum].Split(','));
		// The results are kept in nowMagicPower and nowNeedMp for other code to read.
		nowMagicPower = pm[0];
		nowNeedMp = pm[1];
		return nowMagicPower;
	}

	// after a stat change: the numbers of the magic set from this slot follow
	public void SetMagicSlotStats (int slotNum) {
		// Recomputes only when this slot's text matches the centre slots, the magic now set.
		if (magicSlot[slotNum] == string.Join(",", centerSlot)) GetMagicPower(slotNum);
	}

	// ---------- sound ----------

	public void PlaySound (string soundName) {
		// silentOneTime swallows exactly one call, even when sound is off.
		if (silentOneTime) {
			silentOneTime = false;
		} else if (soundOn) {
			soundSource.PlayOneShot(Resources.Load("Sounds/" + soundName, typeof(AudioClip)) as AudioClip);
		}
	}

	public void PlayBGM (string bgmName) {
		// "StopBGM" stops the music at once, even with music turned off.
		if (bgmName == "StopBGM") {
			bgmSource.Stop();
			nowBGM = string.Empty;
			return;
		}
		// The tune already playing isn't restarted, unless it is fading out, in which case it
		// restarts at full volume.
		if (!BGMon || (bgmName == nowBGM && !volumeDown)) return;
		nowBGM = bgmName;
		volumeDown = false;
		bgmSource.volume = 1f;
		bgmSource.clip = Resources.Load("BGM/" + bgmName, typeof(AudioClip)) as AudioClip;
		bgmSource.Play();
		string music = PlayerPrefs.GetString("music");
		if (music == "none") music = string.Empty;
		// Each tune heard is added once to the PlayerPrefs "music" list; "none" is read as empty.
		if (!music.Split(',').Contains(bgmName)) PlayerPrefs.SetString("music", music.Length > 0 ? music + "," + bgmName : bgmName);
	}

	public void BGMVolumeDown (float times) {
		fadeTime = times;
		volumeDown = true;
	}

	public void PlayNowMapBGM () {
		// Entries are "scene:tune" and the last match wins; with no entry, the current music
		// carries on.
		string tune = listBGM.Where(s => s.Split(':')[0] == nowSceneName).Select(s => s.Split(':')[1]).LastOrDefault();
		if (tune != null) PlayBGM(tune);
	}

	public void SetBGM (string sceneName, string bgmName) {
		// Drops any earlier entry for the scene, so each scene keeps one tune.
		listBGM = listBGM.Where(s => s.Split(':')[0] != sceneName).Concat(new[] {sceneName + ":" + bgmName}).ToArray();
	}

	public void ChangeBGM (string sceneName, string bgmName) {
		SetBGM(sceneName, bgmName);
		if (sceneName == nowSceneName) PlayBGM(bgmName);
	}

	// ---------- scenes ----------

	public string GetNowSceneName () {
		return SceneManager.GetActiveScene().name;
	}

	public void ChangeScene (string sceneName) {
		// Moving to another scene clears the stored position; reloading the same scene keeps it.
		if (sceneName != nowSceneName) startPoint = Vector3.zero;
		nowSceneName = sceneName;
		nowHome = false;
		triggerStaying = false;
		SceneManager.LoadScene(sceneName);
	}

	public void ChangeScene (string sceneName, string pointName, float angle) {
		// The named point is found later by SetScene.
		startPointName = pointName;
		startAngle = angle;
		ChangeScene(sceneName);
	}

	void ReloadScene () {
		ChangeScene(nowSceneName);
	}

	// every scene's SceneStarter: UI, player and party at the start point, camera, map name, music, autosave
	public void SetScene (bool staticCamera, float view, Color color, bool noAutoSave) {
		SceneStarter starter = GameObject.Find("Canvas").GetComponent<SceneStarter>();
		GameObject home = GameObject.Find("homeUI");
		// A scene with a "homeUI" object counts as home, and being home resets the time counted
		// away from it.
		nowHome = home;
		homeController = nowHome ? home.GetComponent<HomeController>() : null;
		if (nowHome) homeOutHistoryTime = 0;
		if (!areaList.Contains(nowSceneName)) areaList.Add(nowSceneName);
		// A nightBool of 0 means no night. Example: nightBool 12 on and nightOffBool off gives
		// night.
		nightMode = starter.nightBool != 0 && switchList[starter.nightBool] && !switchList[starter.nightOffBool];

		playerObj = GameObject.Find("playerObj");
		// A named point wins over the stored position; the name is cleared so it is used once.
		if (startPointName.Length > 0 && GameObject.Find(startPointName)) {
			startPoint = GameObject.Find(startPointName).transform.position;
		}
		startPointName = string.Empty;
		if (startPoint != Vector3.zero) {
			playerObj.transform.position = startPoint;
			playerObj.transform.rotation = Quaternion.Euler(0f, startAngle, 0f);
		}
		leaderObj = leaderObjName.Length > 0 ? GameObject.Find(leaderObjName) : null;
		members.Clear();
		members.Add(playerObj);
		if (leaderObj && leaderObj != playerObj) members.Add(leaderObj);

		// Play UI and the map name panel are shown only outside home.
		if (!nowHome) {
			if (!noPlayUI) ui.SetPlayUI();
			ui.SetMapNamePanel();
		}
		Player player = playerObj.GetComponent<Player>();
		player.SetStart();
		if (ridingMode && !starter.hideRidingDoll) player.SetRidingDoll(false);
		if (warped) {
			warped = false;
			PlaySound("warpSound2");
			playerObj.transform.rotation = Quaternion.Euler(0f, startAngle, 0f);
			Instantiate(Resources.Load("Effect/warpEffect2") as GameObject, playerObj.transform.position, Quaternion.identity);
		}

		nowMapBasicView = view;
		eo.SetCameraView(view);
		if (!staticCamera) eo.CameraMove(playerObj, true);
		ui.mainCamera.backgroundColor = color;

		// Adds a day after sleeping, and refreshes the day text either way.
		AddDays(afterSleep ? 1 : 0);
		afterSleep = false;
		PlayNowMapBGM();
		if (!noAutoSave) AutoSave();
	}

	// ---------- saves: PlayerPrefs "diary_N", '|'-joined fields, '^'-joined lists ----------

	public List<bool> ParseToBoolList (string s) {
		// '1' means on and anything else off; the list is padded to switchCount and longer strings
		// are kept whole.
		List<bool> list = s.Select(c => c == '1').ToList();
		while (list.Count < switchCount) list.Add(false);
		return list;
	}

	public List<string> ParseToStringList (string s) {
		// An empty string gives an empty list, not one empty entry.
		return s.Length > 0 ? s.Split('^').ToList() : new List<string>();
	}

	static string Join<T> (IEnumerable<T> list) {
		// Invariant culture keeps '.' as the decimal mark in saved floats.
		return string.Join("^", list.Select(v => System.Convert.ToString(v, CultureInfo.InvariantCulture)));
	}

	static List<long> ParseToLongs (string s) {
		// Needs at least one number; an empty field throws.
		return s.Split('^').Select(long.Parse).ToList();
	}

	public string GetNowData () {
		Vector3 p = playerObj ? playerObj.transform.position : startPoint;
		float angle = playerObj ? playerObj.transform.rotation.eulerAngles.y : startAngle;
		// Field order is the save format, since LoadData reads by index; a new field goes at the
		// end in both. Saved strings must not hold '|' or '^'. The position is the live player's,
		// or the stored start point when there is none.
		string[] f = {
			days.ToString(), savedDiaryName.Length > 0 ? savedDiaryName : nowStoryLine.ToString(), playTimes.ToString(CultureInfo.InvariantCulture), nowSceneName, nowStoryLine.ToString(),
			gold.ToString(), soul.ToString(CultureInfo.InvariantCulture), Join(hp), Join(maxHp), Join(mp),
			Join(maxMp), Join(sp), Join(str), Join(agt), Join(def),
			Join(myItemList), Join(magicList), Join(magicSlot), Join(fastItemList), string.Concat(switchList.Select(b => b ? '1' : '0')),
			weapon, pendant, airuddyObjName, Join(dollList), ridingDollName,
			ridingMode ? "1" : "0", Join(storyList), Join(questList), Join(simpleQuestList), Join(simpleQuestInt),
			Join(simpleQuestSwitchNum), Join(warpList), Join(areaList), Join(makingList), Join(magicBookList),
			Join(tresureBoxList), Join(regenList), Join(enemyListForInfo), Join(tutoWindowList), Join(actPattern),
			attackLevel.ToString(), magicSwordLevel.ToString(), makingLevel.ToString(), magicLevel.ToString(), defenceLevel.ToString(),
			soulStoneLevel.ToString(), attackCount.ToString(), magicCount.ToString(), sportTimes.ToString(), Join(sportSetting),
			historyTime.ToString(), homeOutHistoryTime.ToString(), Join(new[] {p.x, p.y, p.z}), angle.ToString(CultureInfo.InvariantCulture), leaderObjName,
			nowHomeName, Join(listBGM), walkSpeed.ToString(CultureInfo.InvariantCulture), maxSoul.ToString(CultureInfo.InvariantCulture)
		};
		return string.Join("|", f);
	}

	public void LoadData (int num) {
		// Field 1 (the diary's name) is never read back.
		string[] f = PlayerPrefs.GetString("diary_" + num).Split('|');
		System.Func<string, float> F = s => float.Parse(s, CultureInfo.InvariantCulture);
		days = int.Parse(f[0]);
		savedDiaryName = string.Empty;
		playTimes = F(f[2]);
		nowSceneName = f[3];
		nowStoryLine = int.Parse(f[4]);
		gold = int.Parse(f[5]);
		soul = F(f[6]);
		hp = ParseToLongs(f[7]);
		maxHp = ParseToLongs(f[8]);
		mp = ParseToLongs(f[9]);
		maxMp = ParseToLongs(f[10]);
		sp = ParseToLongs(f[11]);
		str = ParseToLongs(f[12]);
		agt = ParseToLongs(f[13]);
		def = ParseToLongs(f[14]);
		myItemList = ParseToStringList(f[15]);
		magicList = ParseToStringList(f[16]);
		magicSlot = f[17].Split('^');
		fastItemList = ParseToStringList(f[18]);
		switchList = ParseToBoolList(f[19]);
		weapon = f[20];
		pendant = f[21];
		airuddyObjName = f[22];
		dollList = ParseToStringList(f[23]);
		ridingDollName = f[24];
		ridingMode = f[25] == "1";
		storyList = ParseToStringList(f[26]);
		questList = ParseToStringList(f[27]);
		simpleQuestList = ParseToStringList(f[28]);
		simpleQuestInt = ParseToStringList(f[29]).Select(int.Parse).ToArray();
		simpleQuestSwitchNum = ParseToStringList(f[30]).Select(int.Parse).ToArray();
		warpList = ParseToStringList(f[31]);
		areaList = ParseToStringList(f[32]);
		makingList = ParseToStringList(f[33]);
		magicBookList = ParseToStringList(f[34]);
		tresureBoxList = ParseToStringList(f[35]);
		regenList = ParseToStringList(f[36]);
		enemyListForInfo = ParseToStringList(f[37]);
		tutoWindowList = ParseToStringList(f[38]);
		actPattern = f[39].Split('^');
		attackLevel = int.Parse(f[40]);
		magicSwordLevel = int.Parse(f[41]);
		makingLevel = int.Parse(f[42]);
		magicLevel = int.Parse(f[43]);
		defenceLevel = int.Parse(f[44]);
		soulStoneLevel = int.Parse(f[45]);
		attackCount = int.Parse(f[46]);
		magicCount = int.Parse(f[47]);
		sportTimes = int.Parse(f[48]);
		sportSetting = f[49].Split('^').Select(int.Parse).ToArray();
		historyTime = int.Parse(f[50]);
		homeOutHistoryTime = int.Parse(f[51]);
		float[] p = f[52].Split('^').Select(F).ToArray();
		startPoint = new Vector3(p[0], p[1], p[2]);
		// The saved position becomes the start point with no point name, so the next SetScene puts
		// the player there. Loading the scene itself is left to a scene change.
		startAngle = F(f[53]);
		startPointName = string.Empty;
		leaderObjName = f[54];
		nowHomeName = f[55];
		listBGM = ParseToStringList(f[56]).ToArray();
		walkSpeed = F(f[57]);
		maxSoul = F(f[58]);
		centerSlot = new[] {"", "", ""};
	}

	public void AutoSave () {
		// Autosaves always go to slot 1000.
		PlayerPrefs.SetString("diary_1000", GetNowData());
	}
}

/*
 * Runs one turn-based battle as a Unity component. BattleStart fills parallel lists indexed the
 * same way: party first with index 0 as the player, then enemies from memberCount on, and called
 * dolls are later inserted at memberCount, which pushes enemies right. Turn order comes from
 * per-combatant meters in agtList that SetAgt fills by agility until one reaches goalAgt;
 * DoNowCharacterAct then schedules SetTurn, and Update calls PreAct once the camera stops. PreAct
 * and Act dispatch on action-name strings into menus, click targeting, movement, attacks and
 * magic, and each action ends through EndActStep and EndAct, which loops back or finishes the
 * battle. Most steps are chained with Invoke on method-name strings and delays, so renaming a
 * scheduled method silently breaks the chain. HP and MP are mirrored between dataSet and
 * battleInfo[0] and must be kept in step after every change.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;
using UnityEngine.UI;

public class BattleSystem : MonoBehaviour {
  public DataSet dataSet;

  //적 캐릭터들 정보를 받아 전투에 넣기
  //전투 데미지 계산 및 결과
  public List<GameObject> ObjList = new List<GameObject>();
  /// <summary>
  /// Object names kept at the same indices as ObjList; MakeDoll inserts into it at memberCount like
  /// the other lists.
  /// </summary>
  List<string> ids = new List<string>();
  /// <summary>
  /// Turn meter per combatant, indexed like battleInfo. SetAgt adds agility to it each tick and
  /// resets the acting index to zero, and the first index whose value reaches goalAgt gets the
  /// turn.
  /// </summary>
  public List<long> agtList = new List<long>();
  /// <summary>
  /// BattleInfo per combatant at the same indices as ObjList; teamNum 0 is the player side and 1 is
  /// the enemy side.
  /// </summary>
  public List<BattleInfo> battleInfo = new List<BattleInfo>();
  public EventOperator eo;
  /// <summary>
  /// Mini HP and agility bar per combatant; index 0 and doll slots hold null, so their values go to
  /// the HUD sliders or are not drawn.
  /// </summary>
  List<GameObject> barList = new List<GameObject>();
  /// <summary>
  /// Enemies counted at battle start; CountEnemy subtracts tired enemies from it to get how many
  /// are still fighting.
  /// </summary>
  int enemyCount;
  /// <summary>
  /// Party members plus called dolls, which also makes it the index of the first enemy in every
  /// parallel list.
  /// </summary>
  int memberCount;
  /// <summary>
  /// Meter value a combatant needs before it can act. BattleStart sets it to the highest starting
  /// agility and SetGoalAgtAgain only ever raises it.
  /// </summary>
  long goalAgt;
  public bool battleStart = false;
  private UIOperator ui;
  private SubSlider playerHpBar,playerMpBar;
  private Text playerHpText, playerMpText;
  private Vector3 enemyMidPoint = new Vector3(0f, 0f, 0f);
	private SubSlider playerAgtBar;
  public float powerMultiRate_inst = 1f;
  private Text bufText;
  public bool thron = false;

  //메뉴뜨기 전에 판단
  public List<int> damagedNumList = new List<int>();//데미지 받을 캐릭터
  public string nowAttackType = "";
  public string myAct;//누가 했는지 판단. 마법진 중앙 점에다가 근거리 피격이펙트나 마법이펙트 만드는지 판단
  private int ghostTimes = 0;
  /// <summary>
  /// Three slot strings chosen by the player in UsePlayerMagic; slot 0 (before any '+') names the
  /// magic and drives shield gain, bonus targets and the effect prefab.
  /// </summary>
  private string[] playerUsingMagicInfo;
  string magicCircleSound = "";
  //스탯 변화 판단
  private long[] spendingPower;
  public string nowDoll = "";
  //돌 리스트 - 돌 이름에 따라서 큰 원 사용거리 조정
  public List<string> dollList = new List<string>();

  //마법 연출
  public float iniCameraView = 0f;
  /// <summary>
  /// Doll objects spawned by MakeDoll this battle; EndBattle destroys every one that is not a
  /// riding doll.
  /// </summary>
  private List<GameObject> calledDoll = new List<GameObject>();
  /// <summary>
  /// Staged value that UsePlayerMagic moves into lastMagicDamage on the next cast and then clears.
  /// </summary>
  public long lastMagicDamage_sub = 0L;
  /// <summary>
  /// Base damage for the magicSword_4 follow-up explosion. PreAct refuses magicSword_4 while it is
  /// zero, and the last explosion charge zeroes it again.
  /// </summary>
  long  lastMagicDamage = 0L;
  public string lastMagicProp = "";

  //치명타
  public bool criticalMode = false;
  /// <summary>
  /// Number of vernicAttack uses by a non-vernic actor this battle; each use raises that actor's HP
  /// cost by 5% of max HP.
  /// </summary>
  int vernicAttackTimes = 0;

  /// <summary>
  /// Polled by Update: once the camera stops moving, PreAct runs the acting combatant's current
  /// action.
  /// </summary>
  bool checkCameraMovingAndDoAct = false;
  /// <summary>
  /// Polled by Update: once the camera stops moving, the magic stored by UsePlayerMagic or UseMagic
  /// is started.
  /// </summary>
  bool checkCameraMovingAndUseMagic = false;
  /// <summary>
  /// Set when no meter had reached goalAgt, so the next DoNowCharacterAct ticks the meters with
  /// SetAgt before choosing again.
  /// </summary>
  bool againAgtSet = false;
  /// <summary>
  /// Lets the windPendant override of the first turn happen only once per battle.
  /// </summary>
  private bool battleStartCheck = false;
  GameObject turnCircle;
  public GameObject vineObj;
  public bool vineDefence = false;
  bool attackOkByDistance = true;
  public bool recoverHPbySpendingMP = false;


  public int dollCount = 0;
  int turnCount = 0;
  /// <summary>
  /// When true, GoToTarget acts immediately without walking to the target.
  /// </summary>
  bool readyToAction = false;
  /// <summary>
  /// Lets TargetRecover skip scheduling EndActStep for one call, used when SendDamage_Basic heals
  /// the attacker in the middle of an attack whose own end step is already scheduled.
  /// </summary>
  bool omitEndActStep = false;
  GameObject attackController;
  public GameObject controllMenu;

  /// <summary>
  /// Set while the magic sword list menu is open, so GoToTarget runs the chosen action in place
  /// instead of walking.
  /// </summary>
  private bool magicSwordList = false;
  public string attSound;
  private long vernicSpending = 0L;
  /// <summary>
  /// Number of wait turns a charged action needs; when readyTimes reaches it, the next controllMenu
  /// turn runs actNameAfterWait.
  /// </summary>
  int readyToAct = 0;
  int readyTimes = 0;
  public string actNameAfterWait;
  /// <summary>
  /// Index of the enemy picked for the dominique2 dash; kept across the wait turn and replaced if
  /// that enemy is tired by then.
  /// </summary>
  int dashTargetNum = 0;
  /// <summary>
  /// True while unir power is being gathered, which turns the player's controllMenu turn into a
  /// gather or fire question.
  /// </summary>
  bool gatherUnirPower = false;
  /// <summary>
  /// Gather steps so far (1 to 3); GetUnirPower scales with it and UnirQuestion fires automatically
  /// at 3.
  /// </summary>
  int gatherUnirTimes = 0;
  /// <summary>
  /// Raw damage for the current attack or magic before defence; set by Act, the special action
  /// cases, SendMagicDamage and UseMagic.
  /// </summary>
  public long sendingDamagePower;
  /// <summary>
  /// Index of a Warri doll that follows up the player's first hit; 0 means there is none.
  /// </summary>
  public int warriNum = 0;
  public bool playerDown = false;
  /// <summary>
  /// HP cost taken from the player at the start of the next Act; CheckNeedHpAfterAct keeps the
  /// player at 1 HP or more.
  /// </summary>
  public long needHpAfterAct = 0L;
  /// <summary>
  /// Event tag run instead of the normal defeat flow when the player goes down; cleared by
  /// DoLoseEvent.
  /// </summary>
  public string loseTag = "";
  /// <summary>
  /// Multiplier on every stat gain from CheckSpendingPower, on top of the silverPendant doubling.
  /// </summary>
  public int multiStat = 1;
  /// <summary>
  /// Share of max MP (or max HP when MP is empty) that a vernic doll's vernicAttack spends; doubled
  /// plus 5% per use for other actors.
  /// </summary>
  float vernicRate = 0.1f;
  /// <summary>
  /// magicSword_3 extra hit per target equals SP times this, so SP 40 adds a 60-power magic hit.
  /// </summary>
  float unit_magicSword_explosion2 = 1.5f;
  /// <summary>
  /// magicSword_4 hits every opposing entry for lastMagicDamage times this times the charges left;
  /// with 1000 and 5 charges that is 500.
  /// </summary>
  float unit_magicSword_explosion = 0.1f;
  /// <summary>
  /// magicSword_2 heal per damaged target is sendingDamagePower times this plus 9, so a 200-power
  /// hit heals 29.
  /// </summary>
  float unit_magicSword_recover = 0.1f;
  /// <summary>
  /// magicSword_1 splash on every non-primary enemy uses sendingDamagePower times this, so 20% of
  /// the main hit before defence.
  /// </summary>
  float unit_magicSword_power = 0.2f;
  /// <summary>
  /// Charges granted by each magic sword buff (1 power, 2 recover, 3 extra hit, 4 explosion);
  /// PreAct refuses a recast while the current count is at this maximum.
  /// </summary>
  int maxMagicSword_1 = 3;
  int maxMagicSword_2 = 8;
  int maxMagicSword_3 = 4;
  int maxMagicSword_4 = 5;
  public int magicSwordEffect_power=0;
  public int magicSwordEffect_recover=0;
  public int magicSwordEffect_explosion=0;
  public int magicSwordEffect_explosion2=0;
  public bool magicSword_5 = false;
  string bufString = "";
  public bool movingToIniPos = false;
  /// <summary>
  /// Share of the actor's agility left in its meter after acting, so a higher value brings its next
  /// turn closer; SetAgt consumes it and resets it to zero.
  /// </summary>
  private float actedAgtAlsoPlusAgt = 0f;
  /// <summary>
  /// Set when hectorPocket lets an item be used without ending the turn; blocks a second item until
  /// the player's next turn.
  /// </summary>
  bool hectorEffect = false;


  /// <summary>
  /// Index of the acting combatant; DoNowCharacterAct sets it to -1 while choosing, so a tick then
  /// advances every meter and resets none.
  /// </summary>
  public int turnNum = 0;
  GameObject actObj;
  /// <summary>
  /// Nav agent of the actor currently walking to a target or back; Update polls its
  /// remainingDistance.
  /// </summary>
  public NavMeshAgent nowMovingNav;
  /// <summary>
  /// Set 0.2 s after the walk starts; Update then waits for arrival within 0.2 units and calls
  /// BattleAct.
  /// </summary>
  bool characterMoving = false;
  /// <summary>
  /// Tells EndActStep that the actor walked out and must walk back to its groundPosition before the
  /// turn ends.
  /// </summary>
  public bool toIniPosAfterMoving = false;
  GameObject attackTarget;
  bool magicSword = false;
  public int nowMagicSlotNum = 0;
  /// <summary>
  /// While true, Update waits for a click on an enemy to aim the player's magic.
  /// </summary>
  bool magicTargettingMode = false;
  /// <summary>
  /// While true, Update waits for a click on an enemy to start the player's attack or targeted
  /// special.
  /// </summary>
  bool attackTargettingMode = false;
  /// <summary>
  /// Magic hits every opposing combatant; it widens the circle, raises it and stops the 0.8 falloff
  /// in SendMagicDamage. Reset in EndActStep.
  /// </summary>
  bool entireMagic = false;
  /// <summary>
  /// Shield strength, capped at 8 in MakeShieldEffect and reduced by 2 on each player turn; the
  /// buff text shows it as count times 5 percent.
  /// </summary>
  public int shieldCount = 0;
  public GameObject shield;
  GameObject shieldSample;

  /// <summary>
  /// Extra enemies a player spell also hits: 1 for innc4, 2 for innc5, 3 for innc6; used once by
  /// SendMagicDamage.
  /// </summary>
  int bonusMagicCount = 0;
  /// <summary>
  /// Set by an innc7normal cast so EndActStep drains the player to 1 HP and 0 MP again after the
  /// spell resolves.
  /// </summary>
  bool ekarSpending = false;

  private string[] nowUsingMagicInfo;
  /// <summary>
  /// True while a non-player caster runs a spell from UseMagic; MakeCircle, CircleVanishSound and
  /// SendMagicDamage then use nowUsingMagicInfo and skip player costs.
  /// </summary>
  private bool nonePlayerMagic = false;
  float magicShakePower = 0;
  float magicShakeTime = 0;
  float magicShakeTiming = 0;

  RaycastHit hit;
  Ray ray;
  Camera mainCamera;
  bool checkingCallingPos = false;
  GameObject callingCircle;
  GameObject CallDollRangeObj;
  /// <summary>
  /// Layer mask that selects only layer 10, used for floor raycasts and doll placement.
  /// </summary>
  int bitLayer = 1 << 10;
  bool dollCalled = false;
  Vector3 dollMakingPos;
  bool callingCCcheck = false;
  /// <summary>
  /// Nav speed saved when an actor arrives at its target (speed is then set to 0) and restored when
  /// it walks back.
  /// </summary>
  float iniSpeed = 0f;
  
  void Start(){
    // Caches the shared managers from the SystemManager object; BattleStart and everything after
    // it rely on these references.
    GameObject data = GameObject.Find ("SystemManager").gameObject;
    dataSet = data.GetComponent<DataSet> ();
    eo = data.GetComponent<EventOperator>();
    ui = data.GetComponent<UIOperator>();
    shieldSample = Resources.Load ("Effect/shieldEffect") as GameObject;
    powerMultiRate_inst = 1f;
  }

  /// <summary>
  /// Turns this battle's spendingPower counters into permanent stat gains and returns whether any
  /// stat rose. HP and MP compare against a share of their max, the others against plain counts.
  /// Example: max HP 200 and 80 HP of spending passes 200 times 0.35 = 70, so max HP grows by 2, by
  /// 4 with silverPendant, times multiStat.
  /// </summary>
  bool CheckSpendingPower(){
    bool a = false;
    long[] nowPower={dataSet.maxHp[0],dataSet.maxMp[0],dataSet.sp[0],dataSet.str[0],dataSet.def[0],dataSet.agt[0]};
    long[] plusPower=new long[6];
    int potionRate = 1;
  	if(dataSet.silverPendant){
  		potionRate = 2;
  	}
    potionRate *= multiStat;
		if (spendingPower [0] > dataSet.maxHp [0] * 0.35f) {
			a = true;
      plusPower[0] = 2 * potionRate;
			dataSet.maxHp [0] += plusPower[0];
			// Current HP and MP rise by a fixed 2 no matter how much the max grew.
			dataSet.hp [0] += 2L;
			SetHpBar (0);
		}
		if (spendingPower [1] > dataSet.maxMp [0] * 0.5f) {
			a = true;
      plusPower[1] = 2 * potionRate;
			dataSet.maxMp [0] += plusPower[1];
			dataSet.mp [0] += 2L;
			SetPlayerMpBar ();
		}
		if (spendingPower [2] > 3L) {
			a = true;
      plusPower[2] = 1 * potionRate;
			dataSet.sp [0] += plusPower[2];
		}
		if (spendingPower [3] > 3L) {
			a = true;
      plusPower[3] = 1 * potionRate;
			dataSet.str [0] += plusPower[3];
		}
		if (spendingPower [4] > 4L) {
			a = true;
      plusPower[4] = 1 * potionRate;
			dataSet.def [0] += plusPower[4];
		}
		if (spendingPower [5] > 4L) {
			a = true;
      plusPower[5] = 1 * potionRate;
			dataSet.agt [0] += plusPower[5];
		}
		// Shows one panel with a row per raised stat; rows whose gain is zero keep their default
		// alpha.
		if (a) {
      dataSet.PlaySound ("powerUp");

  		GameObject statPanel = Instantiate (Resources.Load ("UI/plusMiniStatPanel") as GameObject, ui.canvas.position, Quaternion.identity);
  		statPanel.name = "plusMiniStatPanel";
  		statPanel.transform.SetParent (ui.normalUI);
  		statPanel.transform.localScale *= ui.multiRatio;
  		Transform trans = statPanel.transform.Find ("plusMiniStatPanel_sub").transform;

      if(plusPower[0] > 0L){
        trans.Find ("st_0").GetComponent<CanvasGroup>().alpha = 1f;
        trans.Find ("st_0/bar/Fill").GetComponent<Image>().fillAmount = (dataSet.maxHp [0])/ dataSet.limitHP;
        // Text shows the old value (new minus gain) followed by the gain, e.g. 200 + 2 for a new
        // max of 202.
        trans.Find ("st_0/text").GetComponent<Text>().text = dataSet.GetInfoText(13) + " : " + (dataSet.maxHp [0] - plusPower[0]) + " + " + plusPower[0];
      }
      if(plusPower[1] > 0L){
        trans.Find ("st_1").GetComponent<CanvasGroup>().alpha = 1f;
        trans.Find ("st_1/bar/Fill").GetComponent<Image>().fillAmount = (dataSet.maxMp [0])/ dataSet.limitMP;
        trans.Find ("st_1/text").GetComponent<Text>().text = dataSet.GetInfoText(14) + " : " + (dataSet.maxMp [0] - plusPower[1]) + " + " + plusPower[1];
      }
      if(plusPower[2] > 0L){
        trans.Find ("st_2").GetComponent<CanvasGroup>().alpha = 1f;
        trans.Find ("st_2/bar/Fill").GetComponent<Image>().fillAmount = (dataSet.sp [0])/ dataSet.limitSP;
        trans.Find ("st_2/text").GetComponent<Text>().text = dataSet.GetInfoText(15) + " : " + (dataSet.sp [0] - plusPower[2]) + " + " + plusPower[2];
      }
      if(plusPower[3] > 0L){
        trans.Find ("st_3").GetComponent<CanvasGroup>().alpha = 1f;
        trans.Find ("st_3/bar/Fill").GetComponent<Image>().fillAmount = (dataSet.str [0])/ dataSet.limitSTR;
        trans.Find ("st_3/text").GetComponent<Text>().text = dataSet.GetInfoText(16) + " : " + (dataSet.str [0] - plusPower[3]) + " + " + plusPower[3];
      }
      if(plusPower[4] > 0L){
        trans.Find ("st_4").GetComponent<CanvasGroup>().alpha = 1f;
        trans.Find ("st_4/bar/Fill").GetComponent<Image>().fillAmount = (dataSet.def [0])/ dataSet.limitDEF;
        trans.Find ("st_4/text").GetComponent<Text>().text = dataSet.GetInfoText(18) + " : " + (dataSet.def [0] - plusPower[4]) + " + " + plusPower[4];
      }
      if(plusPower[5] > 0L){
        trans.Find ("st_5").GetComponent<CanvasGroup>().alpha = 1f;
        trans.Find ("st_5/bar/Fill").GetComponent<Image>().fillAmount = (dataSet.agt [0])/ dataSet.limitAGT;
        trans.Find ("st_5/text").GetComponent<Text>().text = dataSet.GetInfoText(17) + " : " + (dataSet.agt [0] - plusPower[5]) + " + " + plusPower[5];
      }
    }
    return a;
	}
  /// <summary>
  /// Clears every per-battle flag, counter and effect and hands control back to the field; called
  /// on victory, escape and defeat.
  /// </summary>
  void EndBattle(){
    vernicAttackTimes = 0;
    ekarSpending = false;
    dataSet.strEffect_weapon_plusRate = 0f;
    criticalMode = false;

    ghostTimes = 0;
    vineDefence = false;
    if(vineObj){
       Destroy(vineObj);
    }
    gatherUnirTimes = 0;
    gatherUnirPower = false;
    bonusMagicCount = 0;
    dataSet.thunderMagicMpRate = 1f;
    actNameAfterWait = "";
    readyToAct = 0;
    readyTimes = 0;
    if(shield){
      shieldCount = 0;
      Destroy(shield);
    }
    entireMagic = false;
    // Quest credit goes to each enemy ID only when no enemy is still fighting, so an escape or
    // defeat gives none.
    for(int i = 0 ; i < battleInfo.Count ; i ++){
      if(CountEnemy () == 0 && battleInfo[i].teamNum==1 ){
        eo.CheckSimpleQuest (battleInfo [i].myID, 1);
      }
    }
		for (int i = 0; i < barList.Count; i++) {
			if (barList [i] != null) {
				Destroy (barList [i].gameObject);
			}
		}
		dollList.Clear ();
		spendingPower = new long[6];
		dollCount = 0;
		// ObjList[memberCount] is the first enemy even after dolls were inserted. Static enemies
		// add 10 or 20 to history time; others step by turnCount, e.g. turnCount 7 adds 5.
		if (ObjList [memberCount].GetComponent<Obj_basic> ().staticPosition) {
			if(turnCount < 6){
				dataSet.PlusHistoryTime (10);
			}else{
				dataSet.PlusHistoryTime (20);
			}
		} else {
			if(turnCount < 5){
				dataSet.PlusHistoryTime (2);
			} else if (turnCount < 10) {
				dataSet.PlusHistoryTime (5);
			} else if (turnCount < 20) {
				dataSet.PlusHistoryTime (10);
			}else{
				dataSet.PlusHistoryTime (15);
			}
		}
		turnCount = 0;
		eo.noCameraMovingBattle = false;

		dataSet.playerObj.GetComponent<Player> ().MagicSwordEffectOff ();
		magicSword = false;
		bufText.text ="";
		bufString = "";
		dataSet.strEffect_lala = 0f;
		dataSet.spEffect_lala = 0f;
		dataSet.agtEffect_lala = 0f;
		dataSet.defEffect_lala = 0f;
    lastMagicDamage = 0L;
    lastMagicProp = "";
		magicSwordEffect_explosion =0;
		magicSwordEffect_explosion2 =0;
		magicSwordEffect_power =0;
		magicSwordEffect_recover =0;
		dataSet.playerObj.GetComponent<BattleInfo> ().SetAttackEffect ("attackEffect");
		dataSet.playerObj.GetComponent<BattleInfo> ().ResetAttackSound ();
    if(dataSet.leaderObj){
      dataSet.leaderObj.GetComponent<Animator>().SetBool("moving", false);
      // Uses the lose pose when the player went down, otherwise the leader returns to idle.
      if(!playerDown){
        dataSet.leaderObj.GetComponent<Animator>().Play("idle");
      }else{
        dataSet.playerObj.GetComponent<Animator>().Play("lose");
      }
    }
    playerDown = false;
		dataSet.spPointByItem_rate = 0L;
		dataSet.strPointByItem_rate = 0L;
		checkingCallingPos = false;
		magicTargettingMode = false;
		attackTargettingMode = false;
		checkCameraMovingAndDoAct = false;
		checkCameraMovingAndUseMagic = false;

		characterMoving = false;
		movingToIniPos = false;
		toIniPosAfterMoving = false;
		turnNum = 0;

		// Riding dolls stay with the player; every other called doll is removed with a warp
		// effect.
		for (int i = 0; i < calledDoll.Count; i++) {
			if (!calledDoll [i].GetComponent<BattleInfo> ().ridingDoll) {
			Instantiate (Resources.Load ("Effect/warpEffect2") as GameObject, calledDoll [i].transform.position, Quaternion.identity);
				Destroy (calledDoll [i].gameObject);
			}
		}
		for(int i = 0 ; i < battleInfo.Count ; i ++){
			battleInfo [i].EndBattle ();
		}
		nowDoll="";
		battleStart = false;
		dataSet.centerSlot [0] = "";
		(dataSet.ui.playUI).transform.Find ("TopLeft/agtPanel").GetComponent<CanvasGroup> ().alpha = 0f;
		dataSet.ui.playUI.SetLeft();
  }
  public void SetHpBar(int num){
		// Index 0, or any index whose bar is null, falls through to the player's HUD bar.
		if (num != 0 && barList [num] != null) { 
			barList [num].transform.Find ("hpBar").GetComponent<SubSlider> ().SetValue (battleInfo [num].hp, Mathf.Floor ((float)battleInfo [num].maxHp));
		} else {
			playerHpBar.SetValue (dataSet.hp[0], Mathf.Floor ((float)dataSet.maxHp[0]));
		}
	}
	public void SetPlayerMpBar(){
		playerMpBar.SetValue (dataSet.mp[0], Mathf.Floor ((float)dataSet.maxMp[0]));
	}

  /// <summary>
  /// Redraws all agility bars against goalAgt; each call also raises turnCount, which EndBattle and
  /// the escape branch read.
  /// </summary>
  public void SetAgtBar(){
		turnCount++;
		float g = Mathf.Floor((float)goalAgt);
		playerAgtBar.SetValue (agtList [0], g);
		for (int i = 0; i < barList.Count; i++) {
			if (i != 0 && barList [i] != null) {
				barList [i].transform.Find ("agtBar").GetComponent<SubSlider> ().SetValue (agtList [i], g);
			}
		}
  }
	public void SetAgtBar(int num){
		barList [num].transform.Find ("agtBar").GetComponent<SubSlider> ().SetValue (agtList [num], Mathf.Floor ((float)goalAgt));
	}
  /// <summary>
  /// Adds the buff text keys of the riding doll, if any, and rebuilds the displayed buff text.
  /// </summary>
  public void SetRidingEffectText(){
    switch (dataSet.ridingDollName) {
    case "denver":
      AddBufString ("statUp_wolf_def");
      AddBufString ("statUp_wolf_agt");
      AddBufString ("statUp_wolf_str");
      break;
    case "boar":
      AddBufString ("statUp_wolf_agt");
      break;
    case "birdrock":
      AddBufString ("defIntByRiding");
      AddBufString ("damageSaveRateByDoll");
      break;
    }
    ResetBufText ();
  }

  //entireMagic이 true면 마법시동 모양이 옆으로 길다랗다.
  public void BattleStart(string[] enemyData){
    vernicAttackTimes = 0;
    ekarSpending = false;
    dollCalled = false;
    hectorEffect = false;
    dataSet.ui.playUI.player.nowWeapon.GetComponent<WeaponObject> ().Show ();
    dataSet.centerSlot [0] = "";
    dataSet.centerSlot [1] = "";
    dataSet.centerSlot [2] = "";







    dataSet.strEffect_weapon_plusRate = 0f;
    criticalMode = false;
    warriNum = 0;
    ghostTimes = 0;
    // The ghostWood pendant gives two ghostMagic uses per battle; ShowControllMenu lists the
    // action while uses remain.
    if(dataSet.pendant == "ghostWood"){
      ghostTimes = 2;
    }
    vineDefence = false;
    gatherUnirPower = false;
    gatherUnirTimes = 0;
    battleStartCheck = false;
    playerDown = false;
    bonusMagicCount = 0;
    dataSet.thunderMagicMpRate = 1f;
    actNameAfterWait = "";
    readyToAct = 0;
    readyTimes = 0;
    shield = null;
    shieldCount = 0;

    entireMagic = false;
    dollList.Clear ();
		dollCount = 0;
		if (dataSet.ridingMode) {
			dollCount++;
			dollList.Add (dataSet.ridingDollName);
		}
		spendingPower = new long[6];
		turnCount = 0;
    // Field of view when the battle starts, used as the default turn view and restored when the
    // battle ends.
    iniCameraView = ui.mainCamera.fieldOfView;
		if (eo.nowEventPoint.GetComponent<EventLoader> ().noCameraMovingBattle) {
			eo.noCameraMovingBattle = true;
		}
		magicSword = false;
		dataSet.defenceModePlusDef = 0L;
		bufText = (dataSet.ui.playUI).transform.Find ("TopLeft/agtPanel/bufText").GetComponent<Text>();
		bufText.text = "";
		bufString = "";
		magicSword_5 = false;
    lastMagicDamage = 0L;
    lastMagicProp = "";
		magicSwordEffect_explosion =0;
		magicSwordEffect_explosion2 =0;
		magicSwordEffect_power =0;
		magicSwordEffect_recover =0;
		dataSet.strEffect_lala = 0f;
		dataSet.spEffect_lala = 0f;
		dataSet.agtEffect_lala = 0f;
		dataSet.defEffect_lala = 0f;
		SetRidingEffectText ();

		// Escape is blocked in every event except event_3.
		if (eo.el.eventName != "EventFiles/event_3") {
			eo.el.noEscape = true;
		}
		(dataSet.ui.playUI).transform.Find ("TopLeft/agtPanel").GetComponent<CanvasGroup> ().alpha = 1f;
		playerAgtBar = (dataSet.ui.playUI).transform.Find ("TopLeft/agtPanel/agtBar").GetComponent<SubSlider> ();
    dataSet.ui.playUI.SetRight();
    mainCamera = ui.mainCamera;
    // HUD sliders are looked up once and kept for later battles.
    if(!playerHpBar){
  		playerHpBar = ui.playUI.playUIParent.Find("hpmpTextPanel/hpBar").GetComponent<SubSlider> ();
  		playerMpBar = ui.playUI.playUIParent.Find("hpmpTextPanel/mpBar").GetComponent<SubSlider> ();
    }

		battleStart = true;
    if(!attackController){
      attackController = Resources.Load("UI/attackControllPanel") as GameObject;
    }
    if(!eo.el.noBGMChange && !dataSet.nowBGM.Contains ("sad")){
      switch (eo.el.battleBGMnum) {
      case 0:
        dataSet.PlayBGM ("BGM_battle_0");
        break;
      case 1:
        dataSet.PlayBGM ("BGM_battle_1");
        break;
      case 2:
        dataSet.PlayBGM ("BGM_battle_2");
        break;
      case 3:
        dataSet.PlayBGM ("BGM_battle_3");
        break;
      }
    }

		dataSet.strPointByItem_rate = 0L;
		dataSet.spPointByItem_rate = 0L;
    dataSet.spendingBattleTime = 0;
    ObjList.Clear ();
		ids.Clear ();
    agtList.Clear ();
    battleInfo.Clear ();
    barList.Clear ();
		calledDoll.Clear ();
    myAct = "";
    nowAttackType = "";
    powerMultiRate_inst = 1f;

    memberCount = dataSet.members.Count;
    // Party members take indices 0 to memberCount-1; the player at 0 uses computed stats with
    // equipment and buffs, the others their stored stats.
    for(int i = 0 ; i < memberCount ; i ++){
      ObjList.Add (dataSet.members[i].gameObject);
      ids.Add (ObjList [i].name);
      if(!ObjList[i].GetComponent<BattleInfo>()){
        ObjList [i].AddComponent<BattleInfo> ();
        ObjList[i].SendMessage("SetReadyToBattle");
      }
      battleInfo.Add (ObjList [i].GetComponent<BattleInfo> ());
      ObjList[i].SendMessage("SetReadyToBattle");
      battleInfo [i].actPattern = dataSet.actPattern[i].Split (',');
      battleInfo [i].teamNum = 0;
      battleInfo [i].hp = dataSet.hp [i];
      battleInfo [i].maxHp = dataSet.maxHp [i];
      battleInfo [i].mp = dataSet.mp [i];
      battleInfo [i].maxMp = dataSet.maxMp [i];
      if (i != 0) {
        battleInfo [i].sp = dataSet.sp [i];
        battleInfo [i].str = dataSet.str [i];
        battleInfo [i].def_attack = dataSet.def [i];
        battleInfo [i].def_magic = dataSet.def [i];
        battleInfo [i].agt = dataSet.agt [i];
      } else {
        battleInfo [i].sp = dataSet.GetSP ();
        battleInfo [i].str = dataSet.GetSTR ();
        battleInfo [i].def_attack = dataSet.GetDef ();
        battleInfo [i].def_magic = dataSet.GetDef ();
        battleInfo [i].agt = dataSet.GetAgt (0);
      }
      battleInfo [i].myNum = i;
      battleInfo [i].Animate ("idle_battle");
      battleInfo [i].tired = false;
      battleInfo [i].InitStat ();
      agtList.Add (battleInfo [i].agt);
      bool stopCheck = false;
      if(i != 0){
        GameObject bar = ui.SetMiniIcon ("miniBar", ObjList [i]);
        barList.Add (bar);
        battleInfo[i].myBar=bar;
      }else{
        barList.Add (null);
      }
      // Ground position is resolved in order: a named object, the current event point for
      // "nowEvent", a downward layer-10 ray that hits walkFloor, or the object's own position. A
      // zero result or a ray that hit something else falls back to the own position.
      if(ObjList[i].GetComponent<Obj_basic>().groundPosition.Length > 0){
        if(ObjList[i].GetComponent<Obj_basic>().groundPosition=="nowEvent"){
          battleInfo [i].groundPosition = eo.nowEventPoint.transform.position;
        }else{
          battleInfo [i].groundPosition =GameObject.Find(ObjList[i].GetComponent<Obj_basic>().groundPosition).transform.position;
        }
      }else if(Physics.Raycast(ObjList[i].transform.position + new Vector3(0f, 1f, 0f), Vector3.down, out hit, 1000f, bitLayer)){
        if(hit.collider.gameObject.tag == "walkFloor"){
          battleInfo [i].groundPosition = hit.point;
        }else{
          stopCheck = true;
        }
      }else{
        battleInfo [i].groundPosition = ObjList[i].transform.position;
      }
      if(battleInfo [i].groundPosition == new Vector3(0f, 0f, 0f) || stopCheck){
        battleInfo [i].groundPosition = ObjList[i].transform.position;
      }
    }

    enemyCount = 0;
    for(int i = 0 ; i < 5 ; i ++){
      if(enemyData[1+3*i].Length > 0){
        enemyCount ++;
      }
    }


    // Enemy i lands at index memberCount+i in every parallel list, which the stat and bar code
    // below relies on.
    for(int i = 0 ; i < enemyCount ; i ++){
      int num = GetEnemyIdNum(enemyData[2 + 3 * i ]);

      string s = enemyData[3 + 3 * i -2 ];
      if(s == "self"){
        if(eo.el.enemyObj){
          ObjList.Add (eo.el.enemyObj);
        }else{
          ObjList.Add (eo.el.basicObj);
        }
      }else{
        ObjList.Add (GameObject.Find (s).gameObject);
      }
      GameObject g = ObjList [ObjList.Count - 1];
    	if (!g.GetComponent<BattleInfo> ()) {
    		g.AddComponent<BattleInfo> ();
    	}
			g.SendMessage ("SetReadyToBattle");
      int miniBossNum = 1;
      if(dataSet.switchList[383]){//미니보스 있는 수리검 섬
        miniBossNum = 2;
      }
    	battleInfo.Add (g.GetComponent<BattleInfo> ());
    	battleInfo [memberCount + i].bs = this;
    	battleInfo [memberCount + i].teamNum = 1;
    	// Max HP comes from GetMaxHp on the table value, and current HP starts equal to it.
    	battleInfo [memberCount + i].hp = battleInfo [memberCount + i].GetMaxHp(int.Parse (dataSet.enemyStats [num].hp));
      battleInfo [memberCount + i].maxHp = battleInfo [memberCount + i].hp;
    	battleInfo [memberCount + i].sp = int.Parse (dataSet.enemyStats [num].sp);
    	battleInfo [memberCount + i].str = int.Parse (dataSet.enemyStats [num].att);
    	battleInfo [memberCount + i].agt = int.Parse (dataSet.enemyStats [num].agt);
    	battleInfo [memberCount + i].def_attack = int.Parse (dataSet.enemyStats [num].aDef);
    	battleInfo [memberCount + i].def_magic = int.Parse (dataSet.enemyStats [num].mDef);
    	battleInfo [memberCount + i].actPattern = dataSet.enemyStats [num].actPattern.Split (',');
    	ObjList [memberCount + i].gameObject.tag = "enemy";
    	battleInfo [memberCount + i].myNum = memberCount + i;
    	battleInfo [memberCount + i].tired = false;
  		// Life is the table value times miniBossNum plus 30, so "10" gives 40, or 50 when switch
  		// 383 is on.
  		battleInfo [memberCount + i].life = int.Parse (dataSet.enemyStats [num].life) * miniBossNum +30;
      battleInfo [memberCount + i].InitStat ();
      battleInfo [memberCount + i].myID = dataSet.enemyStats [num].enemyID;
      battleInfo [memberCount + i].SetIdentity ();
    	agtList.Add (battleInfo [memberCount + i].agt);
    	if(battleInfo [memberCount + i].GetComponent<NavMeshAgent> ()){
    		battleInfo [memberCount + i].GetComponent<NavMeshAgent> ().enabled = true;
    	}
    	GameObject bar = ui.SetMiniIcon ("miniBar", ObjList [memberCount + i]);
    	barList.Add (bar);
			battleInfo [memberCount + i].myBar = bar;
      if(ObjList[memberCount + i].GetComponent<Obj_basic>().groundPosition.Length > 0){
        if(ObjList[memberCount + i].GetComponent<Obj_basic>().groundPosition=="nowEvent"){
          battleInfo [memberCount + i].groundPosition = eo.nowEventPoint.transform.position;
        }else{
          battleInfo [memberCount + i].groundPosition =GameObject.Find(ObjList[memberCount + i].GetComponent<Obj_basic>().groundPosition).transform.position;
        }
      }else if(Physics.Raycast(ObjList[memberCount + i].transform.position + new Vector3(0f, 1f, 0f), Vector3.down, out hit, 1000f, bitLayer)){
        if(hit.collider.gameObject.tag == "walkFloor"){
          battleInfo [memberCount + i].groundPosition = hit.point;
        }
      }else{
        battleInfo [memberCount + i].groundPosition = ObjList[memberCount + i].transform.position;
      }
      if(battleInfo [memberCount + i].groundPosition == new Vector3(0f, 0f, 0f)){
        battleInfo [memberCount + i].groundPosition = ObjList[memberCount + i].transform.position;
      }
    }
    // Average of enemy start positions; player magic aims the camera and entire-area effects at
    // it.
    enemyMidPoint = new Vector3(0f, 0f, 0f);
    for(int i = memberCount ; i < ObjList.Count ; i ++){
      enemyMidPoint += ObjList[i].transform.position;
    }
    enemyMidPoint /= enemyCount;
    // Goal is the highest starting agility, and every meter starts at its own agility, so the
    // first DoNowCharacterAct always finds someone at the goal. Example: agility 20, 12, 8 gives
    // goal 20; the 8 reaches it after three ticks (8, 16, 24).
    goalAgt = 0L;
    for(int i = 0 ; i < agtList.Count ; i ++){
  		if (goalAgt < agtList [i]) {
  			goalAgt = agtList [i];
  		}
  	}
  	// Starts at 1 because index 0 uses the player HUD bars.
  	for(int  i = 1 ; i < barList.Count ; i ++){
  		SetHpBar (i);
  	}

  	for(int i = memberCount ; i < ObjList.Count ; i ++){
  		ObjList [i].transform.LookAt(dataSet.playerObj.transform.position);
  		ObjList [i].transform.rotation = Quaternion.Euler (0f, ObjList [i].transform.rotation.eulerAngles.y, 0f);
  	}
  	dataSet.playerObj.transform.LookAt (getEnemyCenterPoint ());
  	dataSet.playerObj.transform.rotation = Quaternion.Euler (0f, dataSet.playerObj.transform.rotation.eulerAngles.y, 0f);
  	// Zero stopping distance makes party members stop exactly at their assigned spots.
  	if (dataSet.members.Count > 1) {
  		for (int i = 0; i < dataSet.members.Count; i++) {
  			dataSet.members [i].GetComponent<NavMeshAgent>().stoppingDistance = 0f;
  		}
  	}
  	SetAgtBar ();
    // Slots on the player's sides and behind; each member is teleported to a slot to test whether
    // the agent lands on the NavMesh, moved back, and walked there. If the slot is off the mesh
    // the next slot is tried, and if that also fails the member only turns to face the enemies.
    if(eo.el.eventName=="EventFiles/event_3" && dataSet.members.Count > 1){
      Vector3 enemyCenter=new Vector3(0f, 0f, 0f);
      for (int i = memberCount; i < battleInfo.Count; i++) {
        enemyCenter += ObjList [i].transform.position;
      }
      Vector3 midPoint = enemyCenter / CountEnemy();
      List<Vector3> v=new List<Vector3> ();
      v.Add (dataSet.playerObj.transform.position);
      v.Add (dataSet.playerObj.transform.position + dataSet.playerObj.transform.right * 3f);
      v.Add (dataSet.playerObj.transform.position + dataSet.playerObj.transform.right * -3f);
      v.Add (dataSet.playerObj.transform.position + dataSet.playerObj.transform.forward * -3f);
      v.Add (dataSet.playerObj.transform.position + dataSet.playerObj.transform.forward * -6f);
      v.Add (dataSet.playerObj.transform.position + dataSet.playerObj.transform.forward * -9f);
      int rand = 1;
      for (int i = 1; i < dataSet.members.Count; i++) {
        Vector3 d = dataSet.members [i].transform.position;
        dataSet.members[i].GetComponent<NavMeshAgent>().enabled = false;
        dataSet.members [i].transform.position = v [rand];
        dataSet.members[i].GetComponent<NavMeshAgent>().enabled = true;
        if(dataSet.members[i].GetComponent<NavMeshAgent>().isOnNavMesh){
          dataSet.members [i].transform.position = d;
          dataSet.members [i].GetComponent<NavMeshAgent> ().SetDestination (v[rand]);
          battleInfo [i].groundPosition = v [rand];
          dataSet.members [i].GetComponent<BattleInfo> ().LookAfterSetPos(enemyCenter);
          rand++;
        }else{
          rand++;
          dataSet.members[i].GetComponent<NavMeshAgent>().enabled = false;
          dataSet.members [i].transform.position = v [rand];
          dataSet.members[i].GetComponent<NavMeshAgent>().enabled = true;
          if(dataSet.members[i].GetComponent<NavMeshAgent>().isOnNavMesh){
            dataSet.members [i].transform.position = d;
            dataSet.members [i].GetComponent<NavMeshAgent> ().SetDestination (v[rand]);
            battleInfo [i].groundPosition = v [rand];
            dataSet.members [i].GetComponent<BattleInfo> ().LookAfterSetPos(enemyCenter);
            rand++;
          }else{
            LookAt(dataSet.members[i], enemyCenter);
          }
        }
      }
    }

		// With more than one member, the first turn waits one second for members to walk to their
		// slots.
		if (dataSet.members.Count > 1) {
			Invoke ("DoNowCharacterAct", 1f);//캐릭터 이동때문에 좀 기다림
		} else {
			DoNowCharacterAct ();
		}
		// Starting shield is 2 plus 2 per magic level, plus 2 with addPendant, capped at 8.
		MakeShieldEffect ("start");
  }
  /// <summary>
  /// Raises goalAgt when a combatant's current agility, after buffs, is above it; never lowers it.
  /// </summary>
  public void SetGoalAgtAgain(){
    List<long> a = new List<long>();
    for(int i = 0 ; i < battleInfo.Count ; i ++){
      a.Add (battleInfo [i].GetAgt ());
    }
    for(int i = 0 ; i < a.Count ; i ++){
  		if (goalAgt < a [i]) {
  			goalAgt = a [i];
  		}
  	}
  }



  /// <summary>
  /// Snaps a point to the walkFloor surface below it on layer 10, or returns it unchanged when the
  /// ray finds none.
  /// </summary>
  public Vector3 BottomPosition(Vector3 pos){
    if(Physics.Raycast(pos + new Vector3(0f, 1f, 0f), Vector3.down, out hit, 1000f, bitLayer)){
      if(hit.collider.gameObject.tag == "walkFloor"){
        pos = hit.point;
      }
    }
    return pos;
  }
  //행동 다 끝난 캐릭터 participated = true
	public bool SetAgt(){
    SetGoalAgtAgain ();
    for (int j = 0; j < battleInfo.Count; j++) {
      // Ice slowdown counts down once per tick, not per turn of the frozen combatant; at zero its
      // rate and effect are removed.
      if(battleInfo [j].iceAgtTime > 0){
        battleInfo [j].iceAgtTime--;
        if(battleInfo [j].iceAgtTime == 0){
          battleInfo [j].iceAgtRate = 1f;
          battleInfo [j].iceEffect = 0;
          Destroy (battleInfo [j].iceEffectObj);
        }
      }
    }
		for (int i = 0; i < agtList.Count; i++) {
			if (i == turnNum) {
				agtList [turnNum] = 0L;
        if(actedAgtAlsoPlusAgt > 0f){
          // Example: defence level 1 keeps 0.3 of agility 20, so the meter restarts at 6 instead
          // of 0.
          agtList [turnNum] += (long)(battleInfo [turnNum].GetAgt () * actedAgtAlsoPlusAgt);
        }
        actedAgtAlsoPlusAgt = 0f;
			} else if (battleInfo [i].GetAgt () > 0L && !battleInfo[i].tired) {
				agtList [i] += battleInfo [i].GetAgt ();
			}
		}
		SetAgtBar ();
		if (CountEnemy () == 0) {
			return true;
		}
    return false;
	}
	/// <summary>
	/// Index with the highest meter; "&gt;=" makes the last index win ties, so enemies beat the
	/// party and the last enemy beats the others.
	/// </summary>
	int SetTurnNum(){
		int n = 0;
		long max = 0L;
		for (int i = 0; i < agtList.Count; i++) {
			if (agtList [i] >= max) {
				max = agtList [i];
				n = i;
			}
		}
		return n;
	}

  //모든 캐릭터 행동 끝나면 act 일어나게하기
  void DoNowCharacterAct(){
    // -1 keeps the tick below from resetting anyone's meter.
    turnNum = -1;
    if (againAgtSet) {
        SetAgt ();
        againAgtSet = false;
    }
		int n = 0;
		n = SetTurnNum ();
		// Nobody has reached the goal yet, so the meters tick on the next call and the choice is
		// retried in 0.4 s.
		if (agtList [n] < goalAgt) {
			againAgtSet = true;
			turnNum = -1;
			Invoke ("DoNowCharacterAct", 0.4f);
		} else {
			turnNum = n;
      // A player who took the defence action last turn first gets the HP and MP recovery, which
      // then schedules SetTurn itself.
      if(turnNum == 0 && dataSet.defenceModePlusDef>0L){
        CheckDefRecover();
      }else{
        Invoke ("SetTurn", 0.4f);
      }
		}
		if (!battleStartCheck) {
			// windPendant gives the player the first turn; SetTurn reads turnNum only when the
			// Invoke fires, so this later override still takes effect.
			if (dataSet.windPendant) {
				turnNum = 0;
			}
			battleStartCheck = true;
		}
		SetAgtBar ();
  }
  /// <summary>
  /// Pays the defence recovery at the start of the player's next turn and clears the bonus defence,
  /// so the defence buff lasts one round.
  /// </summary>
  void CheckDefRecover(){
    ui.ShowInfoText_step(454, "#power",  "#power", 1.5f);
    // Example: max HP 300 and a recovery rate of 0.1 restores 30 HP.
    long hp = (long)(dataSet.maxHp[0] * dataSet.recoverRateByDefence[dataSet.defenceLevel]);
    long mp = (long)(dataSet.maxMp[0] * dataSet.recoverRateByDefence[dataSet.defenceLevel]);
    ui.ShowInfoText_step(455, "#power",  hp.ToString(), 1.8f);
    ui.ShowInfoText_step(456, "#power",  mp.ToString(), 1.8f);
    RecoverPlayerHPMP(hp, mp);
    dataSet.PlaySound("recover");
    dataSet.defenceModePlusDef=0L;
    Invoke ("SetTurn", 2f);
  }
  //그 캐릭터에 맞는 턴 모드 전환
  void SetTurn(){
    bonusMagicCount = 0;
    actObj = ObjList [turnNum];
    // A positive specialBattleView on the actor replaces the starting field of view.
    if (actObj.GetComponent<Obj_basic>().specialBattleView > 0f) {
      eo.SetCameraView (actObj.GetComponent<Obj_basic>().specialBattleView);
    } else {
      eo.SetCameraView (iniCameraView);
    }
    GameObject g = null;
    if(actObj.GetComponent<Obj_basic>().specialViewTargetName.Length > 0){
      g = GameObject.Find(actObj.GetComponent<Obj_basic>().specialViewTargetName).gameObject;
    }
    if(g){
      if(g.GetComponent<BattleInfo>()){
        eo.CameraMove (g.transform.position, g.GetComponent<BattleInfo> ().GetView (), false);
      }
    }else{

      eo.SetCameraView (actObj.GetComponent<BattleInfo> ().GetView ());
      eo.CameraMove (actObj.GetComponent<BattleInfo>().groundPosition, actObj, true);
    }
    checkCameraMovingAndDoAct = true;
    dataSet.spendingBattleTime ++;
    // A soul stone saved from a knock-out heals the player before this turn.
    if (battleInfo [0].waitSoulStone) {
      SoulRecover ();
      battleInfo [0].waitSoulStone = false;
    }
    SetTurnCircle ();//캐릭터의 몸에 '턴' 이펙트 붙이기
  }
  /// <summary>
  /// num indexes spendingPower in CheckSpendingPower's order: 0 max HP, 1 max MP, 2 sp, 3 str, 4
  /// def, 5 agt.
  /// </summary>
  public void PlusSpendingPower(int num, long power){
    spendingPower[num]+= power;
  }
  /// <summary>
  /// Adds to the player's HP and MP, clamps both to their max, and copies them into battleInfo[0]
  /// so both copies match.
  /// </summary>
  void RecoverPlayerHPMP(long hp, long mp){
    dataSet.hp[0] += hp;
    dataSet.mp[0] += mp;
    if(dataSet.hp[0] > dataSet.maxHp[0]){
      dataSet.hp[0] = dataSet.maxHp[0];
    }
    if(dataSet.mp[0] > dataSet.maxMp[0]){
      dataSet.mp[0] = dataSet.maxMp[0];
    }
    battleInfo [0].hp = dataSet.hp [0];
    battleInfo [0].mp = dataSet.mp [0];
    SetHpBar (0);
    SetPlayerMpBar ();
  }
  public void RecoverPlayerMP(long mp){
    dataSet.mp[0] += mp;
    if(dataSet.mp[0] > dataSet.maxMp[0]){
      dataSet.mp[0] = dataSet.maxMp[0];
    }
    battleInfo [0].mp = dataSet.mp [0];
    SetPlayerMpBar ();
  }
  public void RecoverPlayerHP(long hp){
    dataSet.hp[0] += hp;
    if(dataSet.hp[0] > dataSet.maxHp[0]){
      dataSet.hp[0] = dataSet.maxHp[0];
    }
    battleInfo [0].hp = dataSet.hp [0];
    SetHpBar (0);
  }
  //바인 더는 1턴에만 유효.
  void DestroyVine(){
    if (vineObj) {
      Destroy (vineObj);
    }
  }



  //턴인 캐릭터 근처에 '턴' 이펙트렌더 - 흰색과 핑크색 구분
	void SetTurnCircle(){
		// Upkeep at the start of each player turn: weapon power growth, shield decay, vine
		// removal, then pendant recovery.
		if (turnNum == 0) {
      hectorEffect = false;
      dollCalled = false;
      if(dataSet.strEffect_weapon_plusRateUnit > 0f){
        dataSet.strEffect_weapon_plusRate += dataSet.strEffect_weapon_plusRateUnit;
      }
			if(shield){
				if(shieldCount > 0){
					// Shield decays by 2 per player turn, so a full 8 ends after four turns.
					shieldCount-=2;
					if(shieldCount <= 0){
						Destroy (shield);
						shield = null;
						shieldCount = 0;
					}
				}else{
					Destroy (shield);
					shield = null;
					shieldCount = 0;
				}
				ResetBufText ();
			}
      // Vine defence lasts until the player's next turn; the vines drop and are destroyed 2 s
      // later.
      if(vineDefence){
        dataSet.PlaySound("explosion_3");
        for(int i = 0 ; i < 3 ; i ++){
          vineObj.transform.Find ("v"+i+"/v").GetComponent<Animator>().Play("vineDown");
        }
        Invoke("DestroyVine", 2f);
        vineDefence = false;
      }
		}
		// One turn circle is reused, moved to the actor's ground position and parented to it.
		if (!turnCircle) {
			turnCircle = Instantiate (Resources.Load ("Effect/turnCircleObj") as GameObject, battleInfo [turnNum].groundPosition, Quaternion.identity);
		} else {
			turnCircle.transform.position = battleInfo [turnNum].groundPosition;
		}
		turnCircle.transform.SetParent (ObjList [turnNum].transform);
		if (battleInfo [turnNum].teamNum == 0) {//player or hero, doll
      dataSet.PlaySound("put_1");

			turnCircle.transform.Find ("circle_0").GetComponent<MeshRenderer> ().enabled = true;
			turnCircle.transform.Find ("circle_1").GetComponent<MeshRenderer> ().enabled = false;
		} else {
      dataSet.PlaySound("enemyTurn");

			turnCircle.transform.Find ("circle_1").GetComponent<MeshRenderer> ().enabled = true;
			turnCircle.transform.Find ("circle_0").GetComponent<MeshRenderer> ().enabled = false;
		}
    if(turnNum == 0){//갈색 후추 종에 의한 매 턴마다 hp mp 회복
      if(dataSet.mpRecoverRateByPendant > 0f){
        RecoverPlayerMP((long)(dataSet.maxMp[0]* dataSet.mpRecoverRateByPendant));
      }
      if(dataSet.hpRecoverRateByPendant > 0f){
        RecoverPlayerHP((long)(dataSet.maxHp[0]* dataSet.hpRecoverRateByPendant));
      }
      if(dataSet.mpRecoverIntByPendant > 0L){
        RecoverPlayerMP(dataSet.mpRecoverIntByPendant);
      }
      if(dataSet.hpRecoverIntByPendant > 0){
        RecoverPlayerHP(dataSet.hpRecoverIntByPendant);
      }
    }
	}
  /// <summary>
  /// Widest special battle view among non-tired combatants, or the starting view if none is wider.
  /// </summary>
  float MaxView(){
    float a = iniCameraView;
		for (int i = 0; i < ObjList.Count; i++) {
			if (ObjList [i].GetComponent<Obj_basic> ().specialBattleView > 0f && !battleInfo[i].tired) {
        if(a < ObjList [i].GetComponent<Obj_basic> ().specialBattleView){
          a = ObjList [i].GetComponent<Obj_basic> ().specialBattleView;
        }
			}
		}
    return a;
  }
  /// <summary>
  /// Centres the camera on living enemies using the widest active view; skipped while the camera is
  /// free or fixed for this battle.
  /// </summary>
  void CameraToEnemyCenter(){
    if(!eo.cameraFreePostion && !eo.noCameraMovingBattle){
      Vector3 enemyCenter=new Vector3(0f, 0f, 0f);
      for (int i = memberCount; i < battleInfo.Count; i++) {
        if(battleInfo[i].hp > 0L){
          enemyCenter += battleInfo [i].groundPosition;
        }
      }
      float view = iniCameraView;
  		for (int i = 0; i < ObjList.Count; i++) {
  			if (ObjList [i].GetComponent<Obj_basic> ().specialBattleView > 0f && !battleInfo[i].tired) {
          if(view < ObjList [i].GetComponent<Obj_basic> ().specialBattleView){
            view = ObjList [i].GetComponent<Obj_basic> ().specialBattleView;
          }
  			}
  		}
      // Sums ground positions of enemies with HP above 0 but divides by CountEnemy, which counts
      // non-tired enemies.
      eo.CameraMove (enemyCenter/CountEnemy(), view, false);
    }
  }
  /// <summary>
  /// Same centring with a given view; also updates enemyMidPoint and does not check
  /// cameraFreePostion.
  /// </summary>
  void CameraToEnemyCenter(float view){
    if(!eo.noCameraMovingBattle){
      Vector3 enemyCenter=new Vector3(0f, 0f, 0f);
      for (int i = memberCount; i < battleInfo.Count; i++) {
        if(battleInfo[i].hp > 0L){
          enemyCenter += battleInfo [i].groundPosition;
        }
      }
      enemyMidPoint = enemyCenter / CountEnemy();
      eo.CameraMove (enemyCenter/CountEnemy(), view,false);
    }
  }

  /// <summary>
  /// Average position of enemies with HP above 0, divided by the non-tired enemy count.
  /// </summary>
  Vector3 getEnemyCenterPoint(){
    Vector3 enemyCenter=new Vector3(0f, 0f, 0f);
    for (int i = memberCount; i < battleInfo.Count; i++) {
      if(battleInfo[i].hp > 0L){
        enemyCenter += ObjList [i].transform.position;
      }
    }
    return enemyCenter / CountEnemy();
  }


  /// <summary>
  /// Only the player is limited: against a noDistanceAttack target, only actions whose name
  /// contains "magic", an active magic sword or dominique2 may reach it.
  /// </summary>
  bool distanceAttackCheck(int num){
    if(ObjList[turnNum]==dataSet.playerObj){
      if(ObjList[num].GetComponent<Obj_basic>().noDistanceAttack){
        if(myAct.Contains("magic")
        ||magicSword
        ||(myAct=="dominique2")){
          return true;
        }else{
          return false;
        }
      }else{
        return true;
      }
    }else{
      return true;
    }
  }
	/// <summary>
	/// Looks for the actor's favourite targets by name among non-tired, non-doll combatants other
	/// than itself. The first match per name is collected and one of them is picked at random,
	/// leaving a single index; returns false when none match.
	/// </summary>
	bool FavTargetCheck(){
		bool find = false;
		if (ObjList [turnNum].GetComponent<Obj_basic> ().favoriteTargets != null) {
			string[] targets = ObjList [turnNum].GetComponent<Obj_basic> ().favoriteTargets;
			if (targets.Length > 0) {
        damagedNumList.Clear ();
				for (int i = 0; i < targets.Length; i++) {
					for (int j = 0; j < ObjList.Count; j++) {
						if (battleInfo[j] != battleInfo[turnNum]&& ObjList[j].name == targets[i] && !battleInfo[j].tired && battleInfo[j].dollID.Length == 0) {
							damagedNumList.Add (j);
							find = true;
							break;
						}
					}
				}
				int num = -1;
        if(damagedNumList.Count > 0){
          num = damagedNumList [Random.Range (0, damagedNumList.Count)];
          damagedNumList.Clear ();
          damagedNumList.Add (num);
        }else{
					find = false;
        }
			}
		}
		return find;
	}
  /// <summary>
  /// Fills damagedNumList with one random target. Enemies pick a non-tired, non-doll party member;
  /// the player side picks an enemy with HP above 0 that passes distanceAttackCheck, showing a
  /// message for each that fails.
  /// </summary>
  void SetRandomSingleTarget(){
    attackOkByDistance = true;
    damagedNumList.Clear ();
		if (battleInfo [turnNum].teamNum == 1) {
			//몬스터 공격
			if (!FavTargetCheck ()) {
				List<int> can = new List<int> ();
	      for (int i = 0; i < memberCount; i++) {
	        if (!battleInfo [i].tired && battleInfo [i].dollID.Length == 0) {
	          can.Add (i);
	        }
	      }
	      damagedNumList.Add (can [Random.Range (0, can.Count)]);
			}
    } else {
			//아군 공격
			if (!FavTargetCheck ()) {
				List<int> can = new List<int> ();
	      for (int i = memberCount; i < battleInfo.Count; i++) {
	        if (battleInfo [i].hp > 0L) {
	          attackOkByDistance = distanceAttackCheck (i);
	          if (attackOkByDistance) {
	            can.Add (i);
	          } else {
	            ui.ShowInfoText (370, 0f);//너무 멀어서 공격할 수 없다.
	          }
	        }
	      }
	      if (attackOkByDistance) {
	        damagedNumList.Add (can [Random.Range (0, can.Count)]);
	      }
			}
		}
  }
  //이동전에 판단
  void BattleAct(){
    Act (myAct);
  }


  /// <summary>
  /// Start-of-turn damage to the actor: one burn tick and thorn damage. Returns false when the
  /// actor is already at 0 HP or drops to 0, which ends the turn in PreAct.
  /// </summary>
  public bool CheckFire(){
    bool alive = true;
    if(battleInfo[turnNum].fireEffect > 0){
      if(battleInfo[turnNum].hp > 0L){
        ui.MakeRedText_fireDamage (ObjList [turnNum], battleInfo [turnNum].GetDamage (battleInfo [turnNum].fireDamage, 3));
        battleInfo [turnNum].fireEffect--;
        if(battleInfo [turnNum].fireEffect == 0){
          Destroy (battleInfo [turnNum].fireEffectObj);
        }
        if(battleInfo[turnNum].hp <= 0L){
          alive = false;
        }
      }else{
        alive = false;
      }
    }
    if(battleInfo[turnNum].thronDamage > 0L){//가시의 위력
      // Thorn damage is sent with the victim's own magic defence added before GetDamage with type
      // 1.
      ui.MakeRedText (ObjList [turnNum], battleInfo [turnNum].GetDamage (battleInfo [turnNum].thronDamage + battleInfo [turnNum].def_magic, 1));
      if(battleInfo[turnNum].hp <= 0L){
        alive = false;
      }
    }
    return alive;
  }
  /// <summary>
  /// Burn tick on a target that was just hit; returns false if it drops to 0 HP.
  /// </summary>
  public bool CheckFire(int targetNum){
    bool alive = true;
    if(battleInfo[targetNum].fireEffect > 0){
      ui.MakeRedText_fireDamage (ObjList [targetNum], battleInfo [targetNum].GetDamage (battleInfo [targetNum].fireDamage, 3));
      battleInfo [targetNum].fireEffect--;
      if(battleInfo [targetNum].fireEffect == 0){
        Destroy (battleInfo [targetNum].fireEffectObj);
      }
      if(battleInfo[targetNum].hp <= 0L){
        alive = false;
      }
    }
    return alive;
  }
  /// <summary>
  /// Spends all collected soul: HP heals by floor(soul) through RecoverHP, MP rises by the same
  /// amount, both are clamped and copied into battleInfo[0].
  /// </summary>
  public void SoulRecover(){
    int p = Mathf.FloorToInt(dataSet.soul);
    ui.MakeGreenText (dataSet.playerObj, battleInfo [0].RecoverHP (0, p), 0.5f);
    Instantiate (Resources.Load ("MagicPlan/magic_recover_1") as GameObject, dataSet.playerObj.transform.position + new Vector3 (0f, 1f, 0f), Quaternion.identity);
    dataSet.PlaySound ("recover");
    // Negative values are raised to 0 before the MP gain and clamps.
    if (dataSet.hp [0] < 0L) {
      dataSet.hp [0] = 0L;
    }
    if (dataSet.mp [0] < 0L) {
      dataSet.mp [0] = 0L;
    }
    dataSet.mp [0] += p;
    if (dataSet.hp [0] > dataSet.maxHp [0]) {
      dataSet.hp [0] = dataSet.maxHp [0];
    }
    if (dataSet.mp [0] > dataSet.maxMp [0]) {
      dataSet.mp [0] = dataSet.maxMp [0];
    }
    battleInfo [0].hp = dataSet.hp [0];
    battleInfo [0].mp = dataSet.mp [0];
    SetHpBar (0);
    SetPlayerMpBar ();
    ui.ShowInfoText (401, "#power", dataSet.soul.ToString(), 0f);
    ui.playUI.PlusSoul (-dataSet.soul);
  }
  void MakeGreenAttack(){
    SetAgt ();
    Instantiate (Resources.Load ("Effect/greenAttack") as GameObject, dataSet.playerObj.transform.position, Quaternion.identity);
    Invoke ("SendGreenAttackDamage", 1.4f);//공격 받아 비틀거리며 앞으로 나아가는 모션
  }
	/// <summary>
	/// Damage is 124 plus 35% of the player's max HP, so max HP 400 gives 264.
	/// </summary>
	void SendGreenAttackDamage(){
    SetRandomSingleTarget ();
    sendingDamagePower =  124L + (long)(dataSet.maxHp[0]*0.35f);
    AttackEffect ();
	}
  /// <summary>
  /// Offers another gather while fewer than three were made; at three it fires without asking.
  /// </summary>
  void UnirQuestion(){
    if (gatherUnirTimes < 3) {
			ui.MakeQuestionPanel (574, "#power", GetUnirPower ().ToString(), gameObject, "GatherContinue", "go", gameObject, "GatherContinue", "stop");
    }else{
      Act ("unir");
    }
  }
  /// <summary>
  /// First step of every turn, called from Update once the camera stops. Burn and thorn damage may
  /// end it, a faint is cleared and costs the turn, and otherwise the action name chooses between
  /// attack movement, click targeting, menus and special actions.
  /// </summary>
  public void PreAct(string actName){
    bool alive = CheckFire ();
		if (alive) {
			if (battleInfo [turnNum].faintMode) {
        battleInfo [turnNum].thunderEffect = 0;
        Vector3 v = ObjList[turnNum].GetComponent<Obj_basic>().stunSize;
				if(v != new Vector3(0f, 0f, 0f)){
				  ObjList[turnNum].GetComponent<CapsuleCollider>().center = battleInfo [turnNum].iniStns;
			  }
				battleInfo [turnNum].faintMode = false;
				battleInfo [turnNum].Animate ("idle");
				Destroy (battleInfo [turnNum].faintObj);
				alive = false;
			}
		}

    if (alive) {
      myAct = actName;
      // Any name containing "attack" is a physical attack. Non-player actors pick a random target
      // and either act in place (staticPosition) or walk; the player is auto-targeted only when a
      // single enemy remains.
      if(myAct.Contains ("attack")){
        if(ObjList[turnNum] != dataSet.playerObj){
          SetRandomSingleTarget ();
          if(ObjList[turnNum].GetComponent<Obj_basic>().staticPosition){
            BattleAct();
          }else{
            if(battleInfo[turnNum].teamNum!=0){
              GoToTarget();
            }else{
              SetRandomSingleTarget ();
              GoToTarget();
            }
          }
        }else{
          if(CountEnemy() == 1){
            SetRandomSingleTarget ();
            GoToTarget();
          }else{
            ui.ShowInfoText (275, 0f);//타겟 고르시오
            CameraToEnemyCenter();
            damagedNumList.Clear ();
            attackTargettingMode = true;
          }
        }
      }else{
        //마법 발동
        //마법 - makemagic,
        //물리공격 - 물리적 판단
        //기타 - 그 캐릭터에 따라 (매 액션마다 AP소모)
        switch(myAct){
        case "ghostMagic":
    			CameraToEnemyCenter ();
    			GameObject g = Instantiate (Resources.Load ("Effect/ghostMagic") as GameObject, getEnemyCenterPoint(), dataSet.playerObj.transform.rotation);
    			g.gameObject.name = "ghostMagic";
          // Shows the uses left after this one; ghostTimes itself drops in GhostMagicEffect 5 s
          // later.
          ui.ShowInfoText (576, "#num", (ghostTimes-1).ToString(), 1.5f);
    			Invoke ("GhostMagicEffect", 5f);//마법 이펙트 완성까지
          break;
        case "lectrhinoAttack":
          SetAgt();
          battleInfo [turnNum].LectrhinoAttack ();
          break;
        case "vernicAttack":
          SetAgt();
          battleInfo[turnNum].attackSound="explosion_3";
          SetRandomSingleTarget();
          Invoke ("CameraToEnemyCenter", 0.5f);
          // A vernic doll pays 10% of the player's max MP, or max HP once MP is empty, and hits
          // for (str + cost*3)*4. Other actors pay (20% + 5% per earlier use) of max HP and hit
          // for (str + cost*3)*5. Example: max HP 300 on the second use costs 75 HP. AttackEffect
          // clamps and shows the paid values afterwards.
          if(battleInfo[turnNum].dollID=="vernic"){
            if(dataSet.mp[0] > 0L){
              vernicSpending = (long)(dataSet.maxMp [0] * vernicRate);
              dataSet.mp [0] -= vernicSpending;
            }else{
              vernicSpending = (long)(dataSet.maxHp [0] * vernicRate);
              dataSet.hp [0] -= vernicSpending;
            }
            sendingDamagePower = (battleInfo [turnNum].str + vernicSpending * 3L)*4;
          }else{
            vernicSpending = (long)(dataSet.maxHp [0] * (vernicRate*2+0.05f*vernicAttackTimes));
            dataSet.hp [0] -= vernicSpending;
            vernicAttackTimes ++;
            sendingDamagePower = (battleInfo [turnNum].str + vernicSpending * 3L)*5;
          }
          battleInfo[turnNum].Animate("attack");
          break;
        case "soulStone":
          if(dataSet.soul > 0f){
            SoulRecover ();
            Invoke ("ShowControllMenu", 1f);
          }else{
  					ui.ShowInfoText (400, 0f);//영혼석에 모인 영혼이 없다
            ShowControllMenu();
          }
          break;
        case "magicArrow":
        dataSet.PlaySound("magic_2");
          SetAgt();
          damagedNumList.Clear ();
  				// Targets every non-tired combatant of the other side; MagicArrow spreads five
  				// arrows over them.
  				if (battleInfo[turnNum].teamNum == 0) {
  					for (int i = memberCount; i < battleInfo.Count; i++) {
              if(!battleInfo[i].tired){
    						damagedNumList.Add (i);
              }
  					}
  				} else {
  					for (int i = 0; i < memberCount; i++) {
              if(!battleInfo[i].tired){
                damagedNumList.Add (i);
              }
  					}
  				}
  				LookAt (ObjList [turnNum], ObjList [damagedNumList [0]]);
          ObjList[turnNum].GetComponent<Animator>().CrossFade ("arrowAttack", 0.2f);
          break;
        case "magricAttack":
          SetAgt();
          battleInfo [turnNum].MagricAttack ();
          break;
        case "dragonFire":
          SetAgt();
          dataSet.PlaySound("dragon_1");
          ObjList[turnNum].GetComponent<Animator>().CrossFade ("fire", 0.2f);
          break;
        case "dragonFire2":
          SetAgt();
          dataSet.PlaySound("dragon_1");
          ObjList[turnNum].GetComponent<Animator>().CrossFade ("fire", 0.2f);
          break;
        case "greenAttack":
          eo.CameraMove (dataSet.playerObj, false);
          Invoke ("MakeGreenAttack", 1f);//하트모으기
          break;
        case "rukasMagic":
          bool find = false;
          for(int i = 0 ; i < ObjList.Count ; i ++){
            // Heals "eileen" by her full max HP when she is below 70% and not tired; otherwise the
            // caster uses a fixed 679-power spell.
            if(ObjList[i].name == "eileen" && battleInfo[i].hp < battleInfo[i].maxHp * 0.7f && !battleInfo[i].tired){
              SetAgt();
              find = true;
              battleInfo [turnNum].recoverMotion = "magic";
              battleInfo [turnNum].recoverPower = battleInfo[i].maxHp;
              TargetRecover (i);
              break;
            }
          }
          if(!find){
            UseMagic (679, new string[]{"m#innc5fire","m#midc3double","m#outc3save"}, 1f, 2f, 0f, "magic_2");
          }
          break;
        case "eileenMagic":
          entireMagic = true;
          UseMagic (13878, new string[]{"m#innc7normal","",""}, 1f, 3f, 1f, "magic_1");
          break;
        case "escape":
          // In event_138 the first attempts only talk and reopen the menu; from turnCount 5 on,
          // the battle ends and the lose event runs.
          if(eo.el.noEscape){
            if(eo.el.eventName == "EventFiles/event_138"){
              if(turnCount < 3){
                ui.ShowMiniTalk(dataSet.playerObj.GetComponent<Player>().head, 2975, 2f);
                Invoke ("ShowControllMenu", 2.3f);
              }else if (turnCount < 5) {
                ui.ShowMiniTalk(dataSet.playerObj.GetComponent<Player>().head, 2976, 2f);
                Invoke ("ShowControllMenu", 2.3f);
              }else{
                ui.ShowMiniTalk(dataSet.playerObj.GetComponent<Player>().head, 2977, 2f);
                EndBattle();
                Invoke("DoLoseEvent",2.5f);
              }
            }else{
              ShowControllMenu();
              ui.ShowInfoText (309, 0f);
            }
          }else{
            // Escape walks the leader or player 2 units backwards, then ends the battle after 1 s
            // and runs the event's reset tag after 1.2 s.
            Destroy (turnCircle);
            if (dataSet.leaderObj) {
              dataSet.leaderObj.transform.LookAt (dataSet.leaderObj.transform.position - dataSet.leaderObj.transform.forward);
              GoToPos (dataSet.leaderObj.GetComponent<NavMeshAgent>(), dataSet.leaderObj.transform.position + dataSet.leaderObj.transform.forward * 2f);
              dataSet.leaderObj.GetComponent<Animator>().SetBool("moving", true);
              dataSet.leaderObj.GetComponent<Animator>().Play("run");
            } else {
              dataSet.playerObj.transform.LookAt (dataSet.playerObj.transform.position - dataSet.playerObj.transform.forward);
              dataSet.playerObj.GetComponent<Player>().MoveToPoint(dataSet.playerObj.transform.position + dataSet.playerObj.transform.forward * 2f, "run", "idle");
            }
            if(dataSet.nowBGM.Contains ("BGM_battle")){
              dataSet.BGMVolumeDown (1f);
            }
            Invoke ("EndBattle", 1f);
            Invoke ("DoNextEventReset", 1.2f);
          }
          break;
        case "recoverHP":
          SetAgt();
          FindSingleRecoverTargetAndRecover();
          break;
        case "defence":
          // Defence keeps 20% plus 10% per defence level of agility in the meter, adds bonus
          // defence from defenceRate, and announces the recovery that CheckDefRecover pays next
          // turn.
          actedAgtAlsoPlusAgt = 0.2f + 0.1f * dataSet.defenceLevel;
          SetAgt();
          dataSet.PlaySound("magicSwordBuff");
          dataSet.defenceModePlusDef = (long)(dataSet.def[0] * dataSet.defenceRate[dataSet.defenceLevel]);
          ui.ShowInfoText_step(452, "#power",  dataSet.defenceModePlusDef.ToString(), 1.5f);
          ui.ShowInfoText_step(453, "#power",  ((long)(dataSet.maxHp[0] * dataSet.recoverRateByDefence[dataSet.defenceLevel])).ToString(), 2f);
          ui.ShowInfoText_step(457, "#power",  ((long)(dataSet.maxMp[0] * dataSet.recoverRateByDefence[dataSet.defenceLevel])).ToString(), 2f);
          if (dataSet.switchList [160] && !dataSet.switchList [317]) {
            eo.CheckSimpleQuest ("defence"+dataSet.defenceLevel, 1);
          } else if (dataSet.nowStoryLine == 2) {
            eo.CheckSimpleQuest ("defence", 1);
          }
          Invoke ("EndActStep", 2f);
          break;
        case "defence_old":
          if (dataSet.nowStoryLine == 2) {
            eo.CheckSimpleQuest ("defence", 1);
          }
          actedAgtAlsoPlusAgt = 0.3f + 0.1f * dataSet.defenceLevel;
          SetAgt();
          dataSet.PlaySound("magicSwordBuff");
          dataSet.defenceModePlusDef = 3L;
          ui.ShowInfoText_step(452, "#power",  "3", 1.5f);
          ui.ShowInfoText_step(453, "#power",  "10", 2f);
          ui.ShowInfoText_step(457, "#power",  "10", 2f);
          Invoke ("EndActStep", 2f);
          break;
        case "controllMenu":
          // While unir is gathering, this turn grows the ball and asks whether to keep gathering.
          if(gatherUnirPower){
            GameObject.Find ("unirBall").SendMessage ("PowerUp");
            Invoke ("UnirQuestion", 1.3f);
          }else{
            // A charged action spends wait turns here until readyTimes reaches readyToAct, then
            // runs the stored action.
            if(readyToAct>0){
              if(readyTimes < readyToAct){
                dataSet.PlaySound("readyToHit");
  							ui.ShowInfoText (555, "#num", (readyToAct - readyTimes).ToString(), 2f);
        				SetAgt();
  							readyTimes++;
                Invoke ("EndActStep", 2f);
              }else{
                Act (actNameAfterWait);
              }
            }else{
              ShowControllMenu();
            }
          }
          break;
        case "item":
          if(!hectorEffect){
            ShowItemBox();
          }else{
            ui.ShowInfoText (636, 1.5f);
            ShowControllMenu();
          }
          break;
        case "magic":
          if (!dataSet.noMagic) {
            ShowMagicPanel();
          } else {
            ShowControllMenu();
            ui.ShowInfoText (277, 0f);
          }
          break;
        case "doll"://소환술사 돌 소환
          if(dollCalled){
            ShowControllMenu();
            ui.ShowInfoText (634, 0f);
          }else{
            if (!dataSet.noMagic) {
              ShowDollPanel ();
            } else {
              ShowControllMenu();
              ui.ShowInfoText (277, 0f);
            }
          }
          break;
        case "magicSword_1":
          // A buff at its maximum charges is refused; recasting one that is still active adds an
          // extra meter tick on top of Act's own.
          if(magicSwordEffect_power < maxMagicSword_1){
            if(magicSwordEffect_power == 0){
              Act (myAct);
            }else{
              Act (myAct);
              SetAgt ();
            }
          }else{
            ShowControllMenu();
            ui.ShowInfoText (557, 0f);
          }
          break;
        case "magicSword_2":
          if(magicSwordEffect_recover < maxMagicSword_2){
            if(magicSwordEffect_recover == 0){
              Act (myAct);
            }else{
              Act (myAct);
              SetAgt();
            }
          }else{
            ShowControllMenu();
            ui.ShowInfoText (557, 0f);
          }
          break;
        case "magicSword_3":
          if(magicSwordEffect_explosion2 < maxMagicSword_3){
            if(magicSwordEffect_explosion2 == 0){
              Act (myAct);
            }else{
              Act (myAct);
              SetAgt();
            }
          }else{
            ShowControllMenu();
            ui.ShowInfoText (557, 0f);
          }
          break;
        case "magicSword_4":
          // The explosion buff needs a stored spell damage to build on.
          if(lastMagicDamage > 0L){
            if(magicSwordEffect_explosion < maxMagicSword_4){
              if(magicSwordEffect_explosion == 0){
                Act (myAct);
              }else{
                Act (myAct);
                SetAgt();
              }
            }else{
              ShowControllMenu();
              ui.ShowInfoText (557, 0f);
            }
          }else{
            ui.ShowInfoText (556, 0f);
            ShowControllMenu();
          }
          break;
        case "magicSword_5":
          if(CountEnemy() == 1){
            SetRandomSingleTarget ();
            Act (myAct);
            SetAgt();
          }else{
            myAct="magicSword_5";
            ui.ShowInfoText (275, 0f);//타겟 고르시오
            CameraToEnemyCenter();
            damagedNumList.Clear ();
            attackTargettingMode = true;
          }
          break;
        case "doubleCroche":
          // Costs 15% of max HP and needs more than that left. The cost is computed as
          // maxHp/100*15 in integer steps, so max HP 250 costs 30, not 37.
          if (dataSet.hp [0] > dataSet.maxHp [0] / 100L * 15L) {
            if(CountEnemy() == 1){
              SetRandomSingleTarget ();
              Act (myAct);
              SetAgt();
            }else{
              myAct="doubleCroche";
              ui.ShowInfoText (275, 0f);//타겟 고르시오
              CameraToEnemyCenter();
              damagedNumList.Clear ();
              attackTargettingMode = true;
            }
          } else {
            ui.ShowInfoText (265, 1.5f);
            ShowControllMenu();
          }
          break;
        case "unir":
          if (!dataSet.noMagic) {
            SetAgt();
            Act ("unir");
          } else {
            ui.ShowInfoText (277, 0f);
            ui.dataSet.bs.ShowControllMenu ();
          }
          break;
        case "dominique2":
          if(CountEnemy() == 1){
            SetRandomSingleTarget ();
            Act (myAct);
          }else{
            readyToAction = true;
            myAct="dominique2";
            ui.ShowInfoText (275, 0f);//타겟 고르시오
            CameraToEnemyCenter();
            damagedNumList.Clear ();
            attackTargettingMode = true;
          }
          break;
        case "lalaMagic":
          List<string> b = new List<string>();
  				// Below 20% HP the 40% check always passes, so only healing is possible; otherwise
  				// each stat below a 30% lala bonus is a candidate next to healing.
  				if (dataSet.hp [0] < dataSet.maxHp [0] * 0.2f) {//전체 판정
  					if (dataSet.hp[0] < dataSet.maxHp[0] * 0.4f) {
  						b.Add ("recoverHP");
  					}
  				} else {
  					if (dataSet.hp[0] < dataSet.maxHp[0] * 0.4f) {//20퍼는 회복 안해도 되는 체력
  						b.Add ("recoverHP");
  					}
  					if (dataSet.strEffect_lala < 0.3f) {
  						b.Add ("strUp");
  					}
  					if (dataSet.spEffect_lala < 0.3f) {
  						b.Add ("spUp");
  					}
  					if (dataSet.agtEffect_lala < 0.3f) {
  						b.Add ("agtUp");
  					}
  					if (dataSet.defEffect_lala < 0.3f) {
  						b.Add ("defUp");
  					}
  				}
  				// Falls back to healing when every candidate was excluded.
  				if (b.Count == 0) {//다 30%를 초과했거나 회복할 필요가 없을 때
  					b.Add ("recoverHP");
  				}
  				int n = Random.Range (0, b.Count);
  				myAct = b [n];
  				battleInfo [turnNum].Animate ("magic");
  				dataSet.PlaySound ("magic_2");
  				Invoke ("LaLaMagic", 0.6f);
  				SetAgt ();
          break;
        }
      }
    } else {
      EndActStep ();
    }
  }
	/// <summary>
	/// Applies the choice made in PreAct's lalaMagic case 0.6 s later: +3% to one stat bonus, or a
	/// single-target heal.
	/// </summary>
	void LaLaMagic(){
		switch(myAct){
		case "strUp":
			float strRate = 0.03f;
			ui.ShowInfoText_step (302, "#power", (strRate*100f) + "%", 1.4f);
			dataSet.strEffect_lala += strRate;		
			Instantiate (Resources.Load ("Effect/lalaEffect") as GameObject, dataSet.playerObj.transform.position + new Vector3 (0f, 2f, 0f), Quaternion.identity);
			AddBufString ("strUp_lala");
			break;
		case "spUp":
			strRate = 0.03f;
			ui.ShowInfoText_step (301, "#power", (strRate*100f) + "%", 1.4f);
			Instantiate (Resources.Load ("Effect/lalaEffect") as GameObject, dataSet.playerObj.transform.position + new Vector3 (0f, 2f, 0f), Quaternion.identity);
			dataSet.spEffect_lala += strRate;	
			AddBufString ("spUp_lala");
			break;
		case "defUp":
			strRate = 0.03f;
			ui.ShowInfoText_step (377, "#power", (strRate*100f) + "%", 1.4f);
			Instantiate (Resources.Load ("Effect/lalaEffect") as GameObject, dataSet.playerObj.transform.position + new Vector3 (0f, 2f, 0f), Quaternion.identity);
			dataSet.defEffect_lala += strRate;	

			AddBufString ("defUp_lala");
			break;
		case "agtUp":
			strRate = 0.03f;
			ui.ShowInfoText_step (378, "#power", (strRate*100f) + "%", 1.4f);
			Instantiate (Resources.Load ("Effect/lalaEffect") as GameObject, dataSet.playerObj.transform.position + new Vector3 (0f, 2f, 0f), Quaternion.identity);
			dataSet.agtEffect_lala += strRate;	

			AddBufString ("agtUp_lala");
			break;
		case "recoverHP":
			FindSingleRecoverTargetAndRecover ();
			break;
		}
		ResetBufText ();
		Invoke ("EndActStep", 1.5f);
	}
  /// <summary>
  /// Fires five arrows carrying the actor's SP as power. Bullet settings are written to the loaded
  /// prefab before instancing, so every clone carries them.
  /// </summary>
  public void MagicArrow(){
    dataSet.PlaySound("attack_3");
    GameObject b = Resources.Load ("Effect/magicArrow") as GameObject;
    b.GetComponent<Bullet>().power = battleInfo[turnNum].sp;
    b.GetComponent<Bullet>().shakePower = 1.2f;
    b.GetComponent<Bullet>().shakeTime = 2f;
    b.GetComponent<Bullet>().effect=Resources.Load("Effect/explosion_magicArrow") as GameObject;
    b.GetComponent<Bullet>().speed = 36f;
    for(int i = 0 ; i < 5 ; i ++){//5발 화살 조준
      GameObject a = Instantiate (b, ObjList [turnNum].GetComponent<PointManager>().arrowPoint.position, Quaternion.identity);
      int n = i;
      // The repeated subtraction wraps the arrow index over the targets, so two targets receive
      // arrows 0, 1, 0, 1, 0.
      if(n >= damagedNumList.Count){
        n -= damagedNumList.Count;
      }
      if(n >= damagedNumList.Count){
        n -= damagedNumList.Count;
      }
      if(n >= damagedNumList.Count){
        n -= damagedNumList.Count;
      }
      if(n >= damagedNumList.Count){
        n -= damagedNumList.Count;
      }
      a.GetComponent<Bullet> ().target = ObjList[damagedNumList[n]];
      a.transform.LookAt(ObjList[damagedNumList[n]].transform.position);
    }
    damagedNumList.Clear ();
    CameraToEnemyCenter();
    Invoke ("EndActStep", 2.5f);
  }

  /// <summary>
  /// Collected soul is added to the soul counter and also heals the player's HP by the same amount,
  /// clamped to max.
  /// </summary>
  public void GetSoulMessage(int power){
		if (power > 0) {
			ui.ShowGetSoulTextInBattle (power);
		}
		ui.playUI.PlusSoul (power);
  	dataSet.hp[0] += power;
  	if(dataSet.hp[0] > dataSet.maxHp[0]){
  		dataSet.hp[0] = dataSet.maxHp[0];
  	}
    battleInfo [0].hp = dataSet.hp [0];
		SetHpBar (0);
  }
	/// <summary>
	/// Heals one index by the actor's recoverPower; omitEndActStep lets SendDamage_Basic call this
	/// without scheduling a second EndActStep.
	/// </summary>
	void TargetRecover(int num){
		if (battleInfo [turnNum].recoverMotion.Length > 0) {
			battleInfo [turnNum].Animate (battleInfo[turnNum].recoverMotion);

		}
		ui.MakeGreenText (ObjList [num], battleInfo [num].RecoverHP (num, battleInfo [turnNum].recoverPower), 0.5f);
		Instantiate (Resources.Load ("MagicPlan/magic_recover_1") as GameObject, ObjList [num].transform.position + new Vector3 (0f, 1f, 0f), Quaternion.identity);
    if (!omitEndActStep) {
      Invoke ("EndActStep", 1f);
    }
    omitEndActStep = false;
	}
	/// <summary>
	/// Heals the same-side non-doll combatant with the lowest HP, excluding the actor. Example: HP
	/// 50, 20, 35 picks the 20. With no candidate, c stays 0, the check fails and the actor heals
	/// itself.
	/// </summary>
	void FindSingleRecoverTargetAndRecover(){
		List<int> replacedNumList = new List<int> ();
		for (int i = 0; i < battleInfo.Count; i++) {
			if (battleInfo [i].teamNum == battleInfo [turnNum].teamNum && i != turnNum && battleInfo[i].dollID.Length==0) {
				replacedNumList.Add (i);
			}
		}
		int c = 0;
		for (int i = 0; i < replacedNumList.Count - 1; i++) {
			if (battleInfo [replacedNumList [c]].hp > battleInfo [replacedNumList [i + 1]].hp) {
				c = i + 1;
			}
		}
		if (c < replacedNumList.Count) {
			c = replacedNumList [c];
		} else {
			c = turnNum;
		}
		if (battleInfo [turnNum].recoverMotion.Length > 0) {
			battleInfo [turnNum].Animate (battleInfo[turnNum].recoverMotion);

		}
		ui.MakeGreenText (ObjList [c], battleInfo [c].RecoverHP (c, battleInfo [turnNum].recoverPower), 0.5f);
		Instantiate (Resources.Load ("MagicPlan/magic_recover_1") as GameObject, ObjList [c].transform.position + new Vector3 (0f, 1f, 0f), Quaternion.identity);

		Invoke ("EndActStep", 0.2f);
	}
	void IdleMotion(){
		battleInfo [turnNum].Animate ("idle");
	}
	//행동 원형 메뉴 창 보이기
	public void ShowControllMenu(){
		nowAttackType = "";
		if (!controllMenu) {
      GameObject g = Instantiate (attackController, ui.canvas.position, Quaternion.identity);
      g.name = "attackController";
  		g.transform.SetParent (dataSet.ui.normalUI);
  		g.transform.localScale *= dataSet.ui.multiRatio;
			string[] actPattern = battleInfo [turnNum].actPattern;
			string[] rightPattern = actPattern;
			// Certain weapons add an action: slot 0 of the new array is left unset, the new action
			// goes to slot 1, and the original entries from index 1 on shift right by one.
			if (turnNum == 0) {
				switch (dataSet.weapon) {
				case "armedak":
					if (dataSet.switchList [342]) {
						actPattern = new string[battleInfo [turnNum].actPattern.Length + 1];
						for (int i = 1; i < actPattern.Length; i++) {
							if (i != 1) {
								actPattern [i] = battleInfo [turnNum].actPattern [i - 1];
							} else {
								actPattern [i] = "magicSword_5";
							}
						}
						rightPattern = actPattern;
					}
					break;
				case "armedak2":
  					actPattern = new string[battleInfo [turnNum].actPattern.Length + 1];
  					for (int i = 1; i < actPattern.Length; i++) {
  						if (i != 1) {
  							actPattern [i] = battleInfo [turnNum].actPattern [i - 1];
  						} else {
  							actPattern [i] = "magicSword_5";
  						}
  					}
  					rightPattern = actPattern;
					break;
				case "dominique2":
  					actPattern = new string[battleInfo [turnNum].actPattern.Length + 1];
  					for (int i = 1; i < actPattern.Length; i++) {
  						if (i != 1) {
  							actPattern [i] = battleInfo [turnNum].actPattern [i - 1];
  						} else {
  							actPattern [i] = "dominique2";
  						}
  					}
  					rightPattern = actPattern;
					break;
				case "wand_levgato2":
  					actPattern = new string[battleInfo [turnNum].actPattern.Length + 1];
  					for (int i = 1; i < actPattern.Length; i++) {
  						if (i != 1) {
  							actPattern [i] = battleInfo [turnNum].actPattern [i - 1];
  						} else {
  							actPattern [i] = "unir";
  						}
  					}
  					rightPattern = actPattern;
					break;
				case "esteras":
					if (dataSet.airuddyObjName == "airuddy_4") {
    					actPattern = new string[battleInfo [turnNum].actPattern.Length + 1];
    					for (int i = 1; i < actPattern.Length; i++) {
    						if (i != 1) {
    							actPattern [i] = battleInfo [turnNum].actPattern [i - 1];
    						} else {
    							actPattern [i] = "doubleCroche";
    						}
    					}
    					rightPattern = actPattern;
					}
					break;
				}
				// The ghostWood extra action is added on top of the weapon-adjusted list in the
				// same way.
				switch (dataSet.pendant) {
				case "ghostWood":
					if (ghostTimes > 0) {
						actPattern = new string[rightPattern.Length + 1];
						for (int i = 1; i < actPattern.Length; i++) {
							if (i != 1) {
								actPattern [i] = rightPattern [i - 1];
							} else {
								actPattern [i] = "ghostMagic";
							}
						}
					}
					break;
				}
			}
      g.GetComponent<AttackController>().SetStart (actPattern);
      controllMenu = g;
    }
	}
	public void ShowAttackListMenu(){
    magicSwordList = false;
    GameObject g = Instantiate (attackController, ui.canvas.position, Quaternion.identity);
    g.name = "attackController";
    g.transform.SetParent (dataSet.ui.normalUI);
    g.transform.localScale *= dataSet.ui.multiRatio;
    g.GetComponent<AttackController> ().attackListPanel = true;
    g.GetComponent<AttackController> ().SetStart (new string[]{"controll", "attack", "attack2", "attack3", "attack4", "attack5", "attack6", "attack7", "close"});
	}
  public void ShowMagicSwordListMenu(){
    magicSwordList = true;
    GameObject g = Instantiate (attackController, ui.canvas.position, Quaternion.identity);
    g.name = "attackController";
    g.transform.SetParent (dataSet.ui.normalUI);
    g.transform.localScale *= dataSet.ui.multiRatio;
    g.GetComponent<AttackController> ().magicSwordListPanel = true;
    g.GetComponent<AttackController> ().SetStart (new string[]{"controll", "magicSword_1", "magicSword_2", "magicSword_3", "magicSword_4", "close"});
  }
  void ShowItemBox(){
    ui.MakePanel ("itemBoxPanel");
  }
  void ShowMagicPanel(){
    ui.MakePanel ("magicSelectionPanel");
  }
  void ShowDollPanel(){
    ui.MakePanel ("dollListPanel");
  }
  /// <summary>
  /// Counts a player action toward agility growth.
  /// </summary>
  void PlusSpendingAgtTime(){
    if(turnNum == 0){
      PlusSpendingPower (5, 1L);
    }
  }
  public void ResetReadyToAct(){
		readyToAct = 0;
		readyTimes = 0;
		actNameAfterWait ="";
    dashTargetNum = 0;
  }

  /// <summary>
  /// "go" adds shield and a gather step and ends the turn; "stop" fires the ball. The meter ticks
  /// and the question window closes in both cases.
  /// </summary>
  void GatherContinue(string answer){
    switch (answer) {
    case "go":
      MakeShieldEffect ("unir");
      gatherUnirTimes ++;
      EndActStep ();
      break;
    case "stop":
      Act ("unir");
      break;
    }
    SetAgt ();
    ui.CloseWindow ();
  }
	void ShootUnir(){
    actNameAfterWait = "";
		battleInfo [0].Animate ("idle_battle");
    GameObject.Find("unirBall").SendMessage("Go");
	}
  /// <summary>
  /// Hits every non-tired enemy with the gathered power at no MP cost, with a long strong shake.
  /// </summary>
  void SendUnirDamage(){
		damagedNumList.Clear ();
		for (int i = 0; i < battleInfo.Count; i++) {
			if (battleInfo [i].teamNum != 0 && !battleInfo [i].tired)
				damagedNumList.Add (i);
		}
		dataSet.nowMagicPower = GetUnirPower ();
    dataSet.nowNeedMp = 0L;
    gatherUnirTimes = 0;
    magicShakePower = 3f;
    magicShakeTiming = 0f;
    gatherUnirPower = false;
    magicShakeTime = 7f;
    SendMagicDamage ();
	}
  /// <summary>
  /// Power is gathers times 7 times SP, times 1.5 at two gathers and 2.3 at three. SP 40 gives 280,
  /// 840 and 1932.
  /// </summary>
  long GetUnirPower(){
    long a =  gatherUnirTimes * 7 * dataSet.GetSP ();
    switch (gatherUnirTimes) {
    case 2:
      a = (long)(a * 1.5f);
      break;
    case 3:
      a = (long)(a * 2.3f);
      break;
    }
    return a;
  }
  /// <summary>
  /// Faints every non-tired enemy; PreAct later clears the faint and takes that enemy's turn.
  /// </summary>
  void GhostMagicEffect(){
    ghostTimes--;
  	for (int i = 0; i < battleInfo.Count; i++) {
  		if (!battleInfo [i].tired && battleInfo [i].teamNum != 0) {
  			battleInfo[i].SetFaintMode ();
  		}
  	}
		eo.ShakeCamera (0.5f, 3f);
    Invoke ("EndActStep", 3f);
  }
	/// <summary>
	/// Runs an action after any targeting or walking. It ticks the meters and takes pending HP
	/// costs first; attack names animate and set base damage from ResultSTRPower, which the cases
	/// below may replace.
	/// </summary>
	void Act(string actName){
		SetAgt ();
		CheckNeedHpAfterAct ();
		if (actName.Contains ("attack")) {
			battleInfo [turnNum].Animate (actName);
      // Actors with a legacy Animation component get the hit from a timed Invoke; others rely on
      // an animation event calling AttackEffect.
      if(ObjList[turnNum].GetComponent<Animation>()){
  			Invoke ("AttackEffect", battleInfo [turnNum].attackShakeTiming);

      }
			sendingDamagePower = battleInfo [turnNum].ResultSTRPower ();
			if (turnNum == 0) {
        if(damagedNumList.Count > 0){
  				LookAt (dataSet.playerObj, ObjList [damagedNumList [0]]);
        }else{
          LookAt (dataSet.playerObj, getEnemyCenterPoint());
        }
        CameraToEnemyCenter();
        if (dataSet.switchList [160] && !dataSet.switchList [318] && actName =="attack7") {
           eo.CheckSimpleQuest ("attack7", 1);
        }
			}
		}
		switch (actName) {
		case "magicSword_1":
      PlusSpendingAgtTime();
			MagicSword_1 ();
			ShowControllMenu ();
			break;
		case "magicSword_2":
      PlusSpendingAgtTime();
			MagicSword_2 ();
			ShowControllMenu ();
			break;
		case "magicSword_3":
      PlusSpendingAgtTime();
			MagicSword_3 ();
			ShowControllMenu ();
			break;
		case "magicSword_4":
			if (dataSet.switchList [160] && !dataSet.switchList [319]) {
				eo.CheckSimpleQuest ("magicSword4", 1);
			}
      PlusSpendingAgtTime();
			MagicSword_4 ();
			ShowControllMenu ();
			break;
		case "magicSword_5":
      PlusSpendingAgtTime();
			MagicSword_5 ();
			dataSet.playerObj.GetComponent<Player> ().Animate ("attack7", 0.2f);
			break;
    case "doubleCroche":
      PlusSpendingAgtTime();
      if(damagedNumList.Count == 0){
        damagedNumList.Add (memberCount);
        if(ObjList[damagedNumList[0]]){
          LookAt (dataSet.playerObj, ObjList [damagedNumList [0]]);
        }
      }
      sendingDamagePower = dataSet.GetSTR();
      dataSet.hp[0] -= dataSet.maxHp[0] / 100L * 15L;
      if(dataSet.hp[0] < 0L){
        dataSet.hp[0] = 1L;
      }
      SetHpBar (0);
      dataSet.PlaySound ("magicSwordBuff");
      dataSet.playerObj.GetComponent<Player> ().Animate ("doubleCroche", 0f);
      break;
    case "unir":
      PlusSpendingAgtTime();
      // The first cast creates the ball, aimed at the enemy centre or at the single remaining
      // enemy, and ends the turn as gather step 1; later calls announce the power and fire.
      if (gatherUnirTimes == 0) {
        MakeShieldEffect ("unir");
        gatherUnirPower = true;
        GameObject g = Instantiate (Resources.Load ("Effect/unirEffect") as GameObject, dataSet.playerObj.transform.position+new Vector3(0f, 10f, 0f), Quaternion.identity);
  			g.name = "unirBall";
        if(CountEnemy() > 1){
          g.GetComponent<Unir> ().des = getEnemyCenterPoint ();
        }else{
          int n = 0;
          for(int i = 0 ; i < battleInfo.Count ; i ++){
            if(battleInfo[i].teamNum==1 && !battleInfo[i].tired){
              n=i;
              break;
            }
          }
          if(ObjList[n].GetComponent<Obj_basic>().magicPoint){
            g.GetComponent<Unir> ().des = ObjList [n].GetComponent<Obj_basic> ().magicPoint.transform.position;
          }else{
            g.GetComponent<Unir> ().des = ObjList [n].transform.position;
          }
        }
  			g.GetComponent<Unir> ().dataSet = dataSet;
        LookAt (dataSet.playerObj, getEnemyCenterPoint ());
			  dataSet.PlaySound ("magicSwordBuff");
  			ui.ShowInfoText (573, 2f);
  			dataSet.playerObj.GetComponent<Player> ().Animate ("magic_2", 0.2f);
  			gatherUnirTimes = 1;
        actNameAfterWait = myAct;
        SetAgt ();
  			Invoke ("EndActStep", 2f);
      } else {
				ui.ShowInfoText (575, "#power", GetUnirPower().ToString(), 2f);
        Invoke ("ShootUnir", 2f);
      }
      break;
    case "dominique2":
      PlusSpendingAgtTime();
      // The first use only locks the target and waits one turn; the second dashes at speed 32 at
      // the stored target, or a new random one if that target became tired.
      if (readyToAct == 0) {
        battleInfo [0].groundPosition = ObjList [0].transform.position;
        dashTargetNum = damagedNumList [0];
        LookAt (dataSet.playerObj, ObjList [dashTargetNum]);
        dataSet.PlaySound ("magicSwordBuff");
        dataSet.playerObj.GetComponent<Player> ().Animate ("shubeta_ready", 0.2f);
        readyToAct = 1;
        ui.ShowInfoText (555, "#num", readyToAct.ToString(), 2f);
        readyTimes = 1;
        actNameAfterWait = myAct;
        SetAgt ();
        Invoke ("EndActStep", 2f);
			} else {
        if(battleInfo[dashTargetNum].tired){
          SetRandomSingleTarget();
        }
        battleInfo[turnNum].GetComponent<Animator>().Play("shubeta_attack");
        dataSet.PlaySound("explosion_3");
        GameObject g = Instantiate (Resources.Load ("Effect/dominiqueEffect") as GameObject, dataSet.playerObj.transform.position+new Vector3(0f,1.5f,0f), Quaternion.identity);
        g.transform.rotation = dataSet.playerObj.transform.rotation;
        g.transform.SetParent (dataSet.playerObj.transform);
        battleInfo [0].nav.speed = 32f;
				damagedNumList.Clear ();
				damagedNumList.Add (dashTargetNum);
				GoToTarget ();
			}
			break;
		case "attack":
			if (turnNum == 0) {
        PlusSpendingAgtTime();
			}

      if(battleInfo [turnNum].attackStartSound.Length > 0){
        dataSet.PlaySound (battleInfo [turnNum].attackStartSound);
      }
      attSound = battleInfo [turnNum].attackSound;
			break;
    case "attack2":
      if (ObjList [turnNum] != dataSet.playerObj) {
        if (battleInfo [turnNum].attackStartSound2.Length > 0) {
          dataSet.PlaySound (battleInfo [turnNum].attackStartSound2);
        }
        // Non-player attack2 hits for 1.5 times and attack3 for 2 times normal strength.
        sendingDamagePower = (long)(battleInfo [turnNum].ResultSTRPower () * 1.5f);
        if (battleInfo [turnNum].attackSound2.Length > 0) {
          attSound = battleInfo [turnNum].attackSound2;
        } else {
          attSound = battleInfo [turnNum].attackSound;
        }
      } else {
        PlusSpendingAgtTime();
        if (battleInfo [turnNum].attackStartSound.Length > 0) {
          dataSet.PlaySound (battleInfo [turnNum].attackStartSound);
        }
        if (battleInfo [turnNum].attackStartSound.Length > 0) {
          dataSet.PlaySound (battleInfo [turnNum].attackStartSound);
        }
        if (battleInfo [turnNum].attackSound2.Length > 0) {
          attSound = battleInfo [turnNum].attackSound2;
        }
			}
			break;
    case "attack3":
      if (ObjList [turnNum] != dataSet.playerObj) {
        if (battleInfo [turnNum].attackStartSound2.Length > 0) {
          dataSet.PlaySound (battleInfo [turnNum].attackStartSound2);
        }
        sendingDamagePower = (long)(battleInfo [turnNum].ResultSTRPower () * 2f);
        if (battleInfo [turnNum].attackSound2.Length > 0) {
          attSound = battleInfo [turnNum].attackSound2;
        } else {
          attSound = battleInfo [turnNum].attackSound;
        }
      } else {
        PlusSpendingAgtTime();
        if (battleInfo [turnNum].attackStartSound.Length > 0) {
          dataSet.PlaySound (battleInfo [turnNum].attackStartSound);
        }
        if (battleInfo [turnNum].attackSound2.Length > 0) {
          attSound = battleInfo [turnNum].attackSound2;
        } else {
          attSound = battleInfo [turnNum].attackSound;
        }
      }
      break;
		}
	}

	/// <summary>
	/// A weapon fire or ice rate above 1 sets the hit's attack type; ice wins when both are set.
	/// </summary>
	void CheckWeaponMagicEffect(){



    if(dataSet.weaponFireDamageRate > 1f){
      nowAttackType = "fire";
    }
    if(dataSet.weaponIceDamageRate > 1f){
      nowAttackType = "ice";
    }
	}

	/// <summary>
	/// Same as AttackEffect but keeps damagedNumList and schedules nothing, for an extra hit in the
	/// middle of an attack.
	/// </summary>
	public void AttackEffect_mid(){
		for(int i = 0 ; i < damagedNumList.Count ; i ++){
			Instantiate (battleInfo[turnNum].GetAttackEffectObj(), battleInfo [damagedNumList[i]].attackPoint.transform.position,Quaternion.identity);
		}
		dataSet.PlaySound (attSound);
    if (ObjList [turnNum] == dataSet.playerObj) {
			PlusSpendingPower (3, 1L);
			if (dataSet.attackCount < 30) {
				dataSet.attackCount++;
			}
			if (dataSet.magicCount > 0) {
				dataSet.magicCount--;
			}
			CheckWeaponMagicEffect ();
		}
    SendDamage_mid();
	}

	/// <summary>
	/// Deals the Warri doll's stored follow-up damage to its stored target; the text is offset to
	/// the side away from the player.
	/// </summary>
	public void AttackEffect_warri(){
		int n = battleInfo [warriNum].GetComponent<Warri> ().targetNum;
		Instantiate (battleInfo[warriNum].GetAttackEffectObj(), battleInfo [n].attackPoint.transform.position,Quaternion.identity);
		long power = battleInfo [warriNum].GetComponent<Warri> ().power;
		float right = 2.5f;
		if (dataSet.playerObj.transform.position.x > ObjList [warriNum].transform.position.x) {
			right = -2.5f;
		}
		ui.MakeRedText (battleInfo [n].attackPoint, battleInfo[n].GetDamage (power, 0), 0f, right, 0.7f);
	}

	/// <summary>
	/// Main hit of a physical attack: effects, sound, damage, then the end of the action. A vernic
	/// cost paid earlier is clamped at 0 here, and a knock-out either waits for the soul stone,
	/// runs loseTag, or starts PlayerDown.
	/// </summary>
	public void AttackEffect(){//attach animation event
		for(int i = 0 ; i < damagedNumList.Count ; i ++){
			Instantiate (battleInfo[turnNum].GetAttackEffectObj(), battleInfo [damagedNumList[i]].attackPoint.transform.position,Quaternion.identity);
		}
		dataSet.PlaySound (attSound);
		if (ObjList [turnNum] == dataSet.playerObj) {
			PlusSpendingPower (3, 1L);
			if (dataSet.attackCount < 30) {
				dataSet.attackCount++;
			}
			if (dataSet.magicCount > 0) {
				dataSet.magicCount--;
			}
			CheckWeaponMagicEffect ();
		}
    SendDamage();
		if (vernicSpending > 0L) {//베르닉 떙겨쓰기
			vernicSpending = 0L;
			if (dataSet.hp[0] < 0L) {
				dataSet.hp[0] = 0L;
			}
			if (dataSet.mp[0] < 0L) {
				dataSet.mp[0] = 0L;
			}
			battleInfo [0].hp = dataSet.hp [0];
			battleInfo [0].mp = dataSet.mp [0];
			SetHpBar (0);
			SetPlayerMpBar ();
			if (dataSet.hp [0] <= 0L) {
				playerDown = true;
				// Soul stone level 3 or more with at least half of max soul keeps the battle going
				// and heals the player at their next turn.
				if(dataSet.soulStoneLevel>2 && dataSet.soul >= dataSet.maxSoul * 0.5f){
					battleInfo [0].waitSoulStone = true;
				}
			}
		}
		if (!playerDown) {
			Invoke ("EndActStep", battleInfo [turnNum].endTimingAfterAttack);
		} else {
			if(!battleInfo[0].waitSoulStone){
        if (loseTag.Length > 0) {
  				EndBattle ();
  				Invoke ("DoLoseEvent", 1f);
        }else{
					Invoke ("PlayerDown", 1f);
        }
			}else{
				Invoke ("EndActStep", battleInfo [turnNum].endTimingAfterAttack);
			}
		}
	}
  void DoLoseEvent(){
    eo.el.DoEventByTag(loseTag);
    loseTag = "";
  }
  /// <summary>
  /// Knock-out without a lose tag: the player speaks, and HomeMagic runs 2 s later.
  /// </summary>
  public void PlayerDown(){
    eo.cameraFreePostion = false;
    eo.noCameraMovingBattle = false;
    ui.ShowMiniTalk(dataSet.playerObj.GetComponent<Player>().head, 68, 2f);
    Invoke ("HomeMagic", 2f);
		playerDown = false;
  }
  /// <summary>
  /// Ends the battle with the player at 1 HP; event_3 sends the player home, other events offer
  /// title or auto-save load.
  /// </summary>
  void HomeMagic(){
		EndBattle ();
		dataSet.hp [0] = 1L;
		SetHpBar (0);
    eo.ignoreCheckingNextEvent = false;
    if(eo.el.eventName == "EventFiles/event_3"){
      ui.playUI.GoHomeMagic ();
    }else{
      ui.MakeQuestionPanel_multi(new int[]{195, 312}, new string[]{"DoAfterDefeat","DoAfterDefeat"}, new string[]{"ToTitle", "LoadAutoSave"}, 314, "SystemManager");
    }
  }
	void DoAfterDefeat(string ft){
		switch (ft) {
		case "ToTitle":
			ui.CloseWindow ();//큰창 닫기
			eo.ScreenColorEffect ("0,0,0,1", "3");
			dataSet.BGMVolumeDown (2.5f);
			Invoke ("ToTitle", 3f);
			break;
		case "LoadAutoSave":
      // The auto-save in slot 1000 is loaded only when its "diary_1000" key exists.
      if(PlayerPrefs.HasKey("diary_1000")){
  			ui.CloseWindow ();//큰창 닫기
  			eo.ScreenColorEffect ("0,0,0,1", "3");
  			dataSet.BGMVolumeDown (2.5f);
  			Invoke("LoadAutoSave", 3f);
      }else{
        ui.ShowInfoText (247, 0f);
      }
			break;
		case "ResetBattle":
			ui.CloseWindow ();//큰창 닫기
			eo.ScreenColorEffect ("0,0,0,1", "3");
			dataSet.BGMVolumeDown (2.5f);
			Invoke ("ResetBattle", 3f);
			break;
		}
	}


	void ToTitle(){
		eo.eventOperating = false;
		dataSet.titleMode = true;
		dataSet.ChangeScene ("Title");
	}
	void LoadAutoSave(){
		eo.eventOperating = false;
		dataSet.LoadData (1000);
		dataSet.ChangeScene (dataSet.nowSceneName);
	}
	void ResetBattle(){
		eo.eventOperating = false;
		dataSet.ChangeScene (dataSet.nowSceneName);
	}

	/// <summary>
	/// Rebuilds the buff text. bufString holds newline-separated keys; keys whose effect ended are
	/// removed, and a copy has each remaining key replaced by its localised text with the current
	/// numbers. Example: shieldCount 6 shows 30.
	/// </summary>
	void ResetBufText(){
		if (magicSwordEffect_power <= 0) {
			RemoveBufString ("magicSword_1");
		}
		if (magicSwordEffect_recover <= 0) {
			RemoveBufString ("magicSword_2");
		}
		if (magicSwordEffect_explosion <= 0) {
			RemoveBufString ("magicSword_4");
		}
		if (magicSwordEffect_explosion2 <= 0) {
			RemoveBufString ("magicSword_3");
		}
    if(shieldCount == 0){
      RemoveBufString ("shield");
    }
    if(dataSet.wolfPlusStrRate == 1f){
  		RemoveBufString ("statUp_wolf_str");
    }
    if(dataSet.wolfPlusAgtRate == 1f){
  		RemoveBufString ("statUp_wolf_agt");
    }
    if(dataSet.wolfPlusDefRate == 1f){
  		RemoveBufString ("statUp_wolf_def");
    }

		string s = bufString;
		if(dataSet.defIntByRiding>0L){
			s = s.Replace ("defIntByRiding", dataSet.GetInfoText(630).Replace("#power", dataSet.defIntByRiding.ToString()));
		}else{
  		RemoveBufString ("defIntByRiding");
		}
    if(dataSet.damageSaveRateByDoll < 1f){
			s = s.Replace ("damageSaveRateByDoll", dataSet.GetInfoText(629).Replace("#power", ((1f-dataSet.damageSaveRateByDoll)*100f).ToString()));
    }else{
  		RemoveBufString ("damageSaveRateByDoll");
    }



		if (bufString.Contains ("magicSword_1")) {
			s = s.Replace ("magicSword_1", dataSet.GetInfoText(333).Replace("#num", magicSwordEffect_power.ToString()));
		} 
		if (bufString.Contains ("magicSword_2")) {
			s = s.Replace ("magicSword_2", dataSet.GetInfoText(334).Replace("#num", magicSwordEffect_recover.ToString()));
		} 
		if (bufString.Contains ("magicSword_4")) {
			s = s.Replace ("magicSword_4", dataSet.GetInfoText(336).Replace("#num", magicSwordEffect_explosion.ToString()));
		} 
		if (bufString.Contains ("magicSword_3")) {
			s = s.Replace ("magicSword_3", dataSet.GetInfoText(335).Replace("#num", magicSwordEffect_explosion2.ToString()));
		}
		if (bufString.Contains ("strUp_lala")) {
			s = s.Replace ("strUp_lala", dataSet.GetInfoText(375) + "-" + dataSet.GetInfoText(371).Replace("#power", (dataSet.strEffect_lala*100f).ToString()));
		}
		if (bufString.Contains ("spUp_lala")) {
			s = s.Replace ("spUp_lala", dataSet.GetInfoText(375) + "-" + dataSet.GetInfoText(372).Replace("#power", (dataSet.spEffect_lala*100f).ToString()));
		}
		if (bufString.Contains ("defUp_lala")) {
			s = s.Replace ("defUp_lala", dataSet.GetInfoText(375) + "-" + dataSet.GetInfoText(373).Replace("#power", (dataSet.defEffect_lala*100f).ToString()));
		}
		if (bufString.Contains ("agtUp_lala")) {
			s = s.Replace ("agtUp_lala", dataSet.GetInfoText(375) + "-" + dataSet.GetInfoText(374).Replace("#power", (dataSet.agtEffect_lala*100f).ToString()));
		}
    if (bufString.Contains ("statUp_wolf_def")) {
      if(dataSet.defIntByRiding > 0L){
        s = s.Replace ("statUp_wolf_def", dataSet.GetInfoText(489).Replace("#power", ((dataSet.wolfPlusDefRate-1f)*100f).ToString())+"+"+dataSet.defIntByRiding);
      }else{
        s = s.Replace ("statUp_wolf_def", dataSet.GetInfoText(489).Replace("#power", ((dataSet.wolfPlusDefRate-1f)*100f).ToString()));
      }
    }
    if (bufString.Contains ("statUp_wolf_agt")) {
      if(dataSet.agtIntByRiding > 0){
        s = s.Replace ("statUp_wolf_agt", dataSet.GetInfoText(488).Replace("#power", ((dataSet.wolfPlusAgtRate-1f)*100f).ToString())+"+"+dataSet.agtIntByRiding);
      }else{
        s = s.Replace ("statUp_wolf_agt", dataSet.GetInfoText(488).Replace("#power", ((dataSet.wolfPlusAgtRate-1f)*100f).ToString()));
      }
    }
    if (bufString.Contains ("statUp_wolf_str")) {
      s = s.Replace ("statUp_wolf_str", dataSet.GetInfoText(490).Replace("#power", ((dataSet.wolfPlusStrRate-1f)*100f).ToString()));
    }
    if (bufString.Contains ("shield")) {
      s = s.Replace ("shield", dataSet.GetInfoText(552).Replace("#power", Mathf.Floor(shieldCount * 0.05f * 100f).ToString()));
    }
		bufText.text = s;
	}
	/// <summary>
	/// Removes a key together with the newline in front of it when there is one, so the remaining
	/// lines stay joined.
	/// </summary>
	void RemoveBufString(string s){
		if (bufString.Contains (s)) {
			if (bufString.Contains ("\n" + s)) {
				bufString = bufString.Replace ("\n" + s, "");
			} else {
				bufString = bufString.Replace (s, "");
			} 
		}
	}
	/// <summary>
	/// Adds a key like AddBufString and also turns on the magic sword state and its visual.
	/// </summary>
	void CheckBufString(string s){
		if (!bufString.Contains (s)) {
			if (bufString.Length == 0) {
				bufString = s;
			} else {
				bufString = bufString + "\n" + s;
			}
		}
		magicSword = true;
		dataSet.playerObj.GetComponent<Player> ().MagicSwordEffectOn ();
	}
	void AddBufString(string s){
		if (!bufString.Contains (s)) {
			if (bufString.Length == 0) {
				bufString = s;
			} else {
				bufString = bufString + "\n" + s;
			}
		}
	}
  /// <summary>
  /// Spends player MP and counts it toward max MP growth; recoverHPbySpendingMP also heals the same
  /// amount of HP, clamped to max.
  /// </summary>
  public void UsePlayerMP(long power){
    if(recoverHPbySpendingMP){
      dataSet.ui.MakeGreenText (dataSet.playerObj.GetComponent<Player> ().head, power, 1f);
      dataSet.hp [0] += power;
      if(dataSet.hp[0] > dataSet.maxHp[0]){
        dataSet.hp[0] = dataSet.maxHp[0];
      }
    }
    dataSet.mp [0] -= power;
    PlusSpendingPower (1, power);
    SetPlayerMpBar ();
    SetHpBar (0);
  }
	/// <summary>
	/// Each magic sword buff sets its own charges to the maximum, switches the attack effect, marks
	/// the buff text and pays its MP cost.
	/// </summary>
	void MagicSword_1(){
		dataSet.playerObj.GetComponent<BattleInfo> ().SetAttackEffect ("attackEffect_magicSword");
		dataSet.PlaySound ("magicSwordBuff");
		magicSwordEffect_power = maxMagicSword_1;
		ui.ShowInfoText_step3 (327, "#num", magicSwordEffect_power.ToString(), 1.5f);
		CheckBufString ("magicSword_1");
    UsePlayerMP(ui.dataSet.GetMagicSwordMP(1));
		ResetBufText ();
	}
	void MagicSword_2(){
		dataSet.playerObj.GetComponent<BattleInfo> ().SetAttackEffect ("attackEffect_magicSword");
		dataSet.PlaySound ("magicSwordBuff");
		magicSwordEffect_recover = maxMagicSword_2;
		ui.ShowInfoText_step3 (325, "#num", magicSwordEffect_recover.ToString(), 1.5f);
		CheckBufString ("magicSword_2");
    UsePlayerMP(ui.dataSet.GetMagicSwordMP(2));
		ResetBufText ();
	}
	void MagicSword_3(){
		dataSet.playerObj.GetComponent<BattleInfo> ().SetAttackEffect ("attackEffect_magicSword");
		dataSet.PlaySound ("magicSwordBuff");
		magicSwordEffect_explosion2 = maxMagicSword_3;
		ui.ShowInfoText_step3 (329, "#num", magicSwordEffect_explosion2.ToString(), 1.5f);
		CheckBufString ("magicSword_3");
    UsePlayerMP(ui.dataSet.GetMagicSwordMP(3));
		ResetBufText ();
	}
	void MagicSword_4(){
		dataSet.playerObj.GetComponent<BattleInfo> ().SetAttackEffect ("attackEffect_magicSword");
		dataSet.PlaySound ("magicSwordBuff");
		magicSwordEffect_explosion = maxMagicSword_4;
		ui.ShowInfoText_step3 (331, "#num", magicSwordEffect_explosion.ToString(), 1.5f);
		CheckBufString ("magicSword_4");
    UsePlayerMP(ui.dataSet.GetMagicSwordMP(4));
		ResetBufText ();
	}


//공격
	void MagicSword_5(){
		CameraToEnemyCenter ();
    LookAt(dataSet.playerObj, ObjList [damagedNumList [0]]);
		dataSet.playerObj.GetComponent<BattleInfo> ().SetAttackEffect ("explosion_magicSword5");
		float hp = Mathf.Floor ((float)(dataSet.hp[0] + dataSet.mp[0]));
		float maxHp = Mathf.Floor ((float)(dataSet.maxHp[0] + dataSet.maxMp[0]));
    int a = 1;
    if(dataSet.hp[0] < dataSet.maxHp[0]/4L ){
      a = 10;
    }
    if(dataSet.weapon == "armedak"){
      sendingDamagePower = (long)(dataSet.GetSTR () * 2.2f * (hp / maxHp));
    }else if(dataSet.GetSTR() > dataSet.GetSP()){
	  	sendingDamagePower = (long)((dataSet.GetSTR () + dataSet.GetSP () / 10L)* 2.8f * (hp / maxHp));
	  }else{
	  	sendingDamagePower = (long)((dataSet.GetSP () + dataSet.GetSTR () / 10L)* 2.8f * (hp / maxHp));
    }
    sendingDamagePower = sendingDamagePower/a;
    Debug.Log (sendingDamagePower);
    dataSet.hp[0] = 1L;
    battleInfo [0].hp = 1L;
    dataSet.mp[0] = 0L;
    battleInfo [0].mp = 0L;
    SetHpBar (0);
    SetPlayerMpBar ();
    dataSet.playerObj.GetComponent<Player> ().MagicSwordEffectOn ();
    dataSet.PlaySound ("magicSwordBuff");
    magicSword_5=true;
    ResetBufText ();
	}
  long ResultSendingDamage_STR(long dm){
    dm = CheckMagicSwordEffect (dm);
    return dm;
  }

	/// <summary>
	/// Adds the player's buff bonus to a physical hit: 10% of STR per power charge left, and STR*3
	/// + SP*2 while magicSword_5 is active. Example: STR 100 with 3 charges adds 30.
	/// </summary>
	long CheckMagicSwordEffect(long dm){
		if (ObjList [turnNum] == dataSet.playerObj) {
			dm += (long)(dataSet.GetSTR () * (0.1f * magicSwordEffect_power));
			if (magicSword_5) {
				dm += dataSet.GetSTR () * 3L + dataSet.GetSP () * 2L;
			}
		}
		return dm;
	}
	/// <summary>
	/// Power, recover and extra-hit charges drop once per action; explosion charges drop once per
	/// hit that triggered them. When all four counts reach zero the magic sword look is switched
	/// off.
	/// </summary>
	void CheckMagicSwordEffect_End(bool byHit){//false -> 명령에 의해 직접 종료, true -> 공격 적중에 의해 종료(explosion인 경우만)
		if (ObjList [turnNum] == dataSet.playerObj) {
			bool checkBuf = false;
			if (!byHit) {
				if (magicSwordEffect_power > 0) {
					magicSwordEffect_power--;
					if (magicSwordEffect_power == 0) {
						checkBuf = true;
						ui.ShowInfoText_step3 (328, "#", "", 1.5f);
					}
				}
				if (magicSwordEffect_recover > 0) {
					magicSwordEffect_recover--;
					if (magicSwordEffect_recover == 0) {
						checkBuf = true;
						ui.ShowInfoText_step3 (326, "#", "", 1.5f);
					}
				}
				if (magicSwordEffect_explosion2 > 0) {
					magicSwordEffect_explosion2--;
					if (magicSwordEffect_explosion2 == 0) {
						checkBuf = true;
						ui.ShowInfoText_step3 (330, "#", "", 1.5f);
					}
				}
				if (magicSword_5) {
					checkBuf = true;
					magicSword_5 = false;
				}
			} else {
				if (magicSwordEffect_explosion > 0) {
					magicSwordEffect_explosion--;
					if (magicSwordEffect_explosion == 0) {
            lastMagicDamage = 0L;
						checkBuf = true;
						ui.ShowInfoText_step3 (332, "#", "", 1.5f);
					}
				}
			}
			if (checkBuf) {
				dataSet.PlaySound ("magicSwordBuffOff");
			}
			if (magicSwordEffect_power == 0 && magicSwordEffect_recover == 0 && magicSwordEffect_explosion == 0 && magicSwordEffect_explosion2 == 0) {
				magicSword = false;
        dataSet.playerObj.GetComponent<BattleInfo> ().SetAttackEffect ("attackEffect");
        dataSet.playerObj.GetComponent<Player> ().MagicSwordEffectOff ();
			} else {
        dataSet.playerObj.GetComponent<BattleInfo> ().SetAttackEffect ("attackEffect_magicSword");
			}
			ResetBufText ();
		}
	}
	/// <summary>
	/// Heals the player per damaged target while the recover buff has charges, except during
	/// magicSword_5.
	/// </summary>
	void AttackRecover(){
		if (magicSwordEffect_recover > 0 && !magicSword_5) {
			long p = (long)(sendingDamagePower * unit_magicSword_recover) + 9L;
      ui.MakeGreenText (dataSet.playerObj, dataSet.playerObj.GetComponent<BattleInfo>().RecoverHP(0, p), 0.5f);
		}
	}
  /// <summary>
  /// Applies sendingDamagePower times powerMultiRate_inst to each target through GetDamage, adds
  /// the player's buff hits and the Warri follow-up, updates bars, and heals the attacker by
  /// attackRecoverRate of the total dealt.
  /// </summary>
  void SendDamage_Basic(){
  	float powerSave = 0f;

  	for (int i = 0; i < damagedNumList.Count; i++) {
      int num = damagedNumList[i];
  		long p;
      p=battleInfo [num].GetDamage(ResultSendingDamage_STR( (long)(sendingDamagePower * powerMultiRate_inst) ), 0);
      if (ObjList [turnNum] == dataSet.playerObj && warriNum != 0 && i == 0) {
  			// Warri follows up the first target with 30% plus 10% per doll level of the damage
  			// actually dealt.
  			battleInfo [warriNum].GetComponent<Warri> ().SetWarriPower ((long)(p * (0.3f + 0.1f * battleInfo [warriNum].dollLevel)));
  			battleInfo [warriNum].SendMessage ("WarriAttack", damagedNumList [0]);
  		}

      ui.MakeRedText (battleInfo [damagedNumList [i]].attackPoint, p);
			powerSave += p;
			if (ObjList [turnNum] == dataSet.playerObj) {
				bool wasTired=battleInfo [num].tired;
				if (magicSwordEffect_explosion2 > 0) {
					ui.MakeRedText (battleInfo [num].attackPoint, battleInfo [num].GetDamage ((long)(dataSet.GetSP () * unit_magicSword_explosion2), 1), 0f, 0f, 1f);
					Instantiate (Resources.Load ("Effect/explosion_magicSword") as GameObject, battleInfo [num].attackPoint.transform.position + new Vector3 (Random.Range (-1, 1), Random.Range (-1, 1), Random.Range (-1, 1)), Quaternion.identity);
				}
				if(!wasTired){
					AttackRecover ();
				}
			}

  		if (battleInfo [num].hp > 0L) {
  			CheckFire (damagedNumList [i]);
  		}
  	}
  	// The explosion buff hits every combatant on the other team with the last spell's damage type
  	// and power.
  	if (ObjList [turnNum] == dataSet.playerObj && magicSwordEffect_explosion > 0) {
  		for (int i = 0; i < battleInfo.Count; i++) {
  			if (battleInfo [i].teamNum != battleInfo [turnNum].teamNum) {
          nowAttackType = lastMagicProp;
  				bool wasTired = battleInfo [i].tired;
          ui.MakeRedText (battleInfo [i].attackPoint, battleInfo [i].GetDamage ((long)(lastMagicDamage * (unit_magicSword_explosion*magicSwordEffect_explosion)), 1), 0f, 0f, 1f);
  				Instantiate (Resources.Load ("Effect/explosion_magicSword2") as GameObject, battleInfo [i].attackPoint.transform.position + new Vector3 (Random.Range (-1, 1), Random.Range (-1, 1), Random.Range (-1, 1)), Quaternion.identity);
  				if(!wasTired){
  					AttackRecover ();
  				}
  			}
  		}
  		CheckMagicSwordEffect_End (true);
  	}

  	if (ObjList [turnNum] == dataSet.playerObj && magicSwordEffect_power > 0) {
  		for (int i = 0; i < battleInfo.Count; i++) {
  			if (battleInfo [i].teamNum != battleInfo [turnNum].teamNum) {
  				bool wasTired=battleInfo [i].tired;
  				// The power buff splashes every opposing combatant except the primary target.
  				if (damagedNumList.Count > 0 && i != damagedNumList [0]) {
            ui.MakeRedText (battleInfo [i].attackPoint, battleInfo [i].GetDamage (ResultSendingDamage_STR ((long)(sendingDamagePower * powerMultiRate_inst * unit_magicSword_power)), 0));//자동타격
  				}
  				Instantiate (Resources.Load ("Effect/attackEffect_magicSword") as GameObject, battleInfo [i].attackPoint.transform.position, Quaternion.identity);
  				if(!wasTired){
  					AttackRecover ();
  				}
  			}
  		}
  	}
  	for (int i = 0; i < barList.Count; i++) {
  		if (!battleInfo [i].tired) {
  			SetHpBar (i);
  		}
	  }
    if(ObjList[turnNum].GetComponent<Obj_basic>().attackRecoverRate > 0f){
      battleInfo[turnNum].recoverPower = powerSave * ObjList[turnNum].GetComponent<Obj_basic>().attackRecoverRate;
      omitEndActStep = true;
      TargetRecover(turnNum);
    }
    // The multiplier lasts for a single damage pass.
    powerMultiRate_inst = 1f;

	  eo.ShakeCamera (1.5f, 0.7f);
  }
  /// <summary>
  /// Ends a single hit by clearing the targets; SendDamage_mid keeps them for another hit.
  /// </summary>
  public void SendDamage(){
    SendDamage_Basic ();
    damagedNumList.Clear ();
  }
  void SendDamage_mid(){
    SendDamage_Basic ();
  }

  /// <summary>
  /// Takes a pending HP cost from the player before the action, keeping dataSet HP at 1 or more.
  /// </summary>
  void CheckNeedHpAfterAct(){
    if(needHpAfterAct > 0L){
      dataSet.hp[0] -= needHpAfterAct;
      battleInfo[0].hp -= needHpAfterAct;
      if(dataSet.hp[0] <= 0L){
        dataSet.hp[0] = 1L;
      }
      SetHpBar(0);
      needHpAfterAct=0L;
    }
  }
  /// <summary>
  /// Drains the player to 1 HP and 0 MP in both copies and redraws the bars.
  /// </summary>
  void EkarSpend(){
    dataSet.hp[0] = 1L;
    dataSet.mp[0] = 0L;
    battleInfo [0].hp = 1L;
    battleInfo [0].mp = 0L;
    SetHpBar (0);
    SetPlayerMpBar ();
  }
  /// <summary>
  /// Common end of every action. It marks the actor as having acted, resets its pose unless it is
  /// fainted or charging, and counts down magic sword charges while enemies remain. An actor that
  /// walked out goes back to its groundPosition before EndAct; others go straight to EndAct.
  /// </summary>
  public void EndActStep() {
		entireMagic = false;
    battleInfo [turnNum].Acted ();
		bool animateReset = true;
		if (battleInfo [turnNum].faintMode) {
			animateReset = false;
		}else if(turnNum == 0 && readyToAct > 0){
			animateReset = false;
		}
		if (animateReset) {
			battleInfo [turnNum].Animate ("idle_battle");
		}
    if (CountEnemy() == 0) {
			if (!eo.el.noBGMChange && dataSet.nowBGM.Contains ("BGM_battle")) {
				dataSet.BGMVolumeDown (0.7f);
			}
    } else {
      CheckMagicSwordEffect_End (false);
    }
		if (toIniPosAfterMoving) {
			//전투 중 특별한 방식의 대기에서는 캐릭터 위치가 계속 변화하고 행동 후 원래 대기 장소로 복귀 못한다.
			if (!ObjList [turnNum].GetComponent<Obj_basic> ().staticPosition) {
				if (ObjList [turnNum].GetComponent<Animator> ()) {
					ObjList [turnNum].GetComponent<Animator> ().SetBool ("moving", true);
				}
				battleInfo [turnNum].Animate ("run");
				GoToPos(nowMovingNav, battleInfo[turnNum].groundPosition);
				if (iniSpeed > 0f) {
					nowMovingNav.speed = iniSpeed;
				}
				// The 0.2 s delay gives the new destination time to take effect before Update
				// starts polling remainingDistance.
				Invoke ("CheckToIniPos", 0.2f);
				toIniPosAfterMoving = false;
      }else{
        EndAct();
      }
		} else {
			EndAct();
		}
		if (ekarSpending) {//아직 체력20%안 차감했으면 차감할 것.
			EkarSpend ();
			ekarSpending = false;
		}
    nowAttackType = "";
  }
  /// <summary>
  /// A normal item keeps the actor's full agility in the meter, then closes the item windows and
  /// ends the turn; hectorPocket keeps the turn and reopens the menu instead.
  /// </summary>
  public void ItemUsed(){
    if(!dataSet.hectorPocket){
      actedAgtAlsoPlusAgt = 1f;
      SetAgt();
  	  ui.CloseWindow ();
  	  ui.CloseWindow ();
      EndActStep();
    }else{
			hectorEffect = true;
  	  ui.CloseWindow ();
  	  ui.CloseWindow ();
      ShowControllMenu();
    }

  }
  /// <summary>
  /// Enemies at the start minus enemy-side entries that are tired.
  /// </summary>
  int CountEnemy(){

  	int n = enemyCount;
  	for (int i = memberCount; i < battleInfo.Count; i++) {
  		if (battleInfo [i].tired) {
  			n--;
  		}
  	}
  	return n;
  }
  //행동 끝난 캐릭터 toIniPosAfterMoving = false (위치 파악도)
	void EndAct(){

    battleInfo [turnNum].SetNextPatternNum ();
    if (CountEnemy() != 0) {//모두 피로가 쌓이지 않았으면
      SetAgtBar();
      Invoke ("DoNowCharacterAct", 0.4f);
    } else {
			eo.noCameraMovingBattle = false;
			eo.CameraMove (dataSet.playerObj, iniCameraView, true);

      if(turnCircle){
        Destroy (turnCircle);//턴 원 표식 제거
      }
  		for (int i = 0; i < barList.Count; i++) {
  			if (barList [i] != null) {
  				Destroy (barList [i].gameObject);
  			}
  		}

			for (int i = 0; i < memberCount; i++) {
        if (i < dataSet.hp.Count && dataSet.hp [i] <= 0L) {
					dataSet.hp [i] = 1L;
				}
			}
			if (CheckSpendingPower()) {
				// The next event waits longer when the stat gain panel is shown; EndBattle runs
				// immediately, before it.
				Invoke ("DoNextEvent", 0.8f);
			} else {
				Invoke ("DoNextEvent", 0.6f);
			}
  		EndBattle ();
    }
  }
  /// <summary>
  /// Returns party members to idle at walking speed and resumes the event.
  /// </summary>
  void DoNextEvent(){
		for (int i = 0; i < memberCount; i++) {
      if(ObjList[i]){
			  ObjList [i].GetComponent<Obj_basic> ().FadeAnimate ("idle", 0.2f);
  			ObjList [i].GetComponent<NavMeshAgent> ().speed = dataSet.GetWalkSpeed ();
      }
		}
		eo.DoNextEvent ();
  }
  /// <summary>
  /// Used after escaping: restores idle and walking speed, the map's music, and runs the event's
  /// "reset2" tag.
  /// </summary>
  void DoNextEventReset(){
		for (int i = 0; i < memberCount; i++) {
      if(ObjList[i]){
  			ObjList [i].GetComponent<Obj_basic>().FadeAnimate("idle", 0.2f);
  			ObjList [i].GetComponent<NavMeshAgent> ().speed = dataSet.GetWalkSpeed ();
      }
		}
    dataSet.PlayNowMapBGM();
    eo.ignoreCheckingNextEvent = false;
    eo.el.DoEventByTag("reset2");
  }
  void CheckToIniPos(){
    movingToIniPos = true;
  }
	/// <summary>
	/// Walks the actor to the nearest target and stops short by the larger of the two
	/// attackStopDistance values. Example: ground positions 10 apart and a stop distance of 2 gives
	/// a point 8 along the line, snapped to the floor. The player with a magic sword active acts in
	/// place.
	/// </summary>
	void GoToTarget(){
    if (!readyToAction) {
      if(attackOkByDistance){
        if((magicSword && turnNum == 0) || (magicSwordList && turnNum == 0)){
          magicSwordList = false;
          Act (myAct);
        }else{
          nowMovingNav = actObj.GetComponent<NavMeshAgent> ();
          toIniPosAfterMoving = true;
          float stopDistance = 0f;
          int num = 0;
          for (int i = num; i < damagedNumList.Count - 1; i++) {
            if (Vector3.Distance (actObj.transform.position, ObjList [damagedNumList [num]].transform.position) > Vector3.Distance (actObj.transform.position, ObjList [damagedNumList [i + 1]].transform.position)) {
              num = i + 1;
            }
          }
          if (battleInfo [turnNum].attackStopDistance > battleInfo [damagedNumList [num]].attackStopDistance) {
            stopDistance = battleInfo [turnNum].attackStopDistance;
          } else {
            stopDistance = battleInfo [damagedNumList [num]].attackStopDistance;
          }
  				attackTarget = ObjList [damagedNumList [num]];
  				Vector3 g = actObj.GetComponent<BattleInfo> ().groundPosition + (attackTarget.GetComponent<BattleInfo>().groundPosition - actObj.GetComponent<BattleInfo>().groundPosition).normalized * (Vector3.Distance (attackTarget.GetComponent<BattleInfo>().groundPosition, actObj.GetComponent<BattleInfo>().groundPosition) - stopDistance);
  				g = BottomPosition (g + new Vector3 (0f, 3f, 0f));
  				g = dataSet.ui.playUI.GetBottomPoint (g);
  				GoToPos (nowMovingNav, g);
          if (ObjList [turnNum].GetComponent<Animator> ()) {
  					ObjList [turnNum].GetComponent<Animator> ().SetBool ("moving", true);
  				}
  				battleInfo [turnNum].Animate ("run");
          characterMoving = false;
          Invoke ("CheckMovingNav", 0.2f);
        }
			} else {
				ShowControllMenu ();//행동 재선택
			}
		} else {
			Act (myAct);
		}
    readyToAction = false;
	}
  /// <summary>
  /// Faces the destination and starts the move; SetMoving runs only for agents with acceleration
  /// below 3000 that carry Obj_basic.
  /// </summary>
  void GoToPos(NavMeshAgent nav, Vector3 pos){
    nav.transform.LookAt (pos);
    if(nav.acceleration < 3000f && nav.gameObject.GetComponent<Obj_basic>()){
      nav.gameObject.GetComponent<BattleInfo> ().SetMoving ();
    }
    nav.SetDestination(pos);
  }
  void CheckMovingNav(){
    characterMoving = true;
  }
  /// <summary>
  /// Chooses the targets of a player spell: every non-tired enemy for entire magic, the only enemy
  /// automatically, or a click handled by Update.
  /// </summary>
  void MakePlayerMagic(){
    if (entireMagic) {
      for(int i = 0 ; i < battleInfo.Count ; i ++){
        if(battleInfo[i].teamNum != 0 && !battleInfo[i].tired){
          damagedNumList.Add(i);
        }
      }
  		dataSet.playerObj.GetComponent<Player> ().Animate ("magic", 0.1f);
  		Invoke ("MakeCircle", 2f);
    }else if(CountEnemy() == 1){
      SetRandomSingleTarget ();
      dataSet.playerObj.GetComponent<Player> ().Animate ("magic", 0.1f);
      Invoke ("MakeCircle", 1.3f);
    }else{
      ui.ShowInfoText (276, 0f);//여러 색에 누구를 공격할 것인지
      CameraToEnemyCenter();
      damagedNumList.Clear ();
      magicTargettingMode = true;
    }
  }
  /// <summary>
  /// Non-player spell: one random target, or every non-tired combatant of the other team for entire
  /// magic.
  /// </summary>
  void MakeMagic(){
    if(!entireMagic){
      SetRandomSingleTarget ();
    }else{
      for(int i = 0 ; i < ObjList.Count ; i ++){
        if(!battleInfo [i].tired && battleInfo[i].teamNum != battleInfo [turnNum].teamNum){
          damagedNumList.Add(i);
        }
      }
    }

    ObjList[turnNum].GetComponent<Animator>().CrossFade("magic", 0.1f);
    Invoke ("MakeCircle", 1.3f);
  }



  /// <summary>
  /// Adds shield from a spell's slot-0 string, "unir" or "start". Example: "m#innc5fire" adds 4
  /// plus 2, plus 2 with addPendant, capped at 8. "start" sets the count instead of adding, to 2
  /// plus 2 per magic level.
  /// </summary>
  void MakeShieldEffect(string type){
    if (!shield) {
      shield = Instantiate (shieldSample, dataSet.playerObj.transform.position + new Vector3 (0f, 1.85f, 0f), Quaternion.identity);
      shield.transform.SetParent (dataSet.playerObj.transform.Find ("Bip003"));
    }
    if (type == "unir") {
      shieldCount += 4;
    }
    if (type.Contains ("innc3")) {
      shieldCount += 2;
    }else if (type.Contains ("innc4")) {
      shieldCount += 4;
    }else if (type.Contains ("innc5")) {
      shieldCount += 4;
    }else if (type.Contains ("innc7")) {
      shieldCount += 6;
    }else if(type == "start"){

      shieldCount = 2 + dataSet.magicLevel * 2;
    }
    if(type.Contains ("fire")){
      shieldCount += 2;
    }else if(type.Contains ("ice")){
      shieldCount += 4;
    }
    if(dataSet.addPendant){
      shieldCount += 2;
    }
    if (shieldCount > 8) {
      shieldCount = 8;
    }
    AddBufString ("shield");
    ResetBufText ();
  }
  /// <summary>
  /// Draws the magic circle at the single target's magic point or the enemy centre, textured per
  /// slot (slots without "m#" use basic textures). The vanish sound follows after 1.7 s and the
  /// spell effect after 2.3 s.
  /// </summary>
  void MakeCircle(){
    SetAgt();
    dataSet.PlaySound(magicCircleSound);
    Vector3 pos = new Vector3(0f, 0f, 0f);
    if(damagedNumList.Count == 1){
      pos = battleInfo [damagedNumList[0]].groundPosition;
      if(ObjList[damagedNumList[0]].GetComponent<Obj_basic>().magicPoint){
        pos = ObjList[damagedNumList [0]].GetComponent<Obj_basic> ().magicPoint.transform.position;
      }
    }else{
      pos = getEnemyCenterPoint();
    }
    GameObject g = Instantiate (Resources.Load ("Effect/magicPlan") as GameObject, pos + new Vector3 (0f, 0.3f, 0f), Quaternion.identity);
    if (entireMagic) {
      g.transform.localScale *= 6f;
      g.transform.position += new Vector3 (0f, 10f, 0f);
    }
    string[] mInfo = new string[0];
    if(!nonePlayerMagic){
      mInfo=playerUsingMagicInfo;
    }else{
      mInfo=nowUsingMagicInfo;
    }
    for (int i = 0; i < 3; i++) {
      if (mInfo [i].Contains ("m#")) {
        g.transform.Find ("circle_" + i).GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", Resources.Load ("MagicPlan/magicCircle_" + mInfo [i]) as Texture);
      } else {
        g.transform.Find ("circle_" + i).GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", Resources.Load ("MagicPlan/magicCircle_basic_" + i) as Texture);
      }
    }
    if(turnNum == 0 ){
    	MakeShieldEffect (mInfo [0]);
    }
    if(!nonePlayerMagic){
			Invoke ("MakePlayerMagicEffect", 2.3f);
		}else{
			Invoke ("MakeMagicEffect", 2.3f);
		}
		Invoke ("CircleVanishSound", 1.7f);
  }
	void CircleVanishSound(){
		if (!nonePlayerMagic) {
			dataSet.playerObj.GetComponent<Player> ().Animate ("magicEnd", 0.1f);
		}
		dataSet.PlaySound ("magic_4");
	}
	/// <summary>
	/// Spawns the spell prefab named by slot 0 before '+', at the enemy midpoint for entire magic,
	/// otherwise at the single target; damage follows after the shake timing.
	/// </summary>
	void MakePlayerMagicEffect() {
		string s = playerUsingMagicInfo [0].Split ('+')[0];
    if(s.Contains ("innc7")){
      eo.CheckSimpleQuest_Magic(s, 1);
    }
		Vector3 pos = new Vector3(0f, 0f, 0f);
		if (damagedNumList.Count == 1) {
			if (battleInfo [damagedNumList [0]].magicPoint) {
				pos = battleInfo [damagedNumList [0]].magicPoint.transform.position;
			}else{
				pos = ObjList [damagedNumList [0]].transform.position;
			}
		}
		if (entireMagic) {
			Instantiate (Resources.Load ("MagicPlan/magic_" + s) as GameObject, enemyMidPoint, Quaternion.identity);
		} else {
			Instantiate (Resources.Load ("MagicPlan/magic_" + s) as GameObject, pos, Quaternion.identity);
		}
		Invoke ("SendMagicDamage",magicShakeTiming);
	}
	void MakeMagicEffect() {
		Vector3 pos = new Vector3(0f, 0f, 0f);
		if (damagedNumList.Count == 1) {
			if (battleInfo [damagedNumList [0]].magicPoint) {
				pos = battleInfo [damagedNumList [0]].magicPoint.transform.position;
			}else{
				pos = ObjList [damagedNumList [0]].transform.position;
			}
		}
		Instantiate (Resources.Load ("MagicPlan/magic_" +nowUsingMagicInfo [0].Split ('+')[0]) as GameObject, pos, Quaternion.identity);
		Invoke ("SendMagicDamage",magicShakeTiming);
	}
	/// <summary>
	/// Player power is the spell power plus 0.6% per magicCount, so 1000 at a count of 30 becomes
	/// 1180. Bonus targets and the MP cost apply only to the player.
	/// </summary>
	void SendMagicDamage(){
    if(!nonePlayerMagic){
      sendingDamagePower = dataSet.nowMagicPower + (long)(dataSet.nowMagicPower * (0.006f * dataSet.magicCount));
      PlusSpendingPower (2, 1L);
      if (bonusMagicCount > 0) {
        for (int i = memberCount; i < battleInfo.Count; i++) {
          if (bonusMagicCount > 0) {
            if (!battleInfo [i].tired && i != damagedNumList [0]) {
              damagedNumList.Add (i);
              bonusMagicCount--;
            }
          } else {
            break;
          }
        }
      }
      bonusMagicCount = 0;
      if(dataSet.nowNeedMp > 0L){
        UsePlayerMP (dataSet.nowNeedMp);
      }
      Invoke ("EndPlayerMagic", magicShakeTime);
    }else{
      Invoke ("EndMagic", magicShakeTime);
    }
		eo.ShakeCamera (magicShakePower, magicShakeTime);
		// Each target after the first takes 0.8 times the previous share, down to 0.4: 1, 0.8,
		// 0.64, 0.512, 0.4096, 0.4. Entire magic hits all at full power.
		float plusRate = 1f;
		for (int i = 0; i < damagedNumList.Count; i++) {
      int num = damagedNumList[i];
      if (battleInfo [damagedNumList [i]].magicPoint) {
        ui.MakeRedText (ObjList[damagedNumList [i]], battleInfo [num].GetDamage ((long)(sendingDamagePower * plusRate), 1), battleInfo [damagedNumList [i]].magicPoint.transform.position.y - ObjList[damagedNumList [i]].transform.position.y, 0f, 1f);
      } else {
        ui.MakeRedText (ObjList[damagedNumList [i]], battleInfo [num].GetDamage ((long)(sendingDamagePower * plusRate), 1), battleInfo [damagedNumList [i]].attackPoint.transform.position.y - ObjList[damagedNumList [i]].transform.position.y, 0f, 1f);
      }
			if (battleInfo [num].hp > 0L) {
				SetHpBar (num);
			}
			if (!entireMagic) {
				plusRate *= 0.8f;
				if (plusRate < 0.4f) {
					plusRate = 0.4f;
				}
			}
		}
		damagedNumList.Clear ();
	}

  //이펙트 종료
	void EndPlayerMagic(){
    nowAttackType = "";
		EndActStep ();
	}
	void EndMagic(){
    nowAttackType = "";
    nonePlayerMagic = false;
		EndActStep ();
	}

  /// <summary>
  /// Refreshes the buff text after the shield changed and removes the shield object once the count
  /// is zero.
  /// </summary>
  public void CheckShield(){

    ResetBufText ();
    if (shieldCount == 0) {
      dataSet.PlaySound("magicSwordBuffOff");
      Destroy (shield);
    }
  }
	//entireMagic가 true이면 카메라 늘리기 요소 생김
  public void UsePlayerMagic(string[] mInfo){
    if(lastMagicDamage_sub > 0L){
      lastMagicDamage = lastMagicDamage_sub;
      lastMagicDamage_sub = 0L;
    }
		if (dataSet.magicCount < 30) {
			dataSet.magicCount+=3;
      if(dataSet.magicCount > 30){
        dataSet.magicCount = 30;
      }
			if (dataSet.attackCount > 0) {
				dataSet.attackCount--;
			}
		}
		dataSet.centerSlot = mInfo;
		playerUsingMagicInfo = mInfo;
		checkCameraMovingAndUseMagic = true;
		if (mInfo [0].Contains ("innc4")) {
			bonusMagicCount = 1;
		} else if (mInfo [0].Contains ("innc5")) {
			bonusMagicCount = 2;
		} else if (mInfo [0].Contains ("innc6")) {
			bonusMagicCount = 3;
		}
		if (mInfo [0].Contains ("innc7normal")) {
			EkarSpend ();
			ekarSpending = true;
		}
    if(mInfo[0].Contains ("thunder")){
      // Each thunder cast raises the thunder MP rate by 0.5 for the rest of the battle.
      dataSet.thunderMagicMpRate += 0.5f;
    }
		if (mInfo [0].Contains ("innc7")) {
			entireMagic = true;
			if(!eo.noCameraMovingBattle){
        float max = MaxView();
        float num = 15.3f;
        if (mInfo [0].Contains ("fire")) {
          num = 13f;
        }else if (mInfo [0].Contains ("ice")) {
          num = 18f;
        }
        // innc7 uses a wider view (13 for fire, 18 for ice, else 15.3) unless an enemy's special
        // view is already 15.3 or more.
        if(max < 15.3f){
          CameraToEnemyCenter (num);
        }else{
          CameraToEnemyCenter (max);
        }
			}
		} else {
			if(!eo.noCameraMovingBattle){
				eo.CameraMove (enemyMidPoint);
			}
		}
	}
	/// <summary>
	/// Starts a fixed-power spell for a non-player caster. The attack type is cut from slot 0:
	/// "m#innc5fire" becomes "5fire" and Substring(1, 11-7) gives "fire".
	/// </summary>
	void UseMagic(int power, string[] mInfo, float shakePower, float shakeTime, float shakeTiming, string circleSound){
    nowAttackType = mInfo [0].Replace ("m#innc", "").Substring(1, mInfo [0].Length - 7);
		sendingDamagePower = power;
    nonePlayerMagic = true;
    magicShakePower = shakePower;
    magicShakeTime = shakeTime;
    magicShakeTiming = shakeTiming;
    magicCircleSound = circleSound;
    nowUsingMagicInfo = mInfo;
    eo.CameraMove (enemyMidPoint);
    checkCameraMovingAndUseMagic = true;
    if (enemyCount > 1) {
      ui.ShowInfoText (110, 0f);
    }
	}

	/// <summary>
	/// A riding doll mounts at once and reopens the menu after 2 s; any other doll shows its range
	/// circle and waits for a floor click in Update.
	/// </summary>
	public void CallDoll(string ids){
		dollCalled = true;
		dollList.Add (ids);
		bool riding = false;
		for (int i = 0; i < dataSet.dollStats.Count; i++) {
			if (dataSet.dollStats [i].id == ids && dataSet.dollStats[i].att =="riding") {
				riding = true;
				dataSet.ridingDollName = ids;
				SetRidingEffectText ();
				break;
			}
		}
    if (!riding) {
    	CallDollRangeObj = Instantiate (Resources.Load ("Effect/dollRangeCircle") as GameObject, dataSet.playerObj.transform.position, Quaternion.identity);
      ui.CloseWindow ();
      nowDoll = ids;
      checkingCallingPos = true;
    } else{
      dataSet.nowDollName = ids;
      dataSet.ridingDollName = ids;
      dataSet.playerObj.GetComponent<Player> ().SetRidingDoll (true);
      Invoke ("EndCallDoll", 2f);
    }
	}
  void EndCallDoll(){
    ShowControllMenu ();
  }
	/// <summary>
	/// Inserts the doll at index memberCount in every parallel list and raises memberCount, so
	/// every enemy index moves up by one; the enemies' myNum is raised to match.
	/// </summary>
	void MakeDoll(){
    dollCount++;
		GameObject g = Instantiate (Resources.Load ("Doll/" + nowDoll) as GameObject, dollMakingPos, dataSet.playerObj.transform.rotation);
	  g.name = nowDoll;
		//doll battleInfo!
		ObjList.Insert(memberCount, g);
    ids.Insert(memberCount, nowDoll);
		g.AddComponent<BattleInfo> ();
		battleInfo.Insert(memberCount, g.GetComponent<BattleInfo> ());
    int n = memberCount;
    ObjList[n].SendMessage("SetReadyToBattle");
    battleInfo [n].actPattern = new string[]{"attack"};
    battleInfo [n].teamNum = 0;
    battleInfo [n].hp = 0L;
    battleInfo [n].agt = 0L;
    battleInfo [n].myNum = n;
    battleInfo [n].dollID = nowDoll;
    battleInfo [n].groundPosition = ObjList[n].transform.position;
    agtList.Insert (memberCount, battleInfo [n].agt);
    barList.Insert (memberCount, null);
    memberCount ++;
    calledDoll.Add (g);
    for(int i = memberCount ; i < battleInfo.Count ; i ++){
      battleInfo [i].myNum ++;
    }
    dataSet.PlaySound("warpSound");
		Invoke ("EndCallDoll", 2f);
  }
  /// <summary>
  /// Uses the hit point left by Update's raycast as the spawn point, so it must run right after
  /// that raycast; the doll appears 1 s later.
  /// </summary>
  void CallDollStart(){
    SetAgt();
    Destroy (CallDollRangeObj);
    string sdName="warpSound2";
    string gName="warpEffect";
    switch (nowDoll) {
    case "vernic":
      gName = "warpEffect_vernic";
      sdName = "vernicSound";
      break;
    case "vernic2":
      gName = "warpEffect_vernic";
      sdName = "vernicSound";
      break;
    case "bahenda":
      gName = "warpEffect_bahenda";
      break;
    }
    dataSet.PlaySound(sdName);
    Instantiate (Resources.Load ("Effect/"+gName) as GameObject, hit.point + new Vector3 (0f, 0f, 0f), Quaternion.identity);
    dollMakingPos = hit.point;
    Invoke ("MakeDoll", 1f);
  }
  /// <summary>
  /// Turns an object toward a target and then keeps only the yaw, so it never tilts.
  /// </summary>
  void LookAt(GameObject who, GameObject target){
  	who.transform.LookAt (target.transform.position);
  	who.transform.rotation = Quaternion.Euler (0f, who.transform.rotation.eulerAngles.y, 0f);
  }
  public void LookAt(GameObject who, Vector3 target){
  	who.transform.LookAt (target);
  	who.transform.rotation = Quaternion.Euler (0f, who.transform.rotation.eulerAngles.y, 0f);
  }
  /// <summary>
  /// Polls input and movement every frame: doll placement clicks, target clicks, the camera-wait
  /// flags, arrival at a target and the return walk.
  /// </summary>
  void Update(){
    if(checkingCallingPos && Input.GetMouseButtonUp(0) && !callingCCcheck){
  		ray = mainCamera.ScreenPointToRay (Input.mousePosition);
  		if (Physics.Raycast (ray.origin, ray.direction, out hit, 1000f, bitLayer)) {
  			float distance = Vector3.Distance (hit.point, dataSet.playerObj.transform.position);
        // A doll must be placed more than 1.8 units from the player.
        if (distance > 1.8f) {
    			CallDollStart ();
    			checkingCallingPos = false;
        } else {
          ui.ShowInfoText (142, 0f);
        }
			} else {
        ui.ShowInfoText (139, 0f);
			}
		}
    if(magicTargettingMode || attackTargettingMode){
    	if (Input.GetMouseButtonUp (0)) {
        damagedNumList.Clear ();
    		ray = mainCamera.ScreenPointToRay (Input.mousePosition);
    		// A click counts only when no UI panel is open and no UI animation is running.
    		if (Physics.Raycast (ray.origin, ray.direction, out hit, 1000f) && ui.panelList.Count == 0 && !ui.nowUIanimating) {//레이캐스팅 전에 마우스 버튼으로 제어
  				if (hit.collider.gameObject.tag == "enemy") {
    					if (!hit.collider.gameObject.GetComponent<BattleInfo>().tired) {
                GameObject b = hit.collider.gameObject;
    						attackOkByDistance = true;
  							Instantiate (Resources.Load ("Effect/targetSelectEffect") as GameObject, hit.collider.gameObject.GetComponent<BattleInfo>().GetTargetPosition(), Quaternion.identity);
    						damagedNumList.Add (hit.collider.gameObject.GetComponent<BattleInfo>().myNum);
    						dataSet.PlaySound ("put_2");
    						if (magicTargettingMode) {
    							LookAt (dataSet.playerObj, hit.collider.gameObject);
    							dataSet.playerObj.GetComponent<Player>().Animate ("magic", 0.1f);
    							magicTargettingMode = false;
    							Invoke ("MakeCircle", 0.65f);
    						} else {
  								LookAt (dataSet.playerObj, hit.collider.gameObject);
                  eo.SetCameraView (b.GetComponent<BattleInfo> ().GetView ()) ;
                  eo.CameraMove (b, false);
    							GoToTarget ();
    							attackTargettingMode = false;
    						}
    					}
    				} else {
  						// A click on anything but an enemy, or on nothing, cancels targeting and
  						// restarts the same turn through PreAct once the camera returns.
  						ui.ShowInfoText (111, 0f);
              eo.SetCameraView (battleInfo [turnNum].GetView ());
              eo.CameraMove (battleInfo[turnNum].groundPosition, false);
              checkCameraMovingAndDoAct = true;
              magicTargettingMode = false;
              attackTargettingMode = false;
  					}
    			} else {
  					ui.ShowInfoText (111, 0f);
            eo.SetCameraView (battleInfo [turnNum].GetView ());
            eo.CameraMove (battleInfo[turnNum].groundPosition, false);
            checkCameraMovingAndDoAct = true;
            magicTargettingMode = false;
            attackTargettingMode = false;
  				}
    	}
    }
    if(checkCameraMovingAndDoAct){
      if(!eo.cameraMoving){
        checkCameraMovingAndDoAct = false;
        PreAct(battleInfo[turnNum].GetNowActName());
      }
    }
    if(checkCameraMovingAndUseMagic){
      if (!eo.cameraMoving) {
        if(!nonePlayerMagic){
      		for (int i = 0; i < dataSet.magicStats.Count; i++) {
      			// Shake and circle settings come from the magic table row whose ID matches slot 0;
      			// a circle sound shorter than two characters falls back to "magic_1".
      			if (dataSet.magicStats [i].ID == playerUsingMagicInfo [0].Split ('+') [0]) {
      				magicShakeTiming = float.Parse (dataSet.magicStats [i].shakeTiming);
      				magicShakePower = float.Parse (dataSet.magicStats [i].shakePower);
      				magicShakeTime = float.Parse (dataSet.magicStats [i].shakeTime);
              magicCircleSound = dataSet.magicStats[i].circleSound;
              if(magicCircleSound.Length < 2){
                magicCircleSound = "magic_1";
              }
      				MakePlayerMagic ();
      				break;
      			}
      		}
        }else{
          MakeMagic();
        }
        checkCameraMovingAndUseMagic = false;
      }
    }
	// On arrival the speed is stored and set to 0 so the actor stays in place while attacking.
	if (characterMoving&&nowMovingNav.remainingDistance < 0.2f) {
    iniSpeed = nowMovingNav.speed;
    nowMovingNav.speed = 0f;
		characterMoving = false;
		BattleAct ();
	}
	// After the return walk the actor is placed exactly on the destination and turned back toward
	// its last target before the turn ends.
	if (movingToIniPos&&nowMovingNav.remainingDistance < 0.2f) {
		if (nowMovingNav.GetComponent<Animator> ()) {
			nowMovingNav.GetComponent<Animator> ().SetBool ("moving", false);
		}
		movingToIniPos = false;
    if(warriNum != 0){
      battleInfo[warriNum].GetComponent<Warri>().startAttack = false;
    }
    nowMovingNav.gameObject.transform.position = nowMovingNav.destination;
    nowMovingNav.transform.LookAt(attackTarget.transform.position);
    nowMovingNav.transform.rotation = Quaternion.Euler (0f, nowMovingNav.transform.rotation.eulerAngles.y, 0f);
    nowMovingNav.GetComponent<BattleInfo> ().Animate ("idle");
    EndAct();
	}
  }
  /// <summary>
  /// Index of an enemy ID in the enemy table, with "self" resolved to the current event's enemy; -1
  /// when not found.
  /// </summary>
  int GetEnemyIdNum(string id){
  	int n = -1;
    if (id == "self") {
      id = eo.el.enemyID;
    }
  	for (int i = 0; i < dataSet.enemyStats.Count; i++) {
  		if (dataSet.enemyStats [i].enemyID == id) {
  			n = i;
  			break;
  		}
  	}
  	return n;
  }
}

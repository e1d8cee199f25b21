/*
 * Controls the player character: NavMesh movement with matching animations, leading the party's
 * followers, riding a mount, showing the weapon model, and writing equipment and mount stat
 * modifiers into the shared DataSet. SetStart has to run before anything else, because it caches
 * the agent, the Animator, EventOperator, DataSet and the body parts every other method uses. A
 * move order sets the agent's destination, and CheckMoving sets moving 0.2 seconds later. Update
 * then waits for the agent's velocity to reach zero, notifies the registered sign target and calls
 * StopMoving. Riding state is spread over ridingMode, ridingDollAnim and ridingPoint; Animate and
 * LateUpdate read these to drive the rider and the mount together.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine.UI;

public class Player : MonoBehaviour {

	public NavMeshAgent nav;
	
	Animator anim;
	/// <summary>
	/// Set true only by CheckMoving, 0.2 seconds after a move order. Setting it at once would let
	/// Update see the agent's still-zero velocity and end the move on the next frame.
	/// </summary>
	public bool moving = false;
	Vector3 movingDestination;
	public Material face;
	public GameObject head;
	/// <summary>
	/// When Update detects arrival, endSignFunction is sent to this object once and the target is
	/// then cleared; StopMoving also clears it, but without sending.
	/// </summary>
	public GameObject signTarget;
	public string endSignFunction;
	EventOperator eo;
	PlayController playUI;
	bool nowHome;
	public Transform hand;
	public Transform miniMapCamera;
	public Transform miniMapPoint;
	bool miniMapOn = false;
	/// <summary>
	/// While true, Update keeps the minimap camera 50 units and the marker 47 units above the
	/// player, with the marker turned to the player's yaw.
	/// </summary>
	bool miniMapVisible = false;
	DataSet dataSet;
	
	//飛行ポテンシャル用
	public bool transformMovingMode = false;
	public float tSpeed;
	public Vector3 tDir;
	/// <summary>
	/// While true, StopMoving returns without doing anything and Update stops driving the
	/// Animator's moving flag; nothing in this class sets it back to false.
	/// </summary>
	public bool runningMode_ab;//比較的普通のアニメーション動作の時のmoveToPointの挙動
	ParticleSystem magicSwordEffect;
	TrailRenderer magicSwordEffectLine;
	GameObject magicSwordEffectObj;
	ParticleSystem smogParticle;
	public Transform rightHand;
	/// <summary>
	/// Suppresses the arrival check in Update, so a move started while this is set never ends
	/// through the velocity test.
	/// </summary>
	public bool skipMovingCheck;
	/// <summary>
	/// Index order is fixed by SetStart: 0 robe (or null), 1 body, 2 hair, 3 head, 4 shadow, and
	/// optionally 5 body002. Hide relies on these positions.
	/// </summary>
	public List<GameObject> objList = new List<GameObject>();
	/// <summary>
	/// Target of the slide that Update performs while transMove is set; the agent is disabled
	/// during the slide.
	/// </summary>
	Vector3 des;
	bool transMove = false;
	bool ridingMode = false;
	Animator ridingDollAnim;
	Transform ridingPoint;
	Transform ridingDoll;
	Transform centerPoint;
	GameObject nowRidingDollObj;
	/// <summary>
	/// One-shot flag: the next accepted MoveToPoint first turns the player to face the point, yaw
	/// only, then clears it.
	/// </summary>
	public bool lookPointAfterEvent = false;
	/// <summary>
	/// Holds the point for the 0.1-second delayed retry in MoveToPoint2.
	/// </summary>
	Vector3 instPoint;
	public GameObject nowWeapon;

	/// <summary>
	/// Must be called before any other method, because dataSet, eo, nav and anim stay unassigned
	/// until it runs.
	/// </summary>
	public void SetStart(){

		nav = GetComponent<NavMeshAgent>();
		anim = GetComponent<Animator>();
		GameObject h = transform.Find("head").gameObject;
		// head is the root bone of the head's skinned mesh, not the mesh object; the mesh object
		// only supplies the face material.
		head = h.GetComponent<SkinnedMeshRenderer>().rootBone.gameObject;

		h.gameObject.layer = 8;
		face = h.GetComponent<SkinnedMeshRenderer>().material;
		GameObject g = GameObject.Find("SystemManager").gameObject;
		eo = g.GetComponent<EventOperator>();
		// playUI is looked up only away from home, so BackStep_desert and the soul-stone step in
		// MoveToPoint depend on not being at home.
		nowHome = eo.dataSet.nowHome;
		if(!nowHome){
			playUI = GameObject.Find("playUI").GetComponent<PlayController>();
		}

		// The smog effect is spawned 0.35 units above the feet, given this agent and parented here
		// so it follows the player.
		GameObject sp = Instantiate(Resources.Load("Effect/smog") as GameObject, transform.position + new Vector3(0f, 0.35f, 0f), Quaternion.identity);
		sp.name = "smog";
		sp.transform.localScale = transform.localScale;
		sp.GetComponent<Smog>().nv = GetComponent<NavMeshAgent>();
		sp.transform.SetParent(transform);
		smogParticle = sp.GetComponent<ParticleSystem>();


		// dataSet must be assigned before SetWeapon and SetPendant, which both write their
		// modifiers into it.
		dataSet = g.GetComponent<DataSet>();

		SetWeapon(g.GetComponent<DataSet>().weapon);

		// A null entry is added when there is no robe, so the later parts keep their fixed
		// indexes.
		if(transform.Find("robe"))objList.Add(transform.Find("robe").gameObject);
		else objList.Add(null);
		objList.Add(transform.Find("body").gameObject);
		objList.Add(transform.Find("hair").gameObject);
		objList.Add(transform.Find("head").gameObject);
		objList.Add(transform.Find("shadow").gameObject);
		
		if(transform.Find("Bip003/Bip003 Pelvis/Bip003 Spine/body002"))objList.Add(transform.Find("Bip003/Bip003 Pelvis/Bip003 Spine/body002").gameObject);
		// Hand bones are searched only when hand was not assigned beforehand.
		if(!hand){
				hand = transform.Find("Bip003/Bip003 Pelvis/Bip003 Spine/Bip003 Spine1/Bip003 Spine2/Bip003 Spine3/Bip003 Neck/Bip003 R Clavicle/Bip003 R UpperArm/Bip003 R Forearm/Bip003 R Hand").transform;
				rightHand = transform.Find("Bip003/Bip003 Pelvis/Bip003 Spine/Bip003 Spine1/Bip003 Spine2/Bip003 Spine3/Bip003 Neck/Bip003 L Clavicle/Bip003 L UpperArm/Bip003 L Forearm/Bip003 L Hand").transform;
		}
		nav.speed = dataSet.GetWalkSpeed();
		SetPendant(dataSet.pendant);

		// Smog starts with zero emission; every SetSmog call in this class passes 0.
		SetSmog(0);
	}

	void SetSmog(int num){
		if(smogParticle){
			smogParticle.emissionRate = num;
		}
	}

	/// <summary>
	/// Disables the renderers of the first four parts, the optional sixth mesh and the shadow
	/// projector at index 4, so objList must hold at least five entries. It also destroys any scene
	/// object named failureObj and removes the weapon.
	/// </summary>
	void Hide(){
		for (int i = 0; i < 4; i++) {
			if(objList[i]){
				if(objList[i].GetComponent<SkinnedMeshRenderer>()){
					objList[i].GetComponent<SkinnedMeshRenderer>().enabled = false;
				}
			}
		}
		if(objList.Count > 5){
			objList[5].GetComponent<MeshRenderer>().enabled = false;
		}

		objList[4].GetComponent<Projector>().enabled = false;
		if(GameObject.Find("failureObj")){
			Destroy(GameObject.Find("failureObj").gameObject);
		}
		SetSmog(0);
		DestroyWeapon();
	}


	// Update is called once per frame
	void Update () {

		if(transformMovingMode)transform.Translate(tDir*tSpeed*0.05f);
	
		if(miniMapVisible){
			miniMapCamera.position = transform.position + new Vector3(0f, 50f, 0f);
			miniMapPoint.transform.position = transform.position + new Vector3(0f, 47f, 0f);
			miniMapPoint.transform.localRotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
		}

		if(moving){
			if(!skipMovingCheck){
				// Arrival means the agent's velocity is exactly zero.
				if(nav.velocity.magnitude == 0){
					if(signTarget){
						// The message is sent before StopMoving, because StopMoving clears
						// signTarget.
						signTarget.SendMessage(endSignFunction);
						signTarget = null;
					}
					if(dataSet.leaderObj)dataSet.leaderObj.GetComponent<Animator>().SetBool("moving", false);
					StopMoving("idle");
					moving = false;
				}
			}
		}

		// Outside battle, the moving flag follows the agent: it is false when speed is 0 or less
		// than 0.1 units remain.
		if(!dataSet.bs.battleStart){
			if(nav.isOnNavMesh){
				if(!runningMode_ab){
					if(nav.speed == 0f || nav.remainingDistance < 0.1f)anim.SetBool("moving", false);
					else anim.SetBool("moving", true);
				}
			}
		}

		//スライド
		if(transMove){
			// Each frame covers 30% of the remaining gap. An 8-unit gap goes 5.6, 3.92 and so on,
			// and drops below 0.2 after about 11 frames.
			transform.position += (des - transform.position) * 0.3f;
			if(Vector3.Distance(transform.position, des) < 0.2f){
				nav.enabled = true;
				transform.position = des;
				// The destination is set to the landing spot so that the re-enabled agent stays
				// there.
				nav.destination = transform.position;
				transMove = false;
			}
		}

	}

	/// <summary>
	/// Turns off the agent so Update can slide the transform freely. The target starts 8 units
	/// behind and 15 units up, is passed to playUI.GetBottomPoint, and needs playUI, which exists
	/// only away from home.
	/// </summary>
	void BackStep_desert(){
		nav.enabled = false;
		des = playUI.GetBottomPoint(transform.position - transform.forward*8f + new Vector3(0f, 15f, 0f));
		Animate("idle_battle", 0f);
		transMove = true;
	}

	/// <summary>
	/// Runs after animation each frame and places the skeleton root (Bip003) at the mount's riding
	/// point.
	/// </summary>
	void LateUpdate(){
		if(ridingPoint){
			ridingDoll.SetParent(null);
			centerPoint.position = ridingPoint.position;
			ridingDoll.SetParent(transform);
		}
	}

	void BackStep(){

		// Uses MoveToPoint_ab, which skips the event, party and transition checks that MoveToPoint
		// applies.
		MoveToPoint_ab(transform.position - transform.forward*2f, "walk", "idle");

	}

	/// <summary>
	/// Any speed below 0.1 also clears the Animator's moving flag.
	/// </summary>
	void SetSpeed(float s){
		nav.speed = s;
		if(nav.speed < 0.1f){
			anim.SetBool("moving", false);
		}
	}

	public void SetRunMotionMode(){
		runningMode_ab = true;
		anim.SetBool("moving", true);
	}

	/// <summary>
	/// Returns every mount modifier to neutral: rates to 1 and flat bonuses to 0.
	/// </summary>
	void SetRidingDollEffectOff(){
		dataSet.speedRateByDoll = 1f;
		dataSet.wolfPlusDefRate = 1f;
		dataSet.wolfPlusAgtRate = 1f;
		dataSet.wolfPlusStrRate = 1f;
		dataSet.agtIntByRiding = 0;
		dataSet.defIntByRiding = 0;
		dataSet.damageSaveRateByDoll = 1f;
	}

	/// <summary>
	/// An empty ridingDollName only clears the riding flags. Otherwise the previous mount is
	/// destroyed, its modifiers are reset, the new ones are written and the mount prefab is spawned
	/// as a child.
	/// </summary>
	public void SetRidingDoll(bool warpEffectBool){
		
		if(dataSet.ridingDollName.Length > 0){
			if(nowRidingDollObj){
				Destroy(nowRidingDollObj.gameObject);
			}
			SetRidingDollEffectOff();

			int lvActually = 1;
			// dollList entries are read as name+level and matched with Contains, so the last entry
			// containing the name wins; the level stays 1 if none matches.
			for (int i = 0; i < dataSet.dollList.Count; i++) {
				if(dataSet.dollList[i].Contains(dataSet.ridingDollName)){
					lvActually = int.Parse(dataSet.dollList[i].Split(new char[]{'+'})[1]);
				}
			}

			switch (dataSet.ridingDollName) {
					//飛行ポテンシャル動作
			case "birdrock":
				dataSet.defIntByRiding = 30;
				// Example: birdrock at level 2 gives 0.75 - 0.10 = 0.65.
				dataSet.damageSaveRateByDoll = 0.75f - 0.05f * lvActually;
				break;
			case "denver":
				dataSet.wolfPlusDefRate = 1.1f;
				dataSet.wolfPlusAgtRate = 1.4f;
				dataSet.wolfPlusStrRate = 1.1f;
				dataSet.speedRateByDoll = 1.55f;
				// Example: denver at level 3 gives agility (1-3)*10 = -20 and defence 30.
				dataSet.agtIntByRiding = (1 - lvActually) * 10;
				dataSet.defIntByRiding = 10 * lvActually;
				break;
			case "boar":
				dataSet.wolfPlusAgtRate = 1.5f;
				dataSet.speedRateByDoll = 1.75f;
				dataSet.agtIntByRiding = (1 - lvActually) * 5;
				dataSet.defIntByRiding = 5 * lvActually;
				break;
			}


			if(warpEffectBool){
				dataSet.PlaySound("warpSound2");
				Instantiate(Resources.Load("Effect/warpEffect2") as GameObject, transform.position, Quaternion.identity);
			}
			// The child object is renamed to the mount name because DestroyDoll later finds it by
			// that name.
			GameObject dollObj = Instantiate(Resources.Load("Doll/" + dataSet.ridingDollName) as GameObject, transform.position, Quaternion.identity);
			dollObj.transform.rotation = transform.rotation;
			dollObj.transform.SetParent(transform);
			// With an active ScaleFilter the mount's local scale is divided by oneTimeMultiRate; a
			// rate of 2 halves it.
			if(GetComponent<ScaleFilter>() && GetComponent<ScaleFilter>().enabled){
				dollObj.transform.localScale = dollObj.transform.localScale / GetComponent<ScaleFilter>().oneTimeMultiRate;
			}
			ridingPoint = dollObj.GetComponent<DollBasic>().ridingPoint;
			dollObj.name = dataSet.ridingDollName;
			dollObj.GetComponent<CapsuleCollider>().enabled = false;
			ridingDoll = dollObj.transform;
			ridingDollAnim = dollObj.GetComponent<Animator>();
			centerPoint = transform.Find("Bip003").transform;
			// Walk speed is recomputed after the mount modifiers have been written.
			nav.speed = dataSet.GetWalkSpeed();
			nowRidingDollObj = dollObj;
			ridingMode = true;
			Animate("riding", 0f);
			// During battle the turn is handed back through bs.EndActStep 1.5 seconds after
			// mounting.
			if(dataSet.bs.battleStart){
				Invoke ("EndAct", 1.5f);
			}
		}else{
			ridingMode = false;
			dataSet.ridingMode = false;
		}
	}

	void EndAct(){
		dataSet.bs.EndActStep();
	}



	/// <summary>
	/// Returns whether a mount was set. The mount is removed 0.3 seconds later by DestroyDoll, and
	/// ridingDollName stays set until then.
	/// </summary>
	public bool SetOffRidingDoll(){
		bool hasDoll = false;
		if(dataSet.ridingDollName.Length > 0){
			SetRidingDollEffectOff();
			dataSet.PlaySound("magic_1");
			nav.speed = dataSet.GetWalkSpeed();
			Instantiate(Resources.Load ("Effect/warpEffect2") as GameObject, transform.position, Quaternion.identity);
			Invoke ("DestroyDoll", 0.3f);
			hasDoll = true;
		}
		return hasDoll;
	}

	/// <summary>
	/// With effects false the mount is destroyed at once, with no sound or warp effect.
	/// </summary>
	public bool SetOffRidingDoll(bool effects){
		bool hasDoll = false;
		if(dataSet.ridingDollName.Length > 0){
			SetRidingDollEffectOff();
			nav.speed = dataSet.GetWalkSpeed();
			if(effects){
				dataSet.PlaySound("magic_1");
				Invoke ("DestroyDoll", 0.3f);
				Instantiate(Resources.Load ("Effect/warpEffect2") as GameObject, transform.position, Quaternion.identity);
			}
			if(!effects){
				DestroyDoll();
				dataSet.ridingDollName = string.Empty;
			}
			hasDoll = true;
		}
		return hasDoll;
	}

	/// <summary>
	/// The child is found by ridingDollName, so the name must still be set when this runs. Riding
	/// state is cleared before Animate so that "idle" is not remapped to the riding pose.
	/// </summary>
	void DestroyDoll(){
		Destroy(transform.Find(dataSet.ridingDollName).gameObject);
		dataSet.ridingMode = false;
		ridingDollAnim = null;
		ridingPoint = null;
		ridingMode = false;
		dataSet.ridingDollName = string.Empty;
		nav.speed = dataSet.GetWalkSpeed();
		Animate("idle", 0f);
		dataSet.ridingDollName = string.Empty;
		dataSet.ridingMode = false;
	}


	/// <summary>
	/// Stops the agent and plays stopMotion on the party leader, whether that is this object or
	/// another one. The destination is set to the leader's position, which is the player's own
	/// position when the player leads.
	/// </summary>
	public void StopMoving(string stopMotion){
		if(!runningMode_ab){
			nav.speed = 0f;
			SetSmog(0);
			signTarget = null;
			moving = false;
			if(nav && nav.enabled){
				if(dataSet.leaderObj){
					if(dataSet.leaderObj == gameObject){
						Animate(stopMotion, 0.05f);
						anim.SetBool("moving", false);
					}else{
						Animator targetAnim = dataSet.leaderObj.GetComponent<Animator>();
						targetAnim.SetBool("moving", false);
						targetAnim.CrossFade(stopMotion, 0.05f);
					}
					nav.SetDestination(dataSet.leaderObj.transform.position);
					if(!dataSet.eo.eventOperating){
						// Members from index 1 on get their moving flag cleared, and only when no
						// event is running.
						for (int i = 1; i < dataSet.members.Count; i++) {
							dataSet.members[i].GetComponent<Animator>().SetBool("moving", false);
						}
					}
				}else{
					nav.SetDestination(transform.position);
					Animate(stopMotion, 0.05f);
					anim.SetBool("moving", false);
				}
				// While riding, stopping also shakes the camera and plays a footstep sound.
				if(ridingMode){
					eo.ShakeCamera(0.13f, 0.3f);
					dataSet.PlaySound("foot");
				}
			}
		}
	}

	public void HideRobe(){
		if(transform.Find("robe") && transform.Find("robe").GetComponent<SkinnedMeshRenderer>()){
			transform.Find("robe").GetComponent<SkinnedMeshRenderer>().enabled = false;
		}
	}
	public void ShowRobe(){
		if(transform.Find("robe")){
			transform.Find("robe").GetComponent<SkinnedMeshRenderer>().enabled = true;
		}
	}

	/// <summary>
	/// Hides the top-right UI group and the minimap camera; both this and ShowMiniMap do nothing at
	/// home.
	/// </summary>
	void HideMiniMap(){
		if(!dataSet.nowHome){
			dataSet.ui.playUI.topRight.alpha = 0f;
			dataSet.ui.playUI.topRight.interactable = false;
			miniMapCamera.gameObject.GetComponent<Camera>().enabled = false;
			miniMapVisible = false;
		}
	}
	void ShowMiniMap(){
		if(!dataSet.nowHome && dataSet.ui.playUI){
			dataSet.ui.playUI.topRight.alpha = 1f;
			dataSet.ui.playUI.topRight.interactable = true;

			// The camera comes back only if the player has the minimap switched on in dataSet.
			if(dataSet.miniMapOn){
				miniMapCamera.gameObject.GetComponent<Camera>().enabled = true;
				miniMapVisible = true;
			}
		}
	}
	public void MiniMapOn(){
		if(!dataSet.nowHome){
			miniMapCamera.gameObject.GetComponent<Camera>().enabled = true;
			miniMapVisible = true;
		}
	}
	public void MiniMapOff(){
		if(!dataSet.nowHome){
			miniMapCamera.gameObject.GetComponent<Camera>().enabled = false;
			miniMapVisible = false;
		}
	}

	public void SetMovingEndSignTarget(GameObject target, string fName){
		signTarget = target;
		endSignFunction = fName;
	}

	/// <summary>
	/// For airuddy_3, "closeEye" and "normal" are swapped for black variants; for example "normal"
	/// loads Face/airuddy_face_black. The texture becomes both the main texture and the emission
	/// map.
	/// </summary>
	public void ChangeFace(string faceName){
		if(dataSet.airuddyObjName == "airuddy_3"){//corpseを真っ黒にする
			if(faceName == "closeEye")faceName = "closeEye_black";
			else if(faceName == "normal")faceName = "black";
		}
		Texture texture = Resources.Load("Face/airuddy_face_" + faceName) as Texture;
		face.mainTexture = texture;
		face.SetTexture("_EmissionMap", texture);
	}

	/// <summary>
	/// times above 0 cross-fades over that many seconds; 0 or less plays the state at once. While
	/// mounted, idle or riding actions become rider "riding" with mount "idle", walk or run actions
	/// become "riding2" with "run", and any other action plays on the rider with the mount idle.
	/// </summary>
	public void Animate(string action, float times){
		if(ridingMode && action.Contains("idle")){
			// An idle request while riding also stops the agent and becomes the riding pose.
			nav.speed = 0f;
			action = "riding";
		}

		if(action.Contains("idle")){//待機状態の時のみ、SmogOff
			SetSmog(0);
		}

		if(anim){
			if(times > 0){
				if(ridingDollAnim){
					if(action.Contains("idle") || action.Contains("riding")){
						ridingDollAnim.CrossFade("idle", times);
						anim.CrossFade("riding", times);
					}else if(action.Contains("walk") || action.Contains("run")){
						anim.CrossFade("riding2", times);
						ridingDollAnim.CrossFade("run", times);
					}else{
						anim.CrossFade(action, times);
						ridingDollAnim.CrossFade ("idle", times);
					}
				}else{
					anim.CrossFade(action, times);
				}
			}else{
				if(ridingDollAnim){
					if(action.Contains("idle") || action.Contains("riding")){
						ridingDollAnim.Play("idle");
						anim.Play("riding");
					}else if(action.Contains("walk") || action.Contains("run")){
						anim.Play("riding2");
						ridingDollAnim.Play("run");
					}else{
						anim.Play(action);
						ridingDollAnim.Play("idle");
					}
				}else{
					anim.Play(action);
				}
			}
		}
	}

	/// <summary>
	/// Retry target for the delayed call in MoveToPoint; the original motion names are replaced by
	/// "run" and "idle".
	/// </summary>
	void MoveToPoint2(){
		MoveToPoint(instPoint, "run", "idle");
	}

	/// <summary>
	/// Ignored while an event is running. If a previous event is still pending, it is released and
	/// the move is retried 0.1 seconds later. Otherwise the move is skipped while the relevant
	/// Animator is in a transition on layer 0.
	/// </summary>
	public void MoveToPoint(Vector3 point, string runMotion, string stopMotionName){
		if(!eo.eventOperating && nav){
			if(lookPointAfterEvent){
				transform.LookAt(point);
				transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
				lookPointAfterEvent = false;
			}
			if(dataSet.lastEvent){
				dataSet.lastEvent.blockEvent = false;
				dataSet.triggerStaying = false;
				dataSet.lastEvent = null;
				instPoint = point;
				Invoke ("MoveToPoint2", 0.1f);
			}else{

				nav.speed = dataSet.GetWalkSpeed();
				if(dataSet.leaderObjName.Length > 0){
					Animator leaderAnim = dataSet.leaderObj.GetComponent<Animator>();
					if(!leaderAnim.IsInTransition(0)){
						moving = false;
						movingDestination = point;
						// A "_direct" suffix plays the motion at once without blending. Otherwise
						// a 0.02-second cross-fade happens only when the current state is not
						// already base.runMotion, so a running motion is not restarted.
						if(runMotion.Contains("_direct")){
							
							if(leaderAnim.gameObject == gameObject){
								Animate(runMotion.Replace("_direct", ""), 0f);
							}else{
								leaderAnim.CrossFade(runMotion.Replace("_direct", ""), 0f);
							}
						}else if(Animator.StringToHash("base." + runMotion) != leaderAnim.GetCurrentAnimatorStateInfo(0).nameHash){
							if(leaderAnim.gameObject == gameObject){
								Animate(runMotion, 0.02f);
							}else{
								leaderAnim.CrossFade(runMotion, 0.02f);
							}
						}
						nav.SetDestination(movingDestination);
						// Restores walk speed if Animate zeroed it, which happens when a mounted
						// character is given an idle motion.
						if(nav.speed == 0)nav.speed = dataSet.GetWalkSpeed();

						dataSet.leaderObj.GetComponent<Animator>().SetBool("moving", true);

						// Followers get a list with the leader first, then the other members in
						// order. A newly added CharacterTracer gets myNum by position: for members
						// [A, leader, C], A gets 1 and C gets 2.
						int cnt = 0;
						List<GameObject> myList = new List<GameObject>();
						myList.Add(dataSet.leaderObj);
						for (int i = 0; i < dataSet.members.Count; i++) {
							if(dataSet.members[i] != dataSet.leaderObj){
								myList.Add(dataSet.members[i]);
							}
						}

						for (int i = 0; i < dataSet.members.Count; i++) {
							if(dataSet.members[i] != dataSet.leaderObj){
								if(!dataSet.members[i].GetComponent<CharacterTracer>()){
									dataSet.members[i].AddComponent<CharacterTracer>();
									dataSet.members[i].GetComponent<CharacterTracer>().myNum = cnt+1;
								}
								dataSet.members[i].GetComponent<Animator>().SetBool("moving", true);
								dataSet.members[i].GetComponent<CharacterTracer>().SetTarget(nav.speed, myList);
								cnt++;
							}
						}
						Invoke("CheckMoving", 0.2f);
					}
				}else{
					if(playUI){
						// The soul stone animation changes only when the player is standing still.
						if(nav.velocity.magnitude == 0f)playUI.soulStone.gameObject.GetComponent<Animator>().CrossFade("level_1", 0.3f);
					}

					if(!anim){
						anim = GetComponent<Animator>();
					}
					if(!anim.IsInTransition(0)){
						moving = false;
						movingDestination = point;
						if(runMotion.Contains("_direct")){
							Animate(runMotion.Replace("_direct", ""), 0f);
						}else if(Animator.StringToHash("base." + runMotion) != anim.GetCurrentAnimatorStateInfo(0).nameHash){
							Animate(runMotion, 0.02f);
						}
						nav.SetDestination(movingDestination);
						if(nav.speed == 0)nav.speed = dataSet.GetWalkSpeed();
						Invoke("CheckMoving", 0.2f);
					}
				}
			}

		}
	}


	/// <summary>
	/// Starts a move unconditionally, with no event, party or transition checks.
	/// </summary>
	public void MoveToPoint_ab(Vector3 point, string runMotion, string stopMotionName){
		nav.speed = dataSet.GetWalkSpeed();
		if(!anim){
			anim = GetComponent<Animator>();
		}
		moving = false;
		movingDestination = point;
		if(runMotion.Contains("_direct")){
			Animate(runMotion.Replace("_direct", ""), 0f);
		}else if(Animator.StringToHash("base." + runMotion) != anim.GetCurrentAnimatorStateInfo(0).nameHash){
			Animate(runMotion, 0.02f);
		}
		nav.SetDestination(movingDestination);
		Invoke("CheckMoving", 0.2f);
	}

	void CheckMoving(){
		moving = true;
	}

	/// <summary>
	/// All accessory and armor modifiers are reset before one id is applied, so only one item takes
	/// effect at a time. An unknown id leaves everything neutral but is still stored as the
	/// pendant.
	/// </summary>
	public void SetPendant(string id){
		dataSet.mpRecoverRateByPendant = 0f;
		dataSet.hpRecoverRateByPendant = 0f;
		dataSet.agtIntByPendant = 0;

		dataSet.firePendant = false;
		dataSet.windPendant = false;
		dataSet.defPendant = false;
		dataSet.addPendant = false;

		dataSet.defRateByArmor = 1f;
		dataSet.agtRateByPendant = 1f;
		dataSet.silverPendant = false;
		dataSet.defByArmor = 0;
		
		dataSet.mpRecoverIntByPendant = 0;
		dataSet.hpRecoverIntByPendant = 0;

		dataSet.hectorPocket = false;
		dataSet.levgatoRing = false;

		switch (id) {
		case "levgatoRing":
			dataSet.levgatoRing = true;
			break;
		case "hectorPocket":
			dataSet.hectorPocket = true;
			break;
		case "silverPendant":
			dataSet.silverPendant = true;
			break;
		case "pendantLiat":
			dataSet.mpRecoverRateByPendant = 0.15f;
			break;
		case "soulButton":
			dataSet.mpRecoverIntByPendant = 15;
			dataSet.hpRecoverIntByPendant = 5;
			break;
		case "windPendant":
			dataSet.agtIntByPendant = 50;
			break;
		case "firePendant":
			dataSet.firePendant = true;
			break;
		case "defPendant":
			dataSet.defPendant = true;
			break;
		case "levgatoPendant":
			dataSet.hpRecoverRateByPendant = 0.1f;
			break;
		case "addPendant":
			// addPendant also turns on the wind pendant flag.
			dataSet.windPendant = true;
			dataSet.addPendant = true;
			break;

		case "liatArmor":
			dataSet.defRateByArmor = 1.3f;
			dataSet.defByArmor = 10;
			dataSet.agtRateByPendant = 0.8f;
			break;
		case "muletArmor":
			dataSet.defRateByArmor = 1.6f;
			dataSet.defByArmor = 30;
			break;
		}



		dataSet.pendant = id;
	}

	public void SetWeapon(){
		SetWeapon(dataSet.weapon);
	}

	/// <summary>
	/// Returns attack_1 unless dataSet.weapon has its own sound.
	/// </summary>
	public string GetNowWeaponAttackSound(){
		string aSound = "attack_1";
		switch (dataSet.weapon) {
		case "magricBlade":
			aSound = "attack_3";
			break;
		case "wand_2":
			aSound = "attack_1";
			break;
		case "wand_1":
			aSound = "attack_1";
			break;
		case "wand_levgato":
			aSound = "punch";
			break;
		case "wand_levgato2":
			aSound = "punch_1";
			break;
		case "dominique":
			aSound = "attack_1";
			break;
		case "armedak":
			aSound = "attack_1";
			break;
		case "warriorSword":
			aSound = "attack_1";
			break;
		case "wand_philia":
			aSound = "punch_1";
			break;
		}
		return aSound;
	}

	/// <summary>
	/// Rebuilds only the weapon model for dataSet.weapon and leaves the stat modifiers alone. The
	/// old model is renamed before Destroy, because Destroy takes effect only at the end of the
	/// frame and a lookup by name could otherwise still find it.
	/// </summary>
	public void SetWeapon_onlyObject(){

		if(nowWeapon){
			nowWeapon.name = "trash";
			Destroy(nowWeapon);
		}
		if(!dataSet.nowHome || dataSet.sporting || eo.eventOperating){

			hand = transform.Find("Bip003/Bip003 Pelvis/Bip003 Spine/Bip003 Spine1/Bip003 Spine2/Bip003 Spine3/Bip003 Neck/Bip003 R Clavicle/Bip003 R UpperArm/Bip003 R Forearm/Bip003 R Hand").transform;
			
			GameObject w = Instantiate(Resources.Load("Weapon/" + dataSet.weapon) as GameObject, hand.transform.position, hand.transform.rotation);
			w.transform.SetParent(hand);
			w.name = "playerWeapon";
			nowWeapon = w;
			// The prefab must contain swingEffect and magicSwordEffect/swingEffect, which the
			// effect methods below use.
			w.transform.Find("swingEffect").GetComponent<TrailRenderer>().enabled = false;
			magicSwordEffect = w.transform.Find("magicSwordEffect").GetComponent<ParticleSystem>();
			magicSwordEffectLine = w.transform.Find("magicSwordEffect/swingEffect").GetComponent<TrailRenderer>();
			GetComponent<Obj_basic>().weaponsObj = new GameObject[]{w};
			
		}

	}

	public void SetWeapon_onlyObject(string targetID){
		if(targetID.Length > 0){
			if(nowWeapon){
				nowWeapon.name = "trash";
				Destroy(nowWeapon);
			}
			if(!dataSet.nowHome || dataSet.sporting || eo.eventOperating){
				
				hand = transform.Find("Bip003/Bip003 Pelvis/Bip003 Spine/Bip003 Spine1/Bip003 Spine2/Bip003 Spine3/Bip003 Neck/Bip003 R Clavicle/Bip003 R UpperArm/Bip003 R Forearm/Bip003 R Hand").transform;
				
				GameObject w = Instantiate(Resources.Load("Weapon/" + targetID) as GameObject, hand.transform.position, hand.transform.rotation);
				w.transform.SetParent(hand);
				w.name = "playerWeapon";
				nowWeapon = w;
				w.transform.Find("swingEffect").GetComponent<TrailRenderer>().enabled = false;
				magicSwordEffect = w.transform.Find("magicSwordEffect").GetComponent<ParticleSystem>();
				magicSwordEffectLine = w.transform.Find("magicSwordEffect/swingEffect").GetComponent<TrailRenderer>();
				GetComponent<Obj_basic>().weaponsObj = new GameObject[]{w};
				
			}
		}
	}

	/// <summary>
	/// An empty id does nothing. The model is rebuilt only away from home, but the modifiers are
	/// always reset to neutral and then set for the weapon.
	/// </summary>
	public void SetWeapon(string targetID){
		
		if(targetID.Length > 0){

			if(!dataSet.nowHome){
				if(nowWeapon){
					nowWeapon.name = "trash";
					Destroy(nowWeapon);
				}
				if(!dataSet.nowHome || dataSet.sporting || eo.eventOperating){
					
					hand = transform.Find("Bip003/Bip003 Pelvis/Bip003 Spine/Bip003 Spine1/Bip003 Spine2/Bip003 Spine3/Bip003 Neck/Bip003 R Clavicle/Bip003 R UpperArm/Bip003 R Forearm/Bip003 R Hand").transform;
					
					GameObject w = Instantiate(Resources.Load("Weapon/" + targetID) as GameObject, hand.transform.position, hand.transform.rotation);
					w.transform.SetParent(hand);
					w.name = "playerWeapon";
					nowWeapon = w;
					w.transform.Find("swingEffect").GetComponent<TrailRenderer>().enabled = false;
					magicSwordEffect = w.transform.Find("magicSwordEffect").GetComponent<ParticleSystem>();
					magicSwordEffectLine = w.transform.Find("magicSwordEffect/swingEffect").GetComponent<TrailRenderer>();
					GetComponent<Obj_basic>().weaponsObj = new GameObject[]{w};
				}
			}
			dataSet.strEffect_weapon = 1f;
			dataSet.spEffect_weapon = 1f;
			dataSet.weaponAgtRate = 1f;
			dataSet.weaponFireDamageRate = 1f;
			dataSet.weaponIceDamageRate = 1f;
			dataSet.bs.recoverHPbySpendingMP = false;
			dataSet.weapon = targetID;
			dataSet.philiaDefence = false;
			dataSet.strPoint_weapon = 0;
			dataSet.bs.multiStat = 1;
			dataSet.bs.thron = false;
			dataSet.strEffect_weapon_plusRateUnit = 0f;
			dataSet.strEffect_weapon_plusRate = 0f;

			float weaponPower = 0f;
			// The power of the last itemInfo entry with this id is used; a string that is not a
			// number makes float.Parse throw.
			for (int i = 0; i < dataSet.itemInfo.Count; i++) {
				if(dataSet.itemInfo[i].id == targetID){
					weaponPower = float.Parse(dataSet.itemInfo[i].power);
				}
			}

			switch (targetID) {
			case "wand_philia2":
				dataSet.spEffect_weapon = 1.3f;
				dataSet.bs.thron = true;
				break;
			case "wand_eileen":
				dataSet.bs.multiStat = 30;
				break;
			case "esteras":
				dataSet.strEffect_weapon = 1.2f;
				if(dataSet.airuddyObjName == "airuddy_4")dataSet.weaponAgtRate = 1.4f;
				break;
			case "zarell_gold":
				dataSet.strEffect_weapon = 1.4f;
				dataSet.strPoint_weapon = 900;
				break;
			case "magricBlade2":
				dataSet.weaponFireDamageRate = 1.4f;
				dataSet.strEffect_weapon = 1.3f;
				dataSet.strEffect_weapon_plusRateUnit = 0.06f;
				break;
			case "magricBlade":
				dataSet.strEffect_weapon = 1.15f;
				dataSet.strEffect_weapon_plusRateUnit = 0.04f;
				break;
			case "wand_philia":
				dataSet.spEffect_weapon = 1.3f;
				dataSet.philiaDefence = true;
				break;
			case "wand_4":
				dataSet.spEffect_weapon = 1.2f;
				dataSet.strEffect_weapon = 1.1f;
				dataSet.weaponAgtRate = 1.4f;
				dataSet.weaponIceDamageRate = 1.3f;
				break;
			case "wand_3":
				dataSet.spEffect_weapon = 1.2f;
				dataSet.strEffect_weapon = 1.15f;
				dataSet.weaponAgtRate = 1.4f;
				dataSet.weaponFireDamageRate = 1.3f;
				break;
			case "wand_2":
				dataSet.spEffect_weapon = 1.1f;
				dataSet.strEffect_weapon = 1.07f;
				dataSet.weaponAgtRate = 1.3f;
				break;
			case "wand_1":
				GetComponent<Obj_basic>().attackSound = "attack_1";
				dataSet.spEffect_weapon = 1.05f;
				dataSet.strEffect_weapon = 1.05f;
				break;
			case "wand_levgato2":
				dataSet.strEffect_weapon = 1.0f;
				dataSet.spEffect_weapon = 1.55f;
				dataSet.bs.recoverHPbySpendingMP = true;
				break;
			case "wand_levgato":
				dataSet.spEffect_weapon = 1.32f;
				dataSet.strEffect_weapon = 0.8f;
				break;
			case "dominique":
				dataSet.spEffect_weapon = 1.0f;
				dataSet.strEffect_weapon = 1.3f;
				break;
			case "dominique2":
				dataSet.spEffect_weapon = 1.0f;
				dataSet.strEffect_weapon = 1.5f;
				break;
			case "armedak2":
				dataSet.spEffect_weapon = 1.4f;
				dataSet.strEffect_weapon = 1.25f;
				break;
			case "armedak":
				dataSet.spEffect_weapon = 1.15f;
				dataSet.strEffect_weapon = 1.2f;
				break;
			case "warriorSword":
				dataSet.spEffect_weapon = 0.8f;
				break;
			}

			// A negative item power replaces the strength multiplier; for example "-0.5" sets it
			// to -0.5.
			if(weaponPower < 0f)dataSet.strEffect_weapon = weaponPower;

		}
	}

	void ResetWeapon(){
		SetWeapon(dataSet.weapon);
	}

	public void DestroyWeapon(){
		Destroy(nowWeapon);
	}

	/// <summary>
	/// Works on the effect objects of the most recently spawned weapon.
	/// </summary>
	public void MagicSwordEffectOn(){
		magicSwordEffect.emissionRate = 15;
		magicSwordEffectLine.enabled = true;
	}
	public void MagicSwordEffectOff(){
		magicSwordEffect.emissionRate = 0;
		magicSwordEffectLine.enabled = false;
	}

	void SwingEffect(){
		if(!dataSet.nowHome){
			nowWeapon.transform.Find("swingEffect").GetComponent<TrailRenderer>().enabled = true;
		}
	}
	void EndSwingEffect(){
		if(nowWeapon){
			nowWeapon.transform.Find("swingEffect").GetComponent<TrailRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// Detaches the weapon so it stays where it is in the world; SetWeaponParent puts it back at
	/// the hand's pose.
	/// </summary>
	void SetWeaponParentNull(){
		eo.dataSet.PlaySound("attack_1");
		nowWeapon.transform.SetParent(null);
	}
	void SetWeaponParent(){
		nowWeapon.transform.rotation = hand.rotation;
		nowWeapon.transform.position = hand.transform.position;
		nowWeapon.transform.SetParent(hand);
	}

	void EnableNav(){
		nav.enabled = true;
	}

	void PlaySound(string s){
		dataSet.PlaySound(s);
		
	}


}

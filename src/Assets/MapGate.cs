/*
 * A trigger area that moves the player either to another scene or to a named point on the current
 * map. Setting, run from Start unless a DestroyEvent component is present, caches SystemManager
 * components, places an entrance arrow and tags the object. When the player's eventChecker enters,
 * an instant gate just teleports the player. Other gates fade to black and call ChangeScene after
 * 0.5 seconds; for same-map warps, ChangeScene fades back in and SetOffWarp later clears the busy
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapGate : MonoBehaviour {

	public string MapName;
	public string warpPoint;
	EventOperator eventOperator;
	DataSet dataSet;
	bool warping;
	public float warpAngle;
	/// <summary>
	/// An optional angle for the entrance arrow, given as text and parsed with the invariant
	/// culture. When it is empty, the arrow uses warpAngle.
	/// </summary>
	public string visualAngle;


	public bool noPatAfterWarp;
	public bool warpMagic;//魔法効果
	public bool onlyOnThisMap;//このスクリプトを使っているマップ内でのみ使用可
	public bool instWarp;//即ワープ
	public bool noSign;//MAPの入口表示をしない

	void Start () {
		if(!GetComponent<DestroyEvent>())//破壊されていない場合に設定する
		{
			Setting ();
		}
	}

	public void Setting()
	{
		GameObject URP = GameObject.Find("SystemManager").gameObject;
		
		eventOperator = URP.GetComponent<EventOperator> ();
		dataSet = URP.GetComponent<DataSet> ();
		
		float ang = warpAngle;
		if (visualAngle != null && visualAngle.Length > 0) {
			ang = float.Parse (visualAngle, System.Globalization.CultureInfo.InvariantCulture);
		}
		
		// Magic, instant and noSign gates get no entrance arrow.
		if (!warpMagic && !instWarp&&!noSign) {
			//入口看板の表示に使われる矢印
			GameObject a = Instantiate (eventOperator.enterSign, transform.position, Quaternion.Euler (transform.rotation.eulerAngles.x, ang, 0));
			a.name = "enterSign_" + MapName;
		}
		
		//タグとレイヤーの設定
		gameObject.tag = "mapGate";
		gameObject.layer = 0;
	}
	
	void OnTriggerEnter(Collider hit)
	{
		// eventOperator is null when Setting never ran, so such a gate never reacts. The warping
		// and eventOperating checks block re-entry during a warp.
		if (eventOperator && !warping && hit.gameObject.name == "eventChecker"
		    && !eventOperator.eventOperating) {
			if(!instWarp){
				
				eventOperator.eventOperating = true;
				//プレイヤーの行動を止める
				dataSet.ui.playUI.player.StopMoving ("idle");
				eventOperator.ScreenColorEffect ("0,0,0,1", "0.5");
				if (warpMagic) {
					dataSet.PlaySound ("magic_1");
					dataSet.playerObj.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
					Instantiate ((Resources.Load ("Effect/warpEffect2")as GameObject), dataSet.playerObj.transform.position, Quaternion.identity);
					if (onlyOnThisMap) {
						Instantiate ((Resources.Load ("Effect/warpEffect2")as GameObject), GameObject.Find (warpPoint).transform.position, Quaternion.identity);
					}
					
				}
				
				Invoke ("ChangeScene", 0.5f);
				// warping blocks further triggers from this gate until SetOffWarp runs.
				warping = true;
			}else{
				//即ワープ
				dataSet.playerObj.transform.position = GameObject.Find(warpPoint).transform.position;
			}
		}
		
	}
	
	//別のマップに移る
	void ChangeScene()
	{
		dataSet.PlusHistoryTime (2);
		
		//ワープで少し回復
		dataSet.mp [0] += Mathf.RoundToInt (dataSet.maxMp [0] * 0.03f);
		if (dataSet.mp [0] > dataSet.maxMp [0]) {
			dataSet.mp [0] = dataSet.maxMp [0];
		}
		
		if (!onlyOnThisMap) {
			// The start point and angle are stored before the scene changes so the next map can
			// place the player there.
			dataSet.startPointName = warpPoint;
			dataSet.startAngle = warpAngle;
			dataSet.ChangeScene (MapName);
		} else {
			dataSet.ui.playUI.PlayerAnimate ("idle", 0.2f);
			// eventOperating is kept true through the 0.5-second fade-in and is cleared 0.6
			// seconds later by SetOffWarp.
			eventOperator.eventOperating = true;
			//ルート開始位置および向きを変更する
			dataSet.playerObj.transform.rotation = Quaternion.Euler (0, warpAngle, 0);
			dataSet.playerObj.transform.position = GameObject.Find (warpPoint).transform.position;
			dataSet.playerObj.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
			eventOperator.ScreenColorEffect ("0,0,0,0", "0.5");
			Invoke ("SetOffWarp", 0.6f);
			
		}
	}
	
	void SetOffWarp()
	{
		eventOperator.eventOperating = false;
		warping = false;
	}

}

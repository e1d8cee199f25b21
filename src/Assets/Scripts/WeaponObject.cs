/*
 * Shows or hides a weapon by enabling or disabling its mesh and skinned renderers and switching
 * particle emission on or off; hidingStart hides it from Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponObject : MonoBehaviour {
	
	public bool hidingStart;
	public List<SkinnedMeshRenderer> skinnedObjList = new List<SkinnedMeshRenderer>();
	public List<MeshRenderer> objList = new List<MeshRenderer>();
	public List<ParticleSystem> particleList = new List<ParticleSystem>();
	public List<float> particleRateList = new List<float>();
	
	void Start () {
		for (int i = 0; i < particleList.Count; i++) {
			if (particleList[i] != null) {
				// Records each non-null system's emission rate. Null slots are skipped, so indices
				// here may not line up with particleList.
				particleRateList.Add(particleList[i].emissionRate);
			}
		}
		
		if (hidingStart) {
			Hide();
		}
	}
	
	public void Show () {
		for (int i = 0; i < objList.Count; i++) {
			// Every renderer entry must be set, since a null one throws here, unlike null particle
			// slots.
			objList[i].enabled = true;
		}
		for (int i = 0; i < skinnedObjList.Count; i++) {
			skinnedObjList[i].enabled = true;
		}
		for (int i = 0; i < particleList.Count; i++) {
			if (particleList[i] != null) {
				particleList[i].enableEmission = true;
			}
		}
	}
	
	public void Hide () {
		for (int i = 0; i < objList.Count; i++) {
			objList[i].enabled = false;
		}
		for (int i = 0; i < skinnedObjList.Count; i++) {
			skinnedObjList[i].enabled = false;
		}
		for (int i = 0; i < particleList.Count; i++) {
			if (particleList[i] != null) {
				particleList[i].enableEmission = false;
			}
		}
	}
}

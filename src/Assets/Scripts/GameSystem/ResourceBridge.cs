/*
 * Keeps a list of audio clips; SetAudio replaces it and keeps this object alive across scene
 * loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceBridge : MonoBehaviour {

	public List<AudioClip> soundList = new List<AudioClip>();

	public void SetAudio(List<AudioClip> list)
	{
		soundList = list;
		DontDestroyOnLoad(gameObject);
	}
}

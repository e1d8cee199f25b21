/*
 * Holds an empty MarcketResult handler that takes a string argument.
 */
using UnityEngine;

public class Reciever : MonoBehaviour {

	void MarcketResult(string s){
	}
}

/*
 * Holds an array of ButtonBasic components so one object can reach several standard buttons.
 */
using UnityEngine;
using UnityEngine.UI;

//複数の標準ボタンを保持し、管理しやすくするもの

public class BasicButtons : MonoBehaviour {

	public ButtonBasic[] buttons;
}

/*
 * Gives a speaker a short talk line with a 2-second cooldown. DoTalk shows mini talk talkNum over
 * head only when times is zero, and Update counts times down to zero, clamping it there.
 */
using UnityEngine;

public class TalkBoxRandom : MonoBehaviour {
    private DataSet dataSet;
    public int talkNum;
    public GameObject head;
    private float times;
    // Use this for initialization
    void Start () {
        dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
	}

    private void DoTalk()
    {
        // Because of the clamp in Update, this exact zero check passes again once the 2 s have run
        // out.
        if (times == 0)
        {
            dataSet.ui.ShowMiniTalk(head, talkNum, 2);
            times = 2;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (times > 0)
        {
            times -= Time.deltaTime;

            if (times < 0)
            {
                times = 0;
            }
        }
    }
}

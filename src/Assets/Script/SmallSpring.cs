/*
 * Fills a spring with water and grows grass at each transform in points. Outside Dream scenes this
 * happens at once; otherwise it runs as a timed sequence started by touching the spring. The
 * sequence is chained with Invoke: entry locks control and shows narration, then
 * ShowNextNarration, FillStart, Filling, repeated MakeGrass, MakeOk and EndMaking. EndMaking
 * restores control and calls PlusRecoverConnt on the Dream_Levgato controller. The filling flag
 * lets the sequence start only once, and inst marks the instant path so that it skips the closing
 * narration.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SmallSpring : MonoBehaviour {
    private DataSet dataSet;

    int mCount;
    public GameObject sample;
    public GameObject waterEffectObj;

    private Dream_Levgato dc;
    public List<Transform> points = new List<Transform>();

    private bool inst;
    private bool filling;

    // Use this for initialization
    void Start () {
        dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
        dc = GameObject.Find("dreamController").GetComponent<Dream_Levgato>();

        // Outside scenes whose name contains "Dream", Bloom also sets filling, so the trigger
        // never starts the sequence there.
        if (!dataSet.GetNowSceneName().Contains("Dream"))
        {
            Bloom();
        }
	}

    void Bloom()
    {
        inst = true;
        MakeGrass();
        filling = true;
    }

    void OnTriggerEnter(Collider hit)
    {
        if (!filling)
        {
            dataSet.ui.playUI.noControl = true;
            dataSet.playerObj.transform.LookAt(transform.position);
            // Keeps only the yaw from LookAt so the player does not tilt toward the spring's
            // height.
            dataSet.playerObj.transform.rotation = Quaternion.Euler(0, dataSet.playerObj.transform.rotation.eulerAngles.y, 0);
            dataSet.playerObj.GetComponent<Player>().StopMoving("idle");
            dataSet.ui.ShowSubNarration(4596, 3);
            Invoke("ShowNextNarration", 3);

            filling = true;
        }
    }

    void ShowNextNarration()
    {
        dataSet.PlaySound("magic_2");
        Instantiate(Resources.Load("Effect/dollEffect2") as GameObject, dataSet.playerObj.transform.position, Quaternion.identity);
        dataSet.ui.ShowSubNarration(4597, 3);
        Invoke("FillStart",4.5f);
    }

    void FillStart()
    {
        dataSet.PlaySound("magic_1");
        Invoke("Filling", 2);
    }

    void Filling()
    {
        dataSet.PlaySound("water_3");
        GetComponent<Animator>().Play("fill");
        // Setting the NavMesh destination to the player's current position cancels any pending
        // movement.
        dataSet.ui.playUI.player.nav.destination = dataSet.playerObj.transform.position;

        GameObject tmpWater = Instantiate(waterEffectObj, transform.Find("waterPlan").transform.position, Quaternion.identity);
        tmpWater.transform.SetParent(transform.Find("waterPlan").transform);
        Invoke("MakeGrass", 1);
    }

    void MakeGrass()
    {
        if (mCount < points.Count)
        {
            GameObject tmp = Instantiate(sample, points[mCount].position, Quaternion.identity);
            // Random.Range(0, 12) gives 0 to 11, so each grass copy is scaled to between 1.0 and
            // 2.1 times the sample's scale.
            tmp.transform.localScale = tmp.transform.localScale * (1 + (Random.Range(0, 12) * 0.1f));
            mCount++;
            // Reschedules itself every 0.15 s until every point has grass; for example, 10 points
            // take about 1.5 s.
            Invoke("MakeGrass", 0.15f);
        }
        else
        {
            // Only the triggered path goes on to the closing narration; the instant Bloom path
            // stops here.
            if (!inst)
            {
                Invoke("MakeOk", 2);
            }
        }
        
    }

    void MakeOk()
    {
        dataSet.ui.ShowSubNarration(4598, 3);
        Invoke("EndMaking", 3);
    }

    void EndMaking()
    {
        dataSet.ui.playUI.noControl = false;
        dc.PlusRecoverConnt();
    }
}

/*
 * When a layer-12 collider enters this trigger and no event is running, asks the EventOperator to
 * check simple quest 1 for the current scene name.
 */
using UnityEngine;

public class SimpleQuestChecker : MonoBehaviour {
    private EventOperator eo;
    // Use this for initialization
    void Start () {
        eo = GameObject.Find("SystemManager").GetComponent<EventOperator>();
	}

    void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject.layer == 12)
        {
            if(!eo.eventOperating)
            {
                eo.CheckSimpleQuest(eo.dataSet.nowSceneName, 1);
            }
        }
    }
}

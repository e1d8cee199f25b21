/*
 * Shows a sign's image while a layer-12 collider is inside this trigger and hides it again on
 * exit. The sign object is created through dataSet.ui.SetSignPost on the first LateUpdate, and the
 * setting flag keeps both trigger handlers inert until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignPost : MonoBehaviour {
    private DataSet dataSet;
    private GameObject sign;

    public int textNum;
    private bool setting;
    // Use this for initialization
    private void LateUpdate()
    {
        // The setup runs only once. Doing it in LateUpdate means every object's Start and first
        // Update have already run.
        if (!setting)
        {
            dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
            sign = dataSet.ui.SetSignPost(gameObject, textNum);
            setting = true;
        }
    }

    private void OnTriggerEnter(Collider hit)
    {
        if (setting)
        {
            // Nothing shows during an event or while any panel is open.
            if (!dataSet.eo.eventOperating && dataSet.ui.panelList.Count == 0 && hit.gameObject.layer == 12)
            {
                dataSet.PlaySound("foot");
                sign.transform.Find("Image").GetComponent<CanvasGroup>().alpha = 1f;
            }
        }
    }

    private void OnTriggerExit(Collider hit)
    {
        if (setting)
        {
            // Exit uses the same gate, so leaving during an event or with a panel open keeps the
            // image at its current alpha.
            if (!dataSet.eo.eventOperating && dataSet.ui.panelList.Count == 0 && hit.gameObject.layer == 12)
            {
                sign.transform.Find("Image").GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
    }
}

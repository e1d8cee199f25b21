/*
 * Marks each tutorial window button listed in DataSet.tutoWindowList as viewable and shows how
 * many have been seen; a marked button calls ShowInfo with its own name suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutoWindowList : MonoBehaviour
{
	public Sprite blue;

	private DataSet dataSet;

	private void Start()
	{
		dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		if (dataSet.tutoWindowList.Count > 0)
		{
			for (int i = 0; i < dataSet.tutoWindowList.Count; i++)
			{
				// Each entry selects the child named button_ plus that entry, and the suffix
				// stripped back out becomes the message ShowInfo receives.
				GameObject gameObject = transform.Find("tutoWindowListPanel_sub/button_" + dataSet.tutoWindowList[i]).gameObject;
				gameObject.GetComponent<Image>().sprite = blue;
				gameObject.GetComponent<ButtonBasic>().functionName = "ShowInfo";
				gameObject.GetComponent<ButtonBasic>().stringMessage = gameObject.name.Replace("button_", string.Empty);
				gameObject.GetComponent<ButtonBasic>().multiValues = true;
			}
			transform.Find("tutoWindowListPanel_sub/countText").GetComponent<Text>().text = dataSet.tutoWindowList.Count + "/ 21";
		}
		else
		{
			transform.Find("tutoWindowListPanel_sub/countText").GetComponent<Text>().text = "0/ 21";
			dataSet.ui.ShowInfoText(508, 0f);
		}
	}

	private void ShowInfo(string s)
	{
		dataSet.ui.MakePanel(s);
	}

	private void NoInfo()
	{
		dataSet.ui.ShowInfoText(507, 0f);
	}
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WarpListPanel : MonoBehaviour
{
	private DataSet dataSet;

	private void Start()
	{
		dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		CheckNowMap();
		SetList();
	}

	private void CheckNowMap()
	{
		bool flag = true;
		for (int i = 0; i < dataSet.warpList.Count; i++)
		{
			if (dataSet.nowSceneName == dataSet.warpList[i])
			{
				flag = false;
				break;
			}
		}
		if (flag)
		{
			dataSet.warpList.Add(dataSet.nowSceneName);
		}
	}

	private void SetList()
	{
		GameObject gameObject = Resources.Load("UI/warpListButton") as GameObject;
		Transform transform = base.transform.Find(base.gameObject.name + "_sub").transform;
		List<GameObject> list = new List<GameObject>();
		float num = 41f;
		List<string> list2 = new List<string>();
		for (int i = 0; i < dataSet.warpList.Count; i++)
		{
			if (dataSet.warpList[i] != dataSet.nowSceneName)
			{
				list2.Add(dataSet.warpList[i]);
			}
		}
		for (int j = 0; j < list2.Count; j++)
		{
			GameObject gameObject2 = Object.Instantiate(gameObject, base.transform.position, Quaternion.identity);
			gameObject2.name = "warpList_" + j;
			gameObject2.GetComponent<ButtonBasic>().targetObj = base.gameObject;
			gameObject2.GetComponent<ButtonBasic>().stringMessage = list2[j];
			gameObject2.transform.Find("Text").GetComponent<Text>().text = dataSet.GetName(list2[j]);
			gameObject2.transform.SetParent(transform);
			gameObject2.transform.localScale *= dataSet.ui.multiRatio;
			list.Add(gameObject2);
			for (int k = 0; k < list.Count; k++)
			{
				list[k].GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, num);
			}
		}
		float d = num * (float)list.Count / 2f + num;
		for (int l = 0; l < list.Count; l++)
		{
			list[l].GetComponent<RectTransform>().anchoredPosition -= new Vector2(0f, d);
		}
		float num2 = 60f;
		base.transform.Find(base.gameObject.name + "_sub/infoText").GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, num * (float)list.Count / 2f + 10f);
		base.transform.Find(base.gameObject.name + "_sub").GetComponent<RectTransform>().sizeDelta = new Vector2(400f, num * (float)list.Count + num2 * 2f);
		base.transform.Find(base.gameObject.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, num * (float)list.Count / 2f + num2 - 5f);
	}

	private void Warp(string s)
	{
		dataSet.eo.HomeMagic(s, 180f);
		dataSet.ui.CloseWindow();
	}
}

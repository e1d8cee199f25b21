/*
 * Builds the warp destination list. The current scene is added to DataSet.warpList if it is
 * missing. Then one button is created for each other listed scene and stacked inside the "_sub"
 * child panel, which is resized to fit. Clicking a button calls Warp with its scene name, which
 * starts the warp and closes the window. CheckNowMap runs before SetList, so the current scene is
 * recorded but still left out of the buttons.
 */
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
		bool notListed = true;
		for (int i = 0; i < dataSet.warpList.Count; i++)
		{
			if (dataSet.nowSceneName == dataSet.warpList[i])
			{
				notListed = false;
				break;
			}
		}
		if (notListed)
		{
			dataSet.warpList.Add(dataSet.nowSceneName);
		}
	}

	private void SetList()
	{
		GameObject buttonPrefab = Resources.Load("UI/warpListButton") as GameObject;
		Transform subPanel = base.transform.Find(base.gameObject.name + "_sub").transform;
		List<GameObject> buttons = new List<GameObject>();
		float lineHeight = 41f;
		List<string> maps = new List<string>();
		for (int i = 0; i < dataSet.warpList.Count; i++)
		{
			if (dataSet.warpList[i] != dataSet.nowSceneName)
			{
				maps.Add(dataSet.warpList[i]);
			}
		}
		for (int j = 0; j < maps.Count; j++)
		{
			GameObject button = Object.Instantiate(buttonPrefab, base.transform.position, Quaternion.identity);
			button.name = "warpList_" + j;
			button.GetComponent<ButtonBasic>().targetObj = base.gameObject;
			button.GetComponent<ButtonBasic>().stringMessage = maps[j];
			button.transform.Find("Text").GetComponent<Text>().text = dataSet.GetName(maps[j]);
			button.transform.SetParent(subPanel);
			button.transform.localScale *= dataSet.ui.multiRatio;
			buttons.Add(button);
			// Each new button pushes every button created so far up one line, so earlier ones end
			// higher; with three maps the offsets are +123, +82 and +41.
			for (int k = 0; k < buttons.Count; k++)
			{
				buttons[k].GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, lineHeight);
			}
		}
		// Shifting by half the stack plus one line centres it: with three buttons d is 102.5,
		// leaving offsets 20.5, -20.5 and -61.5, in a panel 41 × 3 + 120 = 243 high.
		float d = lineHeight * buttons.Count / 2f + lineHeight;
		for (int l = 0; l < buttons.Count; l++)
		{
			buttons[l].GetComponent<RectTransform>().anchoredPosition -= new Vector2(0f, d);
		}
		float margin = 60f;
		base.transform.Find(base.gameObject.name + "_sub/infoText").GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, lineHeight * buttons.Count / 2f + 10f);
		base.transform.Find(base.gameObject.name + "_sub").GetComponent<RectTransform>().sizeDelta = new Vector2(400f, lineHeight * buttons.Count + margin * 2f);
		base.transform.Find(base.gameObject.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, lineHeight * buttons.Count / 2f + margin - 5f);
	}

	private void Warp(string s)
	{
		dataSet.eo.HomeMagic(s, 180f);
		dataSet.ui.CloseWindow();
	}
}

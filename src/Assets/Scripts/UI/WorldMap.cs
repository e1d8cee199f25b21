using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldMap : MonoBehaviour
{
	public List<Transform> mainPoint = new List<Transform>();

	public List<Transform> allPoint = new List<Transform>();

	private List<RectTransform> rectList = new List<RectTransform>();

	public GameObject buttonSample;

	public RectTransform flagObj;

	public RectTransform namePanel;

	public Vector2 iniPos = new Vector2(0f, 0f);

	private DataSet dataSet;

	public GameObject redButton;

	public RectTransform mainImage;

	private bool findingPosition;

	private Vector2 des;

	public GameObject areaListButton;

	public Transform contentPanel;

	private bool pop2;

	public Slider slider;

	public RectTransform contentsPanel;

	public GameObject imageRect;

	private bool rescale;

	private float oldDist;

	private bool CheckMap(string s)
	{
		bool result = true;
		for (int i = 0; i < dataSet.areaList.Count; i++)
		{
		}
		return result;
	}

	private void Start()
	{
		dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
		for (int i = 0; i < mainPoint.Count; i++)
		{
			bool flag = true;
			if (!dataSet.switchList[383] && (mainPoint[i].name == "House_gift" || mainPoint[i].name == "House_gallery"))
			{
				flag = false;
			}
			if (!flag)
			{
				continue;
			}
			GameObject gameObject = null;
			gameObject = ((!dataSet.CheckMap(mainPoint[i].name)) ? Object.Instantiate(redButton, mainPoint[i].position, Quaternion.identity) : Object.Instantiate(buttonSample, mainPoint[i].position, Quaternion.identity));
			gameObject.name = "button_" + mainPoint[i].name;
			gameObject.transform.localScale *= dataSet.ui.multiRatio;
			gameObject.GetComponent<ButtonBasic>().targetObj = base.gameObject;
			gameObject.GetComponent<ButtonBasic>().stringMessage = mainPoint[i].name;
			gameObject.transform.SetParent(mainPoint[i].transform.parent);
			if (gameObject.name == "button_WitchHouse")
			{
				gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
			}
			gameObject.GetComponent<RectTransform>().anchoredPosition = mainPoint[i].GetComponent<RectTransform>().anchoredPosition;
			gameObject.transform.SetParent(mainPoint[i]);
			rectList.Add(gameObject.GetComponent<RectTransform>());
		}
		for (int j = 0; j < allPoint.Count; j++)
		{
			if (allPoint[j].name == dataSet.GetNowSceneName())
			{
				flagObj.anchoredPosition = allPoint[j].GetComponent<RectTransform>().anchoredPosition;
				ShowName(allPoint[j].name);
				break;
			}
		}
		List<GameObject> list = new List<GameObject>();
		List<string> list2 = new List<string>();
		for (int k = 0; k < dataSet.areaList.Count; k++)
		{
			bool flag2 = false;
			for (int l = 0; l < mainPoint.Count; l++)
			{
				if (mainPoint[l].name == dataSet.areaList[k])
				{
					flag2 = true;
					break;
				}
			}
			if (flag2)
			{
				list2.Add(dataSet.areaList[k]);
			}
		}
		for (int m = 0; m < list2.Count; m++)
		{
			GameObject gameObject2 = Object.Instantiate(areaListButton, base.transform.position, Quaternion.identity);
			gameObject2.transform.localScale *= dataSet.ui.multiRatio;
			gameObject2.transform.SetParent(contentPanel);
			gameObject2.GetComponent<ButtonBasic>().stringMessage = list2[m];
			gameObject2.GetComponent<ButtonBasic>().targetObj = base.gameObject;
			gameObject2.transform.Find("Text").GetComponent<Text>().text = dataSet.GetName(list2[m]);
			list.Add(gameObject2);
		}
		float num = 34f;
		contentPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(184f, (float)list.Count * num + 20f);
		float num2 = num / 2f * (float)(list.Count - 1);
		for (int n = 0; n < list.Count; n++)
		{
			list[n].GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f - num * (float)(list.Count - n - 1) + num2);
		}
		imageRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
	}

	private void SetPosition(string mapName)
	{
		for (int i = 0; i < allPoint.Count; i++)
		{
			if (allPoint[i].name == mapName)
			{
				slider.value = 1f;
				SetScale();
				GoToPoint(allPoint[i].GetComponent<RectTransform>().anchoredPosition);
				ShowName(mapName);
			}
		}
	}

	private void ShowName(string n)
	{
		for (int i = 0; i < allPoint.Count; i++)
		{
			if (!(allPoint[i].name == n))
			{
				continue;
			}
			namePanel.anchoredPosition = allPoint[i].GetComponent<RectTransform>().anchoredPosition;
			Text component = namePanel.transform.Find("space/space/nameText").GetComponent<Text>();
			component.text = dataSet.GetName(n);
			namePanel.transform.Find("space/space/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(component.preferredWidth + 80f, 50f);
			if (!pop2)
			{
				namePanel.transform.Find("space/space").GetComponent<Animator>().Play("pop");
				pop2 = true;
			}
			else
			{
				namePanel.transform.Find("space/space").GetComponent<Animator>().Play("pop2");
				pop2 = false;
			}
			break;
		}
	}

	private void LateUpdate()
	{
		if (findingPosition)
		{
			if (slider.value < 0.6f)
			{
				des = new Vector2(0f - mainImage.sizeDelta.x, mainImage.sizeDelta.y);
			}
			if (Vector2.Distance(mainImage.anchoredPosition, des) > 1f)
			{
				mainImage.anchoredPosition += (des - mainImage.anchoredPosition) * 0.3f;
			}
			else
			{
				mainImage.anchoredPosition = des;
				findingPosition = false;
			}
			if (findingPosition)
			{
				if (oldDist > Vector2.Distance(mainImage.anchoredPosition, des))
				{
					oldDist = Vector2.Distance(mainImage.anchoredPosition, des);
				}
				else
				{
					mainImage.anchoredPosition = des;
					findingPosition = false;
				}
			}
		}
		if (!rescale)
		{
			return;
		}
		float num = 1f / (1f + slider.value);
		if (!Input.GetMouseButtonUp(0))
		{
			return;
		}
		namePanel.sizeDelta = new Vector2(800f * num, 600f * num);
		for (int i = 0; i < rectList.Count; i++)
		{
			if (num < 1f)
			{
				float num2 = num;
				if (num2 < 0.65f)
				{
					num2 = 0.65f;
				}
				rectList[i].sizeDelta = new Vector2(30f * num2 * 0.8f, 30f * num2 * 0.8f);
			}
			else
			{
				rectList[i].sizeDelta = new Vector2(25f, 25f);
			}
		}
		iniPos = new Vector2(0f, 0f);
		rescale = false;
	}

	public void SetScale()
	{
		float num = 1f + slider.value;
		float num2 = 0.843f * num;
		float num3 = 1f / (1f + slider.value);
		if (iniPos == new Vector2(0f, 0f))
		{
			iniPos = mainImage.anchoredPosition / num;
		}
		flagObj.localScale = new Vector3(num3, num3, num3);
		namePanel.localScale = new Vector3(num3, num3, num3);
		imageRect.transform.localScale = new Vector3(num2, num2, num2);
		contentsPanel.sizeDelta = new Vector2(1079f * num, 607f * num);
		Vector3 vector = iniPos * num;
		float num4 = contentsPanel.sizeDelta.x / 2f;
		float num5 = contentsPanel.sizeDelta.y / 2f;
		if (vector.x < 0f - num4 - num4 / 2f)
		{
			vector = new Vector2(0f - num4 - num4 / 2f, vector.y);
		}
		else if (vector.x > 0f - num4 + num4 / 2f)
		{
			vector = new Vector2(0f - num4 + num4 / 2f, vector.y);
		}
		if (vector.y < num5 - num5 / 2f)
		{
			vector = new Vector2(vector.x, num5 - num5 / 2f);
		}
		else if (vector.y > num5 + num5 / 2f)
		{
			vector = new Vector2(vector.x, num5 + num5 / 2f);
		}
		mainImage.anchoredPosition = vector;
		rescale = true;
	}

	private void GotoPointOrigin(Vector2 dest)
	{
		des = new Vector2((-539.5f + (0f - dest.x)) * (1f + slider.value), (303.5f - dest.y) * (1f + slider.value));
		oldDist = Vector2.Distance(mainImage.anchoredPosition, des);
		findingPosition = true;
	}

	private void GoToPoint(Vector2 dest)
	{
		SetScale();
		GotoPointOrigin(dest);
	}

	private void CloseWindow()
	{
		base.gameObject.AddComponent<CanvasGroup>();
		GetComponent<CanvasGroup>().interactable = false;
		Invoke("CloseStart", 0.1f);
	}

	private void CloseStart()
	{
		dataSet.ui.CloseWindow();
	}
}

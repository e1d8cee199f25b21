/*
 * Drives the zoomable world map window. Start places a button on each main point, marks the
 * current scene with a flag and name label, and fills a list of known areas that appear on the
 * map. SetScale zooms the map from the slider and clamps its position, and GoToPoint sets a target
 * that LateUpdate eases toward each frame. After a zoom, LateUpdate waits for the mouse release
 * before resizing the label panel and icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldMap : MonoBehaviour
{
	public List<Transform> mainPoint = new List<Transform>();

	public List<Transform> allPoint = new List<Transform>();

	/// <summary>
	/// Holds the buttons made in Start so LateUpdate can resize them after a zoom.
	/// </summary>
	private List<RectTransform> rectList = new List<RectTransform>();

	public GameObject buttonSample;

	public RectTransform flagObj;

	public RectTransform namePanel;

	/// <summary>
	/// Holds the unscaled map position that SetScale captures at the start of a zoom; zero means
	/// capture again, and LateUpdate resets it to zero after the mouse is released.
	/// </summary>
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
			bool shown = true;
			// While switch 383 is off, the House_gift and House_gallery points get no button.
			if (!dataSet.switchList[383] && (mainPoint[i].name == "House_gift" || mainPoint[i].name == "House_gallery"))
			{
				shown = false;
			}
			if (!shown)
			{
				continue;
			}
			// Points for which DataSet.CheckMap returns false get the red button variant.
			GameObject button = ((!dataSet.CheckMap(mainPoint[i].name)) ? Object.Instantiate(redButton, mainPoint[i].position, Quaternion.identity) : Object.Instantiate(buttonSample, mainPoint[i].position, Quaternion.identity));
			button.name = "button_" + mainPoint[i].name;
			button.transform.localScale *= dataSet.ui.multiRatio;
			button.GetComponent<ButtonBasic>().targetObj = base.gameObject;
			button.GetComponent<ButtonBasic>().stringMessage = mainPoint[i].name;
			// Parenting to the point's parent first puts the button in the same space as the
			// point, so its anchoredPosition can be copied before it moves under the point itself.
			button.transform.SetParent(mainPoint[i].transform.parent);
			if (button.name == "button_WitchHouse")
			{
				button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
			}
			button.GetComponent<RectTransform>().anchoredPosition = mainPoint[i].GetComponent<RectTransform>().anchoredPosition;
			button.transform.SetParent(mainPoint[i]);
			rectList.Add(button.GetComponent<RectTransform>());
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
		List<GameObject> buttons = new List<GameObject>();
		List<string> areas = new List<string>();
		for (int k = 0; k < dataSet.areaList.Count; k++)
		{
			bool onMap = false;
			for (int l = 0; l < mainPoint.Count; l++)
			{
				if (mainPoint[l].name == dataSet.areaList[k])
				{
					onMap = true;
					break;
				}
			}
			if (onMap)
			{
				areas.Add(dataSet.areaList[k]);
			}
		}
		for (int m = 0; m < areas.Count; m++)
		{
			GameObject areaButton = Object.Instantiate(areaListButton, base.transform.position, Quaternion.identity);
			areaButton.transform.localScale *= dataSet.ui.multiRatio;
			areaButton.transform.SetParent(contentPanel);
			areaButton.GetComponent<ButtonBasic>().stringMessage = areas[m];
			areaButton.GetComponent<ButtonBasic>().targetObj = base.gameObject;
			areaButton.transform.Find("Text").GetComponent<Text>().text = dataSet.GetName(areas[m]);
			buttons.Add(areaButton);
		}
		float lineHeight = 34f;
		contentPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(184f, buttons.Count * lineHeight + 20f);
		float centerOffset = lineHeight / 2f * (buttons.Count - 1);
		for (int n = 0; n < buttons.Count; n++)
		{
			// The buttons are centred on zero with the first at the bottom: with three buttons the
			// offset is 34, giving y = -34, 0 and 34 inside a panel 122 high.
			buttons[n].GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f - lineHeight * (buttons.Count - n - 1) + centerOffset);
		}
		imageRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
	}

	private void SetPosition(string mapName)
	{
		for (int i = 0; i < allPoint.Count; i++)
		{
			if (allPoint[i].name == mapName)
			{
				// The slider is set to 1 before zooming, so a jump to a named point always lands
				// at scale 2.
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
			Text nameText = namePanel.transform.Find("space/space/nameText").GetComponent<Text>();
			nameText.text = dataSet.GetName(n);
			namePanel.transform.Find("space/space/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(nameText.preferredWidth + 80f, 50f);
			// The pop and pop2 states alternate on each call, so consecutive names play different
			// states.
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
			// Below 0.6 on the slider, the target is replaced by a spot derived from the map image
			// size, ignoring the point chosen in GotoPointOrigin.
			if (slider.value < 0.6f)
			{
				des = new Vector2(0f - mainImage.sizeDelta.x, mainImage.sizeDelta.y);
			}
			if (Vector2.Distance(mainImage.anchoredPosition, des) > 1f)
			{
				// Each frame closes 30 percent of the remaining gap, so the motion slows as it
				// nears the target.
				mainImage.anchoredPosition += (des - mainImage.anchoredPosition) * 0.3f;
			}
			else
			{
				mainImage.anchoredPosition = des;
				findingPosition = false;
			}
			if (findingPosition)
			{
				// The move also ends, snapping to the target, as soon as a frame fails to reduce
				// the distance.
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
		float inverseScale = 1f / (1f + slider.value);
		// Icons are resized only once, when the left mouse button is released, rather than while
		// the slider is dragged.
		if (!Input.GetMouseButtonUp(0))
		{
			return;
		}
		namePanel.sizeDelta = new Vector2(800f * inverseScale, 600f * inverseScale);
		for (int i = 0; i < rectList.Count; i++)
		{
			if (inverseScale < 1f)
			{
				float iconScale = inverseScale;
				if (iconScale < 0.65f)
				{
					iconScale = 0.65f;
				}
				// Icons shrink with zoom but not below a factor of 0.65: at slider 1 the inverse
				// scale of 0.5 is clamped to 0.65, giving 15.6 units.
				rectList[i].sizeDelta = new Vector2(30f * iconScale * 0.8f, 30f * iconScale * 0.8f);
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
		// At slider value 1 the scale is 2 and the image scale is 1.686, while the flag and label
		// shrink to 0.5 to offset the zoom.
		float scale = 1f + slider.value;
		float imageScale = 0.843f * scale;
		float inverseScale = 1f / (1f + slider.value);
		if (iniPos == new Vector2(0f, 0f))
		{
			iniPos = mainImage.anchoredPosition / scale;
		}
		flagObj.localScale = new Vector3(inverseScale, inverseScale, inverseScale);
		namePanel.localScale = new Vector3(inverseScale, inverseScale, inverseScale);
		imageRect.transform.localScale = new Vector3(imageScale, imageScale, imageScale);
		contentsPanel.sizeDelta = new Vector2(1079f * scale, 607f * scale);
		Vector3 position = iniPos * scale;
		float halfWidth = contentsPanel.sizeDelta.x / 2f;
		float halfHeight = contentsPanel.sizeDelta.y / 2f;
		// The position is clamped to x between -1.5 and -0.5 half-widths and y between 0.5 and 1.5
		// half-heights of the scaled panel; at scale 2, x stays within -1618.5 to -539.5.
		if (position.x < 0f - halfWidth - halfWidth / 2f)
		{
			position = new Vector2(0f - halfWidth - halfWidth / 2f, position.y);
		}
		else if (position.x > 0f - halfWidth + halfWidth / 2f)
		{
			position = new Vector2(0f - halfWidth + halfWidth / 2f, position.y);
		}
		if (position.y < halfHeight - halfHeight / 2f)
		{
			position = new Vector2(position.x, halfHeight - halfHeight / 2f);
		}
		else if (position.y > halfHeight + halfHeight / 2f)
		{
			position = new Vector2(position.x, halfHeight + halfHeight / 2f);
		}
		mainImage.anchoredPosition = position;
		rescale = true;
	}

	private void GotoPointOrigin(Vector2 dest)
	{
		// The target is the point negated and offset by half of the 1079 by 607 content size used
		// in SetScale, times the zoom; oldDist lets LateUpdate detect a stalled move.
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
		// The CanvasGroup blocks clicks during the 0.1 second delay before the window closes.
		base.gameObject.AddComponent<CanvasGroup>();
		GetComponent<CanvasGroup>().interactable = false;
		Invoke("CloseStart", 0.1f);
	}

	private void CloseStart()
	{
		dataSet.ui.CloseWindow();
	}
}

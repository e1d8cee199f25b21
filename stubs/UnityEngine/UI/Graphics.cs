// Stand-in for Unity's UI Graphic, Text and Image, written from how the game calls them: they hold what the code sets.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = new Color (1f, 1f, 1f, 1f);
		public bool raycastTarget = true;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 25;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;

		// Laid out simply: a wide (CJK) character takes fontSize, others half; a line is 1.25 fontSize high.
		public float preferredWidth
		{
			get
			{
				float widest = 0f;
				foreach (string line in text.Split ('\n'))
				{
					float w = 0f;
					foreach (char c in line) w += c >= '\u2E80' ? fontSize : fontSize * 0.5f;
					widest = Math.Max (widest, w);
				}
				return widest;
			}
		}

		public float preferredHeight => text.Split ('\n').Length * fontSize * 1.25f;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}
}

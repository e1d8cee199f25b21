// Stand-in for Unity's UI controls (Selectable, Button, Slider, Dropdown, Scrollbar, ScrollRect), written from how the game calls them.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}

	public class Slider : Selectable
	{
		float min, max = 1f, current;
		public Events.UnityEvent onValueChanged = new Events.UnityEvent (); // called when the value changes, by the player or by code

		public float minValue { get { return min; } set { min = value; this.value = current; } }
		public float maxValue { get { return max; } set { max = value; this.value = current; } }
		public float value { get { return current; } set { float v = Mathf.Clamp (value, min, max); if (v == current) return; current = v; onValueChanged.Invoke (); } }
	}

	public class Dropdown : Selectable
	{
		public List<string> options = new List<string> ();
		public int value;

		public void AddOptions (List<string> names) { options.AddRange (names); }
	}

	public class Scrollbar : Selectable
	{
		public float value;
	}

	public class ScrollRect : UIBehaviour
	{
		public bool vertical = true;
	}
}

// Stand-in for Unity's CanvasGroup, written from how the game calls it: alpha and input flags of a UI subtree.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
		public bool interactable = true;
	}
}

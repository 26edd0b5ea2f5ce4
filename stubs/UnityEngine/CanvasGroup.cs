// Stand-in for UnityEngine.CanvasGroup: alpha and input settings for a UI subtree (Selectable reads interactable).
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}

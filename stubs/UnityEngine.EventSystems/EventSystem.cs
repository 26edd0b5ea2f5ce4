// Stand-in for UnityEngine.EventSystems.EventSystem: the current selection; input is sent by calling the handlers.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static EventSystem currentSystem;

		public static EventSystem current
		{
			get { return currentSystem != null ? currentSystem : null; }
			set { currentSystem = value; }
		}

		public GameObject currentSelectedGameObject { get; private set; }

		public int pixelDragThreshold = 5;

		protected override void OnEnable()
		{
			currentSystem = this;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}
	}
}

// Stand-in for UnityEngine.EventSystems.EventSystem: the current system; input is sent by calling the handlers.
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

		protected override void OnEnable()
		{
			currentSystem = this;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
		}
	}
}

// Stand-in for UnityEngine.EventSystems.BaseEventData and AbstractEventData.
namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
		protected bool m_Used;

		public virtual bool used { get { return m_Used; } }

		public virtual void Use() { m_Used = true; }

		public virtual void Reset() { m_Used = false; }
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
			currentInputModule = null;
			this.eventSystem = eventSystem;
		}

		public EventSystem eventSystem { get; private set; }

		public object currentInputModule { get; private set; }

		public GameObject selectedObject { get; set; }
	}
}

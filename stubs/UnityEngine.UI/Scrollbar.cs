// Stand-in for UnityEngine.UI.Scrollbar: a 0..1 value (snapped to numberOfSteps when set); a change raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private float m_Value;

		public int numberOfSteps;
		public ScrollEvent onValueChanged = new ScrollEvent();

		public float value
		{
			get
			{
				if (numberOfSteps > 1)
				{
					return Mathf.Round(m_Value * (numberOfSteps - 1)) / (numberOfSteps - 1);
				}
				return m_Value;
			}
			set { Set(value, true); }
		}

		internal void Set(float input, bool sendCallback)
		{
			float previous = value;
			m_Value = Mathf.Clamp01(input);
			if (previous != value && sendCallback)
			{
				onValueChanged.Invoke(value);
			}
		}
	}
}

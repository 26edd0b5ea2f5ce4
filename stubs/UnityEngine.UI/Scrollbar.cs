// Stand-in for UnityEngine.UI.Scrollbar: a 0..1 value (snapped to numberOfSteps when set); a change raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		public enum Direction
		{
			LeftToRight,
			RightToLeft,
			BottomToTop,
			TopToBottom
		}

		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private float m_Value;

		[SerializeField]
		private float m_Size = 0.2f;

		public Direction direction;
		public RectTransform handleRect;
		public int numberOfSteps;
		public ScrollEvent onValueChanged = new ScrollEvent();

		public float size
		{
			get { return m_Size; }
			set { m_Size = Mathf.Clamp01(value); }
		}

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

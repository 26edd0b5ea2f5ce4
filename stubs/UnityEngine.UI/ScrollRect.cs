// Stand-in for UnityEngine.UI.ScrollRect: holds the scroll position as a normalized position (0..1 on
// each axis, y = 1 at the top); setting it moves the scrollbars and raises onValueChanged. Drags move
// nothing; there is no content geometry to move.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField]
		private Scrollbar m_HorizontalScrollbar;

		[SerializeField]
		private Scrollbar m_VerticalScrollbar;

		private Vector2 m_Position = new Vector2(0f, 1f);

		public RectTransform content;
		public bool horizontal = true;
		public bool vertical = true;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		public Scrollbar horizontalScrollbar
		{
			get { return m_HorizontalScrollbar; }
			set { m_HorizontalScrollbar = value; Listen(value, 0); }
		}

		public Scrollbar verticalScrollbar
		{
			get { return m_VerticalScrollbar; }
			set { m_VerticalScrollbar = value; Listen(value, 1); }
		}

		public Vector2 normalizedPosition
		{
			get { return m_Position; }
			set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
		}

		public float horizontalNormalizedPosition
		{
			get { return m_Position.x; }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_Position.y; }
			set { SetNormalizedPosition(value, 1); }
		}

		protected override void Awake()
		{
			base.Awake();
			Listen(m_HorizontalScrollbar, 0);
			Listen(m_VerticalScrollbar, 1);
		}

		private void Listen(Scrollbar bar, int axis)
		{
			if (bar != null)
			{
				bar.onValueChanged.AddListener(v =>
				{
					// Only the scrollbar that belongs to this axis moves the view.
					if (bar == (axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar))
					{
						SetNormalizedPosition(v, axis);
					}
				});
			}
		}

		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			Vector2 previous = m_Position;
			m_Position = axis == 0 ? new Vector2(value, m_Position.y) : new Vector2(m_Position.x, value);
			Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
			if (bar != null)
			{
				bar.Set(value, false);
			}
			// Unlike Unity, which raises onValueChanged from LateUpdate once the content has
			// moved, this stub raises it at once, inside the setter, and only when the stored
			// position changed.
			if (previous != m_Position)
			{
				onValueChanged.Invoke(m_Position);
			}
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}
}

// Stand-in for UnityEngine.RectTransform: a transform with a rectangle laid out against its parent's.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
		private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
		private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
		private Vector2 sizeDeltaValue = new Vector2(100f, 100f);
		private Vector2 anchoredPositionValue;

		internal override void CopyFrom(Transform other)
		{
			base.CopyFrom(other);
			RectTransform r = other as RectTransform;
			if (r != null)
			{
				anchorMinValue = r.anchorMinValue;
				anchorMaxValue = r.anchorMaxValue;
				pivotValue = r.pivotValue;
				sizeDeltaValue = r.sizeDeltaValue;
				anchoredPositionValue = r.anchoredPositionValue;
			}
			else
			{
				anchoredPositionValue = other.localPositionValue;
			}
		}

		/// <summary>The local position follows from anchoredPosition, which stays when the parent changes.</summary>
		internal override Vector3 GetLocalPosition()
		{
			Vector2 p = AnchorReference + anchoredPositionValue;
			return new Vector3(p.x, p.y, localPositionValue.z);
		}

		internal override void SetLocalPosition(Vector3 value)
		{
			anchoredPositionValue = (Vector2)value - AnchorReference;
			localPositionValue = new Vector3(0f, 0f, value.z);
		}

		private Rect ParentRect
		{
			get
			{
				RectTransform p = parent as RectTransform;
				return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
			}
		}

		/// <summary>The point in the parent's space that anchoredPosition is measured from.</summary>
		private Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				float ax = anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x;
				float ay = anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y;
				return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
			}
		}

		public Vector2 anchoredPosition
		{
			get { return anchoredPositionValue; }
			set { anchoredPositionValue = value; }
		}

		public Vector2 sizeDelta
		{
			get { return sizeDeltaValue; }
			set { sizeDeltaValue = value; }
		}

		public Vector2 anchorMin
		{
			get { return anchorMinValue; }
			set { anchorMinValue = value; }
		}

		public Vector2 anchorMax
		{
			get { return anchorMaxValue; }
			set { anchorMaxValue = value; }
		}

		public Vector2 pivot
		{
			get { return pivotValue; }
			set { pivotValue = value; }
		}

		/// <summary>The rectangle in local space: parent's size between the anchors plus sizeDelta, placed by the pivot.</summary>
		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				float w = pr.width * (anchorMaxValue.x - anchorMinValue.x) + sizeDeltaValue.x;
				float h = pr.height * (anchorMaxValue.y - anchorMinValue.y) + sizeDeltaValue.y;
				return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDeltaValue, pivotValue); }
			set
			{
				Vector2 offset = value - offsetMin;
				sizeDeltaValue -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - pivotValue);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue); }
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDeltaValue += offset;
				anchoredPosition += Vector2.Scale(offset, pivotValue);
			}
		}
	}
}

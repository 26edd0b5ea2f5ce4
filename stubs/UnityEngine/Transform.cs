// Stand-in for UnityEngine.Transform: the object hierarchy and position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue = Vector3.zero;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;

		internal Transform()
		{
		}

		/// <summary>Copies the local values (not the hierarchy) of another transform.</summary>
		internal virtual void CopyFrom(Transform other)
		{
			localPositionValue = other.localPositionValue;
			localRotationValue = other.localRotationValue;
			localScaleValue = other.localScaleValue;
		}

		/// <summary>Puts this transform in the other's place in the hierarchy.</summary>
		internal void ReplaceWith(Transform other)
		{
			other.parentTransform = parentTransform;
			if (parentTransform != null)
			{
				parentTransform.children[parentTransform.children.IndexOf(this)] = other;
			}
			other.children.AddRange(children);
			foreach (Transform c in children)
			{
				c.parentTransform = other;
			}
			children.Clear();
			parentTransform = null;
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform != null)
				{
					t = t.parentTransform;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>Moves this object under another; activation follows the new parent's state.</summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform)
			{
				return;
			}
			for (Transform t = newParent; t != null; t = t.parentTransform)
			{
				if (t == this)
				{
					return;
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			string scene = root.gameObject.sceneName;
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
				if (newParent.gameObject.isAsset)
				{
					EngineLoop.MarkAsset(gameObject);
				}
			}
			else
			{
				gameObject.sceneName = scene;
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScaleValue = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy)
			{
				EngineLoop.HierarchyActiveChanged(gameObject, !wasActive);
			}
		}

		private static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null)
			{
				return;
			}
			List<Transform> list = parentTransform.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		/// <summary>Finds a descendant by name or by a path "Child/Grandchild".</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
				{
					if (c.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Vector3 localPosition
		{
			get { return GetLocalPosition(); }
			set { SetLocalPosition(value); }
		}

		internal virtual Vector3 GetLocalPosition()
		{
			return localPositionValue;
		}

		internal virtual void SetLocalPosition(Vector3 value)
		{
			localPositionValue = value;
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
			set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			// This turns by the shortest arc from the old forward, so the roll can differ from
			// Unity, which sets LookRotation(value) with world up.
			set { rotation = Quaternion.FromToRotation(Vector3.forward, value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public Vector3 InverseTransformVector(Vector3 v)
		{
			Vector3 s = lossyScale;
			Vector3 r = Quaternion.Inverse(rotation) * v;
			return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				localRotationValue = localRotationValue * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(d, worldUp);
			}
		}
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}
}

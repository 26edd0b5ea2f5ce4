// Stand-in for UnityEngine.Camera: holds its settings and maps points between screen and world; renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private static readonly List<Camera> cameras = new List<Camera>();

		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor = Color.black;
		public float nearClipPlane = 0.3f;
		public RenderTexture targetTexture;

		public Camera()
		{
			cameras.Add(this);
		}

		/// <summary>The first enabled camera tagged MainCamera; without one, the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				foreach (Camera c in all)
				{
					if (c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				// Unity gives null when no enabled camera is tagged MainCamera. This stub falls
				// back to the first enabled camera.
				return all.Length > 0 ? all[0] : null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				cameras.RemoveAll(c => c == null);
				return cameras.FindAll(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
			}
		}

		public int pixelWidth { get { return Mathf.RoundToInt(Screen.width * rect.width); } }

		public int pixelHeight { get { return Mathf.RoundToInt(Screen.height * rect.height); } }

		/// <summary>Half height of the view at the given distance in front of the camera.</summary>
		private float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			float px = pixelHeight == 0 ? 0f : (position.x - pixelWidth * 0.5f) / (pixelHeight * 0.5f);
			float py = pixelHeight == 0 ? 0f : (position.y - pixelHeight * 0.5f) / (pixelHeight * 0.5f);
			Vector3 local = new Vector3(px * h, py * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0f)
			{
				h = 1f;
			}
			return new Vector3(pixelWidth * 0.5f + local.x / h * pixelHeight * 0.5f, pixelHeight * 0.5f + local.y / h * pixelHeight * 0.5f, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic)
			{
				return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
			}
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
			return new Ray(transform.position, (far - transform.position).normalized);
		}

		public void Render()
		{
		}

		public bool RenderToCubemap(Cubemap cubemap)
		{
			// Reports success without rendering anything into the cubemap.
			return cubemap != null;
		}
	}
}

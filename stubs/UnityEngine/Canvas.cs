// Stand-in for UnityEngine.Canvas: holds its render mode, camera and sorting.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public bool overrideSorting;
		public bool pixelPerfect;
		public float planeDistance = 100f;
		public float scaleFactor = 1f;
		public float referencePixelsPerUnit = 100f;

		public bool isRootCanvas { get { return rootCanvas == this; } }

		/// <summary>The outermost canvas above this one (itself when none).</summary>
		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null)
					{
						root = c;
					}
				}
				return root;
			}
		}

		public static void ForceUpdateCanvases()
		{
		}
	}
}

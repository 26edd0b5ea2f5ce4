// Stand-in for UnityEngine.Canvas: holds its render mode, camera and sorting.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool overrideSorting;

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
	}
}

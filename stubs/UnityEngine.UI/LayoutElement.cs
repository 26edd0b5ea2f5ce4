// Stand-in for UnityEngine.UI.LayoutElement: the sizes a layout group would read.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public float minWidth = -1f;
		public float minHeight = -1f;
		public float preferredWidth = -1f;
		public float preferredHeight = -1f;
	}
}

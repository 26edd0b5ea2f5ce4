// Stand-in for UnityEngine.UI.GraphicRaycaster: a marker that a canvas takes input; no raycasts are made.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour
	{
	}
}

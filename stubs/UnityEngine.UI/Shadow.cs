// Stand-in for UnityEngine.UI.BaseMeshEffect and Shadow: the shadow holds its colour; the mesh is not changed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}
}

// Stand-in for UnityEngine.UI.BaseMeshEffect and Shadow: hold their settings; the mesh is not changed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public virtual void ModifyMesh(VertexHelper vh)
		{
		}
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance = new Vector2(1f, -1f);
		public bool useGraphicAlpha = true;
	}
}

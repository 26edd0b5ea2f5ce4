// Stand-in for UnityEngine.UI.VertexHelper: the mesh builder a Graphic fills; nothing is drawn, so the
// vertices and triangles are not kept.
namespace UnityEngine.UI
{
	public class VertexHelper
	{
		public void Clear()
		{
		}

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
		{
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
		}
	}
}

// Stand-in for UnityEngine.LineRenderer: nothing is drawn, so its points are not kept.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		public void SetVertexCount(int count)
		{
		}

		public void SetPosition(int index, Vector3 position)
		{
		}
	}
}

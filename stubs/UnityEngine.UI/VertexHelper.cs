// Stand-in for UnityEngine.UI.VertexHelper: the vertex and triangle lists a Graphic fills.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		private readonly List<Vector3> positions = new List<Vector3>();
		private readonly List<Color32> colors = new List<Color32>();
		private readonly List<Vector2> uvs = new List<Vector2>();
		private readonly List<int> indices = new List<int>();

		public int currentVertCount { get { return positions.Count; } }

		public int currentIndexCount { get { return indices.Count; } }

		public void Clear()
		{
			positions.Clear();
			colors.Clear();
			uvs.Clear();
			indices.Clear();
		}

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
		{
			positions.Add(position);
			colors.Add(color);
			uvs.Add(uv0);
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			indices.Add(idx0);
			indices.Add(idx1);
			indices.Add(idx2);
		}

		public void Dispose()
		{
			Clear();
		}
	}
}

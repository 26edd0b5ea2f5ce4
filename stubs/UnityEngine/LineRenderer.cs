// Stand-in for UnityEngine.LineRenderer: holds its points.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		private Vector3[] points = new Vector3[0];

		public float startWidth = 1f;
		public float endWidth = 1f;
		public Color startColor = Color.white;
		public Color endColor = Color.white;
		public bool useWorldSpace = true;

		public int positionCount
		{
			get { return points.Length; }
			set { System.Array.Resize(ref points, value); }
		}

		public int numPositions
		{
			get { return positionCount; }
			set { positionCount = value; }
		}

		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		public void SetPosition(int index, Vector3 position)
		{
			points[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return points[index];
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}
}

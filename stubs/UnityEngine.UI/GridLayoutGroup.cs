// Stand-in for UnityEngine.UI.GridLayoutGroup: holds its cell settings.
namespace UnityEngine.UI
{
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }

		public enum Axis { Horizontal, Vertical }

		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing = Vector2.zero;
		public Corner startCorner;
		public Axis startAxis;
		public Constraint constraint;
		public int constraintCount = 2;
	}
}

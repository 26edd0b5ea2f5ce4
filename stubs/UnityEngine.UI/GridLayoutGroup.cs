// Stand-in for UnityEngine.UI.GridLayoutGroup: holds its cell settings.
namespace UnityEngine.UI
{
	public class GridLayoutGroup : LayoutGroup
	{
		public int constraintCount = 2;
	}
}

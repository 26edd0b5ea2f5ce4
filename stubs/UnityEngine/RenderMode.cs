// Stand-in for UnityEngine.RenderMode.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}
}

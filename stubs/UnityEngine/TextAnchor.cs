// Stand-in for UnityEngine.TextAnchor.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperCenter,
		MiddleLeft,
		MiddleCenter
	}
}

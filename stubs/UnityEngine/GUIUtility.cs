// Stand-in for UnityEngine.GUIUtility: the system clipboard is a plain string held here.
namespace UnityEngine
{
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; }
	}
}

// Stand-in for UnityEngine.TextureFormat (the values the game names, with Unity's numbers).
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4,
		R16 = 9
	}
}

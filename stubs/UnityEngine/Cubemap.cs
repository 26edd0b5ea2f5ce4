// Stand-in for UnityEngine.Cubemap: a cube texture.
namespace UnityEngine
{
	public class Cubemap : Texture
	{
	}
}

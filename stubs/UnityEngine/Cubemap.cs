// Stand-in for UnityEngine.Cubemap: a cube texture's size.
namespace UnityEngine
{
	public class Cubemap : Texture
	{
		public Cubemap(int size, TextureFormat format, bool mipmap)
		{
			width = size;
			height = size;
		}
	}
}

// Stand-in for UnityEngine.RenderTexture: a render target.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
	}
}

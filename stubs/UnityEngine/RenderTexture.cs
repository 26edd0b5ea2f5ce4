// Stand-in for UnityEngine.RenderTexture: a render target's size.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public bool Create()
		{
			return true;
		}

		public void Release()
		{
		}
	}
}

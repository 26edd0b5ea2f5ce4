// Stand-in for UnityEngine.Texture: an image's size; holds no pixels on a GPU.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
}

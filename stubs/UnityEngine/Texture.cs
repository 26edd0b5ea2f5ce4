// Stand-in for UnityEngine.Texture: an image's size and sampling settings; holds no pixels on a GPU.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
		Mirror,
		MirrorOnce
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel = 1;
	}
}

// Stand-in for UnityEngine.SpriteRenderer: holds its sprite and colour.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public bool flipY;
	}
}

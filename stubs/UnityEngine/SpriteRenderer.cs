// Stand-in for UnityEngine.SpriteRenderer: holds its colour.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}
}

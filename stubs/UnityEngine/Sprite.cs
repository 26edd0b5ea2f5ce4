// Stand-in for UnityEngine.Sprite: a rectangle of a texture.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		/// <summary>
		/// The pivot and pixelsPerUnit are dropped here; Unity keeps them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.name = texture != null ? texture.name : string.Empty;
			return sprite;
		}
	}
}

// Stand-in for UnityEngine.UI.RawImage: holds its texture and UV rectangle.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		[SerializeField]
		private Texture m_Texture;

		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}

		/// <summary>Sizes the rectangle to the texture's pixels times the UV rectangle.</summary>
		public override void SetNativeSize()
		{
			if (m_Texture != null && rectTransform != null)
			{
				rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
			}
		}
	}
}

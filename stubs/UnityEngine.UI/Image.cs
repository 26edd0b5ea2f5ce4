// Stand-in for UnityEngine.UI.Image: holds its sprite and fill amount.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField]
		private Sprite m_Sprite;

		private Sprite m_OverrideSprite;
		private float m_FillAmount = 1f;

		public bool preserveAspect;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
			set { m_OverrideSprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		public virtual float preferredWidth { get { return overrideSprite != null ? overrideSprite.rect.width : 0f; } }

		/// <summary>Sizes the rectangle to the sprite's pixels.</summary>
		public override void SetNativeSize()
		{
			// Uses raw sprite pixels here; Unity divides them by pixelsPerUnit.
			if (overrideSprite != null && rectTransform != null)
			{
				rectTransform.sizeDelta = new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
			}
		}
	}
}

// Stand-in for UnityEngine.UI.Image: holds its sprite and fill settings.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		public enum FillMethod
		{
			Horizontal,
			Vertical,
			Radial90,
			Radial180,
			Radial360
		}

		[SerializeField]
		private Sprite m_Sprite;

		private Sprite m_OverrideSprite;
		private float m_FillAmount = 1f;

		public Type type;
		public bool preserveAspect;
		public bool fillCenter = true;
		public FillMethod fillMethod = FillMethod.Radial360;
		public bool fillClockwise = true;
		public int fillOrigin;
		public float alphaHitTestMinimumThreshold;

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

		public override Texture mainTexture
		{
			get { return overrideSprite != null ? overrideSprite.texture : null; }
		}

		public virtual float preferredWidth { get { return overrideSprite != null ? overrideSprite.rect.width : 0f; } }

		public virtual float preferredHeight { get { return overrideSprite != null ? overrideSprite.rect.height : 0f; } }

		/// <summary>Sizes the rectangle to the sprite's pixels.</summary>
		public override void SetNativeSize()
		{
			if (overrideSprite != null && rectTransform != null)
			{
				rectTransform.sizeDelta = new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
			}
		}
	}
}

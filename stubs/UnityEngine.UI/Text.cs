// Stand-in for UnityEngine.UI.Text: holds the string and its look; the preferred size is estimated from
// the characters (half the font size for Latin characters, the full size for others).
using System;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;

		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public float lineSpacing = 1f;
		public TextAnchor alignment;
		public bool supportRichText = true;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize = 10;
		public int resizeTextMaxSize = 40;
		public bool alignByGeometry;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public override Texture mainTexture { get { return null; } }

		public virtual float preferredWidth
		{
			get
			{
				float widest = 0f;
				foreach (string line in m_Text.Split('\n'))
				{
					float w = 0f;
					foreach (char c in line)
					{
						w += c < 0x100 ? fontSize * 0.5f : fontSize;
					}
					widest = Math.Max(widest, w);
				}
				return widest;
			}
		}

		public virtual float preferredHeight
		{
			get { return m_Text.Split('\n').Length * fontSize * lineSpacing; }
		}

		public void FontTextureChanged()
		{
		}
	}
}

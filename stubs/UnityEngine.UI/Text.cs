// Stand-in for UnityEngine.UI.Text: holds the string and its look.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;

		public int fontSize = 14;
		public float lineSpacing = 1f;
		public TextAnchor alignment;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public void FontTextureChanged()
		{
		}
	}
}

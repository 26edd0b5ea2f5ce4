// Stand-in for UnityEngine.UI.ColorBlock: the tints of a Selectable's states.
namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color disabledColor { get; set; }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock block = new ColorBlock();
				block.normalColor = new Color(1f, 1f, 1f, 1f);
				block.highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
				block.disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5f);
				return block;
			}
		}
	}
}

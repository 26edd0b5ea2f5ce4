// Stand-in for UnityEngine.Font and the text layout enums UI Text uses.
namespace UnityEngine
{
	public class Font : Object
	{
		public int fontSize;
		public bool dynamic = true;
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	public enum HorizontalWrapMode
	{
		Wrap,
		Overflow
	}

	public enum VerticalWrapMode
	{
		Truncate,
		Overflow
	}
}

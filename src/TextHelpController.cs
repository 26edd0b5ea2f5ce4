/*
 * Fills the title and detail slots, optionally with alignments, by using TextType values as
 * indexes into texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextHelpController : MonoBehaviour
{
	// 配列の仕様上、定義前提
	public enum TextType
	{
		Title,
		Detail,
	}

	[SerializeField]
	private TextSetController[] texts;
	public TextSetController[] Texts { get { return texts; } }

	public void Set(string title, string detail)
	{
		// Title is index 0 and Detail is 1, so texts needs at least two entries in that order.
		texts[TextType.Title.GetHashCode()].Set(title);
		texts[TextType.Detail.GetHashCode()].Set(detail);
	}

	public void Set(string title, string detail, TextAnchor titleAnchor, TextAnchor detailAnchor)
	{
		texts[TextType.Title.GetHashCode()].Set(title, titleAnchor);
		texts[TextType.Detail.GetHashCode()].Set(detail, detailAnchor);
	}
}

/*
 * Extension methods that wrap a string in Unity rich-text tags (bold, italic, size, color), append
 * spaces or line feeds, join an array, and reformat a date string. Each call returns a new string.
 * Because each tag call wraps the whole string, chained calls nest, with the latest call producing
 * the outermost tag.
 */
using System.Globalization;
using System.Text;
using UnityEngine;

namespace RichTextUtility
{
	public static class StringExtensions
	{
		/////定数
		// 書式
		private const string changeFormat = "<{0}>{1}</{0}>";
		/// <summary>
		/// For example, size 20 on "abc" gives "&lt;size=20&gt;abc&lt;/size&gt;".
		/// </summary>
		private const string valueChangeFormat = "<{0}={1}>{2}</{0}>";

		///// 種類
		// 文字ステータス
		private const string tagBold = "b";
		private const string tagItalic = "i";

		// 文字変更
		private const string tagSize = "size";
		private const string tagColor = "color";

		// 制御文字
		private const string lineFeed = "\n";
		private const string space = " ";

		private const string htmlColorFormat = "#{0}";
		private const string noneColor = "#00000000";

		/// 関数
		// 文字のスタイルを変更
		public static string ChangeFont(this string str, bool isBold = false, bool isItalic = false)
		{
			string changedStr = str;

			// 引数で反転
			if (isBold)
			{
				// Bold is applied before italic, so with both flags "abc" becomes
				// "<i><b>abc</b></i>".
				changedStr = string.Format(changeFormat, tagBold, changedStr);
			}
			if (isItalic)
			{
				changedStr = string.Format(changeFormat, tagItalic, changedStr);
			}

			return changedStr;
		}

		// フォントサイズの変更
		public static string ChangeFontSize(this string str, int fontSize)
		{
			return string.Format(valueChangeFormat, tagSize, fontSize, str);
		}

		// フォントの色変更(RGB表記 の 16進数文字列)
		public static string ChangeFontColor(this string str, string htmlColorString)
		{
			// hierarchy窓だと HTML形式(HEX表記)でなくても入力できてしまうので置換
			if (string.IsNullOrEmpty(htmlColorString) || htmlColorString[0] != '#')
			{
				// Adds the missing '#', so "ff0000" becomes "#ff0000". Null or empty input becomes
				// "#" and is then checked by the parse below.
				htmlColorString = string.Format(htmlColorFormat, htmlColorString);
			}

			// 不正な値 は Transparent にする
			Color tmp;
			if (!ColorUtility.TryParseHtmlString(htmlColorString, out tmp))
			{
				// Any value Unity cannot parse is replaced with a fully transparent color, so the
				// text still gets a valid tag.
				return string.Format(valueChangeFormat, tagColor, noneColor, str);
			}

			return string.Format(valueChangeFormat, tagColor, htmlColorString, str);
		}

		// フォントの色変更(UnityのColor引数)
		public static string ChangeFontColor(this string str, Color newColor, bool withoutAlpha = false)
		{
			// RGBA gives eight hex digits and RGB gives six; opaque red becomes "FF0000FF" or
			// "FF0000".
			string colorHtmlString = (!withoutAlpha) ? ColorUtility.ToHtmlStringRGBA(newColor) : ColorUtility.ToHtmlStringRGB(newColor);

			return string.Format(valueChangeFormat, tagColor, string.Format(htmlColorFormat, colorHtmlString), str);
		}

		// 空文字
		public static string AddSpace(this string str, int count = 1)
		{
			// A count of zero or less returns the text unchanged.
			StringBuilder spaceAddedStr = new StringBuilder(str);

			for (int i = 0; i < count; ++i)
			{
				spaceAddedStr = spaceAddedStr.Append(space);
			}

			return spaceAddedStr.ToString();
		}

		// 改行
		public static string AddLineFeed(this string str, int count = 1)
		{
			StringBuilder spaceAddedStr = new StringBuilder(str);

			for (int i = 0; i < count; ++i)
			{
				spaceAddedStr = spaceAddedStr.Append(lineFeed);
			}

			return spaceAddedStr.ToString();
		}

		// 指定した文字列で結合する
		public static string Join(this string[] strs, string concatStr)
		{
			// Puts the arguments in the order string.Join expects: separator first, then the
			// values.
			return string.Join(concatStr, strs);
		}

		// ToString + Formatで一括処理
		public static string GetStringDate(this string target, string dateFormat = "yyyy/MM/dd HH:mm:ss", string culture = "ja-JP")
		{
			var cultureInfo = new CultureInfo(culture);
			// DateTime.Parse reads the input using the current culture and throws FormatException
			// if it cannot parse it. Only the output uses the given culture and format.
			return System.DateTime.Parse(target).ToString(dateFormat, cultureInfo);
		}
	}
}

/*
 * Static helpers for user-entered text: a regex check against blocked character ranges, a
 * surrogate check and UTF-8 Base64 encoding.
 */
using System.Text.RegularExpressions;
using System.Text;
using System;

public static class InputStringUtility
{
	private static string[] pattern = {
		@"[ぁ-ん]",
		@"[ァ-ヶ]",
		@"[！-＠]",
		@"[\[-`]",
		@"[☇-☿]",
		@"[♃-♨]",
		@"[♰-➿]",
	};

	private static Regex regex = null;

	/// <summary>
	/// 文字列に禁止文字が含まれているかを判定します
	/// </summary>
	public static bool CheckPattern(string str)
	{
		// The patterns are joined into one alternation and compiled on first use, then reused by
		// later calls.
		regex = regex ?? new Regex(string.Join("|", pattern));
		return regex.IsMatch(str);
	}

	/// <summary>
	/// サロゲートペアチェック
	/// </summary>
	/// <param name="str"></param>
	/// <returns></returns>
	public static bool CheckSurrogate(string str)
	{
		bool flg= false;
		foreach (Char item in str)
		{
			if (Char.IsSurrogate(item))
			{
				flg = true;
				break;
			}
		}
		return flg;
	}

	public static string EncodeString(string text)
	{
		byte[] data = Encoding.UTF8.GetBytes (text);
		string st = System.Convert.ToBase64String (data);

		return st;
	}
}

/*
 * Extension helpers that split comma-separated strings into string, int or float arrays, and join
 * strings back with commas. Empty fields take a caller-chosen default; a field that fails to parse
 * logs a warning and also takes the default, so the numeric arrays hold one entry per field. Null
 * or empty input yields one element instead of an empty array.
 */
using System.Globalization;
using UnityEngine;

public static class CSVExtentions
{
	// CSVの区切り文字
	private static char csvSeparateChar = ',';

	// 文字列を,で区切り、配列にして返却する
	public static string[] CSVSplit(this string dest)
	{
		string[] result = null;
		// nullで無ければ
		if(!string.IsNullOrEmpty(dest))
		{
			result = dest.Split(csvSeparateChar);
		}
		else
		{
			// Null or empty input gives a one-element array holding an empty string, never null,
			// so callers can always read index 0.
			result = new string[1];
			result[0] = string.Empty;
		}

		return result;
	}

	// CSV Split文字を別の区切り文字にして返却する
	public static string ReplaceSeparateChar(this string dest, char c)
	{
		string result = dest.Replace(csvSeparateChar, c);

		return result;
	}

    // 文字列をint配列に変換して返却する.
    // nullの場合、defaultValueで指定した値が格納された要素数1の配列が返却される.
    public static int[] ToIntArray(this string dest, int defaultValue = 0)
    {
        int[] result = null;
        // 文字列が空でなければ
        if (!string.IsNullOrEmpty(dest))
        {
            string[] csv = dest.CSVSplit();
            // For example, "1,,x" with default 0 gives [1, 0, 0]: the empty field and the
            // unparsable one both take the default, and the latter also logs a warning.
            result = csv.StringToInt(defaultValue);
        }
        else
        {
            result = new int[1];
            result[0] = defaultValue;
        }

        return result;
    }

    public static int[] StringToInt(this string[] dests, int defaultValue = 0)
    {
        int length = dests.Length;

        int[] result = new int[length];

        for (int i = 0; i < length; ++i)
        {
            // Only an exactly empty string counts as missing; anything else goes to TryParse, and
            // a failure there also falls back to defaultValue.
            if (dests[i] != string.Empty)
            {
                if (int.TryParse(dests[i], out result[i]) == false)
                {
                    Debug.LogWarning(string.Format("Parser Error: {0}", dests[i]));
                    result[i] = defaultValue;
                }
            }
            else
            {
                result[i] = defaultValue;
            }
        }

        return result;
    }

    public static float[] ToFloatArray(this string dest, float defaultValue = 0f)
    {
        // There is no separate empty branch here, because CSVSplit already turns null or empty
        // into one empty field, which then becomes a single defaultValue.
        string[] csv = dest.CSVSplit();
        return csv.StringToFloat(defaultValue);
    }

    public static float[] StringToFloat(this string[] dests, float defaultValue = 0f)
    {
        int length = dests.Length;

        float[] result = new float[length];

        for(int i = 0; i < length; ++i)
        {
            if (dests[i] != string.Empty)
            {
                // Parsing uses the invariant culture, so "1.5" reads the same on every device
                // whatever its decimal separator.
                if (float.TryParse(dests[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result[i]) == false)
                {
                    Debug.LogWarning(string.Format("Parser Error: {0}", dests[i]));
                    result[i] = defaultValue;
                }
            }
            else
            {
                result[i] = defaultValue;
            }
        }

        return result;
    }

    public static string StringsToCSV(params string[] args)
    {
        string result = string.Empty;
        int length = args.Length;

        // Adds a comma after every argument except the last, so ("a","b","c") gives "a,b,c" and no
        // arguments give an empty string. An argument containing a comma splits into extra fields
        // when read back with CSVSplit.
        for(int i = 0; i < length; ++i)
        {
            // 最終データには区切り文字を付けない
            if (i == length -1)
            {
                result += args[i];
                break;
            }

            result += args[i] + csvSeparateChar;
        }

        return result;
    }
}

/*
 * String helpers used by logging and data parsing: formatting wrappers that all end in
 * string.Format, a quote-aware splitter for CSV-like lines, and Unity rich-text color wrappers. No
 * method keeps state.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 文字列の拡張（書式・判定・分割・リッチテキスト色）
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// string.Format を後置で書く
    /// </summary>
    public static string Params(this string fmt, params object[] args)
    {
        return string.Format(fmt, args);
    }

    /// <summary>
    /// string.Format
    /// </summary>
    public static string Format(string fmt, params object[] args)
    {
        return string.Format(fmt, args);
    }

    /// <summary>
    /// ログ用 "名前 = 値"
    /// </summary>
    public static string Field(this string name, object value)
    {
        // Concatenation turns a null value into empty text, so "hp".Field(null) gives "hp = ".
        return name + " = " + value;
    }

    /// <summary>
    /// テスト出力用の string.Format
    /// </summary>
    public static string Tests(string fmt, params object[] args)
    {
        return string.Format(fmt, args);
    }

    /// <summary>
    /// null または空文字
    /// </summary>
    public static bool IsEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    /// <summary>
    /// 囲み文字(quote)の中の区切り文字(sep)では分割しない分割
    /// 囲み文字の中で囲み文字を2つ重ねると1文字として扱う（CSV の "" ）
    /// removeQuote が true なら囲み文字を取り除き、前後の空白を削る
    /// </summary>
    public static string[] Split3(this string s, char sep, char quote, bool removeQuote)
    {
        List<string> result = new List<string>();
        StringBuilder sb = new StringBuilder();
        // Separators met while this is true are kept as text.
        bool inQuote = false;
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (c == quote)
            {
                // A doubled quote is an escaped quote only inside a quoted part; outside, every
                // quote just toggles inQuote.
                if (inQuote && i + 1 < s.Length && s[i + 1] == quote)
                {
                    // 囲みの中の "" は " 1文字
                    sb.Append(quote);
                    // Without removeQuote the pair is kept as written.
                    if (!removeQuote) sb.Append(quote);
                    // Skips the second quote of the pair so that it does not toggle inQuote.
                    i++;
                    continue;
                }
                inQuote = !inQuote;
                if (!removeQuote) sb.Append(c);
            }
            else if (c == sep && !inQuote)
            {
                // A field is cut only on a separator outside quotes; trimming applies only with
                // removeQuote.
                result.Add(removeQuote ? sb.ToString().Trim() : sb.ToString());
                sb.Length = 0;
            }
            else
            {
                sb.Append(c);
            }
        }
        // The last field is added after the loop, so "" gives one empty field. For example, the
        // input a,"b,c" with sep ',', quote '"' and removeQuote gives a and b,c.
        result.Add(removeQuote ? sb.ToString().Trim() : sb.ToString());
        return result.ToArray();
    }

    /// <summary>
    /// CoreMonoBehaviour.GetParse の拡張メソッド形
    /// </summary>
    public static string[] GetParse(this string s, char c)
    {
        return CoreSystem.CoreMonoBehaviour.GetParse(s, c);
    }

    /// <summary>
    /// リッチテキスト 赤
    /// </summary>
    public static string Red(this string s)
    {
        return "<color=red>" + s + "</color>";
    }

    /// <summary>
    /// リッチテキスト 黄
    /// </summary>
    public static string Yellow(this string s)
    {
        return "<color=yellow>" + s + "</color>";
    }

    /// <summary>
    /// リッチテキスト 水色
    /// </summary>
    public static string Cyan(this string s)
    {
        return "<color=cyan>" + s + "</color>";
    }

    /// <summary>
    /// リッチテキスト 赤紫
    /// </summary>
    public static string Magenta(this string s)
    {
        return "<color=magenta>" + s + "</color>";
    }
}

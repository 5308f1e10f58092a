/*
 * Splits on a whole separator string and keeps empty parts; null gives an empty array.
 * GetStringSplitAt("a;;;;b", ";;", 1) gives "", and any index outside the parts also gives "".
 */
using System;

public static class StringUtil
{
    public static string[] Split(string str, string separator)
    {
        if (str == null)
        {
            return new string[0];
        }
        return str.Split(new string[] { separator }, StringSplitOptions.None);
    }

    public static string GetStringSplitAt(string str, string separator, int index)
    {
        string[] parts = Split(str, separator);
        return index >= 0 && index < parts.Length ? parts[index] : string.Empty;
    }
}

/*
 * Extension helpers for strings: range-checked substrings, fixed-width padding, file-name
 * sanitising, exception-tolerant formatting, and common-prefix search. CommonPrefixOfAll folds
 * CommonPrefix over a list. ToSafeFileName and Format fall back to StringResources text when their
 * input is empty or cannot be formatted.
 */
using System.Collections.Generic;
using System.Linq;

static class MessageFormatter
{
    public static string Substring(this string value, int start, int length)
    {
        if (IsNull(value)) return "";
        // A negative start with a window that still reaches index 0 is clipped to begin at 0. For
        // example, start -2 with length 5 becomes start 0 with length 3.
        if (start < 0 && start + length >= 0)
        {
            length += start;
            start = 0;
        }
        // A window running past the end returns "" instead of letting string.Substring throw.
        if (start < 0 || length > value.Length - start) return "";
        return value.Substring(start, length);
    }

    public static bool IsNull(this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public static bool IsNotNull(this string value)
    {
        return !string.IsNullOrEmpty(value);
    }

    public static string Pad(this string value, int width, evdaro.Extensions.TextAlignment alignment, char padChar = ' ')
    {
        if (value == null) value = "";
        int length = value.Length;
        // Left and Center keep the first width characters. Right keeps the last ones, so "abcdef"
        // at width 3 gives "def".
        if (length > width)
            switch (alignment)
            {
                case evdaro.Extensions.TextAlignment.Left:
                    value = value.Substring(0, width);
                    break;
                case evdaro.Extensions.TextAlignment.Right:
                    value = value.Substring(value.Length - width, width);
                    break;
                case evdaro.Extensions.TextAlignment.Center:
                    value = value.Substring(0, width);
                    break;
            }
        else
        {
            // For Center, count alternates where padding goes, starting on the right. "ab" at
            // width 5 becomes "ab ", then " ab ", then " ab  ".
            int count = 0;
            while (value.Length < width)
                switch (alignment)
                {
                    case evdaro.Extensions.TextAlignment.Left:
                        value += padChar;
                        break;
                    case evdaro.Extensions.TextAlignment.Right:
                        value = padChar + value;
                        break;
                    case evdaro.Extensions.TextAlignment.Center:
                        if (count++ % 2 == 0) value += padChar;
                        else value = padChar + value;
                        break;
                }
        }
        return value;
    }

    public static string ToSafeFileName(this string value, char replacement = '_')
    {
        if (IsNotNull(value))
        {
            // Trimming happens before replacement, so outer whitespace is removed rather than
            // turned into replacement characters.
            string result = value.Trim();
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            foreach (char invalidChar in invalidChars)
                result = result.Replace(invalidChar, replacement);
            return result;
        }
        // Null or empty input falls back to a resource string sanitised with '_', whatever
        // replacement was passed.
        return StringResources.blj(10526).ToSafeFileName('_');
    }

    public static string Format(this string format, params object[] args)
    {
        try
        {
            return string.Format(format, args);
        }
        catch (System.Exception)
        {
            // Any formatting exception, including a format/argument mismatch, returns the raw
            // format wrapped on both sides by the same resource string.
            return StringResources.blj(10520) + format + StringResources.blj(10520);
        }
    }

    public static string CommonPrefix(this string first, string second)
    {
        string prefix = "";
        int matched = 0;
        // Prefixes of growing length are compared until the first mismatch, with i counting the
        // matched characters.
        for (int i = 1; i <= System.Math.Min(first.Length, second.Length); i++)
        {
            string left = first[..i];
            string right = second[..i];
            if (left != right) break;
            matched = i;
        }
        // A single shared character is not reported: "ax" and "ay" give "", while "abc" and "abd"
        // give "ab".
        if (matched > 1) prefix = first[..matched];
        return prefix;
    }

    public static string CommonPrefixOfAll(this IList<string> values)
    {
        // First() requires a non-empty list. A one-element list returns that element unchanged.
        string prefix = values.First();
        for(int i = 1; i < values.Count(); i++)
        {
            prefix = prefix.CommonPrefix(values[i]);
            // Once the prefix is empty no later value can extend it, so the loop stops.
            if (prefix == "") break;
        }
        return prefix;
    }
}

using System;

internal static class LineParsing
{
    /// <summary>
    /// Joins two optional parts and marks a missing one with "?": ("A", "B") gives "A B", ("A", "")
    /// gives "A ?", ("", "B") gives "? B", and two missing parts give "".
    /// </summary>
    public static string JoinNonEmpty(string a, string b)
    {
        bool aEmpty = MessageFormatter.IsNull(a);
        bool bEmpty = MessageFormatter.IsNull(b);
        string ret;
        if (aEmpty && bEmpty)
        {
            ret = "";
        }
        else if (aEmpty)
        {
            ret = "? " + b;
        }
        else if (bEmpty)
        {
            ret = a + " ?";
        }
        else
        {
            ret = a + " " + b;
        }
        return ret;
    }

    /// <summary>
    /// True only when the field exists and parses as the integer 1. A missing or non-numeric field
    /// gives false.
    /// </summary>
    internal static bool ParseFlag(string[] values, int index)
    {
        if (values.Length > index && Int32.TryParse(values[index], out int res))
        {
            return res == 1;
        }
        return false;
    }
}

/*
 * Null-aware checks and orderings for Time values, compared through their integer Value. CompareTo
 * ranks positive values ahead of non-positive ones, which tie, and both CompareTo and CompareValue
 * rank null after non-null. CompareSequences applies CompareValue position by position. The
 * tolerance checks use a strict less-than on the absolute difference.
 */
using System.Collections.Generic;
using System.Linq;

static class TimeExtensions
{
    public static bool HasValue(this evdaro.Competition.Time time)
    {
        return time != null;
    }

    public static bool IsPositive(this evdaro.Competition.Time time)
    {
        return time?.Value > 0;
    }
    
    public static bool IsPositiveValue(this evdaro.Competition.Time time)
    {
        return time?.Value > 0;
    }
    public static int CompareTo(this evdaro.Competition.Time time, evdaro.Competition.Time other)
    {
        if (time != null)
        {
            if (other != null)
            {
                // Only when both values are positive is their difference returned. Otherwise a
                // positive value sorts first, so 5 against 0 gives -1, and two non-positive values
                // tie.
                if (time.Value > 0)
                {
                    if (other.Value > 0) return time.Value - other.Value;
                }
                if (time.Value > 0) return -1;
                if (other.Value > 0) return 1;
            }
            else return -1;
        }
        else if (other != null) return 1;
        return 0;
    }
    public static int CompareValue(this evdaro.Competition.Time time, evdaro.Competition.Time other)
    {
        if (time != null)
        {
            // Unlike CompareTo, the raw difference is returned even for zero or negative values.
            if (other != null) return time.Value - other.Value;
            return -1;
        }
        if (other != null) return 1;
        return 0;
    }

    public static int CompareToSpan(this evdaro.Competition.Time time, System.TimeSpan span)
    {
        if (time != null)
        {
            // The result is the Value of the Time minus span. A null time gives 1.
            return (time - span).Value;
        }
        return 1;
    }

    public static bool IsWithin(this evdaro.Competition.Time time, evdaro.Competition.Time other, evdaro.Competition.Time tolerance)
    {
        if (time != null && other != null)
            return System.Math.Abs(time.Value - other.Value) < tolerance.Value;
        return false;
    }
    public static bool IsWithinSpan(this evdaro.Competition.Time time, evdaro.Competition.Time other, System.TimeSpan tolerance)
    {
        if (time != null && other != null)
            return System.Math.Abs(time.Value - other.Value) < tolerance.ToTimeValue();
        return false;
    }

    public static int CompareSequences(this IEnumerable<evdaro.Competition.Time> first, IEnumerable<evdaro.Competition.Time> second)
    {
        if (first != null)
        {
            if (second != null)
            {
                for (int i = 0; i < System.Math.Max(first.Count(), second.Count()); i++)
                {
                    // Past the end of the shorter sequence FirstOrDefault yields null, and
                    // CompareValue ranks null last. So {a, b} against {a} returns -1 at index 1.
                    var left = first.Skip(i).FirstOrDefault();
                    var right = second.Skip(i).FirstOrDefault();
                    var result = left.CompareValue(right);
                    if (result != 0) return result;
                }
            }
            else return -1;
        }
        else if (second != null) return 1;
        return 0;
    }
}

/*
 * Extension methods that convert, format, combine, round and compare TimeSpan values. Conversions
 * to Time go through Time.FromTimeSpan, while the string forms are built from the span's parts and
 * StringResources entries. The nullable variants return null or a resource text when the value is
 * missing, and otherwise delegate to the non-nullable method, where a missing second operand
 * counts as zero. Formatting and rounding both treat Precision as the number of decimal places of
 * a second.
 */
using System;
using evdaro.Competition;

// TimeSpan Extensions
internal static class TimeSpanExtensions
{
    /// <summary>
    /// Dividing ticks by 1000 gives units of a ten-thousandth of a second, since one millisecond is
    /// 10,000 ticks.
    /// </summary>
    public const long TicksDivisor = 1000;
    private const double MillisecondsPerTick = 1.0 / TicksDivisor;

    public static string ToTimeString(this TimeSpan timeSpan, Precision precision)
    {
        return Time.FromTimeSpan(timeSpan).ToRuntimeString(precision);
    }

    public static Time ToNullableTime(this TimeSpan? timeSpan)
    {
        return timeSpan == null ? null : Time.FromTimeSpan(timeSpan.Value);
    }

    public static Time ToTime(this TimeSpan timeSpan)
    {
        return Time.FromTimeSpan(timeSpan);
    }

    public static int ToTimeValue(this TimeSpan timeSpan)
    {
        // Example: 1.5 s is 15,000,000 ticks, which gives 15,000. An int holds at most about 59.6
        // hours in these units.
        return (int)(timeSpan.Ticks / TicksDivisor);
    }

    /// <summary>
    /// Adds the span to today's local midnight and uses the offset in effect now, so spans of 24
    /// hours or more land on later days.
    /// </summary>
    public static DateTimeOffset ToDateTimeOffsetToday(this TimeSpan timeSpan)
    {
        var now = DateTimeOffset.Now;
        var date = new DateTime(now.Year, now.Month, now.Day);
        date = date.Add(timeSpan);
        return new DateTimeOffset(date, now.Offset);
    }

    /// <summary>
    /// Each unit is written once it or any larger unit is nonzero. For example, 1 min 5.007 s gives
    /// "1p, 5s, 007ms". A zero or negative span gives an empty string, and leaving out milliseconds
    /// leaves a trailing ", ".
    /// </summary>
    public static string ToDisplayString(this TimeSpan timeSpan, bool includeMilliSeconds = true)
    {
        var retVal = "";
        if (timeSpan.Days > 0)
        {
            retVal += timeSpan.Days + "t, ";
        }

        if (timeSpan.Days > 0 || timeSpan.Hours > 0)
        {
            retVal += timeSpan.Hours + "g, ";
        }

        if (timeSpan.Days > 0 || timeSpan.Hours > 0 || timeSpan.Minutes > 0)
        {
            retVal += timeSpan.Minutes + "p, ";
        }

        if (timeSpan.Days > 0 || timeSpan.Hours > 0 || timeSpan.Minutes > 0 || timeSpan.Seconds > 0)
        {
            retVal += timeSpan.Seconds + "s, ";
        }

        if (!includeMilliSeconds)
        {
            return retVal;
        }

        if (timeSpan.Days > 0 || timeSpan.Hours > 0 || timeSpan.Minutes > 0 || timeSpan.Seconds > 0 ||
            timeSpan.Milliseconds > 0)
        {
            retVal += timeSpan.Milliseconds.ToString("D3") + "ms";
        }

        return retVal;
    }

    public static string ToNullableTimeString(this TimeSpan? timeSpan, Precision precision)
    {
        if (timeSpan == null)
        {
            return "";
        }

        return timeSpan.Value.ToPreciseString(precision);
    }

    public static string ToPreciseString(this TimeSpan timeSpan, Precision precision)
    {
        var retVal = "";
        if (timeSpan.Ticks < 0)
        {
            retVal += StringResources.Get(10549);
        }

        // The rest is written from the absolute value, as the fraction below is.
        timeSpan = timeSpan.Duration();

        // Whole days count as hours.
        if (timeSpan.TotalHours >= 1)
        {
            retVal += (int)timeSpan.TotalHours + ":" + timeSpan.Minutes.ToString(StringResources.Get(10545)) + ":" + timeSpan.Seconds.ToString(StringResources.Get(10545));
        }
        else if (timeSpan.Minutes > 0)
        {
            retVal += timeSpan.Minutes + ":" + timeSpan.Seconds.ToString(StringResources.Get(10545));
        }
        else
        {
            retVal += timeSpan.Seconds;
        }

        if (precision <= 0)
        {
            return retVal;
        }

        // This keeps the ten-thousandths within the current second (0 to 9999), and the next step
        // cuts them to the requested digits. For example, 83.4567 s at precision 2 gives 4567 /
        // 100 = 45, written as "45".
        var fraction = Math.Abs((int)(timeSpan.Ticks / TicksDivisor % 10000));
        retVal += ",";
        retVal += (fraction / (int)Math.Pow(10, 4 - (int)precision)).ToString("".PadRight((int)precision, '0'));
        return retVal;
    }

    public static string ToNullablePreciseString(this TimeSpan? timeSpan, Precision precision)
    {
        if (timeSpan == null)
        {
            return "";
        }

        return timeSpan.Value.ToSignedPreciseString(precision);
    }

    /// <summary>
    /// Negative spans already carry the sign prefix from ToPreciseString, while zero and positive
    /// spans get "+".
    /// </summary>
    public static string ToSignedPreciseString(this TimeSpan timeSpan, Precision precision)
    {
        var runtime = timeSpan.TotalSeconds;

        switch (runtime)
        {
            case < 0:
            {
                return timeSpan.ToPreciseString(precision) ?? "";
            }
            default:
                return "+" + timeSpan.ToPreciseString(precision);
        }
    }

    public static string ToNullableDisplayString(this TimeSpan? timeSpan)
    {
        if (timeSpan != null)
        {
            return timeSpan.Value.ToDisplayString(includeMilliSeconds: true);
        }

        return StringResources.Get(10558);
    }

    public static TimeSpan? AddNullable(this TimeSpan? timeSpan, TimeSpan? timeSpan2)
    {
        if (timeSpan == null)
        {
            return null;
        }

        return timeSpan.Value + timeSpan2.GetValueOrDefault();
    }

    public static TimeSpan AddOptional(this TimeSpan timeSpan, TimeSpan? timeSpan2)
    {
        return timeSpan + timeSpan2.GetValueOrDefault();
    }

    public static TimeSpan? SubtractNullable(this TimeSpan? timeSpan, TimeSpan? timeSpan2)
    {
        if (timeSpan == null)
        {
            return null;
        }

        return timeSpan.Value.Subtract(timeSpan2.GetValueOrDefault());
    }

    public static TimeSpan? SubtractNullableRounded(this TimeSpan? timeSpan, TimeSpan? timeSpan2, Precision precision)
    {
        if (timeSpan == null)
        {
            return null;
        }

        return timeSpan.Value.SubtractAndRound(timeSpan2.GetValueOrDefault(), precision);
    }

    /// <summary>
    /// A null timeSpan2 counts as zero; the difference is rounded.
    /// </summary>
    public static TimeSpan SubtractOptionalRounded(this TimeSpan timeSpan, TimeSpan? timeSpan2, Precision precision)
    {
        return timeSpan.SubtractAndRound(timeSpan2.GetValueOrDefault(), precision);
    }

    public static TimeSpan SubtractAndRound(this TimeSpan timeSpan, TimeSpan timeSpan2, Precision precision)
    {
        var time = timeSpan - timeSpan2;
        return time.RoundToPrecision(precision);
    }

    public static TimeSpan? RoundToPrecisionNullable(this TimeSpan? timeSpan, Precision precision)
    {
        if (timeSpan == null)
        {
            return null;
        }

        return timeSpan.Value.RoundToPrecision(precision);
    }

    /// <summary>
    /// The result is truncated toward zero, not rounded. At precision 2 the factor is 100,000 ticks
    /// (0.01 s), so 1.2379 s (12,379,000 ticks) becomes 12,300,000 ticks, which is 1.23 s.
    /// </summary>
    public static TimeSpan RoundToPrecision(this TimeSpan timeSpan, Precision precision)
    {
        var factor = (int)Math.Pow(10, 7 - (int)precision);
        return new TimeSpan((timeSpan.Ticks / factor) * factor);
    }

    /// <summary>
    /// Ordering puts non-null before null and positive spans before zero or negative ones. Only two
    /// positive spans are compared by length, and any two non-positive spans count as equal.
    /// </summary>
    public static int CompareNullable(this TimeSpan? timeSpan, TimeSpan? timeSpan2)
    {
        if (timeSpan == null || timeSpan2 == null)
        {
            if (timeSpan != null)
            {
                return -1;
            }

            if (timeSpan2 != null)
            {
                return 1;
            }

            return 0;
        }

        if (timeSpan.Value.Ticks > 0 && timeSpan2.Value.Ticks > 0)
        {
            return timeSpan.Value.Ticks.CompareTo(timeSpan2.Value.Ticks);
        }

        if (timeSpan.Value.Ticks > 0)
        {
            return -1;
        }

        if (timeSpan2.Value.Ticks > 0)
        {
            return 1;
        }

        return 0;
    }

    public static int Compare(this TimeSpan timeSpan, TimeSpan timeSpan2)
    {
        if (timeSpan.Ticks > 0 && timeSpan2.Ticks > 0)
        {
            return timeSpan.Ticks.CompareTo(timeSpan2.Ticks);
        }

        if (timeSpan.Ticks > 0)
        {
            return -1;
        }

        if (timeSpan2.Ticks > 0)
        {
            return 1;
        }

        return 0;
    }
}

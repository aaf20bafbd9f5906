/*
 * Keeps a shifted clock in shared static fields. Offset moves system time back so that Now reads
 * relative to a chosen start, and Elapsed measures Time since Start.
 */
using evdaro.Competition;
using System;

internal static class Clock
{
    public static TimeSpan Offset;
    public static Time Start;
    public static Time Baseline;

    static Clock()
    {
        Offset = TimeSpan.Zero;
        Start = Time.Zero;
        Baseline = Time.Zero;
    }
    public static DateTime Now { get => DateTime.Now - Offset; }
    public static DateTimeOffset NowOffset { get => DateTimeOffset.Now - Offset; }
    public static Time Elapsed { get 
            => Time.FromDateTime(DateTime.Now) - Start; }

    public static Time ElapsedSince(Time epochTime)
    {
        return Elapsed - epochTime;
    }

    public static void SetStart(Time epochTime)
    {
        // This runs before Start changes, so Baseline is the elapsed time against the previous
        // Start, minus epochTime.
        Baseline = ElapsedSince(epochTime);
        // Start sits epochTime before the present, so Elapsed reads about epochTime right after
        // this call.
        Start = Time.FromDateTime(DateTime.Now) - epochTime;
        Offset = Start.ToTimeSpan();
    }

    public static void SetStartDateTime(DateTime epochDateTime)
    {
        var nowDt = DateTime.Now;
        // For example, an epoch one hour ago gives an Offset of one hour, so Now begins at
        // epochDateTime and advances from there.
        Offset = nowDt.Subtract(epochDateTime);
        Start = Time.FromTimeSpan(Offset);
    }

    public static void Reset()
    {
        Start = Time.Zero;
        Offset = TimeSpan.Zero;
    }
}

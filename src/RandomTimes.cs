using evdaro.Competition;
using System;
using System.Collections.Generic;
using System.Linq;

internal static class RandomTimes
{
    /// <summary>
    /// Shared random number generator.
    /// </summary>
    static Random rng = new();
    
    /// <summary>
    /// Generate a random number between a and b.
    /// </summary>
    public static double RandomDouble(int a, int b)
    {
        return rng.NextDoubleInRange(a, b);
    }
    public static double NextDoubleInRange(this Random rng, int a, int b)
    {
        // Range is [a, b): NextDouble is below 1, so b itself is never returned.
        return rng.NextDouble() * (b - a) + a;
    }
    /// <summary>
    /// Generate a random time between hours a and b.
    /// </summary>
    public static Time RandomHourTime(int a = 12, int b = 20)
    {
        return rng.NextHourTime(a, b);
    }
    public static Time NextHourTime(this Random rng, int a = 12, int b = 20)
    {
        // Multiplier 36000000 per hour implies a Time unit of 0.1 ms; 12 hours gives 432000000,
        // and b above 59 would overflow int.
        return new Time(rng.Next(36000000 * a, 36000000 * b));
    }
    /// <summary>
    /// Generate a random time between seconds a and b.
    /// </summary>
    public static Time RandomLapTime(int a = 60, int b = 240)
    {
        return rng.NextLapTime(a, b);
    }
    public static Time NextLapTime(this Random rng, int a = 60, int b = 240)
    {
        // 10000 per second matches the 0.1 ms unit: 60 s gives 600000.
        return new Time(rng.Next(10000 * a, 10000 * b));
    }
    /// <summary>
    /// Random element from given list.
    /// </summary>
    public static T PickRandom<T>(this IList<T> list)
    {
        // Index lies in 0..Count-1; an empty list throws.
        return list[(int)RandomDouble(0, list.Count)];
    }
    public static List<T> PickDistinct<T>(this IList<T> list, int count)
    {
        // When count reaches the list size, the whole list is returned in original order, not
        // shuffled.
        if (count >= list.Count)
            return list.ToList();

        List<T> subset = new();

        // Retries until enough distinct items are found; duplicates in the list count as one, so
        // with too few distinct values each of them is returned once.
        count = Math.Min(count, list.Distinct().Count());
        while (subset.Count < count)
        {
            var item = list[(int)RandomDouble(0, list.Count)];
            if (subset.Contains(item))
                continue;
            subset.Add(item);
        }

        return subset;
    }
}

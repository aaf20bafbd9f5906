using System.Text.RegularExpressions;

namespace evdaro.Competition
{
    /// <summary>
    /// A time of day or a runtime in tenths of a millisecond (10 000 to the second). A class, so a
    /// missing time is null.
    /// </summary>
    public class Time
    {
        /// <summary>
        /// "[[h:]m:]s[.fraction]" with blanks around it and '.' or ',' as the decimal mark.
        /// </summary>
        private static readonly Regex _pattern = new Regex(@"^\s*(-)?(?:(?:(\d{1,6}):)?(\d{1,6}):)?(\d{1,8})(?:[.,](\d*))?\s*$");

        public int Value { get; set; }

        public Time()
        {
        }

        public Time(int value)
        {
            Value = value;
        }

        /// <summary>
        /// A new instance on every read, so callers may change its Value.
        /// </summary>
        public static Time Zero => new Time(0);

        public static Time FromSeconds(decimal seconds) => new Time((int)(seconds * 10000));

        public static Time FromTimeSpan(TimeSpan timeSpan) => new Time(timeSpan.ToTimeValue());

        public TimeSpan ToTimeSpan() => TimeSpan.FromTicks(Value * TimeSpanExtensions.TicksDivisor);

        /// <summary>
        /// Only the time of day is kept, the date is dropped.
        /// </summary>
        public static Time FromDateTime(DateTime dateTime) => FromTimeSpan(dateTime.TimeOfDay);

        public static implicit operator Time(DateTime dateTime) => FromDateTime(dateTime);

        public static Time operator +(Time a, Time b) => new Time(a.Value + b.Value);

        public static Time operator -(Time a, Time b) => new Time(a.Value - b.Value);

        public static Time operator -(Time a, TimeSpan b) => new Time(a.Value - b.ToTimeValue());

        public static bool operator <(Time a, Time b) => a.Value < b.Value;

        public static bool operator >(Time a, Time b) => a.Value > b.Value;

        public static Time ParseTimeOfDay(string text) => Parse(text);

        public static Time ParseRuntime(string text) => Parse(text);

        /// <summary>
        /// The fraction is cut to four digits. Text that is no time gives null.
        /// </summary>
        private static Time Parse(string text)
        {
            var match = _pattern.Match(text ?? "");
            if (!match.Success)
            {
                return null;
            }

            long hours = match.Groups[2].Success ? long.Parse(match.Groups[2].Value) : 0;
            long minutes = match.Groups[3].Success ? long.Parse(match.Groups[3].Value) : 0;
            long seconds = long.Parse(match.Groups[4].Value);
            var fraction = match.Groups[5].Value;
            fraction = fraction.Length > 4 ? fraction[..4] : fraction.PadRight(4, '0');

            var value = ((hours * 60 + minutes) * 60 + seconds) * 10000 + long.Parse(fraction);
            if (value > int.MaxValue)
            {
                return null;
            }

            return new Time((int)(match.Groups[1].Success ? -value : value));
        }

        /// <summary>
        /// "HH:mm:ss" and the precision's decimals, cut, not rounded: "09:05:03.12".
        /// </summary>
        public string ToTimeOfDayString(Precision precision)
        {
            var value = Math.Abs((long)Value);
            return (Value < 0 ? "-" : "") + $"{value / 36000000:00}:{value / 600000 % 60:00}:{value / 10000 % 60:00}" + Decimals(precision);
        }

        /// <summary>
        /// The time column of the Alge and TagHeuer lines: 13 characters at Tenthousandths.
        /// </summary>
        public string ToAlgeString(Precision precision) => ToTimeOfDayString(precision);

        /// <summary>
        /// "m:ss" and the decimals, with hours in front only when there are any: "1:02:03.4".
        /// </summary>
        public string ToRuntimeString(Precision precision)
        {
            var value = Math.Abs((long)Value);
            var hours = value / 36000000;
            var text = hours > 0 ? $"{hours}:{value / 600000 % 60:00}" : $"{value / 600000 % 60}";
            return (Value < 0 ? "-" : "") + text + $":{value / 10000 % 60:00}" + Decimals(precision);
        }

        /// <summary>
        /// The runtime padded on the left to the width of the D-line board's "   0:00".
        /// </summary>
        public string ToAlgeDisplayString(Precision precision) => ToRuntimeString(precision).PadLeft("   0:00".Length);

        private string Decimals(Precision precision)
        {
            if (precision == Precision.Seconds)
            {
                return "";
            }

            var fraction = (Math.Abs((long)Value) % 10000).ToString("0000");
            return "." + fraction[..(int)precision];
        }

        /// <summary>
        /// A random time within spread percent of around.
        /// </summary>
        public static Time GetRandomTime(Time around, int spread)
        {
            return new Time((int)(around.Value * (1 + RandomTimes.RandomDouble(-spread, spread) / 100)));
        }

        public override string ToString() => ToTimeOfDayString(Precision.Tenthousandths);
    }
}

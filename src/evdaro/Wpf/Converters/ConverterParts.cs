/*
 * Value converters for WPF bindings that turn flags, log entries, Time values and TimeSpans into
 * what the view shows, and text back into values. Converters whose ConvertBack returns
 * Binding.DoNothing leave the bound source as it is when a binding tries to write back through
 * them. Times go out through Time.ToTimeOfDayString and come back through Time.ParseTimeOfDay.
 * TimeSpans use TimeSpan's own text format.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using evdaro.Competition;

namespace evdaro.Wpf.Converters;

public partial class BoolToVisibilityConverter
{
    /// <summary>
    /// True gives Visible, anything else Collapsed; any non-null parameter swaps the two.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The parameter's value is never read, only whether it is null, so even "False" as a
        // parameter swaps. Value true with no parameter gives true != false, which is Visible.
        // Value true with a parameter gives true != true, which is Collapsed. A null value with a
        // parameter gives Visible.
        return (value is true) != (parameter is not null) ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // This mirrors Convert. Without a parameter, Visible gives true, while Collapsed or Hidden
        // gives false. With a parameter, the results are swapped.
        return (value is Visibility.Visible) != (parameter is not null);
    }
}

public partial class InvertBooleanConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only a boxed true gives false. False, null and any value that is not a bool all give
        // true.
        return value is not true;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Inverting works the same in both directions, so a null coming back from the view is
        // written to the source as true.
        return value is not true;
    }
}

public partial class LogTypeConverter
{
    /// <summary>
    /// The brush of the entry's level; a level without one gives no brush.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A LogEventArgs gives its own Level, a bare LogLevel is used as it is, and anything else,
        // null included, falls to LogLevel.Empty.
        var level = value switch
        {
            LogEventArgs entry => entry.Level,
            LogLevel logLevel => logLevel,
            _ => LogLevel.Empty
        };
        // Empty goes through the same lookup, so a brush stored under Empty also colours values
        // that are neither entries nor levels.
        return _brushdict.TryGetValue(level, out var brush) ? brush : null;
    }

    /// <summary>
    /// Binding.DoNothing makes the binding skip the source update instead of writing a value.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}

public partial class ArrayToVisibilityConverter
{
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}

public partial class ListToVisibilityConverter
{
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}

public partial class ObjectToBoolConverter
{
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}

public partial class ObjectToVisibilityConverter
{
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}

public partial class PixelsToGridLengthConverter
{
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}

/// <summary>
/// A Time as time-of-day text and back; text that is no time gives null.
/// </summary>
public class TimeValueConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Example: a Value of 327031200 splits into 9 h (324000000), then 5 min (3000000), then 3
        // s (30000) with 1200 left over. That shows as "09:05:03.1200". A null or a value that is
        // not a Time shows as "".
        return (value as Time)?.ToTimeOfDayString(Precision.Tenthousandths) ?? "";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The culture is ignored: '.' and ',' are both taken as the decimal mark, and a runtime
        // such as "5:03,12" also parses, to 3031200. A returned null is written to the source as a
        // value, so an unreadable entry clears the property.
        return Time.ParseTimeOfDay(value as string);
    }
}

/// <summary>
/// A TimeSpan as text and back; text that is no TimeSpan is an error the binding shows.
/// </summary>
public class TimeSpanToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only a boxed TimeSpan converts. Its ToString() uses the culture-independent constant
        // format, so 1 h 2 min 3.5 s shows as "01:02:03.5000000".
        return (value as TimeSpan?)?.ToString() ?? "";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null value or an empty box comes in as "", which TimeSpan.Parse rejects just like
        // other malformed text. Text such as "01:02:03" is accepted.
        return TimeSpan.Parse(value as string ?? "", culture);
    }
}

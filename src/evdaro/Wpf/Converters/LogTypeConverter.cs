/*
 * Maps log levels to background brushes. The table is built once in the static constructor and
 * shared by every instance.
 */
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media;

namespace evdaro.Wpf.Converters;

public partial class LogTypeConverter : IValueConverter
{
    static Dictionary<LogLevel, Brush> _brushdict; 
    static LogTypeConverter()
    {
        _brushdict = new Dictionary<LogLevel, Brush>();
        _brushdict[LogLevel.Empty] = new SolidColorBrush(Colors.Transparent);
        _brushdict[LogLevel.Successful] = new SolidColorBrush(Colors.LightGreen);
        _brushdict[LogLevel.Failed] = new SolidColorBrush(Colors.Salmon);
        // Failed and SystemError show the same colour, but each gets its own brush instance.
        _brushdict[LogLevel.SystemError] = new SolidColorBrush(Colors.Salmon);
        _brushdict[LogLevel.Warning] = new SolidColorBrush(Colors.Orange);
    }
}

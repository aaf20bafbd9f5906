/*
 * Wraps a pixel count as a fixed-size GridLength.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace evdaro.Wpf.Converters;

public partial class PixelsToGridLengthConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unboxing needs a boxed double: an int throws InvalidCastException, and null throws
        // NullReferenceException.
        return new GridLength((double)value);
    }
}

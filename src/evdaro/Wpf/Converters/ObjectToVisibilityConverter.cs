/*
 * Returns Visible for a non-null value and Collapsed for null. Any non-null parameter flips the
 * result.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace evdaro.Wpf.Converters;

public partial class ObjectToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        Visibility start = Visibility.Collapsed;

        if (value is not null)
            start = Visibility.Visible;
        if (parameter is not null)
            start = start == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        return start;
    }
}

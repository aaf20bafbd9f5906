/*
 * Returns Visible only for a non-empty ICollection. Null, an empty collection or a value of any
 * other type gives Collapsed, and the parameter is ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace evdaro.Wpf.Converters;

public partial class ListToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The loop body always returns or breaks, so it runs at most once; a string, for example,
        // is not an ICollection and falls through.
        while (value != null)
        {
            if (value is not ICollection list)
                break;

            if (list.Count > 0)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }
        return Visibility.Collapsed;
    }
}

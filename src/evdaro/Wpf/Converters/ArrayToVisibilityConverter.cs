/*
 * Returns Visible for a non-empty sequence and Collapsed otherwise; any non-null parameter inverts
 * the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace evdaro.Wpf.Converters;

public partial class ArrayToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        bool invert = parameter is not null;
        // Covariance matches only reference-type elements, so an int[] fails this test and counts
        // as empty.
        if (value is IEnumerable<object> list && list.Count() > 0)
        {
            return invert ? Visibility.Collapsed : Visibility.Visible;
        }
        return invert ? Visibility.Visible : Visibility.Collapsed;
    }
}

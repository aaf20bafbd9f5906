/*
 * Returns true for any non-null value, including a boxed false or 0, and false only for null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace evdaro.Wpf.Converters;

public partial class ObjectToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is not null ? true : false;
    }
}

using System;
using System.ComponentModel;
using System.Globalization;

/// <summary>
/// Shows settings of type T as their ToString text and expands them into their properties.
/// </summary>
internal class SettingsConverter<T> : ExpandableObjectConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(T))
        {
            return true;
        }

        return base.CanConvertTo(context, sourceType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is T)
        {
            return value.ToString();
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}

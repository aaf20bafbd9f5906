/*
 * Type converter that lets UdpReceiverSettings show as an expandable object, as in a property
 * grid, with one line of text taken from its ToString. Conversion from other types is left to the
 * base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using evdaro.Communication.Udp;

internal class UdpReceiverSettingsConverter : ExpandableObjectConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(UdpReceiverSettings))
        {
            return true;
        }

        return base.CanConvertTo(context, sourceType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        // Only a UdpReceiverSettings value converted to string uses ToString. Every other case
        // goes to the base converter.
        if (destinationType == typeof(string) && value is UdpReceiverSettings)
        {
            return value.ToString();
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        return base.ConvertFrom(context, culture, value);
    }
}

/*
 * Converts enum values to their localized display text and back, as a TypeConverter. The texts
 * come from the current UI culture, so a text converts back only under the culture it was read in.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

/// <summary>
/// Turns an enum value into the text of its LocalizedAttribute and that text back into the value.
/// </summary>
internal class EnumDescriptionConverter : EnumConverter
{
    public EnumDescriptionConverter(Type type) : base(type)
    {
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
        {
            // A member without the attribute shows its plain name; for example, a member Red with
            // no attribute shows Red.
            return EnumType.GetField(value.ToString())?.GetCustomAttribute<LocalizedAttribute>()?.Description ?? value.ToString();
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        var field = EnumType.GetFields(BindingFlags.Public | BindingFlags.Static)
            .FirstOrDefault(f => f.GetCustomAttribute<LocalizedAttribute>()?.Description == value as string);
        if (field != null)
        {
            return field.GetValue(null);
        }

        // Text that matches no member's description goes to EnumConverter, which handles member
        // names.
        return base.ConvertFrom(context, culture, value);
    }
}

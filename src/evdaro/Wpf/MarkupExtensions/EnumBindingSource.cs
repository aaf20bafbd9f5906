/*
 * Supplies the values of an enum type to XAML, and a nullable enum type gets an extra leading
 * entry. EnumType checks the type when it is set, and ProvideValue builds the array.
 */
using System;
using System.Windows.Markup;

namespace evdaro.Wpf.MarkupExtensions;

internal class EnumBindingSource : MarkupExtension
{
    private Type? enumType;
    public EnumBindingSource() { }

    public EnumBindingSource(Type enumType) => EnumType = enumType;

    public Type? EnumType
    {
        get
        {
            return enumType;
        }
        set
        {
            // Null is accepted and clears the type; for Nullable<T>, the enum check applies to T.
            if (value != enumType)
            {
                if (value != null)
                {
                    Type? enumType =
                        Nullable.GetUnderlyingType(value) ?? value;
                    if (!enumType.IsEnum)
                        throw new ArgumentException(
                            "Type must be an eMALLER");
                }
                enumType = value;
            }
        }
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        if (null == enumType)
            throw new InvalidOperationException(
                "The EnumType must be specified.");

        Type actualEnumType =
            Nullable.GetUnderlyingType(enumType) ?? enumType;
        Array enumValues = Enum.GetValues(actualEnumType);

        if (actualEnumType == enumType)
            return enumValues;

        // The element type is the enum itself, so slot 0 holds the enum's zero value, not null; an
        // enum with three values yields four entries, with the three values starting at index 1.
        Array tempArray =
            Array.CreateInstance(actualEnumType, enumValues.Length + 1);
        enumValues.CopyTo(tempArray, 1);
        return tempArray;
    }
}

/*
 * Gathers WPF helpers: encoding a bitmap as JPEG into bytes or a file, and setting up a Syncfusion
 * PropertyGrid with custom editors for TimeSpan, Time, int and decimal properties. Each editor
 * keeps the control built in Create in a field, and Attach then binds the property item's Value to
 * that control two-way through a converter, so Create must run before Attach. Attach disables the
 * control when the property is read-only. The integer and decimal editors show an UpDown, and two
 * converters map the property value to double for it and back. Detach does nothing in any editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using evdaro.Extensions;

/// <summary>
/// Provides extension methods for bitmap sources
/// </summary>
internal static class BitmapSourceExtensions
{
    /// <summary>
    /// Encodes the given object to bytes
    /// </summary>
    /// <param name="bitmapSource">the object which should be encoded</param>
    /// <param name="encoder">the encoder which will be used for encoding</param>
    /// <returns>the object as encoded bytes</returns>
    public static byte[] ToJpegBytes(this BitmapSource bitmapSource, BitmapEncoder encoder = null)
    {
        // With no encoder given, JPEG is used; a caller can pass, for example, a PNG encoder
        // instead.
        if (encoder == null)
        {
            encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
        }

        // Stays unassigned until the stream has been written, and it is returned after the stream
        // is disposed.
        byte[] bitmapBytes;
        // The image is encoded into memory, and ToArray copies out only the bytes written, not the
        // stream's spare capacity.
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            // The frame is added to the encoder passed in, so a caller-supplied encoder is changed
            // by this call.
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            encoder.Save(stream);
            bitmapBytes = stream.ToArray();
        }

        return bitmapBytes;
    }

    /// <summary>
    /// Saves the given image to a given path
    /// </summary>
    /// <param name="bitmapSource">the image which should be saved</param>
    /// <param name="path">the path where to save the image</param>
    /// <param name="encoder">the encoder to use for encoding</param>
    public static void SaveToFile(this BitmapSource bitmapSource, String path, BitmapEncoder encoder = null)
    {
        // Same JPEG default as ToJpegBytes.
        if (encoder == null)
        {
            encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
        }
        // FileMode.Create creates the file or truncates an existing one, so any earlier content at
        // the path is replaced.
        using (System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Create))
        {
            // As in ToJpegBytes, the single frame is added to the encoder that was passed in.
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            encoder.Save(fileStream);
        }
    }
}

/// <summary>
/// Applies the application's standard look and editor set to a Syncfusion PropertyGrid.
/// </summary>
internal static class PropertyGridExtensions
{
    /// <summary>
    /// Sets the layout and behaviour first, then registers one editor per property type, then
    /// refreshes.
    /// </summary>
    public static void ConfigurePropertyGrid(this Syncfusion.Windows.PropertyGrid.PropertyGrid grid)
    {
        // Flat mode lists properties without expandable groups.
        grid.PropertyExpandMode = Syncfusion.Windows.PropertyGrid.PropertyExpandModes.FlatMode;
        grid.ButtonPanelVisibility = Visibility.Collapsed;
        grid.SearchBoxVisibility = Visibility.Visible;
        grid.DisableAnimationOnObjectSelection = true;
        // Edited values go back to the selected object when the editor loses focus rather than on
        // every keystroke.
        grid.UpdateSourceMode = Syncfusion.Windows.PropertyGrid.UpdateSourceMode.LostFocus;

        // HasPropertyType makes the grid pick this editor for every property whose type is
        // TimeSpan.
        grid.CustomEditorCollection.Add(new Syncfusion.Windows.PropertyGrid.CustomEditor
        {
            HasPropertyType = true,
            PropertyType = typeof(TimeSpan),
            Editor = new CompetitionTimeSpanEditor()
        });
        // Properties of the competition Time type get a text box that parses through
        // TimeValueConverter.
        grid.CustomEditorCollection.Add(new Syncfusion.Windows.PropertyGrid.CustomEditor
        {
            HasPropertyType = true,
            PropertyType = typeof(evdaro.Competition.Time),
            Editor = new CompetitionTimeEditor()
        });
        // int properties get an UpDown that steps in whole numbers.
        grid.CustomEditorCollection.Add(new Syncfusion.Windows.PropertyGrid.CustomEditor
        {
            HasPropertyType = true,
            PropertyType = typeof(int),
            Editor = new CompetitionIntegerEditor()
        });
        // decimal properties get an UpDown with one decimal digit.
        grid.CustomEditorCollection.Add(new Syncfusion.Windows.PropertyGrid.CustomEditor
        {
            HasPropertyType = true,
            PropertyType = typeof(decimal),
            Editor = new CompetitionDecimalEditor()
        });
        // Runs last so the grid redraws with the settings and editors registered above.
        grid.RefreshPropertygrid();
    }
}

namespace evdaro.Extensions
{
    /// <summary>
    /// Text box editor for competition Time values; the text is converted to and from Time by
    /// TimeValueConverter.
    /// </summary>
    internal class CompetitionTimeEditor : Syncfusion.Windows.PropertyGrid.ITypeEditor
    {
        /// <summary>
        /// Set by Create and used by Attach; Attach on an editor whose Create has not run would
        /// bind a null control.
        /// </summary>
        private System.Windows.Controls.TextBox _textBox;

        public void Attach(Syncfusion.Windows.PropertyGrid.PropertyViewItem property, Syncfusion.Windows.PropertyGrid.PropertyItem info)
        {
            // Binds to the PropertyItem's Value, not to the object directly; with both validation
            // flags set, a conversion exception or data error is shown as a validation error on
            // the box instead of being written back.
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Value")
            {
                Mode = System.Windows.Data.BindingMode.TwoWay,
                Source = info,
                ValidatesOnExceptions = true,
                ValidatesOnDataErrors = true,
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.LostFocus,
                Converter = new evdaro.Wpf.Converters.TimeValueConverter()
            };
            // Binding the Text property means the converter receives the Time value and must
            // produce a string.
            System.Windows.Data.BindingOperations.SetBinding(_textBox, System.Windows.Controls.TextBox.TextProperty, binding);
            // A read-only property still shows its value through the binding but cannot be edited.
            if (!info.CanWrite)
            {
                _textBox.IsEnabled = false;
            }
        }

        public object Create(System.Reflection.PropertyInfo PropertyInfo)
        {
            // Borderless so the box fits in the grid cell.
            _textBox = new System.Windows.Controls.TextBox
            {
                BorderThickness = new Thickness(0)
            };
            return _textBox;
        }

        /// <summary>
        /// Nothing is undone here; the binding set in Attach stays on the text box.
        /// </summary>
        public void Detach(Syncfusion.Windows.PropertyGrid.PropertyViewItem property)
        {
        }
    }

    /// <summary>
    /// Text box editor for TimeSpan values, converting through TimeSpanToStringConverter.
    /// </summary>
    internal class CompetitionTimeSpanEditor : Syncfusion.Windows.PropertyGrid.ITypeEditor
    {
        private TextBox _textBox;

        public void Attach(Syncfusion.Windows.PropertyGrid.PropertyViewItem property, Syncfusion.Windows.PropertyGrid.PropertyItem info)
        {
            // No UpdateSourceTrigger is set, so the TextBox.Text default of LostFocus applies, the
            // same as the Time editor.
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Value")
            {
                Mode = System.Windows.Data.BindingMode.TwoWay,
                Source = info,
                ValidatesOnExceptions = true,
                ValidatesOnDataErrors = true,
                Converter = new evdaro.Wpf.Converters.TimeSpanToStringConverter()
            };
            System.Windows.Data.BindingOperations.SetBinding(_textBox, System.Windows.Controls.TextBox.TextProperty, binding);
            if (!info.CanWrite)
            {
                _textBox.IsEnabled = false;
            }
        }

        public object Create(System.Reflection.PropertyInfo PropertyInfo)
        {
            _textBox = new TextBox
            {
                BorderThickness = new Thickness(0)
            };
            return _textBox;
        }

        public void Detach(Syncfusion.Windows.PropertyGrid.PropertyViewItem property)
        {
        }
    }

    /// <summary>
    /// UpDown editor for int properties.
    /// </summary>
    internal class CompetitionIntegerEditor : Syncfusion.Windows.PropertyGrid.ITypeEditor
    {
        private Syncfusion.Windows.Shared.UpDown _control;

        public void Attach(Syncfusion.Windows.PropertyGrid.PropertyViewItem property, Syncfusion.Windows.PropertyGrid.PropertyItem info)
        {
            // The converter turns the int into a double for the UpDown and back into an int when
            // the value is written.
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Value")
            {
                Mode = System.Windows.Data.BindingMode.TwoWay,
                Source = info,
                ValidatesOnExceptions = true,
                ValidatesOnDataErrors = true,
                Converter = new evdaro.Extensions.IntToNullableDoubleConverter()
            };
            System.Windows.Data.BindingOperations.SetBinding(_control, Syncfusion.Windows.Shared.UpDown.ValueProperty, binding);
            if (!info.CanWrite)
            {
                _control.IsEnabled = false;
            }
        }

        public object Create(System.Reflection.PropertyInfo PropertyInfo)
        {
            // Zero decimal digits and a step of 1 keep the shown value whole; animation, extended
            // scrolling and wrapping past the ends are turned off.
            _control = new Syncfusion.Windows.Shared.UpDown()
            {
                NumberDecimalDigits = 0,
                Step = 1,
                AnimationSpeed = 0,
                EnableExtendedScrolling = false,
                IsScrollingOnCircle = false,
                BorderThickness = new Thickness(0)
            };

            return _control;
        }

        public void Detach(Syncfusion.Windows.PropertyGrid.PropertyViewItem property)
        {
        }
    }

    /// <summary>
    /// Bridges int properties and the double used by the UpDown.
    /// </summary>
    public class IntToNullableDoubleConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An int becomes a double, for example 5 becomes 5.0; any other value, including null,
            // passes through unchanged.
            if (value is int intValue)
            {
                return (double)intValue;
            }
            return value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double doubleValue)
            {
                // The cast truncates toward zero: 2.7 becomes 2 and -2.7 becomes -2.
                return (int)doubleValue;
            }
            return value;
        }
    }

    /// <summary>
    /// UpDown editor for decimal properties, converting through DecimalToNullableDoubleConverter.
    /// </summary>
    internal class CompetitionDecimalEditor : Syncfusion.Windows.PropertyGrid.ITypeEditor
    {
        private Syncfusion.Windows.Shared.UpDown _control;

        public void Attach(Syncfusion.Windows.PropertyGrid.PropertyViewItem property, Syncfusion.Windows.PropertyGrid.PropertyItem info)
        {
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Value")
            {
                Mode = System.Windows.Data.BindingMode.TwoWay,
                Source = info,
                ValidatesOnExceptions = true,
                ValidatesOnDataErrors = true,
                Converter = new evdaro.Extensions.DecimalToNullableDoubleConverter()
            };
            System.Windows.Data.BindingOperations.SetBinding(_control, Syncfusion.Windows.Shared.UpDown.ValueProperty, binding);
            if (!info.CanWrite)
            {
                _control.IsEnabled = false;
            }
        }

        public object Create(System.Reflection.PropertyInfo PropertyInfo)
        {
            // One decimal digit and a step of 0.1, so stepping from 1.0 gives 1.1 and 0.9.
            _control = new Syncfusion.Windows.Shared.UpDown()
            {
                NumberDecimalDigits = 1,
                Step = 0.1,
                AnimationSpeed = 0,
                EnableExtendedScrolling = false,
                IsScrollingOnCircle = false,
                BorderThickness = new Thickness(0)
            };

            return _control;
        }

        public void Detach(Syncfusion.Windows.PropertyGrid.PropertyViewItem property)
        {
        }
    }

    /// <summary>
    /// Bridges decimal properties and the double used by the UpDown; non-matching values, including
    /// null, pass through unchanged.
    /// </summary>
    public class DecimalToNullableDoubleConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is decimal decimalValue)
            {
                // Converting decimal to double can lose digits past double precision.
                return (double)decimalValue;
            }
            return value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double doubleValue)
            {
                // An explicit double to decimal cast throws OverflowException for NaN, infinity,
                // or values outside the decimal range.
                return (decimal)doubleValue;
            }
            return value;
        }
    }
}

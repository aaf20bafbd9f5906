// Stand-in for Syncfusion's UpDown: a text box that shows Value with NumberDecimalDigits decimals,
// takes typed numbers as Value and steps it by Step with the Up and Down keys. It animates and
// scrolls nothing.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syncfusion.Windows.Shared
{
    public class UpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(UpDown),
            new PropertyMetadata(null, (d, e) => ((UpDown)d).ShowValue()));

        private bool _updating;

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int NumberDecimalDigits { get; set; }

        public double Step { get; set; }

        public double AnimationSpeed { get; set; }

        public bool EnableExtendedScrolling { get; set; }

        public bool IsScrollingOnCircle { get; set; }

        private void ShowValue()
        {
            // Text typed by the user stays as typed; shown text is not read back as a value.
            if (_updating)
                return;
            _updating = true;
            Text = Value?.ToString("F" + NumberDecimalDigits, CultureInfo.CurrentCulture) ?? "";
            _updating = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_updating || !double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value))
                return;
            _updating = true;
            Value = value;
            _updating = false;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            ShowValue();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key is Key.Up or Key.Down)
            {
                Value = Math.Round((Value ?? 0) + (e.Key == Key.Up ? Step : -Step), NumberDecimalDigits);
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}

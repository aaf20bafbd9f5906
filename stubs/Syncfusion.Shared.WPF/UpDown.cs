// Stand-in for Syncfusion's UpDown: a plain control that keeps its value and options.
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Shared
{
    public class UpDown : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(UpDown));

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
    }
}

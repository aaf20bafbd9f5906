using System.Windows;
using System.Windows.Data;

namespace evdaro.Wpf.Converters;

public partial class BoolToVisibilityConverter : IValueConverter
{
}

using System.Windows.Data;

namespace evdaro.Wpf.Converters;

public partial class InvertBooleanConverter : IValueConverter
{
}

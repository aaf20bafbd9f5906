namespace evdaro.Wpf.Windows
{
    using evdaro.Extensions;

    using System.Windows;
    using System.Windows.Controls;
}

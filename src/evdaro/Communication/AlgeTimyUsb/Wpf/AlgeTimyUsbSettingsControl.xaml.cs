/*
 * WPF settings control whose code-behind only loads its XAML layout; its initialization and combo
 * box selection handlers take no action.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Interop;

namespace evdaro.Communication.AlgeTimyUsb.Wpf
{
    internal partial class AlgeTimyUsbSettingsControl : UserControl
    {
        public AlgeTimyUsbSettingsControl()
        {
            // Builds the elements declared in the matching XAML, so named controls exist only
            // after this call.
            InitializeComponent();
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
        }

        private void ProgramComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}

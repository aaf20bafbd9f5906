using System.Windows.Controls;

namespace evdaro.Wpf.UserControls.Communication;

/// <summary>
/// Interaction logic for CommunicationAndSettingsControl.xaml
/// </summary>
internal partial class CommunicationAndSettingsControl : UserControl
{
	/// <summary>
	/// Settings panel; its layout holds only an empty grid.
	/// </summary>
	public CommunicationAndSettingsControl()
	{
		InitializeComponent();
	}
}

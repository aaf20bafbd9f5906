using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using evdaro.Communication;

/// <summary>
/// Shows a connection state on an element: its background from the brush resources (with fixed
/// fallbacks), its tooltip and its content.
/// </summary>
internal abstract class PresenterBase
{
    private readonly FrameworkElement element;
    private readonly Brush connectedBrush;
    private readonly Brush connectingBrush;
    private readonly Brush disconnectedBrush;

    protected PresenterBase(FrameworkElement element)
    {
        this.element = element;
        connectedBrush = element.TryFindResource("Portconnected             ") as Brush ?? new SolidColorBrush(Colors.LightGreen);
        connectingBrush = element.TryFindResource("Portconnecting             ") as Brush ?? new SolidColorBrush(Colors.Orange);
        disconnectedBrush = element.TryFindResource("Portdisconnected             ") as Brush ?? new SolidColorBrush(Colors.Red);
    }

    protected void UpdateBackground(ConnectionState state)
    {
        element.SetValue(Control.BackgroundProperty, state switch
        {
            ConnectionState.Connected => connectedBrush,
            ConnectionState.Connecting => connectingBrush,
            _ => disconnectedBrush
        });
    }

    protected void UpdateToolTip(string text)
    {
        element.ToolTip = text;
    }

    protected void UpdateContent(string text)
    {
        if (element is ContentControl control)
            control.Content = text;
    }

    /// <summary>
    /// Returns to the styled or inherited background, so themes still apply.
    /// </summary>
    protected void ClearBackground()
    {
        element.ClearValue(Control.BackgroundProperty);
    }
}

/// <summary>
/// The state display and the connect, reconnect, disconnect and communication menu of one
/// communication.
/// </summary>
internal class TimingPresenterBase : ConnectionMenuPresenter
{
    public TimingPresenterBase(evdaro.Communication.Communication communication, FrameworkElement element)
        : base(new ConnectionManager(communication), element)
    {
    }
}

/// <summary>
/// The presenter of the owner's port.
/// </summary>
internal class CommunicationOwnerPresenter : TimingPresenterBase
{
    public CommunicationOwnerPresenter(CommunicationOwner owner, ContentControl element) : base(owner.Port, element)
    {
    }
}

/// <summary>
/// Shows the main/backup state of a handler as it changes.
/// </summary>
internal class BackupPresenter : PresenterBase
{
    public BackupPresenter(MainBackupHandler handler, FrameworkElement element) : base(element)
    {
        handler.StateChanged += (s, e) => Application.Current?.Dispatcher.Invoke(() => Show(e.State));
        Show(handler.State);
    }

    private void Show(evdaro.Communication.MainBackup.MainBackupStates state)
    {
        UpdateContent(state.ToString());
        UpdateToolTip(state.ToString());
    }
}

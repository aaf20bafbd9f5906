/*
 * Attaches port connection commands to a WPF control's context menu and colours the control by the
 * aggregate state of a PortConnectionManager. The constructor resolves three state brushes first,
 * then builds the menu, subscribes to both state-change events and calls UpdateState once, so the
 * first update already has brushes to use. UpdateState runs on the application dispatcher. It
 * either paints the background and lists each port's status in the tooltip, or restores the
 * captured content and default background. Menu items go to the manager's Connect, Reconnect and
 * Disconnect, and the Communication item opens one control per port.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using evdaro.Communication;
using Localization = evdaro.Wpf.Localization.Localization;
using evdaro.Wpf.UserControls.Communication;

internal class PortStatusPresenter
{
    private readonly PortConnectionManager context;
    private readonly Control element;
    private string prefix;
    private Brush? connectedBrush;
    private Brush? connectingBrush;
    private Brush? disconnectedBrush;

    public PortStatusPresenter(PortConnectionManager context, Control element)
    {
        this.context = context;
        this.element = element;
        // Original string content, kept so the branch for no enabled port can restore it; anything
        // else gives an empty string.
        prefix = (element as ContentControl)?.Content as string ?? string.Empty;
        InitializeBrushes();
        CreateContextMenu();
        context.ConnectionStateChanged += ConnectionStateChanged;
        context.ClientConnectionStateChanged +=
            ClientConnectionStateChanged;
        UpdateState();
    }

    private void InitializeBrushes()
    {
        // Each brush comes from a resource looked up from the control under the key exactly as
        // written; a missing key or a resource that is not a Brush falls back to light green,
        // orange or red.
        connectedBrush =
            element.TryFindResource("Portconnected             ") as Brush ??
            new SolidColorBrush(
                Colors.LightGreen);
        connectingBrush =
            element.TryFindResource("Portconnecting             ") as Brush ??
            new SolidColorBrush(Colors.Orange);
        disconnectedBrush =
            element.TryFindResource("Portdisconnected             ") as Brush ??
            new SolidColorBrush(Colors.Red);
    }

    private void CreateContextMenu()
    {
        var contextMenu = element.ContextMenu;

        // Reuses an existing menu and separates its items from the five appended ones with a
        // separator.
        if (contextMenu == null)
        {
            contextMenu = new ContextMenu();
            element.ContextMenu = contextMenu;
        }
        else
        {
            contextMenu.Items.Add(new Separator());
        }

        var connectMenuItem = new MenuItem
        {
            Header =
                Localization.Connect
        };
        connectMenuItem.Click += ConnectMenuItem_Click;
        contextMenu.Items.Add(connectMenuItem);

        var reconnectMenuItem = new MenuItem
        {
            Header =
                Localization.Reconnect
        };
        reconnectMenuItem.Click += ReconnectMenuItem_Click;
        contextMenu.Items.Add(reconnectMenuItem);

        var disconnectMenuItem = new MenuItem
        {
            Header =
                Localization.Disconnect
        };
        disconnectMenuItem.Click += DisconnectMenuItem_Click;
        contextMenu.Items.Add(disconnectMenuItem);

        contextMenu.Items.Add(new Separator());

        var showCommunication =
            new MenuItem
            {
                Header =
                    Localization.Communication
            };
        showCommunication.Click += ShowCommunication_Click;
        contextMenu.Items.Add(showCommunication);
    }

    private void ClientConnectionStateChanged(
        object? sender,
        EventArgs e)
    {
        UpdateState();
    }

    private void ConnectionStateChanged(object? sender,
        EventArgs e)
    {
        UpdateState();
    }

    private void UpdateState()
    {
        var dispatcher = Application.Current?.Dispatcher;

        if (dispatcher == null)
        {
            return;
        }

        // Invoke marshals the update onto the UI thread and waits for it; if there is no current
        // Application, the call returns without changing anything.
        dispatcher.Invoke(() =>
        {
            // Ports whose settings are not enabled count as off; an empty Ports collection also
            // takes the else branch.
            var anyEnabled = context
                .Ports.Any(
                    c => c.Port.Settings.Enabled);

            if (anyEnabled)
            {
                // Maps the manager's overall state, not each port's, to a brush; any state outside
                // the three listed throws ArgumentOutOfRangeException inside the dispatched call.
                Brush? brush = context.ConnectionState switch
                {
                    ConnectionState.Disconnected =>
                        disconnectedBrush,
                    ConnectionState.Connecting =>
                        connectingBrush,
                    ConnectionState.Connected => connectedBrush,
                    _ => throw new ArgumentOutOfRangeException()
                };

                element.Background = brush;
                // One block per port: its settings text, a newline, then the status label, two
                // spaces and that port's own state.
                element.ToolTip = string.Join(Environment.NewLine, context.Ports.Select(e => $"{e.Port.Settings}{Environment.NewLine}{Properties.Resources.Connection_Status}  {e.Port.ConnectionState}"));
            }
            else
            {
                if (element is ContentControl control)
                {
                    control.Content = prefix ?? "";
                }

                // ClearValue drops the locally set brush, so the background falls back to style or
                // default values instead of being forced to null.
                element.ClearValue(Control.BackgroundProperty);
            }
        });
    }

    private void ConnectMenuItem_Click(object sender, RoutedEventArgs e)
    {
        context.Connect();
    }

    private void ReconnectMenuItem_Click(object sender,
        RoutedEventArgs e)
    {
        context.Reconnect();
    }

    private void DisconnectMenuItem_Click(object sender,
        RoutedEventArgs e)
    {
        context.Disconnect();
    }

    private void ShowCommunication_Click(object sender,
        RoutedEventArgs e)
    {
        var panel = new StackPanel();

        foreach (var communication in context
            .Ports)
        {
            panel.Children.Add(
                new CommunicationAndEventsControl
                {
                    Margin = new Thickness(8),
                    DataContext =
                    communication.Port,
                    HorizontalAlignment =
                        HorizontalAlignment.Stretch,
                    Width = double.NaN,
                    Height = 200
                });
        }

        ScrollViewer scrollViewer = new()
        {
            HorizontalScrollBarVisibility =
                ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility =
                ScrollBarVisibility.Auto,
            HorizontalContentAlignment =
                HorizontalAlignment.Stretch,
            Content = panel
        };

        WindowHelper.ShowUserControl(
            scrollViewer,
            Localization.Communication,
            false);
    }
}

/*
 * Attaches connection commands to a WPF element's context menu and keeps the element's look in
 * step with a ConnectionManager. The constructor builds the menu, subscribes to both state-change
 * events and runs UpdateState once, so the element shows the current state before any event
 * arrives. Every event leads to UpdateState, which runs on the application dispatcher. It either
 * shows the aggregate state and each communication's status or restores the original content. Menu
 * clicks go straight to the manager, and the Communication item opens a window with one control
 * per communication.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Localization = evdaro.Wpf.Localization.Localization;
using evdaro.Wpf.UserControls.Communication;

internal class ConnectionMenuPresenter : PresenterBase
{
    private readonly ConnectionManager context;
    private readonly FrameworkElement element;
    private string prefix;
    private Brush? connectedBrush;
    private Brush? connectingBrush;
    private Brush? disconnectedBrush;

    public ConnectionMenuPresenter(ConnectionManager context, FrameworkElement element) :
        base(element)
    {
        this.context = context;
        this.element = element;
        // Captured once, before anything changes the content, so UpdateState can put back the
        // element's original text; an element that is not a ContentControl, or content that is not
        // a string, gives an empty prefix.
        prefix = (element as ContentControl)?.Content as string ?? string.Empty;
        CreateContextMenu();
        context.ConnectionStateChanged +=
            ConnectionStateChanged;
        context.ClientConnectionStateChanged +=
            ClientConnectionStateChanged;
        UpdateState();
    }

    private void CreateContextMenu()
    {
        // An existing menu is extended rather than replaced, with a separator between its items
        // and the appended ones; the appended order is Connect, Reconnect, Disconnect, separator,
        // Communication.
        var contextMenu = element.ContextMenu;

        if (contextMenu is null)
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
        reconnectMenuItem.Click +=
            ReconnectMenuItem_Click;
        contextMenu.Items.Add(reconnectMenuItem);

        var disconnectMenuItem = new MenuItem
        {
            Header =
                Localization.Disconnect
        };
        disconnectMenuItem.Click +=
            DisconnectMenuItem_Click;
        contextMenu.Items.Add(disconnectMenuItem);

        contextMenu.Items.Add(new Separator());

        var showCommunication =
            new MenuItem
            {
                Header =
                    Localization.Communication
            };
        showCommunication.Click +=
            ShowCommunication_Click;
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
        // Dispatcher.Invoke runs the update synchronously on the UI thread and blocks the raising
        // thread until it finishes; without a current Application nothing is updated.
        var dispatcher = Application.Current?.Dispatcher;

        if (dispatcher is null)
        {
            return;
        }

        dispatcher.Invoke(() =>
        {
            // With no communications, or none enabled, the else branch runs and the element falls
            // back to its captured prefix and background.
            var anyEnabled = context
                .Communications.Any(
                    c => c.Settings.Enabled);

            if (anyEnabled)
            {
                UpdateBackground(context.ConnectionState);
                // Each communication adds its settings text, a newline, then the status label and
                // its state; blocks are joined by newlines, so two communications yield four
                // lines.
                UpdateToolTip(string.Join(Environment.NewLine, context.Communications.Select(e => $"{e.Settings}{Environment.NewLine}{ Properties.Resources.Connection_Status} {e.ConnectionState}")));
            }
            else
            {
                UpdateContent(prefix ?? "");
                ClearBackground();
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
        // Each communication gets its own control, 200 units high with NaN width so it stretches
        // to the panel's width; the scroll viewer lets many controls exceed the window.
        var panel = new StackPanel();

        foreach (var communication in context
            .Communications)
        {
            panel.Children.Add(
                new CommunicationAndEventsControl
                {
                    Margin = new Thickness(8),
                    DataContext =
                    communication,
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

/*
 * Shows a live log of a CommunicationHost's traffic in three list boxes: client connection
 * changes, received data and sent data. When the control loads it takes the host from its
 * DataContext and subscribes seven handlers, and on unload it removes the same seven; if the
 * DataContext is not a CommunicationHost, both steps do nothing. Each handler formats one line and
 * passes it to Append, which runs on the UI thread and puts the newest entry at the top with a
 * time stamp.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using evdaro.Communication;

namespace evdaro.Wpf.UserControls.Communication
{
    /// <summary>
    /// Interaction logic for CommunicationAndEventsControl.xaml
    /// </summary>
    internal partial class CommunicationAndEventsControl : UserControl
    {
        public CommunicationAndEventsControl()
        {
            InitializeComponent();
        }

        #region Private Methods
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CommunicationHost communicationHost = DataContext as CommunicationHost;
            // Returning here attaches no handler, so the list boxes stay empty.
            if (communicationHost is null)
                return;

            communicationHost.ClientConnectionStateChanged += OnClientConnectionStateChanged;
            communicationHost.BytesReceived += OnBytesReceived;
            communicationHost.LineReceived += OnLineReceived;
            communicationHost.ObjectReceived += OnObjectReceived;
            communicationHost.BytesSent += OnBytesSent;
            communicationHost.LineSent += OnLineSent;
            communicationHost.ObjectSent += OnObjectSent;
        }

        private void OnObjectSent(object? sender, ObjectSentEventArgs e)
        {
            Append(SentListBox, $"{e.Payload.GetType().Name} => {e.Payload}\n");
        }

        private void OnLineSent(object? sender, LineSentEventArgs e)
        {
            Append(SentListBox, $"{e.Line} ({e.Line.Length} chars)\n");
        }

        private void OnBytesSent(object? sender, BytesSentEventArgs e)
        {
            Append(SentListBox, $"{e.Bytes.Length} bytes\n");
        }

        private void OnObjectReceived(object? sender, ObjectReceivedEventArgs e)
        {
            Append(ReceivedListBox, $"{e.Payload.GetType().Name} => {e.Payload}\n");
        }

        private void OnLineReceived(object? sender, LineReceivedEventArgs e)
        {
            // Logs the raw byte count next to the decoded line and its character count.
            Append(ReceivedListBox, $"{e.Bytes.Length} bytes ({e.Line} - {e.Line.Length} chars)\n");
        }

        private void OnBytesReceived(object? sender, BytesReceivedEventArgs e)
        {
            Append(ReceivedListBox, $"{e.Bytes.Length} bytes\n");
        }

        private void OnClientConnectionStateChanged(object? sender, ClientStateEventArgs e)
        {
            // Any state other than Connected is written as Disconnected.
            Append(ClientsListBox, $"{e.RemoteEndPoint} => {(e.State == ConnectionState.Connected ? "Connected" : "Disconnected")}\n");
        }

        private void Append(ListBox listBox, string line)
        {
            // Dispatcher.Invoke blocks the raising thread until the UI thread has inserted the
            // item, so host events may arrive from any thread. Index 0 keeps the newest entry
            // first, and since each line ends in a newline, the time, such as 14:03:07,250,
            // follows on its own line.
            Dispatcher.Invoke(() => listBox.Items.Insert(0, $"{line}({DateTime.Now:HH:mm:ss\\,fff})"));
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CommunicationHost communicationHost = DataContext as CommunicationHost;
            if (communicationHost is null)
                return;

            // Removing the handlers stops the host from holding a reference to this control after
            // it unloads.
            communicationHost.ClientConnectionStateChanged -= OnClientConnectionStateChanged;
            communicationHost.BytesReceived -= OnBytesReceived;
            communicationHost.LineReceived -= OnLineReceived;
            communicationHost.ObjectReceived -= OnObjectReceived;
            communicationHost.BytesSent -= OnBytesSent;
            communicationHost.LineSent -= OnLineSent;
            communicationHost.ObjectSent -= OnObjectSent;
        }
        #endregion
    }
}

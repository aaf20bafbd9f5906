/*
 * Defines the contract for a connection host that callers connect, disconnect or reconnect and
 * send bytes or text through. Traffic in both directions and connection changes are reported as
 * events, and the current ConnectionState can be read or set.
 */
using System;
using System.Runtime.CompilerServices;
using evdaro.Communication;

internal interface CommunicationHost
{
    void Connect();
    void Disconnect();
    void Reconnect();

    ConnectionState ConnectionState { get; set; }

    object GetSettings();

    event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;
    event EventHandler<ClientStateEventArgs> ClientConnectionStateChanged;
    event EventHandler<BytesReceivedEventArgs> BytesReceived;
    event EventHandler<LineReceivedEventArgs> LineReceived;
    event EventHandler<ObjectReceivedEventArgs> ObjectReceived;
    event EventHandler<BytesSentEventArgs> BytesSent;
    event EventHandler<ObjectSentEventArgs> ObjectSent;
    event EventHandler<LineSentEventArgs> LineSent;

    void SendEncapsulated(string text);
    void Send(byte[] data);
    void SendPlain(string text);

    /// <summary>
    /// When called without an argument, CallerMemberName makes the compiler pass in the calling
    /// member's name.
    /// </summary>
    void OnPropertyChanged([CallerMemberName] string propertyName = null);
}

/*
 * Receives UDP datagrams on a configured port and feeds each accepted datagram into the inherited
 * line splitting. Datagram payloads therefore produce the same line, object and byte events as a
 * stream connection. Connect binds the socket and starts a loop in which each receive callback
 * handles one datagram and then starts the next receive. An optional host filter, resolved once
 * during Connect, limits which senders are accepted, and RemoteEndPoint records the last accepted
 * sender.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using evdaro.Communication;

internal class UdpBroadcastConnection : LineDelimitedConnection
{
    private readonly Communication _parentConnection;

    private Socket _socket;
    public EndPoint RemoteEndPoint = new IPEndPoint(0, 0);
    private EndPoint _senderRemote = new IPEndPoint(0, 0);

    private MemoryStream _cache = new MemoryStream();

    private byte[] _buffer = new byte[4096];

    private IPAddress[] _remoteHostAddresses;

    public UdpBroadcastConnection(Communication parentConnection) : base(parentConnection,
        parentConnection.Settings, false)
    {
        _parentConnection = parentConnection;
        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        // Broadcast is enabled on a socket that is created once here and reused by every later
        // Connect.
        _socket.EnableBroadcast = true;
    }

    /// <summary>
    /// Listens on ListeningPort; every datagram goes through the same line splitting as a stream.
    /// </summary>
    public override void Connect()
    {
        disconnectRequested = false;
        ChangeConnectionState(ConnectionState.Connecting);

        var settings = _parentConnection.Settings.UdpReceiver;
        try
        {
            // Host names are resolved only here, so a name whose address changes is not picked up
            // until the next Connect.
            _remoteHostAddresses = MessageFormatter.IsNull(settings.RemoteHostOnly) ? null : Dns.GetHostAddresses(settings.RemoteHostOnly);
            _socket.Bind(new IPEndPoint(IPAddress.Any, settings.ListeningPort));
        }
        catch (Exception)
        {
            ChangeConnectionState(ConnectionState.Disconnected);
            return;
        }

        ChangeConnectionState(ConnectionState.Connected);
        StartReceiving();
    }

    private void StartReceiving()
    {
        try
        {
            // A failure to start a receive is swallowed, and the receive loop stops until Connect
            // is called again.
            _socket.BeginReceiveFrom(_buffer, 0, _buffer.Length, SocketFlags.None, ref _senderRemote, ReceiveData, null);
        }
        catch (Exception)
        {
        }
    }

    private void ReceiveData(IAsyncResult result)
    {
        int bytesReceived;
        try
        {
            bytesReceived = _socket.EndReceiveFrom(result, ref _senderRemote);
        }
        catch (Exception)
        {
            // After Disconnect the socket is closed and receiving ends; any other failure only
            // loses this datagram.
            if (!disconnectRequested)
            {
                StartReceiving();
            }
            return;
        }

        // With RemoteHostOnly set, datagrams from other hosts are dropped.
        var sender = ((IPEndPoint)_senderRemote).Address;
        if (_remoteHostAddresses is null || _remoteHostAddresses.Contains(sender))
        {
            RemoteEndPoint = _senderRemote;

            // The cache is cleared for each datagram, while incomplete lines are held in the
            // inherited stash. Without AppendLineEndOnNewPacket, a datagram "12" with no line end
            // waits there and is joined to the next datagram's bytes.
            _cache.SetLength(0);
            _cache.Write(_buffer, 0, bytesReceived);
            if (_parentConnection.Settings.UdpReceiver.AppendLineEndOnNewPacket)
            {
                _cache.Write(_parentConnection.Settings.LineEnd);
            }
            HandleData(_cache.ToArray());
        }

        StartReceiving();
    }

    public override void Disconnect()
    {
        disconnectRequested = true;
        _socket.Close();
        ChangeConnectionState(ConnectionState.Disconnected);
    }

    public override object GetSettings()
    {
        return _parentConnection.Settings;
    }
}

using System.Net;
using System.Net.Sockets;
using evdaro.Communication;

internal class TcpClientLayer : LineDelimitedConnection
{
    /// <summary>
    /// Local variables
    /// </summary>
    private readonly Communication _communication;
    private TcpClient _tcpClient;

    #region "Constructors"
    /// <summary>
    /// Initializes a new instance of the TcpClientLayer class.
    /// </summary>
    /// <param name="communication">The Communication to use.</param>
    public TcpClientLayer(Communication communication) : base(communication, communication.Settings, true)
    {
        _communication = communication;
    }
    #endregion

    /// <summary>
    /// Connects to a remote TCP server.
    /// </summary>
    public override void Connect()
    {
        // Cleared before connecting so that a failed EndConnect retries. Disconnect sets it again
        // to stop the retries.
        disconnectRequested = false;

        ChangeConnectionState(ConnectionState.Connecting);

        var remoteAddress = GetRemoteAddress();

        _tcpClient = new TcpClient
        {
            NoDelay = true,
            LingerState = new LingerOption(false, 0)
        };

        SocketConfigurator.ConfigureForImmediateClose(_tcpClient);

        try
        {
            _tcpClient.BeginConnect(remoteAddress.Address,
                _communication.Settings.TcpClient.RemotePort, EndConnect, null);
        }
        catch (Exception) { ChangeConnectionState(ConnectionState.Disconnected); }
    }

    private void EndConnect(IAsyncResult ar)
    {
        Stream stream;
        try
        {
            // Ends without connecting when Disconnect has already cleared the client or set
            // disconnectRequested.
            if (_tcpClient == null)
            {
                return;
            }

            if (disconnectRequested)
            {
                return;
            }

            _tcpClient.EndConnect(ar);
            stream = _tcpClient.GetStream();
            SetStream(stream);
        }
        catch (Exception)
        {
            // A failed connect retries after one second on the callback thread, and keeps doing so
            // until Disconnect sets disconnectRequested, also while it waits.
            if (!disconnectRequested)
            { 
                Thread.Sleep(1000);
                if (!disconnectRequested) Reconnect();
            }
            return;
        }

        // Connected is reported only after the stream has been handed to SetStream.
        ChangeConnectionState(ConnectionState.Connected);
    }

    public override void Disconnect()
    {
        // Set first so that a pending EndConnect callback does not schedule a retry.
        disconnectRequested = true;
        // Cleanup errors are ignored. The finally block always clears the client and the stream
        // before Disconnected is reported.
        try
        {
            GetStream()?.Dispose();
            _tcpClient?.Close();
            _tcpClient?.Dispose();
        }
        catch (Exception)
        {

        }
        finally
        {
            _tcpClient = null;
            SetStream(null);
        }

        ChangeConnectionState(ConnectionState.Disconnected);
    }

    /// <summary>
    /// Gets the remote address.
    /// </summary>
    private IPEndPoint GetRemoteAddress()
    {
        // An empty host falls back to loopback. A host that resolves to nothing, or a DNS failure,
        // gives IPAddress.None.
        if (!MessageFormatter.IsNull(_communication.Settings.TcpClient.RemoteHost))
        {
            try
            {
                var hostAddresses = Dns.GetHostAddresses(_communication.Settings.TcpClient.RemoteHost);
                // When the host resolves to several addresses, the last one is used.
                return !hostAddresses.Any() ? new IPEndPoint(IPAddress.None, _communication.Settings.TcpClient.RemotePort) : new IPEndPoint(hostAddresses[^1], _communication.Settings.TcpClient.RemotePort);
            }
            catch (Exception)
            {
                return new IPEndPoint(IPAddress.None, _communication.Settings.TcpClient.RemotePort);
            }
        }

        return new IPEndPoint(IPAddress.Loopback, _communication.Settings.TcpClient.RemotePort);
    }

    public override object GetSettings()
    {
        return _communication.Settings;
    }
}

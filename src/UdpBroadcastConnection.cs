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

    public UdpBroadcastConnection(Communication parentConnection) : base(parentConnection,
        parentConnection.Settings, false)
    {
        _parentConnection = parentConnection;
        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        _socket.EnableBroadcast = true;
    }

    public override object GetSettings()
    {
        return _parentConnection.Settings;
    }
}

using System;
using System.IO.Ports;
using System.Net;
using evdaro.Communication;

/// <summary>
/// Event arguments for connection state changed event.
/// </summary>
public class ConnectionStateEventArgs : EventArgs
{
    private Object _port;
    private ConnectionState _state;

    /// <summary>
    /// Port object, e.g. serial port that had a connection state change.
    /// </summary>
    public object Port { get => _port; set => _port = value; }

    /// <summary>
    /// Connection state that has changed.
    /// </summary>
    public ConnectionState State { get => _state; set => _state = value; }

    public ConnectionStateEventArgs()
    {
    }

    /// <summary>
    /// Port is left null and must be set by the raiser when the source matters to handlers.
    /// </summary>
    public ConnectionStateEventArgs(ConnectionState state)
    {
        State = state;
    }
}

/// <summary>
/// Event arguments for client connection state event.
/// </summary>
public class ClientStateEventArgs : EventArgs
{
    private readonly object _sender;
    private IPEndPoint _remoteEndPoint;
    private ConnectionState _state;

    public object Sender => _sender;

    /// <summary>
    /// End point of client that connected or disconnected.
    /// </summary>
    public IPEndPoint RemoteEndPoint { get => _remoteEndPoint; set => _remoteEndPoint = value; }

    /// <summary>
    /// Connection state of client that changed.
    /// </summary>
    public ConnectionState State { get => _state; set => _state = value; }

    /// <summary>
    /// Sender is fixed at construction; endpoint and state can be changed later.
    /// </summary>
    public ClientStateEventArgs(object sender, IPEndPoint remoteEndPoint, ConnectionState state)
    {
        _sender = sender;
        RemoteEndPoint = remoteEndPoint;
        State = state;
    }
}

/// <summary>
/// Event arguments for bytes received event.
/// </summary>
public class BytesReceivedEventArgs : EventArgs
{
    private readonly byte[] _bytes;
    private Object _port;

    /// <summary>
    /// Received bytes without copying.
    /// </summary>
    public byte[] Bytes => _bytes;

    /// <summary>
    /// Port that received bytes.
    /// </summary>
    public object Port { get => _port; set => _port = value; }

    /// <summary>
    /// Stores the caller's array, so changing it after raising the event changes what handlers see.
    /// </summary>
    public BytesReceivedEventArgs(byte[] bytes)
    {
        _bytes = bytes;
    }
}

public class BytesSentEventArgs : EventArgs
{
    private readonly byte[] _bytes;
    private Object _port;

    /// <summary>
    /// Sent bytes without copying.
    /// </summary>
    public byte[] Bytes => _bytes;

    /// <summary>
    /// Port that sent bytes.
    /// </summary>
    public object Port { get => _port; set => _port = value; }

    /// <summary>
    /// Stores the caller's array, so handlers and the sender share the same buffer.
    /// </summary>
    public BytesSentEventArgs(byte[] bytes)
    {
        _bytes = bytes;
    }
}

/// <summary>
/// Event arguments for line received event.
/// </summary>
public class LineReceivedEventArgs : EventArgs
{
    private readonly byte[] _bytes;
    private string _line;
    private Object _port;
    private Object _context;

    public LineReceivedEventArgs()
    {
    }

    /// <summary>
    /// Bytes and Line are given separately and are not checked against each other; the
    /// parameterless constructor leaves Bytes null.
    /// </summary>
    public LineReceivedEventArgs(byte[] bytes, string line)
    {
        _bytes = bytes;
        Line = line;
    }

    /// <summary>
    /// Bytes received.
    /// </summary>
    public byte[] Bytes => _bytes;

    /// <summary>
    /// String received, excluding line begin and line end bytes.
    /// </summary>
    public string Line { get => _line; set => _line = value; }

    /// <summary>
    /// Port that received line.
    /// </summary>
    public object Port { get => _port; set => _port = value; }

    /// <summary>
    /// Client that received line. This may be the same as Port.
    /// </summary>
    public object Context { get => _context; internal set => _context = value; }
}

/// <summary>
/// Event arguments for line sent event.
/// </summary>
public class LineSentEventArgs : EventArgs
{
    private readonly byte[] _bytes;
    private string _line;
    private Object _port;
    private Object _context;

    public LineSentEventArgs()
    {

    }

    /// <summary>
    /// The parameterless constructor leaves Bytes null because the field is readonly and set only
    /// here.
    /// </summary>
    public LineSentEventArgs(byte[] bytes, string line)
    {
        _bytes = bytes;
        Line = line;
    }

    /// <summary>
    /// Bytes sent.
    /// </summary>
    public byte[] Bytes => _bytes;

    /// <summary>
    /// String sent, excluding line begin and line end bytes.
    /// </summary>
    public string Line { get => _line; set => _line = value; }

    /// <summary>
    /// Port that sent line.
    /// </summary>
    public object Port { get => _port; set => _port = value; }

    /// <summary>
    /// Client that sent line. This may be the same as Port.
    /// </summary>
    public object Context { get => _context; internal set => _context = value; }
}

/// <summary>
/// Event arguments for object received event.
/// </summary>
public class ObjectReceivedEventArgs : EventArgs
{
    private readonly Object _payload;
    private Object _context;
    private Object _port;

    /// <summary>
    /// Object received and de-serialized from bytes.
    /// </summary>
    public object Payload => _payload;

    /// <summary>
    /// Port that received object.
    /// </summary>
    public object Port { get => _port; set => _port = value; }

    /// <summary>
    /// Client that received de-serializable object. This may be the same as Port.
    /// </summary>
    public object Context { get => _context; set => _context = value; }

    /// <summary>
    /// Payload is fixed at construction; Port and Context are set afterwards by whoever raises the
    /// event.
    /// </summary>
    public ObjectReceivedEventArgs(object o)
    {
        _payload = o;
    }
}

/// <summary>
/// Event arguments for object sent event.
/// </summary>
public class ObjectSentEventArgs : EventArgs
{
    private readonly Object _payload;
    private Object _context;
    private Object _port;

    /// <summary>
    /// Object sent.
    /// </summary>
    public object Payload => _payload;

    /// <summary>
    /// Port that sent object.
    /// </summary>
    public object Port { get => _port; set => _port = value; }

    /// <summary>
    /// Client that sent object. This may be the same as Port.
    /// </summary>
    public object Context { get => _context; set => _context = value; }

    /// <summary>
    /// Payload may be null; nothing here checks it.
    /// </summary>
    public ObjectSentEventArgs(object o)
    {
        _payload = o;
    }
}

/// <summary>
/// Event arguments for typed message received event.
/// </summary>
public class TypedMessageEventArgs : EventArgs
{
    private LogLevel _type;
    private string _text;
    private Object _context;
    private Object _port;

    public LogLevel Type { get => _type; set => _type = value; }

    /// <summary>
    /// Text of the message.
    /// </summary>
    public string Text { get => _text; set => _text = value; }

    /// <summary>
    /// Port that received the message.
    /// </summary>
    public object Port { get => _port; set => _port = value; }

    /// <summary>
    /// Client that received the message. This may be the same as Port.
    /// </summary>
    public object Context { get => _context; set => _context = value; }

    public TypedMessageEventArgs()
    {

    }

    /// <summary>
    /// Type reuses LogLevel, so a message carries a severity rather than a format.
    /// </summary>
    public TypedMessageEventArgs(LogLevel type, string text)
    {
        Type = type;
        Text = text;
    }
}

/// <summary>
/// Wrapper that holds a communication port.
/// </summary>
internal abstract class CommunicationOwner : evdaro.Wpf.NotifyPropertyChanged, IDisposable
{
    private evdaro.Communication.Communication _port;

    /// <summary>
    /// Assigning a new port does not dispose the previous one.
    /// </summary>
    public evdaro.Communication.Communication Port
    {
        get => _port;
        set => _port = value;
    }

    /// <summary>
    /// Leaves Port null until a derived class assigns one; Dispose handles the null.
    /// </summary>
    protected CommunicationOwner()
    {
    }

    protected CommunicationOwner(CommunicationSettings settings)
    {
        Port = new evdaro.Communication.Communication(settings);
    }

    public void Dispose()
    {
        Port?.Dispose();
    }
}

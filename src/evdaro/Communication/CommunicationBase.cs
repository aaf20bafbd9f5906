using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using evdaro.Communication;
using evdaro.Communication.Tcp;
using evdaro.Communication.Serial;
using evdaro.Communication.Udp;

/// <summary>
/// Base class for a communication port with connection state and send/receive events.
/// </summary>
public abstract class CommunicationBase : evdaro.Wpf.NotifyPropertyChanged, IDisposable, CommunicationHost
{
    protected bool disconnectRequested;
    protected bool autoConnect;
    private ConnectionState connectionState;
    internal bool disposed;

    /// <summary>
    /// autoConnect is used by Reconnect to decide whether to open the link again after
    /// disconnecting.
    /// </summary>
    protected CommunicationBase(bool autoConnect)
    {
        this.autoConnect = autoConnect;
    }

    /// <summary>
    /// Returns object, so callers cast to the concrete settings type of the layer.
    /// </summary>
    public abstract object GetSettings();

    public abstract void Send(object o);

    public abstract void Send(byte[] bytes);

    public abstract void Send(byte[] bytes, int offset, int count);

    public abstract void SendPlain(string text);

    public abstract void SendEncapsulated(string text);

    public ConnectionState ConnectionState
    {
        get { return connectionState; }
        // Raises a change notification on every assignment, even when the state is unchanged.
        set
        {
            connectionState = value;
            OnPropertyChanged(StringResources.GetString(10654));
        }
    }

    /// <summary>
    /// Goes through OnConnectionStateChanged, so an override there also sees state changes made by
    /// this method.
    /// </summary>
    public void ChangeConnectionState(ConnectionState state)
    {
        OnConnectionStateChanged(new ConnectionStateEventArgs(state));
    }

    /// <summary>
    /// Does nothing by default; layers that open a link override it.
    /// </summary>
    public virtual void Connect()
    {
    }

    public virtual void Disconnect()
    {
    }

    /// <summary>
    /// Disconnect always runs first, so a reconnect with autoConnect false leaves the port closed
    /// rather than reopened.
    /// </summary>
    public virtual void Reconnect()
    {
        Disconnect();
        if (autoConnect)
        {
            Connect();
        }
    }

    public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;

    /// <summary>
    /// The ConnectionState property is updated before handlers run, so a handler reading
    /// ConnectionState already sees the new value.
    /// </summary>
    public virtual void OnConnectionStateChanged(ConnectionStateEventArgs e)
    {
        ConnectionState = e.State;
        ConnectionStateChanged?.Invoke(this, e);
    }

    public event EventHandler<ClientStateEventArgs> ClientConnectionStateChanged;

    public virtual void OnClientConnectionStateChanged(ClientStateEventArgs e)
    {
        ClientConnectionStateChanged?.Invoke(this, e);
    }

    public event EventHandler<BytesReceivedEventArgs> BytesReceived;

    public virtual void OnBytesReceived(BytesReceivedEventArgs e)
    {
        BytesReceived?.Invoke(this, e);
    }

    public event EventHandler<LineReceivedEventArgs> LineReceived;

    public virtual void OnLineReceived(LineReceivedEventArgs e)
    {
        LineReceived?.Invoke(this, e);
    }

    public event EventHandler<ObjectReceivedEventArgs> ObjectReceived;

    public virtual void OnObjectReceived(ObjectReceivedEventArgs e)
    {
        ObjectReceived?.Invoke(this, e);
    }

    public event EventHandler<TypedMessageEventArgs> TypedMessageReceived;

    public virtual void OnTypedMessageReceived(TypedMessageEventArgs e)
    {
        TypedMessageReceived?.Invoke(this, e);
    }

    public event EventHandler<BytesSentEventArgs> BytesSent;

    public virtual void OnBytesSent(BytesSentEventArgs e)
    {
        BytesSent?.Invoke(this, e);
    }

    public event EventHandler<ObjectSentEventArgs> ObjectSent;

    public virtual void OnObjectSent(ObjectSentEventArgs e)
    {
        ObjectSent?.Invoke(this, e);
    }

    public event EventHandler<LineSentEventArgs> LineSent;

    public virtual void OnLineSent(LineSentEventArgs e)
    {
        LineSent?.Invoke(this, e);
    }

    /// <summary>
    /// Does nothing by default; only layers with a DTR line override it.
    /// </summary>
    public virtual void SetDtr(bool enabled)
    {
    }

    /// <summary>
    /// Only sets the disposed flag; derived classes that own resources release them in their
    /// override. Calling it again does nothing.
    /// </summary>
    public virtual void Dispose()
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
    }
}

namespace evdaro.Communication
{
    #region CommunicationSettings
    /// <summary>
    /// Serializable settings for multiple communication ports.
    /// </summary>
    [Serializable]
    public class CommunicationSettings : Wpf.NotifyPropertyChanged
    {
        #region Constructors
        public CommunicationSettings()
        {
        }
        #endregion

        #region Functions
        /// <summary>
        /// Creates serial port settings.
        /// </summary>
        /// <param name="portName">Name of port, e.g. COM1</param>
        /// <param name="baudrate">In bits per second, e.g. 9600</param>
        /// <param name="serialization">Serialization of the data</param>
        public static CommunicationSettings CreateSerialPort(string portName, int baudrate, Serialization serialization)
        {
            // Object initializers on Serial set properties of the instance created by the property
            // initializer instead of replacing it.
            return new CommunicationSettings
            {
                Layer = Layer.Serial,
                Serialization = serialization,
                Serial =
                {
                    PortName = portName,
                    Baudrate = baudrate
                }
            };
        }

        /// <summary>
        /// Creates TCP client settings with Lines serialization by default.
        /// </summary>
        /// <param name="remoteHost">Host name or IP address of remote host</param>
        /// <param name="remotePort">Port of remote host</param>
        /// <param name="serialization">Lines by default</param>
        public static CommunicationSettings CreateTcpClient(string remoteHost, int remotePort, Serialization serialization = Serialization.Lines)
        {
            // Only Layer picks which nested settings apply; the other nested objects keep their
            // defaults.
            return new CommunicationSettings
            {
                Layer = Layer.TcpClient,
                Serialization = serialization,
                TcpClient =
                {
                    RemoteHost = remoteHost,
                    RemotePort = remotePort
                }
            };
        }

        /// <summary>
        /// Creates TCP server settings with Lines serialization by default.
        /// </summary>
        /// <param name="localPort">Listening port</param>
        /// <param name="serialization">Lines by default</param>
        public static CommunicationSettings CreateTcpServer(int localPort, Serialization serialization = Serialization.Lines)
        {
            return new CommunicationSettings
            {
                Layer = Layer.TcpServer,
                Serialization = serialization,
                TcpServer =
                {
                    LocalPort = localPort
                }
            };
        }
        #endregion

        #region Properties
        /// <summary>
        /// Defaults to true so newly created connections are shown as options.
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// True if this connection should appear as an option. Can be used to reserve or hide connections for later projects.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        public string Description { get; set; } = "";

        public Layer Layer { get; set; } = Layer.TcpClient;

        public Serialization Serialization { get; set; } = Serialization.Lines;

        /// <summary>
        /// Empty by default, so lines need no start marker.
        /// </summary>
        public byte[] LineBegin { get; set; } = new byte[0];

        /// <summary>
        /// Byte 13 is a carriage return, so by default a line ends at CR alone.
        /// </summary>
        public byte[] LineEnd { get; set; } = new byte[] { 13 };

        public TcpClientSettings TcpClient { get; set; } = new TcpClientSettings();

        public TcpServerSettings TcpServer { get; set; } = new TcpServerSettings();

        public SerialPortSettings Serial { get; set; } = new SerialPortSettings();

        public UdpReceiverSettings UdpReceiver { get; set; } = new UdpReceiverSettings();

        public UdpSenderSettings UdpSender { get; set; } = new UdpSenderSettings();

        /// <summary>
        /// Gets a string describng the layer and layer settings.
        /// </summary>
        public string LayerInformation
        {
            get
            {
                var information = "";
                // A Layer value outside these cases leaves the layer part empty, giving ", Lines".
                switch (Layer)
                {
                    case Layer.Serial:
                        information = $"Serial ({Serial})";
                        break;
                    case Layer.TcpClient:
                        information = $"TCP Client ({TcpClient})";
                        break;
                    case Layer.TcpServer:
                        information = $"TCP Server ({TcpServer})";
                        break;
                    case Layer.UdpSender:
                        information = $"UDP Sender ({UdpSender})";
                        break;
                    case Layer.UdpReceiver:
                        information = $"UDP Receiver ({UdpReceiver})";
                        break;
                }

                // The format is "<layer> (<layer settings>), <serialization>".
                information = $"{information}, {Serialization}";
                return information;
            }
        }

        /// <summary>
        /// Encoding character encoding used by SendPlain() and SendEncapsulated().
        /// </summary>
        public string Encoding { get; set; } = "UTF8";
        #endregion

        public override string ToString()
        {
            // An empty or null Description adds no prefix, e.g. "TCP Client (...), Lines" versus
            // "Timer, TCP Client (...), Lines".
            return (string.IsNullOrEmpty(Description) ? "" : Description + ", ") + LayerInformation;
        }
    }
    #endregion
}

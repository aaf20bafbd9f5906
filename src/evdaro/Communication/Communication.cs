/*
 * Wraps one concrete transport and presents it through the CommunicationBase interface. On each
 * Connect the transport is chosen from Settings.Layer: serial, TCP client, TCP server, UDP sender
 * or UDP receiver. Events the transport raises are re-raised from this object through the On…
 * methods, so subscribers stay attached here while transports are replaced. Each send call goes to
 * the current transport and does nothing when there is none. Connect and Disconnect own the
 * transport's lifetime: Connect replaces it, and Disconnect stops it, detaches the handlers,
 * disposes it and clears the field.
 */
using System;
using System.ComponentModel;

namespace evdaro.Communication
{
    public class Communication : CommunicationBase
    {
        /// <summary>
        /// Optional synchronizing object given at construction; the single-argument constructor
        /// leaves it null.
        /// </summary>
        internal ISynchronizeInvoke _dispatcher;
        /// <summary>
        /// The active transport, or null before Connect, after Disconnect, or when Settings.Enabled
        /// was false at the last Connect.
        /// </summary>
        private CommunicationBase _communicationBase;

        public virtual CommunicationSettings Settings { get; set; }

        public int ConnectedClientCount
        {
            get
            {
                // Only a TcpServerTransport has clients to count; any other transport, or none,
                // reports 0.
                return (_communicationBase as TcpServerTransport)?.ClientCount ?? 0;
            }
        }

        public Communication(CommunicationSettings settings, ISynchronizeInvoke dispatcher = null) : base(true)
        {
            Settings = settings;
            _dispatcher = dispatcher;
        }

        public Communication(CommunicationSettings settings) : base(true)
        {
            Settings = settings;
            _dispatcher = null;
        }

        public override void Connect()
        {
            // Reconnecting first tears down the current transport, connected, still connecting or
            // failed, so its handlers are detached and it is disposed before a new one replaces it.
            if (_communicationBase != null) Disconnect();

            // When disabled, the method returns with no transport and without calling
            // base.Connect.
            if (!Settings.Enabled) return;

            switch (Settings.Layer)
            {
                case Layer.Serial:
                    _communicationBase = new SerialTransport(this);
                    break;
                case Layer.TcpClient:
                    _communicationBase = new TcpClientLayer(this);
                    break;
                case Layer.TcpServer:
                    _communicationBase = new TcpServerTransport(this);
                    break;
                case Layer.UdpSender:
                    _communicationBase = new UdpSenderConnection(this);
                    break;
                case Layer.UdpReceiver:
                    _communicationBase = new UdpBroadcastConnection(this);
                    break;
                default:
                    // A Layer value outside the five listed throws before any handler is attached,
                    // leaving _communicationBase null.
                    throw new ArgumentOutOfRangeException();
            }

            // Forward events
            _communicationBase.ConnectionStateChanged +=
                _communicationBase_ConnectionStateChanged;

            _communicationBase.ClientConnectionStateChanged +=
                _communicationBase_ClientConnectionStateChanged;

            _communicationBase.LineReceived +=
                _communicationBase_LineReceived;

            _communicationBase.BytesReceived +=
                _communicationBase_BytesReceived;

            _communicationBase.ObjectReceived +=
                _communicationBase_ObjectReceived;

            _communicationBase.LineSent += 
                _communicationBase_LineSent;

            _communicationBase.ObjectSent += 
                _communicationBase_ObjectSent;

            _communicationBase.BytesSent +=  
                _communicationBase_BytesSent;

            // Handlers are attached before the transport connects, so state changes raised during
            // its Connect already reach subscribers. A failing connect is swallowed: the state
            // becomes Disconnected and base.Connect still runs, so callers see no exception.
            try
            {
                _communicationBase.Connect();
            }
            catch (Exception)
            {
                ChangeConnectionState(evdaro.Communication.ConnectionState.Disconnected);
            }

            base.Connect();
        }

        private void _communicationBase_BytesSent(object sender, BytesSentEventArgs e)
        {
            OnBytesSent(e);
        }

        private void _communicationBase_ObjectSent(object sender, ObjectSentEventArgs e)
        {
            OnObjectSent(e);
        }

        private void _communicationBase_LineSent(object sender, LineSentEventArgs e)
        {
            OnLineSent(e);
        }

        private void _communicationBase_ObjectReceived(object sender, ObjectReceivedEventArgs e)
        {
            OnObjectReceived(e);
        }

        private void _communicationBase_BytesReceived(object sender, BytesReceivedEventArgs e)
        {
            OnBytesReceived(e);
        }

        private void _communicationBase_LineReceived(object sender, LineReceivedEventArgs e)
        {
            OnLineReceived(e);
        }

        private void _communicationBase_ClientConnectionStateChanged(object sender, ClientStateEventArgs e)
        {
            OnClientConnectionStateChanged(e);
        }

        private void _communicationBase_ConnectionStateChanged(object sender, ConnectionStateEventArgs e)
        {
            OnConnectionStateChanged(e);
        }

        public override void Disconnect()
        {
            if (_communicationBase != null)
            {
                // The transport is disconnected before its handlers are removed, so any state
                // change it raises while closing is still forwarded.
                _communicationBase.Disconnect();

                _communicationBase.ConnectionStateChanged -= _communicationBase_ConnectionStateChanged;
                _communicationBase.ClientConnectionStateChanged -= _communicationBase_ClientConnectionStateChanged;
                _communicationBase.LineReceived -= _communicationBase_LineReceived;
                _communicationBase.BytesReceived -= _communicationBase_BytesReceived;
                _communicationBase.ObjectReceived -= _communicationBase_ObjectReceived;
                _communicationBase.LineSent -= _communicationBase_LineSent;
                _communicationBase.ObjectSent -= _communicationBase_ObjectSent;
                _communicationBase.BytesSent -= _communicationBase_BytesSent;

                // After disposal the field is cleared, so later sends become no-ops and the next
                // Connect skips the teardown.
                _communicationBase.Dispose();
                _communicationBase = null;
            }

            // base.Disconnect runs even when there is no transport.
            base.Disconnect();
        }

        public override void Send(object serializableObject)
        {
            // A send with no active transport is dropped silently rather than throwing.
            _communicationBase?.Send(serializableObject);
        }

        public override void Send(byte[] bytes)
        {
            _communicationBase?.Send(bytes);
        }

        public override void Send(byte[] bytes, int offset, int length)
        {
            _communicationBase?.Send(bytes, offset, length);
        }

        public override void SendPlain(string line)
        {
            _communicationBase?.SendPlain(line);
        }

        public override void SendEncapsulated(string line)
        {
            _communicationBase?.SendEncapsulated(line);
        }

        public override void SetDtr(bool isSet)
        {
            // Passed to the transport like the sends; with no transport the call has no effect.
            _communicationBase?.SetDtr(isSet);
        }

        public override string ToString()
        {
            // ToString, InfoString and GetSettings all report Settings, so they show the object
            // given at construction or last assigned.
            return Settings.ToString();
        }

        public override object GetSettings()
        {
            return Settings;
        }

        public string InfoString
        {
            get { return Settings.ToString(); }
        }
    }
}

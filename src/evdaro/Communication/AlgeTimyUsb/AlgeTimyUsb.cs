/*
 * Bridges the Timy USB library to the application's communication and race-event interfaces.
 * Connect creates a TimyUsb instance, subscribes to its events and registers the devices already
 * attached. Disconnect unsubscribes, stops and disposes the instance and clears the device list.
 * Each incoming line is raised as LineReceived and then passed to the parser chosen by
 * Settings.Program. The On...Received methods raise the typed race events. Connection state
 * follows the library's device count: Connected with at least one device, Connecting with none,
 * and Disconnected only after Disconnect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using evdaro.Competition;
using evdaro.Communication.Timing;
using evdaro.Wpf;
using Alge;

namespace evdaro.Communication.AlgeTimyUsb
{
    [Serializable]
    public class AlgeTimyUsbSettings : NotifyPropertyChanged
    {
        private bool _enabled = true;

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        public TimyUsbPrograms Program { get; set; } = TimyUsbPrograms.Alge_TimyPcTimer;

        /// <summary>
        /// Integer view of Program, hidden from property grids. An int with no matching enum member
        /// is stored as is, and timyUsb_LineReceived then runs no parser.
        /// </summary>
        [Browsable(false)]
        public int ProgramIndex
        {
            get { return (int)Program; }
            set { Program = (TimyUsbPrograms)value; }
        }
    }

    public class AlgeTimyUsb : NotifyPropertyChanged, CommunicationHost, IRaceEventSource
    {
        /// <summary>
        /// Static, so all AlgeTimyUsb objects share one library connection. Once any instance has
        /// connected, a later instance's Connect returns early and subscribes nothing. Any
        /// instance's Disconnect tears the connection down for all.
        /// </summary>
        private static TimyUsb TimyUsb;

        public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;
        public event EventHandler<ClientStateEventArgs> ClientConnectionStateChanged;
        public event EventHandler<BytesReceivedEventArgs> BytesReceived;
        public event EventHandler<LineReceivedEventArgs> LineReceived;
        public event EventHandler<ObjectReceivedEventArgs> ObjectReceived;

        public event EventHandler<TimeEventArgs> HeartbeatReceived;
        public event EventHandler<TimeFlagsEventArgs> ChannelStatesReceived;
        public event EventHandler<ChannelEventArgs> ImpulseReceived;
        public event EventHandler<StageEventArgs> StageReceived;
        public event EventHandler<ChannelStateEventArgs> PassingReceived;
        public event EventHandler<ChannelTimeEventArgs> RuntimeReceived;
        public event EventHandler<ChannelTimeInfoEventArgs> TotaltimeReceived;
        public event EventHandler<DeviceConnectionStateEventArgs> DeviceConnectionStateChanged;

        public event EventHandler<BytesSentEventArgs> BytesSent;
        public event EventHandler<ObjectSentEventArgs> ObjectSent;
        public event EventHandler<LineSentEventArgs> LineSent;

        private readonly ISynchronizeInvoke _synchronizationObject;

        public AlgeTimyUsbSettings Settings { get; }

        /// <summary>
        /// Wrappers for the devices registered through AddDevice. The list prevents duplicate
        /// wrappers and lets a disconnect report the matching wrapper. CountConnectedDevices reads
        /// the library, not this list.
        /// </summary>
        private List<ConnectedDevice> _connectedDevices = new List<ConnectedDevice>();

        public AlgeTimyUsb(AlgeTimyUsbSettings settings, ISynchronizeInvoke synchronizationObject = null)
        {
            _synchronizationObject = synchronizationObject;
            Settings = settings;
        }

        private ConnectionState _connectionState;

        public ConnectionState ConnectionState
        {
            get { return _connectionState; }
            set
            {
                _connectionState = value;
                OnPropertyChanged("ConnectionState");
            }
        }

        public void Connect()
        {
            // Already connected, possibly by another instance, or disabled: nothing happens and no
            // events are raised.
            if (TimyUsb != null) return;

            if (!Settings.Enabled) return;

            TimyUsb = new TimyUsb();
            // Start runs before the handlers are attached, so any device already present is
            // registered by the GetConnectedDevices loop below rather than by an event.
            TimyUsb.Start();
            TimyUsb.LineReceived += timyUsb_LineReceived;
            TimyUsb.DeviceConnected += timyUsb_DeviceConnected;
            TimyUsb.DeviceDisconnected += timyUsb_DeviceDisconnected;
            TimyUsb.RawReceived += timyUsb_RawReceived;
            TimyUsb.HeartbeatReceived += timyUsb_HeartbeatReceived;
            TimyUsb.DeviceNeedsToBeDisconnected += TimyUsb_DeviceNeedsToBeDisconnected;

            // Connecting is announced first; AddDevice moves the state to Connected once the
            // library counts a device. The DeviceConnectionStateChanged args that follow are
            // empty: no device, IsConnected false, count 0.
            ConnectionState = ConnectionState.Connecting;
            ConnectionStateChanged?.Invoke(this, new ConnectionStateEventArgs(ConnectionState.Connecting));
            DeviceConnectionStateChanged?.Invoke(this, new DeviceConnectionStateEventArgs());

            // AddDevice skips a device whose wrapper is already listed, so overlap with
            // DeviceConnected events cannot create duplicates.
            var devices = TimyUsb.GetConnectedDevices();
            foreach (var device in devices)
            {
                AddDevice(device);
            }

        }
        public void Disconnect()
        {
            if (TimyUsb == null) return;

            // The handlers are detached before Stop, so events raised while stopping no longer
            // reach this object.
            TimyUsb.LineReceived -= timyUsb_LineReceived;
            TimyUsb.DeviceConnected -= timyUsb_DeviceConnected;
            TimyUsb.DeviceDisconnected -= timyUsb_DeviceDisconnected;
            TimyUsb.RawReceived -= timyUsb_RawReceived;
            TimyUsb.HeartbeatReceived -= timyUsb_HeartbeatReceived;
            TimyUsb.DeviceNeedsToBeDisconnected -= TimyUsb_DeviceNeedsToBeDisconnected;

            TimyUsb.Stop();
            TimyUsb.Dispose();
            TimyUsb = null;

            _connectedDevices.Clear();

            // The only path to Disconnected; device-count changes only switch between Connected
            // and Connecting.
            ConnectionState = ConnectionState.Disconnected;
            ConnectionStateChanged?.Invoke(this, new ConnectionStateEventArgs(ConnectionState.Disconnected));

            DeviceConnectionStateChanged?.Invoke(this, new DeviceConnectionStateEventArgs());
        }

        /// <summary>
        /// If Settings.Enabled has turned false, this leaves the connection down.
        /// </summary>
        public void Reconnect()
        {
            Disconnect();
            Connect();
        }

        private void timyUsb_DeviceConnected(object sender, DeviceChangedEventArgs e)
        {
            AddDevice(e.Device);
        }

        /// <summary>
        /// The wrapper is built before the duplicate check and is discarded if the same library
        /// device object is already listed. The state is then recomputed from the library's count;
        /// for example, the first device gives a count of 1 and Connected. The event carries the
        /// new wrapper and that count.
        /// </summary>
        private void AddDevice(TimyUsbDevice timyUsbDevice)
        {
            var newDevice = new ConnectedDevice(timyUsbDevice);

            var existingDevice = _connectedDevices.FirstOrDefault(d => d.device == timyUsbDevice);
            if (existingDevice != null) return;

            _connectedDevices.Add(newDevice);

            ConnectionState = CountConnectedDevices > 0 ? ConnectionState.Connected : ConnectionState.Connecting;
            ConnectionStateChanged?.Invoke(this, new ConnectionStateEventArgs(CountConnectedDevices > 0 ? ConnectionState.Connected : ConnectionState.Connecting));

            DeviceConnectionStateChanged?.Invoke(this, new DeviceConnectionStateEventArgs { Device = newDevice, IsConnected = true, ConnectedDeviceCount = CountConnectedDevices });
        }

        private void timyUsb_HeartbeatReceived(object sender, HeartbeatReceivedEventArgs e)
        {
            // The library's time string is parsed as a time of day into a TimeEventArgs.
            HeartbeatReceived?.Invoke(this, new TimeEventArgs(Competition.Time.ParseTimeOfDay(e.Time)));
        }
        private void timyUsb_RawReceived(object sender, DataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// A device that was never listed leaves existingDevice null, and the event still fires
        /// with Device null. When the last device goes, the state falls back to Connecting, not
        /// Disconnected, because the library keeps running.
        /// </summary>
        private void timyUsb_DeviceDisconnected(object sender, DeviceChangedEventArgs e)
        {
            var existingDevice = _connectedDevices.FirstOrDefault(d => d.device == e.Device);

            if (existingDevice != null)
            {
                _connectedDevices.Remove(existingDevice);
            }

            ConnectionState = CountConnectedDevices > 0 ? ConnectionState.Connected : ConnectionState.Connecting;
            ConnectionStateChanged?.Invoke(this, new ConnectionStateEventArgs(CountConnectedDevices > 0 ? ConnectionState.Connected : ConnectionState.Connecting));

            DeviceConnectionStateChanged?.Invoke(this,
                new DeviceConnectionStateEventArgs { Device = existingDevice, IsConnected = false, ConnectedDeviceCount = CountConnectedDevices });
        }

        private void timyUsb_LineReceived(object sender, DataReceivedEventArgs e)
        {
            // LineReceived fires with the raw line before parsing, so listeners see every line,
            // even when no Program case matches.
            LineReceived?.Invoke(this, new LineReceivedEventArgs() { Line = e.Data });

            switch (Settings.Program)
            {
                case TimyUsbPrograms.Alge_TimyPcTimer:
                    // Each parser receives this instance along with the line.
                    AlgeTimyPcTimerTiming.ParseAlgeTimyPcLine(this, e.Data);
                    break;

                case TimyUsbPrograms.Alge_TimyStopwatch:
                    AlgeTimyStopwatchTiming.ParseStopwatchLine(this, e.Data);
                    break;

                case TimyUsbPrograms.Alge_TimyBackup:
                    AlgeTimyBackupTiming.ParseTimyLine(this, e.Data);
                    break;

            }
        }

        /// <summary>
        /// Only shows a warning; nothing is disconnected here.
        /// </summary>
        private void TimyUsb_DeviceNeedsToBeDisconnected(object sender, DeviceNeedsToBeDisconnectedEventArgs e)
        {
            MessageBox.Show(Localization.Localization.l, Localization.Localization.p, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Read from the library rather than from _connectedDevices; 0 while no TimyUsb exists.
        /// </summary>
        public int CountConnectedDevices => TimyUsb?.ConnectedDevicesCount ?? 0;
        public bool UsbEnabled => TimyUsb != null;

        /// <summary>
        /// Example: three devices give "Timy USB (3)"; with one device or none, the count is left
        /// out.
        /// </summary>
        public string InfoString => $"Timy USB" + (CountConnectedDevices > 1 ? $" ({CountConnectedDevices})" : "");

        /// <summary>
        /// Both send methods do nothing while not connected; SendPlain calls the library's
        /// SendWithoutCarriageReturn instead of Send.
        /// </summary>
        public void SendEncapsulated(string line)
        {
            TimyUsb?.Send(line);
        }

        public void SendPlain(string line)
        {
            TimyUsb?.SendWithoutCarriageReturn(line);
        }

        /// <summary>
        /// Sends the bytes' text, as SendPlain does.
        /// </summary>
        public void Send(byte[] data)
        {
            // Bytes above 127 are not valid ASCII and decode as '?'.
            SendPlain(System.Text.Encoding.ASCII.GetString(data));
        }

        public void PrintLine(string line)
        {
            // Example: "Hello" goes out as "DTPHello" through the encapsulated send.
            SendEncapsulated("DTP" + line);
        }

        /// <summary>
        /// The On...Received methods raise this source's race events, passing each argument object
        /// through unchanged.
        /// </summary>
        public void OnHeartbeatReceived(TimeEventArgs e)
        {
            HeartbeatReceived?.Invoke(this, e);
        }

        public void OnChannelStatesReceived(TimeFlagsEventArgs e)
        {
            ChannelStatesReceived?.Invoke(this, e);
        }

        public void OnImpulseReceived(ChannelEventArgs e)
        {
            ImpulseReceived?.Invoke(this, e);
        }

        public void OnStageReceived(StageEventArgs e)
        {
            StageReceived?.Invoke(this, e);
        }


        public void OnRuntimeReceived(ChannelTimeEventArgs e)
        {
            RuntimeReceived?.Invoke(this, e);
        }

        public void OnTotaltimeReceived(ChannelTimeInfoEventArgs e)
        {
            TotaltimeReceived?.Invoke(this, e);
        }

        public void OnPassingReceived(ChannelStateEventArgs e)
        {
        }
        /// <summary>
        /// Returns the same AlgeTimyUsbSettings instance that Settings holds.
        /// </summary>
        public object GetSettings()
        {
            return Settings;
        }
    }
}

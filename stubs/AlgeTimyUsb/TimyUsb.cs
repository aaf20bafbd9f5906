// Stand-in for the ALGE Timy USB driver. It finds no hardware. A caller (a test, an example) plugs
// in simulated units with TimyUsbDevice.Plug, has a unit deliver a line or a heartbeat to every
// started TimyUsb, and unplugs it; what is sent to the units is kept in each unit's Received.
namespace Alge
{
    public class TimyUsbDevice
    {
        private static readonly List<TimyUsbDevice> plugged = new();

        public int Id { get; }

        /// <summary>
        /// Every text sent to this unit, in order.
        /// </summary>
        public List<string> Received { get; } = new();

        private TimyUsbDevice(int id)
        {
            Id = id;
        }

        internal static TimyUsbDevice[] Plugged
        {
            get
            {
                lock (plugged)
                    return plugged.ToArray();
            }
        }

        public static TimyUsbDevice Plug(int id)
        {
            var device = new TimyUsbDevice(id);
            lock (plugged)
                plugged.Add(device);
            TimyUsb.ForEachStarted(t => t.OnDeviceConnected(device));
            return device;
        }

        public void Unplug()
        {
            lock (plugged)
                plugged.Remove(this);
            TimyUsb.ForEachStarted(t => t.OnDeviceDisconnected(this));
        }

        public void DeliverLine(string line) => TimyUsb.ForEachStarted(t => t.OnLineReceived(this, line));

        public void DeliverHeartbeat(string time) => TimyUsb.ForEachStarted(t => t.OnHeartbeatReceived(this, time));
    }

    public class TimyUsb : IDisposable
    {
        private static readonly List<TimyUsb> started = new();

        public event EventHandler<DataReceivedEventArgs> LineReceived;
        public event EventHandler<DataReceivedEventArgs> RawReceived;
        public event EventHandler<HeartbeatReceivedEventArgs> HeartbeatReceived;
        public event EventHandler<DeviceChangedEventArgs> DeviceConnected;
        public event EventHandler<DeviceChangedEventArgs> DeviceDisconnected;
        public event EventHandler<DeviceNeedsToBeDisconnectedEventArgs> DeviceNeedsToBeDisconnected;

        internal static void ForEachStarted(Action<TimyUsb> action)
        {
            TimyUsb[] all;
            lock (started)
                all = started.ToArray();
            foreach (var timyUsb in all)
                action(timyUsb);
        }

        public void Start()
        {
            lock (started)
                started.Add(this);
        }

        public void Stop()
        {
            lock (started)
                started.Remove(this);
        }

        public void Dispose() => Stop();

        public TimyUsbDevice[] GetConnectedDevices() => TimyUsbDevice.Plugged;

        public int ConnectedDevicesCount => TimyUsbDevice.Plugged.Length;

        public void Send(string text) => SendWithoutCarriageReturn(text + "\r");

        public void SendWithoutCarriageReturn(string text)
        {
            foreach (var device in TimyUsbDevice.Plugged)
                lock (device.Received)
                    device.Received.Add(text);
        }

        internal void OnDeviceConnected(TimyUsbDevice device) => DeviceConnected?.Invoke(this, new DeviceChangedEventArgs(device));

        internal void OnDeviceDisconnected(TimyUsbDevice device) => DeviceDisconnected?.Invoke(this, new DeviceChangedEventArgs(device));

        internal void OnLineReceived(TimyUsbDevice device, string line)
        {
            RawReceived?.Invoke(this, new DataReceivedEventArgs(device, line));
            LineReceived?.Invoke(this, new DataReceivedEventArgs(device, line));
        }

        internal void OnHeartbeatReceived(TimyUsbDevice device, string time) => HeartbeatReceived?.Invoke(this, new HeartbeatReceivedEventArgs(device, time));
    }

    public class DataReceivedEventArgs : EventArgs
    {
        public TimyUsbDevice Device { get; }
        public string Data { get; }

        public DataReceivedEventArgs(TimyUsbDevice device, string data)
        {
            Device = device;
            Data = data;
        }
    }

    public class HeartbeatReceivedEventArgs : EventArgs
    {
        public TimyUsbDevice Device { get; }
        public string Time { get; }

        public HeartbeatReceivedEventArgs(TimyUsbDevice device, string time)
        {
            Device = device;
            Time = time;
        }
    }

    public class DeviceChangedEventArgs : EventArgs
    {
        public TimyUsbDevice Device { get; }

        public DeviceChangedEventArgs(TimyUsbDevice device)
        {
            Device = device;
        }
    }

    public class DeviceNeedsToBeDisconnectedEventArgs : EventArgs
    {
    }
}

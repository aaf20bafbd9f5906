/*
 * Event-argument classes carrying either a Timy USB device's connection change, with the device
 * count after that change, or a line of text from a device. Both are plain mutable property bags.
 * AlgeTimyUsb raises the connection variant, and on connect and disconnect it sends an empty
 * instance whose three fields keep their defaults.
 */
using System;
using evdaro.Communication;
using evdaro.Communication.AlgeTimyUsb;

public class DeviceConnectionStateEventArgs : EventArgs
{
    /// <summary>
    /// Null in the empty instances raised on connect and disconnect, and also null when a device
    /// that was never listed disconnects.
    /// </summary>
    private ConnectedDevice _device;
    private bool _isConnected;
    private int _connectedDeviceCount;

    public ConnectedDevice Device
    {
        get => _device;
        set => _device = value;
    }

    public bool IsConnected
    {
        get => _isConnected;
        set => _isConnected = value;
    }

    public int ConnectedDeviceCount
    {
        get => _connectedDeviceCount;
        set => _connectedDeviceCount = value;
    }
}

class DeviceDataEventArgs : EventArgs
{
    private string text;
    private ConnectedDevice _device;

    public string Text
    {
        get => text;
        set => text = value;
    }

    public ConnectedDevice Device
    {
        get => _device;
        set => _device = value;
    }
}

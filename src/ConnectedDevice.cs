/*
 * Wraps a Timy USB device and exposes only its Id; AlgeTimyUsb matches wrappers by the wrapped
 * device reference.
 */
using Alge;

public class ConnectedDevice
{
    internal TimyUsbDevice device;

    internal ConnectedDevice(TimyUsbDevice device)
    {
        this.device = device;
    }

    public int DeviceId
    {
        get => device.Id;
    }
}

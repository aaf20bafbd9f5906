/*
 * Sends data over UDP to one configured remote host and port. It reuses the base class's encoding
 * and serialization but writes bytes straight to a UdpClient instead of a stream. Connect replaces
 * any previous client, and Disconnect disposes the client and clears the field.
 */
using System;
using System.Net;
using System.Net.Sockets;
using evdaro.Communication;

internal class UdpSenderConnection : LineDelimitedConnection
{
    private readonly Communication _parent;
    private UdpClient _socket;

    public UdpSenderConnection(Communication parent) : base(
        parent,
        parent.Settings,
        true
    )
    {
        _parent = parent;
    }

    public override void Connect()
    {
        disconnectRequested = false;
        ChangeConnectionState(ConnectionState.Connecting);

        _socket?.Dispose();
        _socket = new UdpClient();

        try
        {
            // UdpClient.Connect only sets the default destination and exchanges no packet, so
            // reaching Connected doesn't show that anything is listening at the remote end.
            _socket.Connect(_parent.Settings.UdpSender.RemoteHost, _parent.Settings.UdpSender.RemotePort);
            ChangeConnectionState(ConnectionState.Connected);
        }
        catch (Exception)
        {
            ChangeConnectionState(ConnectionState.Disconnected);
        }
    }

    public override void Disconnect()
    {
        disconnectRequested = true;

        try
        {
            _socket.Dispose();
        }
        catch (Exception)
        {
        }
        finally
        {
            _socket = null;
        }

        ChangeConnectionState(ConnectionState.Disconnected);
    }

    public override void Send(byte[] data)
    {
        _socket.Send(data, data.Length);
    }

    internal static IPAddress GetBroadcastAddress(IPAddress address, IPAddress subnetMask)
    {
        byte[] ipAdressBytes = address.GetAddressBytes();
        byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

        byte[] broadcastAddress = new byte[ipAdressBytes.Length];

        for (int i = 0; i < broadcastAddress.Length; i++)
        {
            broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
        }

        return new IPAddress(broadcastAddress);
    }

    public override object GetSettings()
    {
        return _parent.Settings;
    }
}

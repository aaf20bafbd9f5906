/*
 * Two xUnit tests drive the connection classes end to end. The first runs real local TCP servers
 * and a client through a PortConnectionManager and checks the combined state it reports and the
 * events it passes on. The second runs AlgeTimyUsb against the simulated driver: it plugs in a
 * unit, has the unit deliver a time line, sends text to the unit and checks what the unit
 * received.
 */
using Alge;
using evdaro.Communication;
using evdaro.Communication.AlgeTimyUsb;
using Xunit;

public class ConnectionTests
{
    /// <summary>
    /// Port only passes settings to CommunicationOwner's constructor. The base class supplies the
    /// Port member that the tests use to connect and configure it.
    /// </summary>
    private class Port : CommunicationOwner
    {
        public Port(CommunicationSettings settings) : base(settings)
        {
        }
    }

    [Fact]
    public void ManagerCombinesTheStatesOfItsEnabledPortsAndPassesTheirEventsOn()
    {
        var first = new Port(CommunicationSettings.CreateTcpServer(TestHelpers.FreeTcpPort()));
        var second = new Port(CommunicationSettings.CreateTcpServer(TestHelpers.FreeTcpPort()));
        var disabled = new Port(CommunicationSettings.CreateTcpServer(TestHelpers.FreeTcpPort()));
        // The disabled port must be left out of the combination, because the manager reports
        // Connected later even though this port is never connected.
        disabled.Port.Settings.Enabled = false;
        var manager = new PortConnectionManager(first, second, disabled);
        var states = new List<ConnectionState>();
        var clients = new List<ClientStateEventArgs>();
        manager.ConnectionStateChanged += (s, e) => states.Add(e.State);
        manager.ClientConnectionStateChanged += (s, e) => clients.Add(e);

        Assert.Equal(ConnectionState.Disconnected, manager.ConnectionState);
        // Here only the first server is started and the second is still stopped, and the manager
        // is expected to report that mix as Connecting.
        first.Port.Connect();
        Assert.Equal(ConnectionState.Connecting, manager.ConnectionState);
        manager.Connect();
        Assert.Equal(ConnectionState.Connected, manager.ConnectionState);
        // The client connects to the second server's real local port. WaitFor polls until the
        // manager has passed on exactly one client event.
        using var client = new System.Net.Sockets.TcpClient("127.0.0.1", second.Port.Settings.TcpServer.LocalPort);
        TestHelpers.WaitFor(() => clients.Count == 1);

        manager.Reconnect();
        Assert.Equal(ConnectionState.Connected, manager.ConnectionState);
        manager.Disconnect();
        Assert.Equal(ConnectionState.Disconnected, manager.ConnectionState);
        // Only the first two recorded states are pinned down, so events raised by Reconnect are
        // not checked here. The last recorded state must be Disconnected.
        Assert.Equal(new[] { ConnectionState.Connecting, ConnectionState.Connected }, states.Take(2));
        Assert.Equal(ConnectionState.Disconnected, states.Last());

        // A lone TCP client that finds no server keeps retrying: Connecting.
        var retrying = new PortConnectionManager(new Port(CommunicationSettings.CreateTcpClient("127.0.0.1", TestHelpers.FreeTcpPort())));
        retrying.Connect();
        Assert.Equal(ConnectionState.Connecting, retrying.ConnectionState);
        retrying.Disconnect();
    }

    [Fact]
    public void TimyUsbReadsTheUnitsPluggedIntoItsDriver()
    {
        var timyUsb = new AlgeTimyUsb(new AlgeTimyUsbSettings { Program = TimyUsbPrograms.Alge_TimyStopwatch });
        var counts = new List<int>();
        var runtimes = new List<ChannelTimeEventArgs>();
        timyUsb.DeviceConnectionStateChanged += (s, e) => counts.Add(e.ConnectedDeviceCount);
        timyUsb.RuntimeReceived += (s, e) => runtimes.Add(e);

        timyUsb.Connect();
        // With no unit plugged in yet, a connected AlgeTimyUsb is expected to wait as Connecting,
        // and plugging in one unit makes it Connected.
        Assert.Equal(ConnectionState.Connecting, timyUsb.ConnectionState);
        var unit = TimyUsbDevice.Plug(1);
        Assert.Equal(ConnectionState.Connected, timyUsb.ConnectionState);

        // The test expects this line to become runtime number 7 with an EventTime of 123456, that
        // is 12.3456 s × 10000 tenths of a millisecond.
        unit.DeliverLine("T0007 tn      12.3456  ");
        // The unit records "RS" with no carriage return, but the line printed as "Hi" arrives as
        // "DTPHi\r".
        timyUsb.Send(System.Text.Encoding.ASCII.GetBytes("RS"));
        timyUsb.PrintLine("Hi");
        unit.Unplug();
        // Unplugging the last unit takes the connection back to Connecting without a Disconnect
        // call.
        Assert.Equal(ConnectionState.Connecting, timyUsb.ConnectionState);
        timyUsb.Disconnect();

        // Four count reports are expected, in the order 0, 1, 0, 0. The single 1 can only come
        // after the unit was plugged in.
        Assert.Equal(new[] { 0, 1, 0, 0 }, counts);
        // Single() also asserts that exactly one runtime arrived.
        Assert.Equal((7, 123456), (runtimes.Single().Number, runtimes.Single().EventTime.Value));
        // The unit's Received list still holds everything sent to it after Unplug, so it can be
        // checked at the end.
        Assert.Equal(new[] { "RS", "DTPHi\r" }, unit.Received);
        Assert.Equal(ConnectionState.Disconnected, timyUsb.ConnectionState);
    }
}

/*
 * Drives Communication over each transport layer against plain sockets on loopback, checking how
 * lines are framed on sending, how incoming bytes are split into lines, reconnection, client
 * tracking on the server, and JSON and byte payloads. Events arrive on the layer's threads, so the
 * tests poll with WaitFor before they assert. Passing, at the end, is a type that lives outside
 * the library, used to show that JSON objects of such a type round-trip.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using evdaro.Communication;
using Xunit;

public class LayerTests
{
    [Fact]
    public void TcpClientFramesSplitsAndReconnectsUntilDisconnected()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var settings = CommunicationSettings.CreateTcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        // Outgoing lines are prefixed with byte 2, and the carriage return is still appended at
        // the end.
        settings.LineBegin = new byte[] { 2 };
        var communication = new Communication(settings);
        var lines = new List<string>();
        communication.LineReceived += (s, e) => lines.Add(e.Line);
        communication.Connect();

        var peer = listener.AcceptTcpClient();
        TestHelpers.WaitFor(() => communication.ConnectionState == ConnectionState.Connected);
        communication.SendEncapsulated("abc");
        // Five bytes: the begin byte, "abc", and the carriage return.
        Assert.Equal("\u0002abc\r", peer.GetStream().ReadText(5));

        peer.GetStream().Write(Encoding.ASCII.GetBytes("li"));
        // The pause makes the two writes likely to arrive as separate reads, so a line split
        // across reads has to be joined again.
        Thread.Sleep(100);
        peer.GetStream().Write(Encoding.ASCII.GetBytes("ne1\rline2\rrest"));
        TestHelpers.WaitFor(() => lines.Count == 2);
        // "rest" has no line end, so it stays buffered and is not reported.
        Assert.Equal(new[] { "line1", "line2" }, lines);

        // The peer drops: the layer connects again by itself.
        peer.Close();
        // The client is expected to dial again after the peer closes, without any call from the
        // test.
        peer = listener.AcceptTcpClient();
        TestHelpers.WaitFor(() => communication.ConnectionState == ConnectionState.Connected);

        communication.Disconnect();
        // A read of zero bytes means Disconnect closed the socket.
        Assert.Equal(0, peer.GetStream().Read(new byte[1]));
        // No reconnect attempt arrives within 1.5 s after Disconnect.
        Assert.False(listener.AcceptTcpClientAsync().Wait(1500));
        Assert.Equal(ConnectionState.Disconnected, communication.ConnectionState);
        listener.Stop();

        // Connecting again while the first attempt still retries replaces it: after Disconnect
        // nothing connects to a server that comes up later.
        var port = TestHelpers.FreeTcpPort();
        // Nothing listens on this port yet, so the client keeps retrying.
        var retrying = new Communication(CommunicationSettings.CreateTcpClient("127.0.0.1", port));
        retrying.Connect();
        Thread.Sleep(200);
        // A second Connect while the first one is still retrying must not leave two retry loops
        // running.
        retrying.Connect();
        Thread.Sleep(200);
        retrying.Disconnect();
        var late = new TcpListener(IPAddress.Loopback, port);
        late.Start();
        // The listener opened after Disconnect sees no connection within 2.5 s.
        Assert.False(late.AcceptTcpClientAsync().Wait(2500));
        late.Stop();
    }

    [Fact]
    public void TcpServerServesClientsThatComeAndGo()
    {
        // Server settings made for a free port.
        var communication = new Communication(CommunicationSettings.CreateTcpServer(TestHelpers.FreeTcpPort()));
        var clientStates = new List<ConnectionState>();
        var lines = new List<LineReceivedEventArgs>();
        communication.ClientConnectionStateChanged += (s, e) => clientStates.Add(e.State);
        communication.LineReceived += (s, e) => lines.Add(e);
        communication.Connect();

        var first = new TcpClient("127.0.0.1", communication.Settings.TcpServer.LocalPort);
        var second = new TcpClient("127.0.0.1", communication.Settings.TcpServer.LocalPort);
        // Two clients are counted once both connections are accepted.
        TestHelpers.WaitFor(() => communication.ConnectedClientCount == 2);
        // A send on the server goes to every connected client.
        communication.SendEncapsulated("to all");
        Assert.Equal("to all\r", first.GetStream().ReadText(7));
        Assert.Equal("to all\r", second.GetStream().ReadText(7));

        first.GetStream().Write(Encoding.UTF8.GetBytes("one\r"));
        TestHelpers.WaitFor(() => lines.Count == 1);
        second.GetStream().Write(Encoding.UTF8.GetBytes("two\r"));
        TestHelpers.WaitFor(() => lines.Count == 2);
        Assert.Equal(new[] { "one", "two" }, lines.Select(e => e.Line));
        Assert.NotNull(lines[0].Context);
        // Each received line carries the context of the client it came from, and the two clients'
        // contexts differ.
        Assert.NotSame(lines[0].Context, lines[1].Context);

        first.Close();
        TestHelpers.WaitFor(() => communication.ConnectedClientCount == 1);
        // Each client that connects adds Connected, and the first client's close adds
        // Disconnected.
        Assert.Equal(new[] { ConnectionState.Connected, ConnectionState.Connected, ConnectionState.Disconnected }, clientStates);

        // Stopping the server closes the clients still connected.
        communication.Disconnect();
        second.ReceiveTimeout = 5000;
        // Stopping the server ends the remaining client's stream, and the read waits up to 5 s for
        // that.
        Assert.Equal(0, second.GetStream().Read(new byte[1]));
        Assert.Equal(ConnectionState.Disconnected, clientStates[^1]);
        // The fourth state is the Disconnected of the second client.
        Assert.Equal(4, clientStates.Count);
        second.Close();
    }

    [Fact]
    public void UdpReceiverTakesDatagramsAsLinesFromItsHostOnly()
    {
        var settings = new CommunicationSettings { Layer = Layer.UdpReceiver };
        settings.UdpReceiver.ListeningPort = TestHelpers.FreeUdpPort();
        // Datagrams from any other host are ignored.
        settings.UdpReceiver.RemoteHostOnly = "127.0.0.1";
        // Each datagram's end counts as a line end, so "first" and the trailing "b" are reported
        // without a carriage return.
        settings.UdpReceiver.AppendLineEndOnNewPacket = true;
        var communication = new Communication(settings);
        var states = new List<ConnectionState>();
        var lines = new List<string>();
        communication.ConnectionStateChanged += (s, e) => states.Add(e.State);
        communication.LineReceived += (s, e) => lines.Add(e.Line);
        communication.Connect();

        var target = new IPEndPoint(IPAddress.Loopback, settings.UdpReceiver.ListeningPort);
        using var otherHost = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0));
        otherHost.Send(Encoding.UTF8.GetBytes("dropped"), target);
        using var host = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        host.Send(Encoding.UTF8.GetBytes("first"), target);
        // A carriage return inside a datagram also splits lines.
        host.Send(Encoding.UTF8.GetBytes("a\rb"), target);
        TestHelpers.WaitFor(() => lines.Count == 3);
        Assert.Equal(new[] { "first", "a", "b" }, lines);

        communication.Disconnect();
        // The receiver goes through Connecting to Connected and reports Disconnected once it
        // stops.
        Assert.Equal(new[] { ConnectionState.Connecting, ConnectionState.Connected, ConnectionState.Disconnected }, states);
    }

    [Fact]
    public void UdpSenderSendsLinesToTheListener()
    {
        using var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        var settings = new CommunicationSettings { Layer = Layer.UdpSender };
        settings.UdpSender.RemotePort = ((IPEndPoint)listener.Client.LocalEndPoint).Port;
        var communication = new Communication(settings);
        communication.Connect();

        communication.SendEncapsulated("over udp");
        var received = listener.ReceiveAsync();
        Assert.True(received.Wait(5000));
        // The datagram holds the text and the carriage return that is appended.
        Assert.Equal("over udp\r", Encoding.UTF8.GetString(received.Result.Buffer));
        communication.Disconnect();

        // The same settings are reused with JSON serialization, which gives a second Communication
        // that sends JSON.
        settings.Serialization = Serialization.Json;
        var json = new Communication(settings);
        json.Connect();
        json.Send(new JsonSerializationContainer { Type = "bib", Value = "123" });
        received = listener.ReceiveAsync();
        Assert.True(received.Wait(5000));
        // The line starts with "$type", naming the container's type and assembly, followed by
        // Value and Type, and ends with a carriage return.
        Assert.Equal("{\"$type\":\"evdaro.Communication.JsonSerializationContainer, evdaro.Wpf.Easy.Integration\",\"Value\":\"123\",\"Type\":\"bib\"}\r",
            Encoding.UTF8.GetString(received.Result.Buffer));
        json.Disconnect();
    }

    [Fact]
    public void JsonObjectsArriveWithTheirTypeAndValuesAndBytesAsSent()
    {
        // The server and the client both use JSON, so a received line becomes an object in
        // ObjectReceived.
        var server = new Communication(CommunicationSettings.CreateTcpServer(TestHelpers.FreeTcpPort(), Serialization.Json));
        var received = new List<object>();
        server.ObjectReceived += (s, e) => received.Add(e.Payload);
        server.Connect();
        var client = new Communication(CommunicationSettings.CreateTcpClient("127.0.0.1", server.Settings.TcpServer.LocalPort, Serialization.Json));
        client.Connect();
        TestHelpers.WaitFor(() => client.ConnectionState == ConnectionState.Connected);

        client.Send(new JsonSerializationContainer { Type = "bib", Value = "123" });
        TestHelpers.WaitFor(() => received.Count == 1);

        var payload = Assert.IsType<JsonSerializationContainer>(received[0]);
        Assert.Equal(("bib", "123"), (payload.Type, payload.Value));

        // A type outside the library named in a line is not created; the line is dropped.
        client.SendPlain("{\"$type\":\"System.Text.StringBuilder, System.Private.CoreLib\"}\r");
        // The rejected line raises nothing, so the only object after the first is this one, with
        // value 124.
        client.Send(new JsonSerializationContainer { Type = "bib", Value = "124" });
        TestHelpers.WaitFor(() => received.Count >= 2);
        Assert.Equal("124", Assert.IsType<JsonSerializationContainer>(Assert.Single(received.Skip(1))).Value);

        // A type of an assembly built on the library, as a program's own, arrives as itself.
        client.Send(new Passing { Bib = 7, Splits = new List<int> { 1, 2 } });
        // An object of Passing, a type from the test assembly, arrives as a Passing with its list
        // intact.
        TestHelpers.WaitFor(() => received.Count == 3);
        var passing = Assert.IsType<Passing>(received[2]);
        Assert.Equal(7, passing.Bib);
        Assert.Equal(new[] { 1, 2 }, passing.Splits);

        // A Bytes communication takes a line end as bytes too, and stays connected.
        var bytesClient = new Communication(CommunicationSettings.CreateTcpClient("127.0.0.1", server.Settings.TcpServer.LocalPort, Serialization.Bytes));
        // With Bytes serialization, raw bytes are reported and nothing is split into lines.
        var bytes = new List<byte>();
        bytesClient.BytesReceived += (s, e) => bytes.AddRange(e.Bytes);
        bytesClient.Connect();
        TestHelpers.WaitFor(() => server.ConnectedClientCount == 2 && bytesClient.ConnectionState == ConnectionState.Connected);
        server.SendEncapsulated("ab");
        TestHelpers.WaitFor(() => bytes.Count == 3);
        // The pause gives any extra bytes time to arrive before the exact contents are checked.
        Thread.Sleep(100);
        // The carriage return is delivered as a byte, and the connection stays up.
        Assert.Equal("ab\r", Encoding.ASCII.GetString(bytes.ToArray()));
        Assert.Equal(ConnectionState.Connected, bytesClient.ConnectionState);
        bytesClient.Disconnect();
        client.Disconnect();
        server.Disconnect();
    }

    [Fact]
    public void EnumsShowTheirResourceTextsAndReadThemBack()
    {
        // The converter maps Layer values to resource texts and back again.
        var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Layer));

        Assert.Equal("TCP Client", converter.ConvertToString(Layer.TcpClient));
        Assert.Equal(Layer.UdpReceiver, converter.ConvertFromString("UDP Receiver"));
        // "Serial" is read back to Layer.Serial as well.
        Assert.Equal(Layer.Serial, converter.ConvertFromString("Serial"));
    }
}

/// <summary>
/// A plain type with public get and set properties, which the JSON serializer can write out and
/// fill in.
/// </summary>
public class Passing
{
    public int Bib { get; set; }
    public List<int> Splits { get; set; }
}

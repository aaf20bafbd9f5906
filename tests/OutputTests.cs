/*
 * Checks the output devices: the line formats of the display classes and when they send, how RTNM
 * packs text rows into UDP datagrams, the relay's text commands over TCP and over UDP, the events
 * of the main/backup handler, and a Stopwatch moved through the shared Clock. The display and
 * relay tests read from the device side, through a pseudo terminal or a loopback socket. The
 * Stopwatch test shifts Clock.Offset, which is global, and resets it in a finally block.
 */
using System.Net;
using System.Net.Sockets;
using evdaro.Communication;
using evdaro.Communication.Brainboxes;
using evdaro.Communication.Display.Alge;
using evdaro.Communication.MainBackup;
using evdaro.Communication.Rtnm;
using evdaro.Competition;
using Xunit;

public class OutputTests
{
    /// <summary>
    /// Each case gives the display type together with the expected line with no time and the
    /// expected line with a time.
    /// </summary>
    [Theory]
    [InlineData(false, " 12    0:00 5", " 12  1:01.5 5")]
    [InlineData(true, " 12^   0:000 5", " 12^ 1:01.5 5")]
    public void DisplaysFormatAndSendChangedLinesAtOnceAndUnchangedOnesOncePerSecond(bool gaz, string empty, string withTime)
    {
        using var pty = new PseudoTerminalPair();
        var settings = gaz ? AlgeGazDisplaySettings.GetDefaultSettings() : AlgeDlineDisplaySettings.GetDefaultSettings();
        settings.Serial.PortName = pty.PortName;
        settings.Serial.UseHardwareHandshakeWhenNone = false;
        DisplayBase display = gaz ? new AlgeGazDisplay((AlgeGazDisplaySettings)settings) : new AlgeDlineDisplay((AlgeDlineDisplaySettings)settings);

        // With no time, a placeholder of zeros is shown; the first two arguments appear at the
        // right and at the left.
        Assert.Equal(empty, display.Format(5, 1012, null, Precision.Tenths));
        // 61.59 s at tenths is shown as 1:01.5, so the hundredths are cut off, not rounded up.
        Assert.Equal(withTime, display.Format(105, 12, Time.FromSeconds(61.59m), Precision.Tenths));

        var sent = new List<string>();
        display.LineSent += (s, e) => sent.Add(e.Line);
        display.Connect();
        TestHelpers.WaitFor(() => display.ConnectionState == ConnectionState.Connected);
        // The repeated "A" is not sent again, and the changed "B" goes out at once.
        display.ShowMessage("A");
        display.ShowMessage("A");
        display.ShowMessage("B");
        // After more than one second, the unchanged "B" is sent again.
        Thread.Sleep(1100);
        display.ShowMessage("B");

        Assert.Equal(new[] { "A\r", "B\r", "B\r" }, sent);
        // Six bytes reach the peer: three one-letter lines, each with a carriage return.
        Assert.Equal("A\rB\rB\r", string.Concat(Enumerable.Range(0, 6).Select(_ => (char)pty.Peer.ReadByte())));
        display.Disconnect();
    }

    [Fact]
    public void RtnmSendsRowsOfFixedWidthInChunks()
    {
        using var board = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        // Every row is made exactly 40 characters wide.
        var settings = new RtnmSettings { Columns = 40 };
        settings.UdpSender.RemotePort = ((IPEndPoint)board.Client.LocalEndPoint).Port;
        var rtnm = new RtnmCommunication(settings);
        rtnm.Connect();

        // A null row becomes 40 spaces, and the 50-character row is cut to 40, giving 120
        // characters in all.
        rtnm.SendLines(new[] { "first", null, new string('x', 50) });

        var sender = new IPEndPoint(IPAddress.Any, 0);
        var first = board.Receive(ref sender);
        var second = board.Receive(ref sender);
        Assert.Equal(new byte[] { 0x4A, 0x57, 0, 0 }, first[..4]);
        // The first datagram holds a 4-byte header, 104 text bytes and one trailing byte; the
        // remaining 16 text bytes go in the second.
        Assert.Equal(4 + 104 + 1, first.Length);
        Assert.Equal(new byte[] { 0x4A, 0x57, 0, 104 }, second[..4]);
        Assert.Equal(4 + 16 + 1, second.Length);
        Assert.Equal(0, first[^1]);
        var text = System.Text.Encoding.UTF8.GetString(first[4..^1]) + System.Text.Encoding.UTF8.GetString(second[4..^1]);
        // Joined together, the text of both datagrams is the three padded rows.
        Assert.Equal("first".PadRight(40) + new string(' ', 40) + new string('x', 40), text);
        rtnm.Disconnect();
    }

    [Fact]
    public void RelaySwitchesPulsesAndReportsFailedSends()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var settings = new BrainboxesRelaySettings();
        settings.TcpClient.RemoteHost = "127.0.0.1";
        settings.TcpClient.RemotePort = ((IPEndPoint)listener.LocalEndpoint).Port;
        var relay = new BrainboxesRelay(settings);
        relay.Connect();
        using var device = listener.AcceptTcpClient();
        TestHelpers.WaitFor(() => relay.ConnectionState == ConnectionState.Connected);

        // Switching relay 1 on sends "RLY1".
        relay.SetRelay(1, true);
        // A pulse to off sends "RLY0" and then, once 50 ms have passed, "RLY1" to return.
        relay.SetRelayPulse(1, false, TimeSpan.FromMilliseconds(50));

        // Fifteen bytes: three commands of four characters, each followed by a carriage return.
        Assert.Equal("RLY1\rRLY0\rRLY1\r", device.GetStream().ReadText(15));
        relay.Disconnect();
        listener.Stop();

        // Over UDP to a port where nobody listens, the refused command reaches the caller.
        settings.Layer = Layer.UdpSender;
        // A free UDP port, so the datagram is refused.
        settings.UdpSender.RemotePort = TestHelpers.FreeUdpPort();
        relay.Connect();
        relay.SetRelay(1, true);
        // The first send succeeds; the pause lets the refusal come back so that the next send
        // fails.
        Thread.Sleep(100);
        // The socket error is passed on to callers of SetRelay and of SetRelayPulse.
        Assert.Throws<SocketException>(() => relay.SetRelay(1, false));
        Assert.Throws<SocketException>(() => relay.SetRelayPulse(1, true, TimeSpan.FromMilliseconds(100)));
        relay.Disconnect();
    }

    [Fact]
    public void MainBackupHandlerAnnouncesEachState()
    {
        var handler = new MainBackupHandler(new MainBackupHandlerSettings { InitialState = MainBackupStates.Main });
        var states = new List<MainBackupStates>();
        handler.StateChanged += (s, e) => states.Add(e.State);

        // Initialize raises StateChanged for the initial state Main.
        handler.Initialize();
        handler.SetState(MainBackupStates.Backup);

        // Each state is reported once, in order.
        Assert.Equal(new[] { MainBackupStates.Main, MainBackupStates.Backup }, states);
        Assert.Equal(MainBackupStates.Backup, handler.State);
    }

    [Fact]
    public void StopwatchStartsStopsResumesAndCountsDownToZeroOnTheClock()
    {
        try
        {
            var watch = new Stopwatch();
            // Starts at 10 s, which is 100000.
            watch.StartAt(Time.FromSeconds(10));
            Assert.InRange(watch.Value.Value, 100000, 105000);

            watch.Stop();
            // Moves the clock while the watch is stopped; its value must stay where it was.
            Clock.Offset = TimeSpan.FromSeconds(-5);
            var stopped = watch.Value.Value;
            Assert.InRange(stopped, 100000, 105000);

            // After Resume, the watch counts on from the stopped value.
            watch.Resume();
            Clock.Offset = TimeSpan.FromSeconds(-8);
            // The offset goes from -5 s to -8 s, which adds 3 s, or 30000 to 35000 allowing for
            // run time.
            Assert.InRange(watch.Value.Value, stopped + 30000, stopped + 35000);

            // Counts down from 60 s.
            watch.StartCountdown(Time.FromSeconds(60));
            Clock.Offset = TimeSpan.FromSeconds(-28);
            // Going from -8 s to -28 s is 20 s, so about 40 s, or 400000, remain.
            Assert.InRange(watch.Value.Value, 395000, 400000);
            Clock.Offset = TimeSpan.FromSeconds(-98);
            // Going 90 s past the start of the countdown leaves 0 rather than a negative value.
            Assert.Equal(0, watch.Value.Value);
        }
        finally
        {
            // Clock is shared, so the offset is reset even if an assertion fails.
            Clock.Reset();
        }
    }
}

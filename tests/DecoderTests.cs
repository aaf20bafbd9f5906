/*
 * Feeds each timing decoder with text from the device side, either through a pseudo-terminal pair
 * for serial settings or through loopback TCP, and records the events each decoder raises. Times
 * are compared as whole ten-thousandths of a second since midnight, so 12:00:01.2345 becomes 43201
 * s times 10000 plus 2345, 432012345. The tests wait on a count of raised events, because decoding
 * happens on the layer's own thread after the write returns. The last test checks the catalogue of
 * settings classes and what each one creates.
 */
using System.Net;
using System.Net.Sockets;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Alge;
using evdaro.Communication.Timing.Evdaro;
using evdaro.Communication.Timing.Raceresult;
using evdaro.Communication.Timing.TagHeuer;
using Xunit;

public class DecoderTests
{
    [Fact]
    public void StopwatchLinesOverSerialRaiseTheirEvents()
    {
        using var pty = new PseudoTerminalPair();
        // The default stopwatch settings are bound to the pseudo terminal, and the test writes on
        // its other end.
        var timing = TimingHelpers.ConnectOverSerial(AlgeTimyStopwatchTimingSettings.GetDefaultSettings(), pty);
        var impulses = new List<ChannelEventArgs>();
        var runtimes = new List<ChannelTimeEventArgs>();
        var totals = new List<ChannelTimeInfoEventArgs>();
        var stages = new List<StageEventArgs>();
        var lines = new List<string>();
        timing.ImpulseReceived += (s, e) => impulses.Add(e);
        timing.RuntimeReceived += (s, e) => runtimes.Add(e);
        timing.TotaltimeReceived += (s, e) => totals.Add(e);
        timing.StageReceived += (s, e) => stages.Add(e);
        timing.LineReceived += (s, e) => lines.Add(e.Line);

        // Each line ends with a carriage return; together they cover an impulse, runtimes, a
        // duplicate, a total time, two stage letters and a runtime written with hours and three
        // decimals.
        pty.Write("C0012 c1  12:34:56.1234\rT0007 tn      12.3456  \rd0007 tm      13.0000 \rT0008 ct    1:02.5     \rA0003\ra0004\rT0009 tn  00:00:12.345\r");
        // All seven lines raise LineReceived, which makes that count the signal that decoding is
        // finished.
        TestHelpers.WaitFor(() => lines.Count == 7);

        Assert.Equal(5, impulses.Count);
        // 12:34:56.1234 gives 45296 s times 10000 plus 1234, 452961234.
        Assert.Equal(("c1", 452961234, ChannelTypes.Regular), (impulses[0].Name, impulses[0].EventTime.Value, impulses[0].Channel));
        // The third impulse comes from the line that starts with the lower-case d.
        Assert.Equal(ChannelTypes.Duplicated, impulses[2].Channel);
        // 12.3456 s gives 123456, and 00:00:12.345 gives 123450, since three decimals are scaled
        // to four.
        Assert.Equal(new[] { (7, 123456), (9, 123450) }, runtimes.Select(e => (e.Number, e.EventTime.Value)));
        // 1:02.5 is 62.5 s, which gives 625000.
        Assert.Equal((8, 625000), (totals.Single().Number, totals.Single().EventTime.Value));
        // Upper-case A is read as a finish and lower-case a as a start.
        Assert.Equal(new[] { (3, StageTypes.Finish), (4, StageTypes.Start) }, stages.Select(e => (e.Number, e.Type)));

        // The serial layer sends too: the printer command goes out framed.
        timing.PrintLine("Hello");
        // "FW;Hello" is eight characters; the ninth byte is the carriage return that is trimmed
        // away.
        Assert.Equal("FW;Hello", string.Concat(Enumerable.Range(0, 9).Select(_ => (char)pty.Peer.ReadByte())).TrimEnd('\r'));
        timing.Disconnect();
    }

    [Fact]
    public void PcTimerLinesOverSerialRaiseTheirEvents()
    {
        using var pty = new PseudoTerminalPair();
        // The settings are cast to their concrete type so that a decoding option can be switched
        // after connecting.
        var settings = (AlgeTimyPcTimerTimingSettings)AlgeTimyPcTimerTimingSettings.GetDefaultSettings();
        var timing = TimingHelpers.ConnectOverSerial(settings, pty);
        var heartbeats = new List<TimeEventArgs>();
        var states = new List<bool[]>();
        var stages = new List<StageEventArgs>();
        var impulses = new List<ChannelEventArgs>();
        timing.HeartbeatReceived += (s, e) => heartbeats.Add(e);
        // The array is cloned so that the recorded flags keep the values they had when the event
        // was raised.
        timing.ChannelStatesReceived += (s, e) => states.Add((bool[])e.Flags.Clone());
        timing.StageReceived += (s, e) => stages.Add(e);
        timing.ImpulseReceived += (s, e) => impulses.Add(e);

        // Holds a heartbeat, a channel-state line, a stage, and two impulses of different shapes.
        pty.Write("12:34:56.1\r12:34:56.1             CB\rA0003\rP0004 120 12:00:01.2345\rC0005 34  12:00:02     \r");
        TestHelpers.WaitFor(() => impulses.Count == 2);
        // Changed on the live settings object, so only lines decoded after this point use
        // three-letter channel names.
        settings.UseChannelWithThreeLetters = true;
        pty.Write("P0004 120 12:00:01.2345\r");
        TestHelpers.WaitFor(() => impulses.Count == 3);

        // 12:34:56.1 gives 452961000.
        Assert.Equal(452961000, heartbeats.Single().EventTime.Value);
        Assert.Equal(new[] { true, true, false, false, false, false, false, true, false, false }, states.Single());
        // For this device, A is a start.
        Assert.Equal((3, StageTypes.Start), (stages.Single().Number, stages.Single().Type));
        // With the default option, the channel field "120" is shortened to "12"; the time
        // 12:00:01.2345 gives 432012345.
        Assert.Equal(("12", 4, true, 432012345), (impulses[0].Name, impulses[0].Number, impulses[0].IsActive, impulses[0].EventTime.Value));
        Assert.Equal(("34", "memy", false), (impulses[1].Name, impulses[1].Text, impulses[1].IsActive));
        // After the option is switched, the same line keeps all three letters.
        Assert.Equal("120", impulses[2].Name);
        timing.Disconnect();
    }

    [Fact]
    public void BackupStageAndImpulseLinesOverSerialRaiseTheirEvents()
    {
        using var pty = new PseudoTerminalPair();
        var timing = TimingHelpers.ConnectOverSerial(AlgeTimyBackupTimingSettings.GetDefaultSettings(), pty);
        var stages = new List<StageEventArgs>();
        var impulses = new List<ChannelEventArgs>();
        var lines = new List<string>();
        timing.StageReceived += (s, e) => stages.Add(e);
        timing.ImpulseReceived += (s, e) => impulses.Add(e);
        timing.LineReceived += (s, e) => lines.Add(e.Line);

        // The line starting with ZZ raises no impulse, yet it still counts toward the five lines
        // received.
        pty.Write("X0005\rY0005\rU1006 07* 12:00:01.2345\rM3006 08  12:00:02.5   \rZZ006 09  12:00:03\r");
        TestHelpers.WaitFor(() => lines.Count == 5);

        Assert.Equal(new[] { StageTypes.Start, StageTypes.Finish }, stages.Select(e => e.Type));
        // U1006 with 07* gives an active impulse with text 1006; M3006 gives an inactive one with
        // text MISSING and 12:00:02.5, 432025000.
        Assert.Equal(new[] { ("1006", "07", true, 432012345), ("MISSING", "08", false, 432025000) },
            impulses.Select(e => (e.Text, e.Name, e.IsActive, e.EventTime.Value)));
        timing.Disconnect();
    }

    [Fact]
    public void TagHeuerImpulsesCarryTheirMarker()
    {
        using var pty = new PseudoTerminalPair();
        var timing = TimingHelpers.ConnectOverSerial(TagHeuerTHCOM08TimingSettings.GetDefaultSettings(), pty);
        var impulses = new List<ChannelEventArgs>();
        var lines = new List<string>();
        timing.ImpulseReceived += (s, e) => impulses.Add(e);
        timing.LineReceived += (s, e) => lines.Add(e.Line);

        // These lines end with a carriage return and line feed.
        pty.Write("TN 0012 0003 M1 12:00:01.2345\r\nT= 0013 0003 M1 12:00:02.0000\r\nTC 0014 0003 M1 12:00:03.0000\r\nTX 0015 0003 M1 12:00:04.0000\r\n");
        TestHelpers.WaitFor(() => lines.Count == 4);

        // The TX line raises no impulse; TN, T= and TC map to Regular, Duplicated and Deleted.
        Assert.Equal(new[] { (12, ChannelTypes.Regular), (13, ChannelTypes.Duplicated), (14, ChannelTypes.Deleted) },
            impulses.Select(e => (e.Number, e.Channel)));
        Assert.Equal(("M1", 432012345), (impulses[0].Name, impulses[0].EventTime.Value));
        timing.Disconnect();
    }

    [Fact]
    public void RaceresultDecoderGreetsAndReadsPassingsInPushMode()
    {
        // Port 0 lets the system pick a free loopback port, which is then read back for the
        // settings.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var settings = (RaceresultDecoderTimingSettings)RaceresultDecoderTimingSettings.GetDefaultSettings();
        settings.TcpClient.RemoteHost = "127.0.0.1";
        settings.TcpClient.RemotePort = ((IPEndPoint)listener.LocalEndpoint).Port;
        var timing = Timing.Create(settings, null);
        var passings = new List<ChannelStateEventArgs>();
        var impulses = new List<ChannelEventArgs>();
        timing.PassingReceived += (s, e) => passings.Add(e);
        timing.ImpulseReceived += (s, e) => impulses.Add(e);

        timing.Connect();
        using var decoder = listener.AcceptTcpClient();
        using var reader = new StreamReader(decoder.GetStream());
        // On connecting, the decoder sends two command lines; the second one ends in 1 when push
        // passings are on.
        Assert.Equal("NF*", reader.ReadLine(5000));
        Assert.Equal("NR*1*", reader.ReadLine(5000));

        var writer = new StreamWriter(decoder.GetStream()) { AutoFlush = true };
        // Only the first line carries transponder 123 with Lap and 2; the other three become
        // impulses, and their waited-for count marks the end of decoding.
        writer.Write("5;123;0;12:00:01.234;0;A;80;1;0;Lap;2;P\r\n6;9;0;12:00:02;0;P\r\n7;0;0;12:00:03;0;A\r\n8;10;0;12:00:04;0;\r\n");
        TestHelpers.WaitFor(() => impulses.Count == 3);

        var passing = Assert.Single(passings);
        // Lap and 2 are joined as "Lap 2"; 12:00:01.234 gives 432012340.
        Assert.Equal((123, "Lap 2", true, 432012340), (passing.Number, passing.Name, passing.IsActive, passing.EventTime.Value));
        Assert.All(impulses, e => Assert.Equal("Ziellinie", e.Name));
        // A line of this shape is rejected, and the call returns false.
        Assert.False(timing.ParseLine("P;9;123;0;12:00:05;0"));
        timing.Disconnect();
        listener.Stop();
    }

    [Fact]
    public void RaceresultDecoderOnTheServerLayerGreetsClientsAndPullsMessages()
    {
        var settings = (RaceresultDecoderTimingSettings)RaceresultDecoderTimingSettings.GetDefaultSettings();
        settings.UsePushPassings = false;
        // Running as a TCP server with push turned off.
        settings.Layer = Layer.TcpServer;
        settings.TcpServer.LocalPort = TestHelpers.FreeTcpPort();
        var timing = Timing.Create(settings, null);
        var clients = new List<ClientStateEventArgs>();
        timing.ClientConnectionStateChanged += (s, e) => clients.Add(e);
        timing.Connect();

        using var decoder = new TcpClient("127.0.0.1", settings.TcpServer.LocalPort);
        using var reader = new StreamReader(decoder.GetStream());
        Assert.Equal("NF*", reader.ReadLine(5000));
        // With push off, the greeting ends in 0 rather than 1.
        Assert.Equal("NR*0*", reader.ReadLine(5000));
        Assert.Equal(ConnectionState.Connected, clients.Single().State);

        var writer = new StreamWriter(decoder.GetStream()) { AutoFlush = true };
        writer.Write("10;123;0;12:00:01;0;A\r\n#MSGRECEIVED;15\r\n");
        // Each message-count line from the decoder is answered with a request line that depends on
        // it.
        Assert.Equal("11;#MSGRECEIVED;15", reader.ReadLine(5000));
        writer.Write("#MSGRECEIVED;3\r\n");
        Assert.Equal("1;#MSGRECEIVED;3", reader.ReadLine(5000));
        timing.Disconnect();
    }

    [Fact]
    public void RawDataExporterReadsWhatAClientOfItsServerSends()
    {
        var settings = (RaceresultRawDataExporterTimingSettings)RaceresultRawDataExporterTimingSettings.GetDefaultSettings();
        settings.TcpServer.LocalPort = TestHelpers.FreeTcpPort();
        var timing = Timing.Create(settings, null);
        var passings = new List<ChannelStateEventArgs>();
        var impulses = new List<ChannelEventArgs>();
        timing.PassingReceived += (s, e) => passings.Add(e);
        timing.ImpulseReceived += (s, e) => impulses.Add(e);
        timing.Connect();

        using var exporter = new TcpClient("127.0.0.1", settings.TcpServer.LocalPort);
        var writer = new StreamWriter(exporter.GetStream()) { AutoFlush = true };
        // Fields are separated by spaces, and the time is seconds since midnight: 43201.234 gives
        // 432012340, and 43202:5 is read as 43202.5, giving 432025000.
        writer.Write("12 123 x 43201.234 d C 80 a b Lap 2\r\n13 0 x 43202:5 d C\r\n");
        TestHelpers.WaitFor(() => impulses.Count == 1);

        var passing = Assert.Single(passings);
        Assert.Equal((123, "Lap 2", 432012340), (passing.Number, passing.Name, passing.EventTime.Value));
        Assert.Equal(("Ziellinie", 432025000), (impulses[0].Name, impulses[0].EventTime.Value));
        // A line with too few fields is rejected.
        Assert.False(timing.ParseLine("14 123 x 43203.1"));
        timing.Disconnect();
    }

    [Fact]
    public void TransponderToolPassingsAndImpulses()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var settings = EvdaroTransponderToolTimingSettings.GetDefaultSettings();
        settings.TcpClient.RemoteHost = "127.0.0.1";
        settings.TcpClient.RemotePort = ((IPEndPoint)listener.LocalEndpoint).Port;
        var timing = Timing.Create(settings, null);
        var passings = new List<ChannelStateEventArgs>();
        var impulses = new List<ChannelEventArgs>();
        timing.PassingReceived += (s, e) => passings.Add(e);
        timing.ImpulseReceived += (s, e) => impulses.Add(e);
        timing.Connect();

        using var tool = listener.AcceptTcpClient();
        var writer = new StreamWriter(tool.GetStream()) { AutoFlush = true };
        // Sends six passings whose last field runs from 0 to 5, each at its own second.
        for (var type = 0; type < 6; type++)
            writer.Write($"ZS;Runner;{100 + type};12:00:0{type};{type}\r");
        // A Z7 line is an impulse; its last field, 1, marks it as a duplicate, the same as for
        // passings.
        writer.Write("Z7;Finish;3;12:00:09.5;1\r");
        TestHelpers.WaitFor(() => impulses.Count == 1);

        // The last field maps 0 and 3 and 4 to Regular, 1 to Duplicated, 2 to Totzeit and 5 to
        // Deleted.
        Assert.Equal(new[] { ChannelTypes.Regular, ChannelTypes.Duplicated, ChannelTypes.Totzeit, ChannelTypes.Regular, ChannelTypes.Regular, ChannelTypes.Deleted },
            passings.Select(e => e.Channel));
        // 12:00:01 gives 432010000.
        Assert.Equal(("Runner", 101, 432010000), (passings[1].Name, passings[1].Number, passings[1].EventTime.Value));
        Assert.Equal(("Finish", 3, ChannelTypes.Duplicated, 432095000), (impulses[0].Name, impulses[0].Number, impulses[0].Channel, impulses[0].EventTime.Value));
        timing.Disconnect();
        listener.Stop();
    }

    [Fact]
    public void CatalogueListsEverySettingsClassWithDefaultsAndName()
    {
        var types = TimingSettings.AllTimingSettingsTypes;

        // Lists the seven classes in name order.
        Assert.Equal(new[] { "AlgeTimyBackupTimingSettings", "AlgeTimyPcTimerTimingSettings", "AlgeTimyStopwatchTimingSettings",
            "EvdaroTransponderToolTimingSettings", "RaceresultDecoderTimingSettings", "RaceresultRawDataExporterTimingSettings",
            "TagHeuerTHCOM08TimingSettings" }, types.Select(t => t.Name));
        var exporter = TimingSettings.CreateTimingSettings(typeof(RaceresultRawDataExporterTimingSettings));
        // The raw data exporter defaults to the TCP server layer on port 3602.
        Assert.Equal((Layer.TcpServer, 3602), (exporter.Layer, exporter.TcpServer.LocalPort));
        // Every listed type can be built by CreateTimingSettings as an instance of itself.
        Assert.All(types, t => Assert.IsType(t, TimingSettings.CreateTimingSettings(t)));
        Assert.Equal("ALGE Timy Stopwatch", TimingSettings.CreateTimingSettings(typeof(AlgeTimyStopwatchTimingSettings)).DisplayName);
        // No display name may contain an exclamation mark.
        Assert.All(types, t => Assert.DoesNotContain("!", TimingSettings.CreateTimingSettings(t).DisplayName));
    }
}

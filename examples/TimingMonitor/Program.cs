/*
 * Builds settings of the timing class named in the first argument and points them at the transport
 * given by the next arguments. It then prints every event the resulting decoder raises, one tagged
 * line each, until Enter is pressed. With too few arguments it prints usage and the class names
 * and returns 1.
 */
using evdaro.Communication;
using evdaro.Communication.Timing;

// Prints what a timing decoder receives, until Enter is pressed.
// Usage: TimingMonitor <TimingSettings class> tcp-client host:port | tcp-server port | udp port | serial name [baud]
if (args.Length < 3)
{
    Console.WriteLine("Usage: TimingMonitor <TimingSettings class> tcp-client host:port | tcp-server port | udp port | serial name [baud]");
    Console.WriteLine("Classes: " + string.Join(", ", TimingSettings.AllTimingSettingsTypes.Select(t => t.Name)));
    return 1;
}

// The class name must match a type name exactly; an unknown or missing name makes Single throw,
// and the program ends with that exception.
var type = TimingSettings.AllTimingSettingsTypes.Single(t => t.Name == args[0]);
var settings = TimingSettings.CreateTimingSettings(type);
switch (args[1])
{
    case "tcp-client":
        settings.Layer = Layer.TcpClient;
        // The third argument is split at ':', so "timer:3601" gives host "timer" and port 3601; an
        // argument without a colon fails at index 1.
        settings.TcpClient.RemoteHost = args[2].Split(':')[0];
        settings.TcpClient.RemotePort = int.Parse(args[2].Split(':')[1]);
        break;
    case "tcp-server":
        settings.Layer = Layer.TcpServer;
        settings.TcpServer.LocalPort = int.Parse(args[2]);
        break;
    case "udp":
        settings.Layer = Layer.UdpReceiver;
        settings.UdpReceiver.ListeningPort = int.Parse(args[2]);
        break;
    case "serial":
        settings.Layer = Layer.Serial;
        settings.Serial.PortName = args[2];
        // Without a fourth argument the baud rate stays at the value the settings class created.
        settings.Serial.Baudrate = args.Length > 3 ? int.Parse(args[3]) : settings.Serial.Baudrate;
        break;
}

var timing = Timing.Create(settings, null);
timing.ConnectionStateChanged += (s, e) => Console.WriteLine($"state     {e.State}");
timing.LineReceived += (s, e) => Console.WriteLine($"line      {e.Line}");
timing.HeartbeatReceived += (s, e) => Console.WriteLine($"heartbeat {e.EventTime}");
// Each flag becomes one digit, so the flags true, false, true print as 101.
timing.ChannelStatesReceived += (s, e) => Console.WriteLine($"channels  {e.EventTime} {string.Concat(e.Flags.Select(f => f ? '1' : '0'))}");
timing.ImpulseReceived += (s, e) => Console.WriteLine($"impulse   {e.Text} {e.Name} {e.EventTime} {e.Channel}");
timing.StageReceived += (s, e) => Console.WriteLine($"stage     {e.Name} {e.Type}");
timing.PassingReceived += (s, e) => Console.WriteLine($"passing   {e.Text} {e.Name} {e.EventTime} {e.Channel}");
timing.RuntimeReceived += (s, e) => Console.WriteLine($"runtime   {e.Text} {e.EventTime} {e.Type}");
timing.TotaltimeReceived += (s, e) => Console.WriteLine($"totaltime {e.Text} {e.EventTime} {e.Type}");

Console.WriteLine($"Listening: {settings}");
timing.Connect();
Console.ReadLine();
timing.Disconnect();
return 0;

/*
 * Support code for tests that wait on other threads, need an unused loopback port, or talk to a
 * serial device. WaitFor polls a condition, and the stream extensions read with a bounded wait.
 * PseudoTerminalPair starts socat to join two pseudo-terminals whose links live in a temporary
 * folder. TimingHelpers puts a timing's serial port on one end of such a pair and blocks until it
 * reports Connected, so a test can then write to the other end.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// Waiting for what arrives on other threads, free loopback ports, and pseudo-terminal pairs.
/// </summary>
static class TestHelpers
{
    public static void WaitFor(Func<bool> condition, int milliseconds = 5000)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        // The condition is checked before the clock, so one that already holds returns at once;
        // otherwise it is polled every 10 ms until the limit has passed.
        while (!condition())
        {
            if (watch.ElapsedMilliseconds > milliseconds)
                throw new TimeoutException("The condition was not met in time.");
            Thread.Sleep(10);
        }
    }

    public static int FreeTcpPort()
    {
        // Port 0 lets the system pick an unused port, and stopping the listener frees it again for
        // the test to bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static int FreeUdpPort()
    {
        using var socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)socket.Client.LocalEndPoint).Port;
    }

    public static string ReadText(this Stream stream, int count)
    {
        var buffer = new byte[count];
        stream.ReadTimeout = 5000;
        // ReadExactly blocks until count bytes have arrived and throws EndOfStreamException if the
        // stream ends first; the timeout set above bounds the wait.
        stream.ReadExactly(buffer);
        return System.Text.Encoding.UTF8.GetString(buffer);
    }

    public static string ReadLine(this StreamReader reader, int milliseconds = 5000)
    {
        var task = reader.ReadLineAsync();
        if (!task.Wait(milliseconds))
            throw new TimeoutException("No line arrived in time.");
        // Result is null once the reader has reached the end of the stream.
        return task.Result;
    }
}

/// <summary>
/// Two pseudo-terminals joined by socat: what is written to one end is read at the other.
/// </summary>
sealed class PseudoTerminalPair : IDisposable
{
    private readonly Process socat;
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public string PortName => Path.Combine(folder, "a");
    public FileStream Peer { get; }

    public PseudoTerminalPair()
    {
        // Both ends are raw with echo off, so bytes pass through unchanged and nothing written
        // comes back to the writer.
        socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={PortName} pty,raw,echo=0,link={folder}/b")
        {
            RedirectStandardError = true
        });
        TestHelpers.WaitFor(() => File.Exists(PortName) && File.Exists($"{folder}/b"));
        // The b end is opened with a one-byte buffer, so reads and writes reach the
        // pseudo-terminal without being held back.
        Peer = new FileStream($"{folder}/b", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1, false);
    }

    public void Write(string text)
    {
        var bytes = System.Text.Encoding.ASCII.GetBytes(text);
        Peer.Write(bytes);
        Peer.Flush();
    }

    public void Dispose()
    {
        Peer.Dispose();
        socat.Kill();
        socat.Dispose();
        // The peer is closed and socat stopped first; deleting the folder last removes both links.
        Directory.Delete(folder, true);
    }
}

static class TimingHelpers
{
    /// <summary>
    /// The decoder of the settings on the pseudo-terminal: only the port is switched, and the
    /// modem lines a pseudo-terminal lacks are left alone.
    /// </summary>
    public static evdaro.Communication.Timing.Timing ConnectOverSerial(evdaro.Communication.Timing.TimingSettings settings, PseudoTerminalPair pty)
    {
        // The caller's settings object is changed in place.
        settings.Serial.PortName = pty.PortName;
        settings.Serial.UseHardwareHandshakeWhenNone = false;
        var timing = evdaro.Communication.Timing.Timing.Create(settings, null);
        timing.Connect();
        TestHelpers.WaitFor(() => timing.ConnectionState == evdaro.Communication.ConnectionState.Connected);
        return timing;
    }
}

using System.Net.Sockets;

internal static class SocketConfigurator
{
    /// <summary>
    /// Closing the socket drops it at once instead of lingering to send what is left.
    /// </summary>
    public static void ConfigureForImmediateClose(TcpClient tcpClient)
    {
        tcpClient.LingerState = new LingerOption(true, 0);
    }
}

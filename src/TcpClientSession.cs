/*
 * Wraps one accepted TcpClient as a line-delimited connection for the server transport. It reports
 * Connected at once, never connects by itself and looks up the peer's host name in the background.
 * Disconnect closes the socket and reports Disconnected, which the server takes as the session
 * leaving.
 */
using evdaro.Communication;
using System;
using System.Net;
using System.Net.Sockets;

class TcpClientSession : LineDelimitedConnection
{
    readonly TcpServerTransport Server;

    readonly TcpClient TcpClient;

    public IPEndPoint RemoteEndPoint { get; set; }

    public string HostName { get; set; }

    public TcpClientSession(TcpServerTransport server, CommunicationSettings settings, TcpClient tcpClient) : base(server, settings, false)
    {
        Server = server;
        TcpClient = tcpClient;
        autoConnect = false;

        RemoteEndPoint = (IPEndPoint)tcpClient.Client.RemoteEndPoint;

        try
        {
            // HostName stays null until this lookup completes, and stays null if the lookup fails.
            Dns.BeginGetHostEntry(RemoteEndPoint.Address, AfterHostLookup, null);
        }
        catch (Exception)
        {
        }

        ChangeConnectionState(ConnectionState.Connected);
    }

    void AfterHostLookup(IAsyncResult result)
    {
        try
        {
            IPHostEntry hostEntry = Dns.EndGetHostEntry(result);
            HostName = hostEntry.HostName;
        }
        catch (Exception)
        {
        }
    }

    public override void Disconnect()
    {
        TcpClient.Close();
        ChangeConnectionState(ConnectionState.Disconnected);
    }

    /// <summary>
    /// A session has no settings of its own and answers with the server's.
    /// </summary>
    public override object GetSettings() => Server.GetSettings();
}

/*
 * Listens for TCP clients on every local interface and keeps one session per accepted client. Each
 * session's events are passed on as the server's own events, tagged with the session. Any send
 * goes to every session connected at that moment. A single accept is pending at a time: each
 * completion handles its client and then starts the next accept. Disconnect clears the listener,
 * which ends that loop.
 */
using evdaro.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

class TcpServerTransport : CommunicationBase
{
    readonly evdaro.Communication.Communication Communication;

    TcpListener Listener;

    /// <summary>
    /// Guarded by its own lock, because accept callbacks, session events and sends can run on
    /// different threads.
    /// </summary>
    readonly List<TcpClientSession> Clients = new();

    public int ClientCount
    {
        get
        {
            lock (Clients)
            {
                return Clients.Count;
            }
        }
    }

    public TcpServerTransport(evdaro.Communication.Communication communication) : base(false)
    {
        Communication = communication;
    }

    public override void Connect()
    {
        ChangeConnectionState(ConnectionState.Connecting);

        // IPAddress.Any accepts connections on all interfaces, on LocalPort (4001 unless set).
        IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, Communication.Settings.TcpServer.LocalPort);

        Listener = new TcpListener(endPoint);

        Listener.Start();

        ChangeConnectionState(ConnectionState.Connected);

        // Accepting starts only after Connected is reported.
        StartListen();
    }

    void StartListen()
    {
        try
        {
            // A null listener means Disconnect has run, so no further accept is started.
            if (Listener == null) return;
            Listener.BeginAcceptTcpClient(AfterClientConnection, null);
        }
        catch (Exception)
        {
        }
    }

    void AfterClientConnection(IAsyncResult result)
    {
        try
        {
            if (Listener != null)
            {
                // After Listener.Stop this throws and control goes to the catch. There the
                // disconnect flag prevents a restart.
                TcpClient tcpClient = Listener.EndAcceptTcpClient(result);

                TcpClientSession newClient = new TcpClientSession(this, Communication.Settings, tcpClient);

                newClient.ConnectionStateChanged += Client_ConnectionStateChanged;
                newClient.ObjectReceived += Client_ObjectReceived;
                newClient.LineReceived += Client_LineReceived;

                newClient.LineSent += Client_LineSent;
                newClient.ObjectSent += Client_ObjectSent;

                // The session starts reading and is added only after its handlers are attached, so
                // no event from it is lost.
                newClient.SetStream(tcpClient.GetStream());
                lock (Clients)
                {
                    Clients.Add(newClient);
                }

                OnClientConnectionStateChanged(new ClientStateEventArgs(newClient, newClient.RemoteEndPoint, ConnectionState.Connected));
            }
        }
        catch (Exception)
        {
            // disconnectRequested false means the failure did not come from Disconnect, so the
            // server restarts after a one second pause.
            if (disconnectRequested is false)
            {
                Thread.Sleep(1000);
                Reconnect();
            }
        }
        // Runs after success and after failure alike, which keeps the next accept pending.
        StartListen();
    }

    void Client_LineSent(object sender, LineSentEventArgs e)
    {
        // Context identifies the session, so subscribers can tell which client the event came
        // from. The three handlers below do the same.
        e.Context = sender as TcpClientSession;   
        OnLineSent(e);
    }
    void Client_ObjectSent(object sender, ObjectSentEventArgs e)
    {
        e.Context = sender as TcpClientSession;
        OnObjectSent(e);
    }

    void Client_LineReceived(object sender, LineReceivedEventArgs e)
    {
        e.Context = sender as TcpClientSession;
        OnLineReceived(e);
    }

    void Client_ObjectReceived(object sender, ObjectReceivedEventArgs e)
    {
        e.Context = sender as TcpClientSession;
        OnObjectReceived(e);
    }

    /// <summary>
    /// Every state change a session raises after being attached is treated as its departure. The
    /// session is removed, detached and reported as Disconnected.
    /// </summary>
    void Client_ConnectionStateChanged(object sender, ConnectionStateEventArgs e)
    {
        TcpClientSession client = sender as TcpClientSession;

        lock (Clients)
        {
            Clients.Remove(client);
        }

        // Detaching means a later event from this session is not passed on again.
        client.ConnectionStateChanged -= Client_ConnectionStateChanged;
        client.ObjectReceived -= Client_ObjectReceived;
        client.LineReceived -= Client_LineReceived;
        client.LineSent -= Client_LineSent;
        client.ObjectSent -= Client_ObjectSent;

        OnClientConnectionStateChanged(new ClientStateEventArgs(client, client.RemoteEndPoint, ConnectionState.Disconnected));
    }

    public override void Disconnect()
    {
        disconnectRequested = true;

        try
        {
            Listener.Stop();
        }
        catch (Exception)
        {
        }
        finally
        {
            Listener = null;
        }

        // Each session leaves through its own state change, which removes it from the list.
        List<TcpClientSession> clients;
        lock (Clients)
        {
            // Session Disconnect calls back into Client_ConnectionStateChanged, which removes
            // items from Clients. Iterating a copy avoids changing the list being walked, and
            // avoids holding the lock during those calls.
            clients = Clients.ToList();
        }

        clients.ForEach(client => client.Disconnect());

        ChangeConnectionState(ConnectionState.Disconnected);
    }

    public override void Send(object obj)
    {
        List<TcpClientSession> clients;
        lock (Clients)
        {
            clients = Clients.ToList();
        }

        // The object is serialized once, with the first session, and the same bytes go to every
        // session. For three clients that is one Serialize and three Send calls. With no clients
        // nothing is serialized.
        TcpClientSession firstClient = clients.FirstOrDefault();
        if (firstClient is null) return;

        byte[] bytes = firstClient.Serialize(obj);

        clients.ForEach(client => client.Send(bytes));
    }
    public override void Send(byte[] data)
    {
        // Like every send here, this copies the list under the lock and sends outside it, so a
        // slow client write does not block accepts or removals.
        List<TcpClientSession> clients;

        lock (Clients)
        {
            clients = Clients.ToList();
        }

        clients.ForEach(client => client.Send(data));
    }
    public override void Send(byte[] bytes, int offset, int size)
    {
        List<TcpClientSession> clients;

        lock (Clients)
        {
            clients = Clients.ToList();
        }

        clients.ForEach(client => client.Send(bytes, offset, size));
    }

    public override void SendPlain(string text)
    {
        List<TcpClientSession> clients;

        lock (Clients)
        {
            clients = Clients.ToList();
        }

        clients.ForEach(client => client.SendPlain(text));
    }
    public override void SendEncapsulated(string text)
    {
        List<TcpClientSession> clients;

        lock (Clients)
        {
            clients = Clients.ToList();
        }

        clients.ForEach(client => client.SendEncapsulated(text));
    }

    public override object GetSettings() => Communication.Settings;

}

using System;
using System.Collections.Generic;
using System.Linq;
using evdaro.Communication;

/// <summary>
/// Several communications as one: one combined state over the enabled ones, their state events
/// passed on, and connect, reconnect and disconnect for all of them.
/// </summary>
internal class ConnectionManager
{
    public List<evdaro.Communication.Communication> Communications { get; }

    public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;
    public event EventHandler<ClientStateEventArgs> ClientConnectionStateChanged;

    public ConnectionManager(params evdaro.Communication.Communication[] communications)
    {
        Communications = communications.ToList();
        foreach (var communication in Communications)
        {
            communication.ConnectionStateChanged += (s, e) => ConnectionStateChanged?.Invoke(s, e);
            communication.ClientConnectionStateChanged += (s, e) => ClientConnectionStateChanged?.Invoke(s, e);
        }
    }

    /// <summary>
    /// Disconnected when every enabled communication is (or none is enabled), Connected when all
    /// are, else Connecting.
    /// </summary>
    public ConnectionState ConnectionState
    {
        get
        {
            var enabled = Communications.Where(c => c.Settings.Enabled).ToList();
            if (enabled.All(c => c.ConnectionState == ConnectionState.Disconnected))
                return ConnectionState.Disconnected;
            if (enabled.All(c => c.ConnectionState == ConnectionState.Connected))
                return ConnectionState.Connected;
            return ConnectionState.Connecting;
        }
    }

    public void Connect() => Communications.ForEach(c => c.Connect());

    public void Reconnect() => Communications.ForEach(c => c.Reconnect());

    public void Disconnect() => Communications.ForEach(c => c.Disconnect());
}

/// <summary>
/// The connection manager of the ports of several communication owners.
/// </summary>
internal class PortConnectionManager : ConnectionManager
{
    public List<CommunicationOwner> Ports { get; }

    public PortConnectionManager(params CommunicationOwner[] ports) : base(ports.Select(p => p.Port).ToArray())
    {
        Ports = ports.ToList();
    }
}

namespace evdaro.Communication.Tcp;

[Serializable]
public class TcpClientSettings
{
    /// <summary>
    /// Formats as "host:port", for example "localhost:4001" with the default values.
    /// </summary>
    public override string ToString()
    {
        return $"{RemoteHost}:{RemotePort}";
    }

    /// <summary>
    /// Gets or sets the client's remote host.
    /// </summary>
    /// <value>The client's remote host.</value>
    public string RemoteHost { get; set; } = "localhost";

    /// <summary>
    /// Gets or sets the clients remote port.
    /// </summary>
    /// <value>The clients remote port.</value>
    public int RemotePort { get; set; } = 4001;

}

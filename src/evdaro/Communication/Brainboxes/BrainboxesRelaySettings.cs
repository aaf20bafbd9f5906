/*
 * Default settings for the Brainboxes relay: a TCP client layer with remote port 9500, while other
 * fields keep their base defaults.
 */
using System;

namespace evdaro.Communication.Brainboxes
{
    [Serializable]
    public class BrainboxesRelaySettings : CommunicationSettings
    {
        public BrainboxesRelaySettings()
        {
            Layer = evdaro.Communication.Layer.TcpClient;

            TcpClient.RemotePort = 9500;
        }
    }
}

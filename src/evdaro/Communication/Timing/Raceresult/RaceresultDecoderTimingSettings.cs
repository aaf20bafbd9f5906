/*
 * Holds the decoder settings: push passings are on and no protocol is forced by default.
 * GetDefaultSettings gives a line-based TCP client on port 3601 with CR LF line ends.
 */
using System;

namespace evdaro.Communication.Timing.Raceresult
{
    [Serializable]
    public class RaceresultDecoderTimingSettings : TimingSettings
    {   
        /// <summary>
        /// When true, SendInit requests push mode and #MSGRECEIVED notices go unanswered.
        /// </summary>
        public bool UsePushPassings { get; set; } = true;

       
        public int MarkerBib { get; set; }

       
        public string ForceProtocol { get; set; } = "";

        public static TimingSettings GetDefaultSettings()
        {
            var raceresultdecoderSettings = new RaceresultDecoderTimingSettings();
            raceresultdecoderSettings.Serialization = Serialization.Lines;
            raceresultdecoderSettings.Layer = Layer.TcpClient;
            raceresultdecoderSettings.TcpClient = new Tcp.TcpClientSettings() { RemoteHost = "IpOfDecoder", RemotePort = 3601 };
            raceresultdecoderSettings.LineEnd = new byte[] { 13, 10 };
            return raceresultdecoderSettings;
        }
    }
}

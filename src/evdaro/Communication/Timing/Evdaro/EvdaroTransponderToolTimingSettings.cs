/*
 * Supplies default settings for the transponder tool connection: lines read as a TCP client from
 * remote port 4445.
 */
using System;
using evdaro.Communication.Tcp;
using evdaro.Communication.Timing;

namespace evdaro.Communication.Timing.Evdaro
{
    [Serializable]
    public class EvdaroTransponderToolTimingSettings:TimingSettings
    {
        static public TimingSettings GetDefaultSettings()
        {
            // Each call builds a fresh object, so changing one caller's host or port leaves other
            // defaults untouched.
            return new EvdaroTransponderToolTimingSettings()
            {
                Serialization = Serialization.Lines,
                Layer = Layer.TcpClient,
                TcpClient = new TcpClientSettings()
                {
                    RemoteHost = "IpOfTransponderTool",
                    RemotePort = 4445
                }
            };
        }
    }
}

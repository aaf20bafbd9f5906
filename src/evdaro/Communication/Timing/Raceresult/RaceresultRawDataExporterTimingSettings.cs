/*
 * MarkerBib names the bib that is treated as a line impulse. GetDefaultSettings listens as a TCP
 * server on local port 3602 and uses CR LF line ends.
 */
using System;
using evdaro.Competition;

namespace evdaro.Communication.Timing.Raceresult
{
    [Serializable]
    public class RaceresultRawDataExporterTimingSettings : TimingSettings
    {   
        public int MarkerBib { get; set; }

        public static TimingSettings GetDefaultSettings()
        {
            var raceresultrawdataexportSettings = new RaceresultRawDataExporterTimingSettings();
            raceresultrawdataexportSettings.Serialization = Serialization.Lines;
            raceresultrawdataexportSettings.Layer = Layer.TcpServer;
            raceresultrawdataexportSettings.TcpServer = new Tcp.TcpServerSettings() { LocalPort = 3602 };
            raceresultrawdataexportSettings.LineEnd = new byte[] { 13, 10 };
            return raceresultrawdataexportSettings;
        }
    }
}

/*
 * Display settings that default to 16 columns by 3 rows, sent as lines by a UDP sender.
 */
using System.Net.Sockets;

using evdaro.Extensions;

namespace evdaro.Communication.Rtnm
{
    public class RtnmSettings : CommunicationSettings
    {

        /// <summary>
        /// Not validated; with 0 columns every line is cut to empty and SendLines sends no packets.
        /// </summary>
        public int Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        public int Rows
        {
            get { return rows; }
            set { rows = value; }
        }

        private int columns = 16;
        private int rows = 3;

        public RtnmSettings()
        {
            Layer = Layer.UdpSender;
            Serialization = Serialization.Lines;
            UdpSender.RemotePort = 51702;
        }
    }
}

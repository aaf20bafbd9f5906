/*
 * Holds the port the TCP server listens on, 4001 unless set. ToString gives only the number.
 */
using System;

namespace evdaro.Communication.Tcp
{
	[Serializable]
	public class TcpServerSettings
	{
        public int LocalPort { get; set; } = 4001;

        public override string ToString()
        {
            return $"{LocalPort}";
        }
    }
}

/*
 * Holds the serial line parameters for SerialTransport. The defaults are 9600 baud, 8 data bits
 * and one stop bit. Parity and Handshake start at their enum defaults, None.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace evdaro.Communication.Serial
{
    [Serializable]
    [TypeConverter(typeof(SettingsConverter<SerialPortSettings>))]
    public class SerialPortSettings
    {
        public string PortName { get; set; } = "COMx";
        public int Baudrate { get; set; } = 9600;
        public int DataBits { get; set; } = 8;
        public System.IO.Ports.StopBits StopBits { get; set; } = System.IO.Ports.StopBits.One;
        public System.IO.Ports.Parity Parity { get; set; }
        /// <summary>
        /// When true and Handshake is None, RTS and DTR are asserted on open.
        /// </summary>
        public bool UseHardwareHandshakeWhenNone { get; set; } = true;
        public System.IO.Ports.Handshake Handshake { get; set; }

        public override string ToString()
        {
            // Gives text such as "COM3, 9600".
            return $"{PortName}, {Baudrate}";
        }

        /// <summary>
        /// Asks the operating system on every read, so the list reflects the ports present now.
        /// </summary>
        public static System.Collections.Generic.List<string> AvailablePortNames => System.IO.Ports.SerialPort.GetPortNames().ToList();
        /// <summary>
        /// Builds a new list of four fixed rates on each read.
        /// </summary>
        public static System.Collections.Generic.List<int> AvailableBaudrates => new System.Collections.Generic.List<int>(new int[] { 2400, 4800, 9600, 19200 });
    }
}

/*
 * Default settings are line-based over a serial port at 9600 baud with CR LF line ends. A TCP
 * client port of 7000 is also preset, although the layer is serial.
 */
using System;

namespace evdaro.Communication.Timing.TagHeuer
{
    [Serializable]
    public class TagHeuerTHCOM08TimingSettings : TimingSettings
    {
        public static TimingSettings GetDefaultSettings()
        {
            var tagheuercom08Settings = new TagHeuerTHCOM08TimingSettings();

            tagheuercom08Settings.Serialization = Serialization.Lines;
            tagheuercom08Settings.LineEnd = new byte[] { 13, 10 };
            tagheuercom08Settings.Layer = Layer.Serial;
            tagheuercom08Settings.Serial = new evdaro.Communication.Serial.SerialPortSettings() { Baudrate = 9600 };
            tagheuercom08Settings.TcpClient = new Tcp.TcpClientSettings() { RemotePort = 7000 };
            return tagheuercom08Settings;
        }
    }
}

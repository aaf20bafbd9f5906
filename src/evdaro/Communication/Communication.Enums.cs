/*
 * Declares the enums for connection state, transport layer and serialization format. Each enum is
 * converted for display through EnumDescriptionConverter. Each member carries a Localized
 * attribute that names a key in the Localization class.
 */
using System.ComponentModel;
using System.Net.Sockets;
using System.Xml.Serialization;

namespace evdaro.Communication
{
    /// <summary>
    /// Disconnected is declared first and so is zero, which makes it the default of an
    /// uninitialised ConnectionState.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionConverter))]
    public enum ConnectionState { [Localized("Disconnected", typeof(Localization.Localization))] Disconnected, [Localized("Connecting", typeof(Localization.Localization))] Connecting, [Localized("Connected", typeof(Localization.Localization))] Connected }

    /// <summary>
    /// Members are numbered in declaration order, so Serial is zero and UdpReceiver is 4.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionConverter))]
    public enum Layer { [Localized("Serial", typeof(Localization.Localization))] Serial, [Localized("TcpClient", typeof(Localization.Localization))] TcpClient, [Localized("TcpServer", typeof(Localization.Localization))] TcpServer, [Localized("UdpSender", typeof(Localization.Localization))] UdpSender, [Localized("UdpReceiver", typeof(Localization.Localization))] UdpReceiver }

    [TypeConverter(typeof(EnumDescriptionConverter))]
    public enum Serialization { [Localized("Bytes", typeof(Localization.Localization))] Bytes, [Localized("Lines", typeof(Localization.Localization))] Lines, [Localized("Json", typeof(Localization.Localization))] Json }

}

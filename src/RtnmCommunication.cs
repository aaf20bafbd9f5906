/*
 * Sends fixed-width text through the base communication and page or line addresses over a separate
 * UDP socket, which Connect opens. SendLines fits each line to the column width, splits the
 * encoded text into offset-tagged packets and records what it sent.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using evdaro.Extensions;
using evdaro.Communication;
using evdaro.Communication.Rtnm;

internal class RtnmCommunication : evdaro.Communication.Communication
{
    private readonly RtnmSettings settings;

    private Encoding encoding;
    private UdpClient udp;

    private const int chunkSize = 104;

    private string[] lines;

    public RtnmSettings ActiveSettings { get => settings; }

    public RtnmCommunication(RtnmSettings settings) : base(settings, null)
    {
        this.settings = settings;
        // Resolved once here, so a later change to settings.Encoding does not affect this
        // instance.
        encoding = LineDelimitedConnection.ResolveEncoding(settings.Encoding);
    }

    public override void Connect()
    {
        base.Connect();

        try
        {
            udp?.Close();
            if (ActiveSettings.Layer == Layer.UdpSender)
            {
                udp = new UdpClient();
                // If parsing or connecting fails, udp is closed and null, and UdpSend then fails
                // silently.
                udp.Connect(new IPEndPoint(IPAddress.Parse(ActiveSettings.UdpSender.RemoteHost), 51700));
            }
            else
            {
                udp = null;
            }
        }
        catch (Exception)
        {
            udp?.Close();
            udp = null;
        }
    }
    public void SendLines(string[] text)
    {
        string txtA = "";

        // Changes the caller's array in place: nulls become empty, and each entry is padded or cut
        // to exactly Columns characters, e.g. "AB" with 16 columns becomes AB plus 14 spaces.
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == null)
            {
                text[i] = "";
            }

            if (text[i].Length < ActiveSettings.Columns)
            {
                text[i] = text[i].PadRight(ActiveSettings.Columns);
            }
            else if (text[i].Length > ActiveSettings.Columns)
            {
                text[i] = text[i].Substring(0, ActiveSettings.Columns);
            }

            txtA += text[i];
        }

        var bytes = encoding.GetBytes(txtA);
        int nBytes = 0;

        // Up to 104 data bytes per packet: 200 encoded bytes go out at offsets 0 (104 bytes) and
        // 104 (96 bytes). With Columns 0 nothing is encoded and no packet is sent.
        for (; nBytes < bytes.Length; nBytes += chunkSize)
        {
            var c = Math.Min(bytes.Length - nBytes, chunkSize);

            // Only the two low offset bytes are sent, high first, given a little-endian host.
            var offset = BitConverter.GetBytes(nBytes);

            byte[] bytesOut = new byte[5 + c];

            var i = 0;

            bytesOut[i++] = 0x4A; // J
            bytesOut[i++] = 0x57; // W
            bytesOut[i++] = offset[1];  // high
            bytesOut[i++] = offset[0];  // low

            Array.Copy(bytes, nBytes, bytesOut, i, c);

            // The packet is one byte longer than header plus data, so a zero byte always ends it.
            bytesOut[bytesOut.Length - 1] = 0;

            Send(bytesOut);

            // Blocks the caller 50 ms per packet.
            Thread.Sleep(50);
        }

        Lines = text;
    }

    public string[] Lines
    {
      get => lines;
      set => lines = value;
    }

    public void SendPageAddress(int value)
    {
        byte[] buffer = new byte[6];

        int i = 0;

        buffer[i++] = (byte)'0';
        buffer[i++] = 0x01;
        buffer[i++] = 0x08;
        buffer[i++] = 0x15;
        buffer[i++] = 0;
        buffer[i++] = (byte)value;

        UdpSend(buffer);
    }

    public void SendLineAddress(int value)
    {
        byte[] buffer = new byte[6];

        int i = 0;

        buffer[i++] = (byte)'0';
        buffer[i++] = 0x01;
        buffer[i++] = 0x08;
        buffer[i++] = 0x0d;
        buffer[i++] = 0;
        buffer[i++] = (byte)(value - 1);

        UdpSend(buffer);
    }

    private void UdpSend(byte[] buffer)
    {
        try
        {
            udp.Send(buffer, buffer.Length);
        }
        catch (Exception)
        {

        }
    }

    public void SendBlankLines()
    {
        // With defaults this sends 3 lines of 16 spaces through SendLines.
        string[] texts = new string[ActiveSettings.Rows];

        for (int i = 0, n = texts.Length; i < n; i++)
        {
            texts[i] = MessageFormatter.Pad("", ActiveSettings.Columns, TextAlignment.Left, ' ');
        }

        SendLines(texts);
    }
}

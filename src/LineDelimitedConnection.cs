/*
 * Base for connections that exchange bytes cut into lines by a configured line end. Incoming bytes
 * come either from the stream given to SetStream, read in a loop of BeginRead callbacks, or from a
 * subclass that calls HandleData directly. HandleData keeps the bytes after the last line end in a
 * stash and passes each complete line to HandleLine, which raises a text event, an object event or
 * no further event, depending on the serialization mode. Serialize and HandleLine share the JSON
 * settings and the framing: UTF-8 JSON between the line begin and line end bytes.
 */
using System;
using System.IO;
using System.Linq;
using evdaro.Communication;
using evdaro.DataTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

internal abstract class LineDelimitedConnection : CommunicationBase
{
    private readonly CommunicationBase _parentConnection;
    private readonly CommunicationSettings _settings;

    // current encoding
    internal System.Text.Encoding TextEncoding;
    internal string LineBeginText;
    internal string LineEndText;
    private JsonSerializerSettings _jsonSerializerSettings;

    private Stream _stream;
    private readonly byte[] _buffer = new byte[1024 * 100];
    /// <summary>
    /// Holds the bytes received after the last line end until a later chunk completes the line.
    /// </summary>
    private byte[] _stashArray = new byte[0];

    public LineDelimitedConnection(
        CommunicationBase parentConnection,
        CommunicationSettings settings,
        bool startAutomatic
    )
        : base(startAutomatic)
    {
        _parentConnection = parentConnection;
        _settings = settings;
        TextEncoding = ResolveEncoding(settings.Encoding);
        LineBeginText = TextEncoding.GetString(settings.LineBegin);
        LineEndText = TextEncoding.GetString(settings.LineEnd);
        _jsonSerializerSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.None,
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new KnownTypesBinder(typeof(LineDelimitedConnection).Assembly),
            NullValueHandling = NullValueHandling.Ignore
        };
        // Enums are written and read as their names rather than as numbers.
        _jsonSerializerSettings.Converters.Add(new StringEnumConverter());
    }

    public static System.Text.Encoding ResolveEncoding(string name)
    {
        // Matching ignores case, so "UTF8" and "utf8" both give UTF-8. A name outside this list,
        // such as "utf-8", goes to Encoding.GetEncoding, and a name that GetEncoding rejects falls
        // back to UTF-8. A null name throws at ToLower.
        switch (name.ToLower())
        {
            case "ascii":
                return System.Text.Encoding.ASCII;
            case "default":
                return System.Text.Encoding.Default;
            case "unicode":
                return System.Text.Encoding.Unicode;
            case "bigendianunicode":
                return System.Text.Encoding.BigEndianUnicode;
            case "utf32":
                return System.Text.Encoding.UTF32;
            case "utf8":
                return System.Text.Encoding.UTF8;
            case "utf7":
                return System.Text.Encoding.UTF7;
        }

        try
        {
            return System.Text.Encoding.GetEncoding(name);
        }
        catch (Exception)
        {
            return System.Text.Encoding.UTF8;
        }
    }

    internal void SetStream(Stream stream)
    {
        _stream = stream;

        // Clearing the stash stops a partial line from the earlier stream being joined to the
        // first bytes of the new one.
        _stashArray = new byte[0];

        if (_stream != null)
        {
            StartReading();
        }
    }

    private void StartReading()
    {
        try
        {
            _stream.BeginRead(_buffer, 0, _buffer.Length, ReadData, null);
        }
        catch (Exception)
        {
            // A failed BeginRead ends the read loop. Reconnect is called only if no disconnect was
            // requested.
            if (!disconnectRequested)
            {
                Reconnect();
            }
        }
    }


    private void ReadData(IAsyncResult result)
    {
        var bytesReceived = 0;

        try
        {
            // Zero bytes from EndRead means the stream has closed. A missing stream or an
            // exception is handled the same way.
            bytesReceived = _stream?.EndRead(result) ?? 0;
        }
        catch (Exception)
        {
            bytesReceived = 0;
        }

        if (bytesReceived == 0)
        {
            if (!disconnectRequested)
            {
                Reconnect();
            }

            return;
        }

        // The range copies the received bytes into a new array, so the shared buffer can be
        // refilled by the next read.
        var data = _buffer[..bytesReceived];
        HandleData(data);

        // The next read starts only after this chunk is fully handled, so lines are raised in
        // arrival order and never concurrently by this loop.
        StartReading();
    }

    protected void HandleData(byte[] buffer)
    {
        OnBytesReceived(new BytesReceivedEventArgs(buffer));

        // append buffer to stash
        _stashArray = _stashArray.Concat(buffer).ToArray();

        // find all occurrences of line end in the stash
        var posArray = _stashArray.IndexOfAll(_settings.LineEnd);

        var pos = -1;
        foreach (var t in posArray)
        {
            var posStart = 0;
            if (pos >= 0)
            {
                posStart = pos + _settings.LineEnd.Length;
            }

            var posEnd = t;
            pos = posEnd;

            if (_stashArray.Length != 0)
            {
                var line = _stashArray[posStart..posEnd];

                HandleLine(line);
            }
        }

        // keep all data after the last pos found
        if (pos >= 0)
        {
            // If no line end was found, pos stays -1 and the whole stash is kept to wait for more
            // data.
            _stashArray = _stashArray[(pos + _settings.LineEnd.Length)..];
        }
    }

    private void HandleLine(byte[] data)
    {
        switch (_settings.Serialization)
        {
            case Serialization.Lines:
                var line = TextEncoding.GetString(data);
                // Every occurrence of the platform's newline sequence is removed from the decoded
                // text, including any in the middle of the line.
                line = line.Replace(Environment.NewLine, "");
                OnLineReceived(new LineReceivedEventArgs(data, line));
                return;
            case Serialization.Json:
                object obj = null;
                // Serialize writes the line begin before the JSON.
                if (data.AsSpan().StartsWith(_settings.LineBegin))
                {
                    data = data[_settings.LineBegin.Length..];
                }

                try
                {
                    // This branch decodes JSON as UTF-8 to match Serialize, whatever TextEncoding
                    // is set to. A line that fails to parse is dropped without an event.
                    obj = JsonConvert.DeserializeObject(System.Text.Encoding.UTF8.GetString(data),
                        _jsonSerializerSettings);
                }
                catch (Exception)
                {
                    return;
                }

                OnObjectReceived(new ObjectReceivedEventArgs(obj));
                return;
            case Serialization.Bytes:
                // Already raised as BytesReceived in HandleData.
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    internal Stream GetStream()
    {
        return _stream;
    }

    internal byte[] Serialize(object obj)
    {
        switch (_settings.Serialization)
        {
            case Serialization.Bytes:
            case Serialization.Lines:
                return TextEncoding.GetBytes(obj.ToString());
            case Serialization.Json:

                var ms = new MemoryStream();

                if (_settings.LineBegin.Length > 0)
                {
                    ms.Write(_settings.LineBegin, 0, _settings.LineBegin.Length);
                }

                // Declaring the type as object makes TypeNameHandling.Auto write a $type for the
                // root whenever its runtime type differs from object, which lets HandleLine
                // rebuild the same type.
                var json = JsonConvert.SerializeObject(obj, typeof(object), _jsonSerializerSettings);

                var jsonBytes = System.Text.Encoding.UTF8.GetBytes(json);
                ms.Write(jsonBytes, 0, jsonBytes.Length);

                if (_settings.LineEnd.Length > 0)
                {
                    ms.Write(_settings.LineEnd, 0, _settings.LineEnd.Length);
                }

                return ms.ToArray();
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    #region Interfacing

    public override void Send(object obj)
    {
        if (ConnectionState != ConnectionState.Connected)
        {
            return;
        }

        // Only the JSON mode sends objects. In Bytes and Lines modes the call returns without
        // sending anything or raising ObjectSent.
        switch (_settings.Serialization)
        {
            case Serialization.Bytes:
            case Serialization.Lines:
                return;
            case Serialization.Json:
                var values = Serialize(obj);
                Send(values);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        OnObjectSent(new ObjectSentEventArgs(obj));
    }

    public override void SendEncapsulated(string line)
    {
        if (ConnectionState != ConnectionState.Connected)
        {
            return;
        }

        // The receiving side splits only on the end text, so in Lines mode the begin text stays at
        // the start of the received line.
        SendPlain(LineBeginText + line + LineEndText);
    }

    public override void SendPlain(string line)
    {
        if (ConnectionState != ConnectionState.Connected)
        {
            return;
        }

        var data = TextEncoding.GetBytes(line);
        Send(data);
        OnLineSent(new LineSentEventArgs(data, line));
    }

    public override void Send(byte[] data)
    {
        Send(data, 0, data.Length);

        OnBytesSent(new BytesSentEventArgs(data));
    }

    public override void Send(byte[] data, int offset, int length)
    {
        if (ConnectionState != ConnectionState.Connected)
        {
            return;
        }

        try
        {
            _stream.Write(data, offset, length);
        }
        catch (Exception)
        {
            // A failed write goes to Reconnect, and the data is not retried.
            Reconnect();
        }
    }

    #endregion
}

/*
 * Turns semicolon-separated decoder lines into timing events. ParseLine either answers a
 * #MSGRECEIVED notice or reads a passing record and raises an impulse or a passing. SendInit runs
 * whenever either connection callback reports Connected. _messageId and _lastMessageId are shared
 * between the two parse branches, so in pull mode only records after the last parsed id are
 * requested.
 */
using System;
using evdaro.Competition;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Raceresult;

class RaceresultDecoder : Timing
{
    readonly RaceresultDecoderTimingSettings _settings;
    private DateTime _lastDecoderReceived = new DateTime();
    private int _messageId = 0;
    private int _lastMessageId = 0;

    public RaceresultDecoderTimingSettings Settings
    {
        get
        {
            return _settings;
        }
    }

    public RaceresultDecoder(RaceresultDecoderTimingSettings settings)
        : base(settings)
    {
        _settings = settings;
    }

    public override void OnConnectionStateChanged(ConnectionStateEventArgs e)
    {
        ConnectionState state = e.State;
        if (state == ConnectionState.Connected)
        {
            SendInit();
        }
        base.OnConnectionStateChanged(e);
    }

    public override void OnLineReceived(LineReceivedEventArgs e)
    {
        ParseLine(e.Line);
        base.OnLineReceived(e);
    }

    private void SendInit()
    {
        // NF* is followed by ForceProtocol unless MessageFormatter.IsNull reports it missing; NR*
        // carries 1 for push passings, else 0.
        SendEncapsulated("NF*" + (MessageFormatter.IsNull(_settings.ForceProtocol) ? "" : _settings.ForceProtocol));
        SendEncapsulated($"NR*{(_settings.UsePushPassings ? 1 : 0)}*");
    }

    public override void OnConnectionStateUpdated(ClientStateEventArgs e)
    {
        ConnectionState state = e.State;
        if (state == ConnectionState.Connected)
        {
            SendInit();
        }
        base.OnConnectionStateUpdated(e);
    }

    public override bool ParseLine(string line)
    {
        string[] p = line.Split(new string[] { ";" }, StringSplitOptions.None);
        if (p.Length == 1)
        {
            return false;
        }

        _lastDecoderReceived = DateTime.Now;

        if (p[0] == "#MSGRECEIVED")
        {
            if(!_settings.UsePushPassings)
            {
                // In pull mode the announced count is compared with the last parsed id. With 120
                // announced and 100 parsed, d is 20 and "101;#MSGRECEIVED;120" requests the gap. A
                // count below the last id means the counter restarted, so everything from 1 is
                // requested.
                _messageId = Int32.Parse(p[1]);
                int d = _messageId - _lastMessageId;
                if(d < 0)
                {
                    _lastMessageId = 0;
                    d = _messageId;
                }
                if(d > 0)
                {
                    SendEncapsulated((_lastMessageId + 1) + ";#MSGRECEIVED;" + _messageId);
                }
            }
            return false;
        }

        // A leading "P" field shifts every later field by one, and six fields must follow it.
        int posId = p[0].Trim() == "P" ? 1 : 0;

        if (p.Length < posId + 6)
        {
            return false;
        }

        int messageId = 0;

        // Only a numeric id makes this a passing, and that id becomes the base for the next
        // #MSGRECEIVED request.
        if(Int32.TryParse(p[posId++], out messageId))
        {
            _lastMessageId = messageId;

            string bib = p[posId++];
            string decoderProtocolmarkerflags = p[posId++];
            Time passingTime = Time.ParseTimeOfDay(p[posId++]);
            string decoderPassingMarkerflags = p[posId++];
            string ext = p[posId++];

            if (p.Length > posId)
            {
                string decoderSignalstrength = p[posId++];
            }

            if (p.Length > posId)
            {
                string decoderChipipdquality = p[posId++];
            }

            LineParsing.ParseFlag(p, posId); posId++;

            string valuemarker1 = p.Length > posId ? p[posId++] : "";

            string valuemarker2 = p.Length > posId ? p[posId++] : "";

            bool tagger = (p.Length > posId ? p[posId++] : "") == "P";

            // The ext values "P", "X" or empty, or the configured MarkerBib, give a "Ziellinie"
            // impulse without a bib. Any other record is a passing named from the two value
            // markers, with IsActive set only by a "P" tagger field.
            if (ext == "P" || ext == "X" || ext == "" || _settings.MarkerBib.ToString() == bib)
            {
                OnImpulseReceived(new ChannelEventArgs("", passingTime) { Name = "Ziellinie" });
            }
            else
            {
                OnPassingReceived(new ChannelStateEventArgs(bib, passingTime) { Name = LineParsing.JoinNonEmpty(valuemarker1, valuemarker2), IsActive = tagger });
            }
            return true;
        }
        return false;
    }
}

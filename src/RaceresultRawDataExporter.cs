/*
 * Reads space-separated passing lines and raises either a line impulse or a competitor passing,
 * without replying to the sender. Each line reaches ParseLine before the base handler sees it.
 */
using System;
using System.Globalization;
using evdaro.Competition;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Raceresult;

class RaceresultRawDataExporter : Timing
{
    readonly RaceresultRawDataExporterTimingSettings _settings;
    private DateTime _lastDecoderReceived = new DateTime();
    private CultureInfo _culture = CultureInfo.InvariantCulture;

    public RaceresultRawDataExporterTimingSettings Settings
    {
        get
        {
            return _settings;
        }
    }

    public RaceresultRawDataExporter(RaceresultRawDataExporterTimingSettings settings)
        : base(settings)
    {
        _settings = settings;
    }

    public override void OnLineReceived(LineReceivedEventArgs e)
    {
        ParseLine(e.Line);
        base.OnLineReceived(e);
    }

    public override bool ParseLine(string line)
    {
        // A line without any space gives one field and is ignored.
        string[] p = line.Split(new string[] { " " }, StringSplitOptions.None);
        if (p.Length == 1)
        {
            return false;
        }

        _lastDecoderReceived = DateTime.Now;

        int position = 0;

        // The line needs six fields, the first an integer id; otherwise it is rejected.
        if(p.Length >= 6 && Int32.TryParse(p[position++], out int id))
        {
            string bib = p[position++];
            string miscdata = p[position++];
            // The time is in seconds, with ':' taken as the decimal point and parsed in invariant
            // culture: "3725:4" becomes 3725.4 seconds.
            Time passingTime = Time.FromSeconds(decimal.Parse(p[position++].Replace(":","."), _culture));
            string passingData = p[position++];
            string chiptype = p[position++];

            if (p.Length > position)
            {
                string signalStrength = p[position++];
            }

            // The two fields after signal strength are skipped, and tags and zwischenzeit are read
            // only when present.
            position++;
            position++;

            string tags = p.Length > position ? p[position++] : "";
            MessageFormatter.IsNull(tags);

            string zwischenzeit = p.Length > position ? p[position++] : "";

            bool isManualTime = false;

            // The chip type "P", "X" or empty, or the MarkerBib, gives a "Ziellinie" impulse.
            // Otherwise the passing is named from tags and zwischenzeit, and IsActive stays false.
            if (chiptype == "P" || chiptype == "X" || chiptype == "" || _settings.MarkerBib.ToString() == bib)
            {
                OnImpulseReceived(new ChannelEventArgs("", passingTime) { Name = "Ziellinie" });
            }
            else
            {
                OnPassingReceived(new ChannelStateEventArgs(bib, passingTime) { Name = LineParsing.JoinNonEmpty(tags, zwischenzeit), IsActive = isManualTime });
            }
            return true;
        }
        return false;
    }
}

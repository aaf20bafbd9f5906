using System;
using evdaro.Communication.Display.Alge;
using evdaro.Communication.Serial;
using evdaro.Competition;

class AlgeDlineDisplay : DisplayBase, ITimeFormatter, IMessageDisplay
{
    private AlgeDlineDisplaySettings _settings;

    public new AlgeDlineDisplaySettings Settings
    {
        get { return _settings; }
        set { _settings = value; }
    }

    public override Precision Precision
    {
        get { return Precision.Tenths; }
    }

    /// <summary>
    /// MinValue makes the first message pass the one-second check.
    /// </summary>
    private DateTime _lastSend = DateTime.MinValue;
    private string _lastLine = "";

    public AlgeDlineDisplay(AlgeDlineDisplaySettings settings)
        : base(settings)
    {
        this.Settings = settings;
    }

    public override void ShowMessage(string line)
    {
        // A line goes out if it differs from the last one sent, or if at least a second has
        // passed. So an unchanged line is resent at most once per second, and null is ignored.
        if (line != null && (_lastLine != line || DateTime.Now.Subtract(_lastSend).TotalSeconds >= 1))
        {
            SendEncapsulated(line);

            _lastSend = DateTime.Now;

            _lastLine = line;
        }
    }

    public override string Format(string line)
    {
        return "";
    }

    /// <summary>
    /// s2 keeps its last three digits and s1 its last two, and a zero becomes blanks. Example:
    /// s1=5, s2=12, no time gives " 12    0:00 5".
    /// </summary>
    public override string Format(int s1, int s2, Time r, Precision p)
    {
        string tps = "";

        if (r != null)
        {
            tps += r.ToAlgeDisplayString(p);
        }
        else
        {
            // Placeholder used when no time is given, so the field keeps its width.
            tps += "   0:00";
        }

        string tss = "";
        s2 %= 1000;
        if (s2 != 0) tss = s2.ToString();
        tss = tss.PadLeft(3);

        string sss = "";
        s1 %= 100;
        if (s1 != 0) sss = s1.ToString();
        sss = sss.PadLeft(2);

        tps = tss + ' ' + tps + sss;

        return tps;
    }
}

namespace evdaro.Communication.Display.Alge
{
    [Serializable]
    public class AlgeDlineDisplaySettings : DisplaySettings
    {
        public static new DisplaySettings GetDefaultSettings()
        {
            return new AlgeDlineDisplaySettings
            {
                Serialization = Serialization.Lines,
                Layer = Layer.Serial,

                Serial = new SerialPortSettings
                {
                    Baudrate = 2400
                }
            };
        }
    }
}

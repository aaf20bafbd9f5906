using System;
using evdaro.Communication.Display.Alge;
using evdaro.Communication.Serial;
using evdaro.Competition;

class AlgeGazDisplay : DisplayBase, ITimeFormatter, IMessageDisplay
{
    private AlgeGazDisplaySettings _settings;

    public new AlgeGazDisplaySettings Settings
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

    public AlgeGazDisplay(AlgeGazDisplaySettings settings)
        : base(settings)
    {
        this.Settings = settings;
    }

    public override void ShowMessage(string line)
    {
        // A line goes out if it differs from the last one sent, or if at least a second has
        // passed. Null is ignored.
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
    /// The layout is the same as the space-separated formatter, but with '^' between fields and a
    /// three-digit placeholder. Example: s1=0, s2=0, no time gives "   ^   0:000  ".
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
            tps += "   0:000";
        }

        string tss = "";
        s2 %= 1000;
        if (s2 != 0) tss = s2.ToString();
        tss = tss.PadLeft(3);

        string sss = "";
        s1 %= 100;
        if (s1 != 0) sss = s1.ToString();
        sss = sss.PadLeft(2);

        tps = tss + '^' + tps + sss;

        return tps;
    }
}

namespace evdaro.Communication.Display.Alge
{
    [Serializable]
    public class AlgeGazDisplaySettings : DisplaySettings
    {
        public static new DisplaySettings GetDefaultSettings()
        {
            return new AlgeGazDisplaySettings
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

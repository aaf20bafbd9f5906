/*
 * Drives an ALGE Dline display, by default over a 2400-baud serial line. It formats position,
 * number and time into one fixed-width line at tenths precision and sends text lines through
 * ShowMessage. ShowMessage throttles repeats: a changed line goes out at once, and an unchanged
 * one at most once per second. The settings class supplies these defaults through a static
 * GetDefaultSettings that hides the base one.
 */
using System;
using evdaro.Communication.Display.Alge;
using evdaro.Communication.Serial;
using evdaro.Competition;

class AlgeDlineDisplay : DisplayBase, ITimeFormatter, IMessageDisplay
{
    /// <summary>
    /// The constructor passes the same object to the base constructor and to this property, which
    /// hides the base Settings.
    /// </summary>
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
    /// Starting at MinValue lets the first message pass the one-second check, even when that
    /// message equals the initial empty _lastLine.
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
        // Example: "12" at t=0 is sent, "12" again at t=0.5 s is dropped, and "12" at t=1.2 s is
        // sent again; null is never sent.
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
    /// The number keeps its last three digits and the position its last two, and a zero becomes
    /// blanks. Example: position=5, number=12, no time gives " 12    0:00 5".
    /// </summary>
    public override string Format(int position, int number, Time time, Precision precision)
    {
        string text = "";

        if (time != null)
        {
            text += time.ToAlgeDisplayString(precision);
        }
        else
        {
            text += "   0:00";
        }

        string numberText = "";
        // C# % keeps the sign, so -1234 becomes -234, which is already four characters and gets no
        // padding.
        number %= 1000;
        if (number != 0) numberText = number.ToString();
        numberText = numberText.PadLeft(3);

        string positionText = "";
        position %= 100;
        if (position != 0) positionText = position.ToString();
        positionText = positionText.PadLeft(2);

        // Layout: number in 3 columns, a space, the time, then the position in 2 columns; only the
        // time width varies, set by ToAlgeDisplayString.
        text = numberText + ' ' + text + positionText;

        return text;
    }
}

namespace evdaro.Communication.Display.Alge
{
    [Serializable]
    public class AlgeDlineDisplaySettings : DisplaySettings
    {
        public static new DisplaySettings GetDefaultSettings()
        {
            // Line-based serialization on a serial port at 2400 baud; other serial settings keep
            // their defaults.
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

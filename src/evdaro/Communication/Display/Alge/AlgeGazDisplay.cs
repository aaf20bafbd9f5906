/*
 * Formats position, number and time into one caret-separated, fixed-width line for an ALGE GAZ
 * display at tenths precision. It sends text lines through ShowMessage with the same repeat
 * throttle as the Dline displays: a changed line goes out at once, and an unchanged one at most
 * once per second. The settings class defaults to line serialization on a 2400-baud serial port.
 */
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
    /// Starting at MinValue lets the first message pass the one-second check, even when that
    /// message is empty.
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
        // Example: "A" at t=0 is sent, "A" again at t=0.3 s is dropped, and "B" at t=0.4 s is sent
        // at once; null is never sent.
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
    /// three-digit placeholder. Example: position=0, number=0, no time gives "   ^   0:000  ".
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
            text += "   0:000";
        }

        string numberText = "";
        // A negative number keeps its sign, so -1234 becomes -234, which is already four
        // characters and gets no padding.
        number %= 1000;
        if (number != 0) numberText = number.ToString();
        numberText = numberText.PadLeft(3);

        string positionText = "";
        position %= 100;
        if (position != 0) positionText = position.ToString();
        positionText = positionText.PadLeft(2);

        // Number in 3 columns, a caret, the time, then the position in 2 columns; only the time
        // width varies.
        text = numberText + '^' + text + positionText;

        return text;
    }
}

namespace evdaro.Communication.Display.Alge
{
    [Serializable]
    public class AlgeGazDisplaySettings : DisplaySettings
    {
        public static new DisplaySettings GetDefaultSettings()
        {
            // Line-based serialization on a serial port at 2400 baud; other serial settings keep
            // their defaults.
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

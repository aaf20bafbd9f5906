/*
 * Sends text lines to an ALGE Dline display, with the same repeat throttle as the plain Dline
 * display, and declares no Format overrides of its own. Its settings class defaults to line
 * serialization on a 2400-baud serial port through a static GetDefaultSettings that hides the base
 * one.
 */
using System;
using evdaro.Communication.Display.Alge;
using evdaro.Communication.Serial;
using evdaro.Competition;

class AlgeEvdaroDlineDisplay : DisplayBase, ITimeFormatter, IMessageDisplay
{
    private AlgeEvdaroDlineDisplaySettings _settings;

    public new AlgeEvdaroDlineDisplaySettings Settings
    {
        get { return _settings; }
        set { _settings = value; }
    }

    public override Precision Precision
    {
        get { return Precision.Tenths; }
    }

    /// <summary>
    /// MinValue lets the first call pass the time check, even when its line is empty.
    /// </summary>
    private DateTime _lastSend = DateTime.MinValue;
    private string _lastLine = "";

    public AlgeEvdaroDlineDisplay(AlgeEvdaroDlineDisplaySettings settings)
        : base(settings)
    {
        this.Settings = settings;
    }

    public override void ShowMessage(string line)
    {
        // A changed line is sent immediately; an identical line is resent only once at least one
        // second has passed since the last send.
        if (line != null && (_lastLine != line || DateTime.Now.Subtract(_lastSend).TotalSeconds >= 1))
        {
            SendEncapsulated(line);

            _lastSend = DateTime.Now;

            _lastLine = line;
        }
    }
}

namespace evdaro.Communication.Display.Alge
{
    [Serializable]
    public class AlgeEvdaroDlineDisplaySettings : DisplaySettings
    {
        public static new DisplaySettings GetDefaultSettings()
        {
            // Line-based serialization on a 2400-baud serial port; other serial settings keep
            // their defaults.
            return new AlgeEvdaroDlineDisplaySettings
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

/*
 * Default settings for the stopwatch parser: line serialization over a serial port at 9600 baud,
 * with no parser-specific options.
 */
using evdaro.Communication.Serial;

namespace evdaro.Communication.Timing.Alge;

[Serializable]
public class AlgeTimyStopwatchTimingSettings : TimingSettings
{
    public static TimingSettings GetDefaultSettings()
    {
        return new AlgeTimyStopwatchTimingSettings
        {
            Serialization = Serialization.Lines,
            Layer = Layer.Serial,
            Serial = new SerialPortSettings { Baudrate = 9600}
        };
    }
}

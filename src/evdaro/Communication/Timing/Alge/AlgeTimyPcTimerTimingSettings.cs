/*
 * Settings for the PC timer parser. By default they use line serialization over a serial port at
 * 9600 baud. UseChannelWithThreeLetters widens the bib read to three characters.
 */
using evdaro.Communication.Serial;

namespace evdaro.Communication.Timing.Alge;

[Serializable]
public class AlgeTimyPcTimerTimingSettings : TimingSettings
{
    public static TimingSettings GetDefaultSettings()
    {
        return new AlgeTimyPcTimerTimingSettings
        {
            Serialization = Serialization.Lines,
            Layer = Layer.Serial,
            Serial = new SerialPortSettings { Baudrate = 9600 }
        };
    }

    public bool UseChannelWithThreeLetters { get; set; }
}

/*
 * Supplies default settings for the backup stopwatch: lines read over a serial port at 9600 baud.
 */
using System;
using evdaro.Communication.Timing;

namespace evdaro.Communication.Timing.Alge
{
    [Serializable]
    public class AlgeTimyBackupTimingSettings:TimingSettings
    {
        /// <summary>
        /// Returns a new instance on every call, so one caller's changes do not affect another's
        /// defaults.
        /// </summary>
        static public TimingSettings GetDefaultSettings()
        {
            return new AlgeTimyBackupTimingSettings()
            {
                Serialization = Serialization.Lines,
                Layer = Layer.Serial,

                Serial = new Serial.SerialPortSettings()
                {
                    Baudrate = 9600,
                }
            };
        }
    }
}

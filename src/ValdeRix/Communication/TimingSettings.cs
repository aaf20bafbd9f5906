/*
 * Serializable timing options with defaults: a stopwatch-style port setup, a stopwatch program on
 * the USB device, hundredths precision and uploading of runtimes switched on.
 */
using System;
using evdaro.Communication.AlgeTimyUsb;
using evdaro.Communication.Timing;
using evdaro.Competition;
using evdaro.Communication.Timing.Alge;

namespace ValdeRix.Communication;

[Serializable]
public class TimingSettings
{
    public bool ShowDebugPanel { get; set; }
    public evdaro.Communication.Timing.TimingSettings Timing { get; set; } = AlgeTimyStopwatchTimingSettings.GetDefaultSettings();
    public AlgeTimyUsbSettings TimyUsb { get; set; } = new AlgeTimyUsbSettings
    {
        Program = TimyUsbPrograms.Alge_TimyStopwatch,
    };


    public Precision Precision { get; set; } = Precision.Hundredths;
    /// <summary>
    /// Read by Timing for each regular runtime, so a change takes effect from the next event.
    /// </summary>
    public bool UpdloadRuntimes { get; set; } = true;

}

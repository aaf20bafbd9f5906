/*
 * Lists the timing types as localized members. The three device program entries take their numbers
 * from TimyUsbPrograms, so both enums hold matching values for them. The remaining entries use the
 * fixed numbers 0, 20 and 31.
 */
using evdaro.Communication.AlgeTimyUsb;
using System.ComponentModel;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// All possible types of timing which will be supported eventually
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionConverter))]
    internal enum TimingTypes
    {
        [Localized("Alge_Tdc800x", typeof(Localization.Localization))]
        Alge_Tdc800x = 0,
        /// <summary>
        /// The cast yields 11, so casting Alge_TimyPcTimer to TimyUsbPrograms gives the program of
        /// the same name.
        /// </summary>
        [Localized("Alge_TimyPcTimer", typeof(Localization.Localization))]
        Alge_TimyPcTimer = (int)TimyUsbPrograms.Alge_TimyPcTimer,
        [Localized("Alge_TimyStopwatch", typeof(Localization.Localization))]
        Alge_TimyStopwatch = (int)TimyUsbPrograms.Alge_TimyStopwatch,
        [Localized("Alge_TimyBackup", typeof(Localization.Localization))]
        Alge_TimyBackup = (int)TimyUsbPrograms.Alge_TimyBackup,
        [Localized("evdaro_TransponderTool", typeof(Localization.Localization))]
        evdaro_TransponderTool = 20,
        [Localized("raceresult_Decoder", typeof(Localization.Localization))]
        raceresult_Decoder = 31
    }
}

/*
 * Names three device programs with the explicit numbers 11, 12 and 13, which TimingTypes reuses.
 */
namespace evdaro.Communication.AlgeTimyUsb
{
    public enum TimyUsbPrograms
    {
        Alge_TimyPcTimer = 11,
        Alge_TimyStopwatch = 12,
        Alge_TimyBackup = 13
    }
}

/*
 * Classifies a passing; New is declared first and so is the default.
 */
namespace evdaro.Communication.Timing.Evdaro
{
    internal enum PassingType
    {
        New,
        DecoderRetransmission,
        Totzeit,
        ManualRetransmission,
        Manual,
        NotLastContact
    }
}

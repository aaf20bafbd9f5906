/*
 * Orders display precision from whole seconds to ten-thousandths, numbered 0 to 4.
 */
namespace evdaro.Competition
{
    public enum Precision
    {
        Seconds,
        Tenths,
        Hundredths,
        Thousandths,
        Tenthousandths
    }
}

/*
 * Identifies a course as Red, Blue or Left, numbered 0 to 2.
 */
namespace evdaro.Communication.Timing
{
    internal enum Courses
    {
        Red = 0,
        Blue = 1,
        Left = 2
    }
}

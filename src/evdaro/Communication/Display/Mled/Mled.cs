/*
 * Declares the brightness, color and mode options for an Mled display; only brightness has
 * explicit numbers.
 */
namespace evdaro.Communication.Display.Mled
{
    public enum MledBrightness
    {
        /// <summary>
        /// Because numbering starts at 1, a default MledBrightness of zero matches no named member.
        /// </summary>
        Dark = 1,
        Medium = 2,
        Bright = 3
    }
}

namespace evdaro.Communication.Display.Mled
{
    public enum MledColor
    {
        Black,
        Red,
        Green,
        Blue,
        Yellow,
        Magenta,
        Cyan,
        White,
        Orange,
        DeepPink,
        LightBlue
    }
}

namespace evdaro.Communication.Display.Mled
{
    public enum MledMode
    {
        Clear,
        Clock,
        Custom,
        Text,
        Test
    }
}

/*
 * Horizontal alignment choices for text, with Left as the default.
 */
namespace evdaro.Extensions
{
    internal enum TextAlignment
    {
        Left,
        Center,
        Right
    }
}

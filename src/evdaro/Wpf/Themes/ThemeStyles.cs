/*
 * Selectable theme styles; None is zero, so it is the default.
 */
namespace evdaro.Wpf.Themes
{
    public enum ThemeStyles
    {
        None, 
        MaterialLight, 
        MaterialDark, 
        Colorful, 
        HighContrastBlack, 
        HighContrastWhite, 
        FluentLight,
        FluentDark
    }
}

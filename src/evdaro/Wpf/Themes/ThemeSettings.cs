/*
 * Serializable theme choice that defaults to FluentDark; ToString returns the style name.
 */
using System;

namespace evdaro.Wpf.Themes;

[Serializable]
public class ThemeSettings
{
    public override string ToString()
    {
        return $"{Style}";
    }

    public ThemeStyles Style { get; set; } = ThemeStyles.FluentDark;
}

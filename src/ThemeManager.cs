/*
 * Applies an application-wide colour theme and the matching Syncfusion skin from a ThemeSettings
 * choice. ApplyTheme swaps the one merged colour dictionary it owns, derives a primary brush from
 * the new resources, registers Syncfusion theme settings and stores a window theme in static
 * state. ApplyWindowTheme later applies that stored theme to a window. InitializeTheme runs both,
 * in that order, for a startup window, and later windows can call ApplyWindowTheme alone. All
 * state is static, so the latest ApplyTheme call decides what every later window receives.
 */
using System;
using System.Windows;
using System.Windows.Media;
using evdaro.Wpf.Themes;

internal static class ThemeManager
{
    private static evdaro.Wpf.Themes.ThemeSettings? theme;
    private static bool hasStyle;
    private static Syncfusion.SfSkinManager.Theme? windowTheme;
    private static ResourceDictionary? themeResourceDictionary;

    public static evdaro.Wpf.Themes.ThemeSettings? CurrentSettings
    {
        get => theme;
        set => theme = value;
    }

    /// <summary>
    /// False only after ApplyTheme chose ThemeStyles.None; true for every other supported style.
    /// </summary>
    public static bool HasStyle
    {
        get => hasStyle;
        set => hasStyle = value;
    }

    public static void ApplyTheme(
        Application application,
        evdaro.Wpf.Themes.ThemeSettings theme)
    {
        CurrentSettings = theme;

        // Removes the dictionary added by the previous call so repeated calls never stack theme
        // dictionaries; on the first call there is nothing to remove.
        if (themeResourceDictionary is not null)
        {
            application.Resources.MergedDictionaries.Remove(
                themeResourceDictionary);
        }

        switch (theme.Style)
        {
            case ThemeStyles.None:
            {
                HasStyle = false;
                themeResourceDictionary =
                    new ResourceDictionary
                    {
                        Source =
                            new Uri("pack://application:,,,/evdaro.Wpf.Easy.Integration;component/Css/Colors.Light.xaml")
                    };
                break;
            }
            // Light and dark Syncfusion styles load the same colour dictionary and differ only in
            // the theme registered below.
            case ThemeStyles.MaterialLight:
            case ThemeStyles.Colorful:
            case ThemeStyles.HighContrastWhite:
            case ThemeStyles.FluentLight:
            {
                HasStyle = true;
                themeResourceDictionary =
                    new ResourceDictionary
                    {
                        Source =
                            new Uri("pack://application:,,,/Syncfusion.Shared.WPF;component/Themes/Office2019Colorful/Colors.xaml")
                    };
                break;
            }
            case ThemeStyles.MaterialDark:
            case ThemeStyles.HighContrastBlack:
            case ThemeStyles.FluentDark:
            {
                HasStyle = true;
                themeResourceDictionary =
                    new ResourceDictionary
                    {
                        Source =
                            new Uri("pack://application:,,,/Syncfusion.Shared.WPF;component/Themes/Office2019Colorful/Colors.xaml")
                    };
                break;
            }

            // An unknown style throws after the previous dictionary was already removed, so no
            // theme dictionary stays merged until a later call succeeds.
            default:
                throw new NotSupportedException();
        }

        application.Resources.MergedDictionaries.Add(
            themeResourceDictionary);

        // The indexer also searches merged dictionaries, so the accent comes from the dictionary
        // just added; if the key is missing or its value is not a Color, Pink is used.
        Color accent =
            application.Resources[
                    "PrimaryBackground.Static.Background"] as
                Color? ?? Colors.Pink;
        SolidColorBrush primaryBrush = new(accent);

        // Set for every style, including None.
        Syncfusion.SfSkinManager.SfSkinManager.
            ApplyStylesOnApplication = true;

        Syncfusion.SfSkinManager.IThemeSetting? themeSetting = null;
        string? themeName = null;
        // None has no case here, so themeName stays null, nothing is registered and windowTheme
        // keeps the value from the previous call.
        switch (theme.Style)
        {
            case ThemeStyles.MaterialLight:
            {
                themeName =
                    "MaterialLight";
                // Each styled case pairs a Syncfusion theme name with that theme's settings type
                // and passes the same primary brush; HighContrastBlack maps to
                // Office2019HighContrast.
                themeSetting = new Syncfusion.Themes.MaterialLight.
                    WPF.MaterialLightThemeSettings
                {
                    PrimaryBackground = primaryBrush
                };
                break;
            }
            case ThemeStyles.MaterialDark:
            {
                themeName = "MaterialDark";
                themeSetting = new Syncfusion.Themes.MaterialDark.
                    WPF.MaterialDarkThemeSettings
                {
                    PrimaryBackground = primaryBrush
                };
                break;
            }
            case ThemeStyles.Colorful:
            {
                themeName =
                    "Office2019Colorful";
                themeSetting = new Syncfusion.Themes.Office2019Colorful.
                    WPF.Office2019ColorfulThemeSettings
                {
                    PrimaryBackground = primaryBrush
                };
                break;
            }
            case ThemeStyles.HighContrastBlack:
            {
                themeName =
                    "Office2019HighContrast";
                themeSetting = new Syncfusion.Themes.Office2019HighContrast.
                    WPF.Office2019HighContrastThemeSettings
                {
                    PrimaryBackground = primaryBrush
                };
                break;
            }
            case ThemeStyles.HighContrastWhite:
            {
                themeName =
                    "Office2019HighContrastWhite";
                themeSetting = new Syncfusion.Themes.Office2019HighContrastWhite.
                    WPF.Office2019HighContrastWhiteThemeSettings
                {
                    PrimaryBackground = primaryBrush
                };
                break;
            }
            case ThemeStyles.FluentLight:
            {
                themeName =
                    "FluentLight";
                themeSetting = new Syncfusion.Themes.FluentLight.
                    WPF.FluentLightThemeSettings
                {
                    PrimaryBackground = primaryBrush
                };
                break;
            }
            case ThemeStyles.FluentDark:
            {
                themeName = "FluentDark";
                themeSetting = new Syncfusion.Themes.FluentDark.
                    WPF.FluentDarkThemeSettings
                {
                    PrimaryBackground = primaryBrush
                };
                break;
            }
        }

        if (themeSetting is not null)
        {
            // Registering under the theme name attaches the primary brush to that Syncfusion theme
            // before any window uses it.
            Syncfusion.SfSkinManager.SfSkinManager.
                RegisterThemeSettings(
                    themeName,
                    themeSetting);
        }

        if (themeName != null)
        {
            // Every stored window theme uses compact scroll bars; the value is reused by each
            // later ApplyWindowTheme call.
            windowTheme =
                new Syncfusion.SfSkinManager.Theme
                {
                    ThemeName = themeName,
                    ScrollBarMode = global::Syncfusion.SfSkinManager.
                        ScrollBarMode.Compact,
                };
        }
    }

    public static void InitializeTheme(
        Application application,
        Window window,
        evdaro.Wpf.Themes.ThemeSettings theme)
    {
        // Must run first, because ApplyWindowTheme reads CurrentSettings and windowTheme, which
        // are set here.
        ApplyTheme(application, theme);
        ApplyWindowTheme(window);
    }

    public static void ApplyWindowTheme(Window window)
    {
        // Windows keep their default look when no settings exist yet or the style is None, so a
        // window theme left over from an earlier styled call is not applied.
        if (CurrentSettings is null or { Style: ThemeStyles.None })
        {
            return;
        }

        Syncfusion.SfSkinManager.SfSkinManager.SetTheme(
            window,
            windowTheme);
    }
}

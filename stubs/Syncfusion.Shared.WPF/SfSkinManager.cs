// Stand-in for Syncfusion's skin manager and theme settings: it keeps the registered theme
// settings and the theme set on each element; it styles nothing.
using System.Windows;
using System.Windows.Media;

namespace Syncfusion.SfSkinManager
{
    public interface IThemeSetting
    {
    }

    public enum ScrollBarMode
    {
        Default,
        Compact
    }

    public class Theme
    {
        public string ThemeName { get; set; }

        public ScrollBarMode ScrollBarMode { get; set; }
    }

    public static class SfSkinManager
    {
        private static readonly Dictionary<string, IThemeSetting> ThemeSettings = new();

        public static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached("Theme", typeof(Theme), typeof(SfSkinManager));

        /// <summary>
        /// This stub only stores the flag. In Syncfusion's skin manager, true makes the theme apply
        /// to the whole application.
        /// </summary>
        public static bool ApplyStylesOnApplication { get; set; }

        public static void RegisterThemeSettings(string themeName, IThemeSetting themeSetting) => ThemeSettings[themeName] = themeSetting;

        public static void SetTheme(DependencyObject element, Theme theme) => element.SetValue(ThemeProperty, theme);

    }

    public abstract class ThemeSettingsBase : IThemeSetting
    {
        public Brush PrimaryBackground { get; set; }
    }
}

namespace Syncfusion.Themes.MaterialLight.WPF
{
    public class MaterialLightThemeSettings : Syncfusion.SfSkinManager.ThemeSettingsBase { }
}

namespace Syncfusion.Themes.MaterialDark.WPF
{
    public class MaterialDarkThemeSettings : Syncfusion.SfSkinManager.ThemeSettingsBase { }
}

namespace Syncfusion.Themes.Office2019Colorful.WPF
{
    public class Office2019ColorfulThemeSettings : Syncfusion.SfSkinManager.ThemeSettingsBase { }
}

namespace Syncfusion.Themes.Office2019HighContrast.WPF
{
    public class Office2019HighContrastThemeSettings : Syncfusion.SfSkinManager.ThemeSettingsBase { }
}

namespace Syncfusion.Themes.Office2019HighContrastWhite.WPF
{
    public class Office2019HighContrastWhiteThemeSettings : Syncfusion.SfSkinManager.ThemeSettingsBase { }
}

namespace Syncfusion.Themes.FluentLight.WPF
{
    public class FluentLightThemeSettings : Syncfusion.SfSkinManager.ThemeSettingsBase { }
}

namespace Syncfusion.Themes.FluentDark.WPF
{
    public class FluentDarkThemeSettings : Syncfusion.SfSkinManager.ThemeSettingsBase { }
}

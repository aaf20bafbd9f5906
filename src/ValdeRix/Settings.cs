using System;
using evdaro.Wpf.Themes;
using ValdeRix.Communication;

namespace ValdeRix
{
    /// <summary>
    /// The program's settings, kept in Settings/settings.json.
    /// </summary>
    [Serializable]
    public class Settings : ISettings
    {
        /// <summary>
        /// The UI culture, e.g. "de-DE"; empty keeps the system's.
        /// </summary>
        public string Locale { get; set; } = "";

        public ThemeSettings Theme { get; set; } = new ThemeSettings();

        public LanraNiaApiSettings LanraNia { get; set; } = new LanraNiaApiSettings();

        public TimingSettings Timing { get; set; } = new TimingSettings();
    }
}

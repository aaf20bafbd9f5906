/*
 * Gives the WPF texts by key through one ResourceManager, which is created on first use and kept.
 * Each property passes its own name as the resource key, so a renamed property needs a renamed
 * resource. GetString follows the current UI culture on every read and gives null for a key it
 * cannot find.
 */
using System.Resources;

namespace evdaro.Wpf.Localization
{
    /// <summary>
    /// The texts of the WPF side, from Localization.resx.
    /// </summary>
    internal class Localization
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager => resourceManager ??= new ResourceManager(typeof(Localization));

        internal static string Connect => ResourceManager.GetString(nameof(Connect));

        internal static string Reconnect => ResourceManager.GetString(nameof(Reconnect));

        internal static string Disconnect => ResourceManager.GetString(nameof(Disconnect));

        internal static string Communication => ResourceManager.GetString(nameof(Communication));
    }
}

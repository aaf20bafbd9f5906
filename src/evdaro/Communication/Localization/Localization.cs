using System.Resources;

namespace evdaro.Communication.Localization
{
    /// <summary>
    /// The texts of the communication library, from Localization.resx.
    /// </summary>
    internal class Localization
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager => resourceManager ??= new ResourceManager(typeof(Localization));

        internal static string l => ResourceManager.GetString(nameof(l));

        internal static string p => ResourceManager.GetString(nameof(p));
    }
}

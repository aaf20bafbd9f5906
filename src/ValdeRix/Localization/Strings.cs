/*
 * Gives strongly typed access to the program's localized texts. Each property uses its own name as
 * the key and looks it up in the current UI culture through one shared ResourceManager.
 */
using System.Resources;

namespace ValdeRix.Localization
{
    /// <summary>
    /// The program's texts, from Strings.resx.
    /// </summary>
    internal class Strings
    {
        private static ResourceManager resourceManager;

        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        internal static ResourceManager ResourceManager => resourceManager ??= new ResourceManager(typeof(Strings));

        internal static string NoUniqueIdSet => ResourceManager.GetString(nameof(NoUniqueIdSet));

        internal static string NoApiKeySet => ResourceManager.GetString(nameof(NoApiKeySet));

        internal static string Unauthorized => ResourceManager.GetString(nameof(Unauthorized));

        /// <summary>
        /// {0} is the status or the error.
        /// </summary>
        internal static string ErrorDownloading => ResourceManager.GetString(nameof(ErrorDownloading));
    }
}

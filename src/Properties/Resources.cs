/*
 * Gives the library's resource texts by key, each looked up in the current UI culture.
 */
using System.Resources;

namespace Properties
{
    /// <summary>
    /// The library's resources, from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        /// <summary>
        /// Created on first use, then reused.
        /// </summary>
        internal static ResourceManager ResourceManager => resourceManager ??= new ResourceManager(typeof(Resources));

        internal static string Connection_Status => ResourceManager.GetString(nameof(Connection_Status));
    }
}

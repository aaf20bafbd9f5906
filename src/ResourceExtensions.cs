using System;
using System.Resources;
using System.Text;

/// <summary>
/// Providing a GetFormattedString(name, args) method instead of getting the string then
/// formatting it. If the resource manager has no resource for the given name, it will return
/// "!NAME!". This is helpful for detecting misconfigured resource managers while remaining
/// clear as to which resource could not be found.
/// </summary>
internal static class ResourceExtensions
{
    /// <summary>
    /// Fetch a text resource and apply string formatting.
    /// </summary>
    public static string GetFormattedString(this ResourceManager rm, string str, params object?[]? args)
    {
        try
        {
            var obj = rm.GetString(str);
            // A missing resource yields "!name!" so the gap shows in the UI instead of throwing.
            if (obj == null)
                return "!" + str + "!";
            if (args != null)
                obj = MessageFormatter.Format(obj, args);
            return obj;
        }
        catch (Exception)
        {
            // Any lookup or formatting failure also falls back to "!name!".
            return "!" + str + "!";
        }
    }
}

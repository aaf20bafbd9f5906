/*
 * Opens the given path or address with its associated program through the shell "open" verb.
 */
using System.Diagnostics;

static class ShellExtensions
{
    public static void OpenWithShell(this string target)
    {
        var proc = new ProcessStartInfo(target)
        {
            UseShellExecute = true,
            Verb = "open"
        };
        Process.Start(proc);
    }
}
